/*
 * A use scope in which every Uniform overload and Dispose does nothing. GLProgramObject.Use
 * returns it when there is no program or its handle is 0, so calling code can set uniforms inside
 * a using block without checking whether GLSL is available.
 */
namespace MoNo.OpenGL.Impl
{
    internal class GLProgramUseDummy : MGL.IProgramUse
    {
        /// <summary>
        /// Program is null here, so code that reaches a Program through a use scope must check for
        /// null first.
        /// </summary>
        public MGL.IProgram Program { get { return null; } }


        /// <summary>
        /// The location overloads drop their values, and no OpenGL call is made.
        /// </summary>
        public void Uniform(int location, int v0) { }
        public void Uniform(int location, int v0, int v1) { }
        public void Uniform(int location, int v0, int v1, int v2) { }
        public void Uniform(int location, int v0, int v1, int v2, int v3) { }
        public void Uniform(int location, float v0) { }
        public void Uniform(int location, float v0, float v1) { }
        public void Uniform(int location, float v0, float v1, float v2) { }
        public void Uniform(int location, float v0, float v1, float v2, float v3) { }

        public void Uniform(string name, int v0) { }
        public void Uniform(string name, int v0, int v1) { }
        public void Uniform(string name, int v0, int v1, int v2) { }
        public void Uniform(string name, int v0, int v1, int v2, int v3) { }
        public void Uniform(string name, float v0) { }
        public void Uniform(string name, float v0, float v1) { }
        public void Uniform(string name, float v0, float v1, float v2) { }
        public void Uniform(string name, float v0, float v1, float v2, float v3) { }
        public void Uniform(int location, float[] values) { }
        public void Uniform(int location, params Point3f[] values) { }
        public void Uniform(int location, params Vector3f[] values) { }
        public void Uniform(int location, params HmCod3f[] values) { }
        public void Uniform(string name, float[] values) { }
        public void Uniform(string name, params Point3f[] values) { }
        public void Uniform(string name, params Vector3f[] values) { }
        public void Uniform(string name, params HmCod3f[] values) { }
        public void Uniform(int location, bool transpose, params HmMatrix3f[] matrices) {}
        public void Uniform(string name, bool transpose, params HmMatrix3f[] matrices) {}


        /// <summary>
        /// Nothing was bound when this scope was made, so there is no previous program to restore.
        /// </summary>
        public void Dispose() { }
    }
}
