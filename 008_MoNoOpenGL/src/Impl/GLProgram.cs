/*
 * Wraps one shader program handle as a context-bound object. Create asks OpenGL for a new program,
 * and Current wraps whichever program is bound now. Every property queries live state through MGL
 * with the handle, so nothing is cached and values change after attaching, linking or deleting.
 * Use returns a scope that binds this program and binds the previous one again when disposed.
 */
namespace MoNo.OpenGL.Impl
{
    internal sealed class GLProgram : Contextual, MGL.IProgram
    {
        public static GLProgram Create() { return new GLProgram(GL.glCreateProgram()); }
        /// <summary>
        /// Each read builds a new wrapper. Equality goes by handle, so two reads made while the
        /// same program is bound compare equal.
        /// </summary>
        public static GLProgram Current { get { return new GLProgram(MGL.CurrentProgram); } }


        public GLProgram(uint handle) { Handle = handle; }
        protected override System.Action DisposingAction { get { return () => GL.glDeleteProgram(Handle); } }


        public uint Handle { get; private set; }
        public bool                IsDeleted     { get { return MGL.IsProgramDeleted(Handle); } }
        public bool                IsLinked      { get { return MGL.IsProgramLinked(Handle); } }
        public bool                IsValid       { get { return MGL.IsProgramValid(Handle); } }
        public int                 AttachedShaderCount { get { return MGL.GetAttachedShaderCount(Handle); } }
        public int                 ActiveAttributeCount { get { return MGL.GetActiveAttributeCount(Handle); } }
        public int                 ActiveUniformCount { get { return MGL.GetActiveUniformCount(Handle); } }
        public int                 InfoLogLength { get { return MGL.GetProgramInfoLogLength(Handle); } }
            /// <summary>
            /// Read this after a failed Link to get the linker's messages, since Link returns only
            /// a bool.
            /// </summary>
            public string              InfoLog       { get { return MGL.GetProgramInfoLog(Handle); } }
        public uint[]              AttachedShaders { get { return MGL.GetAttachedShaders(Handle); } }


        #region glAttachShader / glDeattachShader

        public void AttachShader(uint shader) { GL.glAttachShader(Handle, shader); }
        public void AttachShader(MGL.IShader shader) { AttachShader(shader.Handle); }
        public void DetachShader(uint shader) { GL.glDetachShader(Handle, shader); }
        public void DetachShader(MGL.IShader shader) { DetachShader(shader.Handle); }

        #endregion glAttachShader / glDeattachShader


        /// <summary>
        /// The pointer must have room for every component of the uniform at location, and nothing
        /// here checks its size.
        /// </summary>
        public unsafe void GetUniform(int location, float* values) { GL.glGetUniformfv(Handle, location, values); }
        public unsafe void GetUniform(int location, int* values) { GL.glGetUniformiv(Handle, location, values); }


        public bool Link() { return MGL.LinkProgram(Handle); }


        /// <summary>
        /// OpenGL returns -1 for a name that is not an active uniform, and uniform calls with -1
        /// are ignored, so a misspelled name fails silently.
        /// </summary>
        public int GetUniformLocation(string name) { return GL.glGetUniformLocation(Handle, name); }


        public MGL.IProgramUse Use() { return new GLProgramUse(this); }


        #region Comparision

        public override bool Equals(object obj) { return (obj is GLProgram) && this == (GLProgram)obj; }
        public override int GetHashCode() { return Handle.GetHashCode(); }

        public static bool operator == (GLProgram p1, GLProgram p2) { return p1.Handle == p2.Handle; }
        public static bool operator != (GLProgram p1, GLProgram p2) { return !(p1 == p2); }

        #endregion Comparision
    }
}
