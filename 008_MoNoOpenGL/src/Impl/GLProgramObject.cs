/*
 * Builds a program from a fixed list of shader objects and turns it into a use scope.
 * CreateCurrent creates the program, attaches each shader's Current and links it. On failure it
 * only prints the info log and still returns the program, and without GLSL it returns null. Use
 * then picks a dummy scope when there is no program or the handle is 0, throws with the compile
 * and link logs when the program is unlinked, and otherwise returns a GLProgramUse.
 */
using System;
using System.Linq;

namespace MoNo.OpenGL.Impl
{
    internal class GLProgramObject : GLObject, MGL.IProgramObject
    {
        private readonly MGL.IShaderObject[] _shaders;


        public GLProgramObject(params MGL.IShaderObject[] shaders) { _shaders = shaders; }


        protected override MGL.IContextual CreateCurrent()
        {
            if (MGL.GLSLIsAvailable) {
                var program = GLProgram.Create();
                foreach (var shader in _shaders) { program.AttachShader((GLShader)shader.Current); }
                    if (!program.Link()) { Console.Error.WriteLine("ERROR: Shader Program Link Failed:\n" + "{0}", program.InfoLog); }
                return program;
            } else return null;
        }


        public MGL.IProgram Current { get { return (MGL.IProgram)base.Current; } }
        public MGL.IShaderObject[] Shaders { get { return _shaders; } }


        public MGL.IProgramUse Use()
        {
            if (Current != null && Current.Handle != 0) {
                if (!Current.IsLinked) {
                    // The message has one block for each shader whose Current is not compiled,
                    // then the link block, each ending in a newline. For example, a failed
                    // fragment shader gives its compile log followed by the program's link log.
                    throw new Exception
                        (string.Concat(_shaders	.Where(shader => !shader.Current.IsCompiled)
                                                .Select(shader => string.Format("### Shader Compilation Failed: {0} ###\n{1}", shader.ShaderType, shader.Current.InfoLog))
                                                .Concat
                                                (
                                                    Current.IsLinked ? new string[0] :
                                                    new string[]{string.Format("### Shader Program Link Failed ###\n{0}", Current.InfoLog)}
                                                )
                                                .Select(message => (message+"\n"))
                                                .ToArray()));
                } else return new GLProgramUse(Current);
            } else return new GLProgramUseDummy();
        }
    }
}
