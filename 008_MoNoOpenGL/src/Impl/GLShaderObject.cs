/*
 * Holds a shader type and its source, and in CreateCurrent makes a GLShader from them and compiles
 * it. A failed compile is only printed to standard error and the shader is still returned, so
 * GLProgramObject.Use can report its log later. Without GLSL the result is null.
 */
using System;

namespace MoNo.OpenGL.Impl
{
    internal class GLShaderObject : GLObject, MGL.IShaderObject
    {
        public GLShaderObject(GLShaderType type, string source) { ShaderType = type; Source = source; }


        protected override MGL.IContextual CreateCurrent() {
            if (MGL.GLSLIsAvailable) {
                var shader = new GLShader(ShaderType);
                if (!shader.Compile(Source)) { Console.Error.WriteLine("ERROR: {0} Compile Failed:\n" + "{1}", shader.ShaderType, shader.InfoLog); }
                return shader;
            } else return null;
        }


        public MGL.IShader Current { get { return (MGL.IShader)base.Current; } }
        public GLShaderType ShaderType { get; private set; }
        public string Source { get; private set; }
    }
}
