using Microsoft.FSharp.Core;
using MoNo.OpenGL;

namespace MoNo.Graphics
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Color4bExt
    {
        /// <summary>
        /// Reads the pixel at p (window coordinates, y down) from the view's current buffer.
        /// </summary>
        public static Color4b readScreen(IView view, Point2i p)
        {
            return MGL.ReadColorPixel(ColorMapScene.ScreenToViewport.forPoint2i(view.Camera.ScreenSize.Y, p));
        }
    }
}
