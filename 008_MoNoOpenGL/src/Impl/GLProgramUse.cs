/*
 * Binds a program with glUseProgram for the scope's lifetime and sets its uniforms. The
 * constructor saves the program that is currently bound, and Dispose binds that one again, so
 * scopes nested in using blocks unwind to the right program in reverse order. The glUniform calls
 * act on whatever program is bound, so every Uniform overload only has meaning between
 * construction and Dispose.
 */
namespace MoNo.OpenGL.Impl
{
    internal sealed class GLProgramUse : System.IDisposable, MGL.IProgramUse
    {
        private readonly uint _backup;


        public GLProgramUse(MGL.IProgram program)
        {
            // This read must come before glUseProgram below. If the two lines were swapped, this
            // program would be saved as the backup and Dispose would leave it bound.
            _backup = MGL.CurrentProgram;
            Program = program;
            GL.glUseProgram(program.Handle);
        }
        public void Dispose() { GL.glUseProgram(_backup); }


        public MGL.IProgram Program { get; private set; }


        public void Uniform(int location, int value) { GL.glUniform1i(location, value); }
        public void Uniform(int location, int v0, int v1) { GL.glUniform2i(location, v0, v1); }
        public void Uniform(int location, int v0, int v1, int v2) { GL.glUniform3i(location, v0, v1, v2); }
        public void Uniform(int location, int v0, int v1, int v2, int v3) { GL.glUniform4i(location, v0, v1, v2, v3); }
        public void Uniform(int location, float v0) { GL.glUniform1f(location, v0); }
        public void Uniform(int location, float v0, float v1) { GL.glUniform2f(location, v0, v1); }
        public void Uniform(int location, float v0, float v1, float v2) { GL.glUniform3f(location, v0, v1, v2); }
        public void Uniform(int location, float v0, float v1, float v2, float v3) { GL.glUniform4f(location, v0, v1, v2, v3); }


        /// <summary>
        /// Each name overload looks up the location again on every call, which is one query per
        /// uniform set. Hot loops can look it up once and use the location overloads.
        /// </summary>
        public void Uniform(string name, int v0) { Uniform(Program.GetUniformLocation(name), v0); }
        public void Uniform(string name, int v0, int v1) { Uniform(Program.GetUniformLocation(name), v0, v1); }
        public void Uniform(string name, int v0, int v1, int v2) { Uniform(Program.GetUniformLocation(name), v0, v1, v2); }
        public void Uniform(string name, int v0, int v1, int v2, int v3) { Uniform(Program.GetUniformLocation(name), v0, v1, v2, v3); }
        public void Uniform(string name, float v0) { Uniform(Program.GetUniformLocation(name), v0); }
        public void Uniform(string name, float v0, float v1) { Uniform(Program.GetUniformLocation(name), v0, v1); }
        public void Uniform(string name, float v0, float v1, float v2) { Uniform(Program.GetUniformLocation(name), v0, v1, v2); }
        public void Uniform(string name, float v0, float v1, float v2, float v3) { Uniform(Program.GetUniformLocation(name), v0, v1, v2, v3); }
        /// <summary>
        /// fixed pins the array for the call, and the count is values.Length. A null array throws
        /// at values.Length.
        /// </summary>
        public unsafe void Uniform(int location, float[] values) { fixed (float* p = values) { GL.glUniform1fv(location, values.Length, p); } }
        /// <summary>
        /// Each Point3f is read as three consecutive floats, so three points upload a vec3 array of
        /// length 3 from nine floats.
        /// </summary>
        public unsafe void Uniform(int location, params Point3f[] values) { fixed (Point3f* p = values) { GL.glUniform3fv(location, values.Length, (float*)p); } }
        public unsafe void Uniform(int location, params Vector3f[] values) { fixed (Vector3f* p = values) { GL.glUniform3fv(location, values.Length, (float*)p); } }
        /// <summary>
        /// Each HmCod3f is read as four floats and sent with glUniform4fv, so the shader side
        /// receives vec4 values.
        /// </summary>
        public unsafe void Uniform(int location, params HmCod3f[] values) { fixed (HmCod3f* p = values) { GL.glUniform4fv(location, values.Length, (float*)p); } }
        public unsafe void Uniform(int location, bool transpose, params HmMatrix3f[] matrices) { fixed (HmMatrix3f* p = matrices) { GL.glUniformMatrix4fv(location, 1, transpose, (float*)p); } }
        public void Uniform(string name, float[] values) { Uniform(Program.GetUniformLocation(name), values); }
        public void Uniform(string name, params Point3f[] values) { Uniform(Program.GetUniformLocation(name), values); }
        public void Uniform(string name, params Vector3f[] values) { Uniform(Program.GetUniformLocation(name), values); }
        public void Uniform(string name, params HmCod3f[] values) { Uniform(Program.GetUniformLocation(name), values); }
        public void Uniform(string name, bool transpose, params HmMatrix3f[] matrices) { Uniform(Program.GetUniformLocation(name), transpose, matrices); }
    }
}
