using Microsoft.FSharp.Core;
using MoNo.OpenGL;

namespace MoNo.Graphics
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ColorListFuncs
    {
        /// <summary>
        /// Reads the pixels of rect (window coordinates, y down) from the view's current buffer,
        /// bottom row first, as ColorMapScene.idx2point counts them.
        /// </summary>
        public static Color4b[] readScreen(IView view, Box2i rect)
        {
            return MGL.ReadColorPixels4b(ColorMapScene.ScreenToViewport.forBox2i(view.Camera.ScreenSize.Y, rect));
        }
    }
}
