/*
 * Names a program object and sets its parameters from the scene context through SetParams.
 */
using static MoNo.OpenGL.MGL;


namespace MoNo.Graphics
{
    public interface IShaderProgram
    {
        string Name { get; }
        IProgramObject Program { get; }
        void SetParams(IProgramUse use, ISceneContext sc);
    }
}
