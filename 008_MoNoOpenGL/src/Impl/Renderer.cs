/*
 * A base renderer that runs RenderImpl only when its Context is the current context.
 */
namespace MoNo.OpenGL.Impl
{
    internal abstract class Renderer : Contextual, IRenderer
    {
        protected abstract void RenderImpl();


        public void Render() { if (Context == MGL.CurrentContext) { RenderImpl(); } }
    }
}
