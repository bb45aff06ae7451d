/*
 * Draws a logo texture as a 96×96 quad inset 8 pixels from the high-X, high-Y corner of the
 * screen. Run picks the rectangle, pushes a scene scope that sets the colour to white, and
 * DrawTexture binds the texture and emits the quad. The texture is created once, when the class is
 * initialised, and shared by every draw.
 */
using MoNo.OpenGL;

namespace MoNo.Graphics.Sub
{
    static class DrawLogo
    {
        public static void Run(ISceneContext sc)
        {
            // Example: an 800×600 screen gives Lower (696, 496) and Upper (792, 592).
            var rLogo = GetRightButtonRect(sc.Camera.ScreenSize, new Size2i(96, 96), 8, 8);
            using (var scope = sc.Push())
            {
                scope.Color = System.Drawing.Color.White;
                DrawTexture(sc, _texLogo, rLogo);
            }
        }

        static void DrawTexture(ISceneContext sc, MGL.ITextureObject texture, Box2i r)
        {
            using (var bind = texture.Bind())
            {
                bind.SetTexFilterParams(GLTextureFilter.Linear, GLTextureFilter.Linear);
                // Each corner pairs one texture coordinate with one rectangle corner, so the whole
                // image fills the box. Texture (0,0) maps to Lower and (1,1) maps to Upper.
                sc.DrawQuads(gl =>
                {
                    gl.TexCoord(0d, 0d); gl.Vertex((float)r.Lower.X, (float)r.Lower.Y);
                    gl.TexCoord(0d, 1d); gl.Vertex((float)r.Lower.X, (float)r.Upper.Y);
                    gl.TexCoord(1d, 1d); gl.Vertex((float)r.Upper.X, (float)r.Upper.Y);
                    gl.TexCoord(1d, 0d); gl.Vertex((float)r.Upper.X, (float)r.Lower.Y);
                });
            }
        }
        static Box2i GetRightButtonRect(Size2i screen, Size2i image, int paddingX, int paddingY)
        {
            return GeomUT.Box(GeomUT.P(screen.X - image.X - paddingX, screen.Y - image.Y - paddingY),
                GeomUT.P(screen.X - paddingX, screen.Y - paddingY));
        }
        /// <summary>
        /// Integer division floors odd differences. Example: screen 800×600 with a 96×96 image
        /// gives (352, 252)–(448, 348).
        /// </summary>
        static Box2i GetCenterRect(Size2i screen, Size2i image)
        {
            return GeomUT.Box(GeomUT.P((screen.X - image.X) / 2, (screen.Y - image.Y) / 2),
                GeomUT.P((screen.X + image.X) / 2, (screen.Y + image.Y) / 2));
        }

        private static readonly MGL.ITextureObject _texLogo = MGL.CreateTextureObject(LogoImages.logo);
    }
}
