/*
 * Wraps one shader handle as a context-bound object. Every property reads live state through MGL
 * with the handle. Equality and hashing also go by handle, so two wrappers of one shader compare
 * equal. Compile returns whether compilation succeeded, and InfoLog holds the messages.
 */
namespace MoNo.OpenGL.Impl
{
    internal class GLShader : Contextual, MGL.IShader
    {
        public GLShader(uint handle) { Handle = handle; }
        /// <summary>
        /// The enum value is cast straight to the value passed to glCreateShader, so GLShaderType
        /// values must match OpenGL's shader type constants.
        /// </summary>
        public GLShader(GLShaderType type) : this(GL.glCreateShader((uint)type)) { }
        protected override System.Action DisposingAction { get { return () => GL.glDeleteShader(Handle); } }


        public uint          Handle       { get; private set; }
        /// <summary>
        /// This is queried from OpenGL each time rather than stored, so it matches the handle even
        /// for a wrapper built from a bare handle.
        /// </summary>
        public GLShaderType  ShaderType   { get { return MGL.GetShaderType(Handle); } }
        public bool          IsDeleted    { get { return MGL.IsShaderDeleted(Handle); } }
        public bool          IsCompiled   { get { return MGL.IsShaderCompiled(Handle); } }
        public int           InfoLogLength { get { return MGL.GetShaderInfoLogLength(Handle); } }
        public string        InfoLog       { get { return MGL.GetShaderInfoLog(Handle); } }
        public int           SourceLength { get { return MGL.GetShaderSourceLength(Handle); } }
        public string        Source
        {
            get { return MGL.GetShaderSource(Handle); }
            set { MGL.ShaderSource(Handle, value); }
        }


        public bool Compile() { return MGL.CompileShader(Handle); }
        public bool Compile(string source) { return MGL.CompileShader(Handle, source); }


        #region Comparision

        public override bool Equals(object obj) { return (obj is GLShader) && this == (GLShader)obj; }
        public override int GetHashCode() { return Handle.GetHashCode(); }

        public static bool operator == (GLShader s1, GLShader s2) { return s1.Handle == s2.Handle; }
        public static bool operator != (GLShader s1, GLShader s2) { return !(s1 == s2); }

        #endregion Comparision
    }
}
