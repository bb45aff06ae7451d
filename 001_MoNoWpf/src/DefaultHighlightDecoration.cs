/*
 * Marks highlighted geometry with a striped texture. PreDraw saves the texture and enable state,
 * turns on eye-linear texture coordinate generation and binds a shared 64x64 stripe texture.
 * PostDraw releases the binding and restores the saved state. _bind carries the binding between
 * the two calls, so on the shared Instance the calls must be paired and not nested.
 */
using System.Drawing;
using MoNo.Graphics;
using MoNo.OpenGL;
using Color = System.Drawing.Color;

namespace MoNo.Wpf
{
    class DefaultHighlightDecoration : IDecoration
    {
        public static readonly DefaultHighlightDecoration Instance = new DefaultHighlightDecoration();

        private readonly CodSys3d _codsys = new CodSys3d(Vector3d.One);

        private MGL.ITextureBinding _bind;

        /// <summary>
        /// Created once for the type; _size is a constant, so it is usable here although declared
        /// further down.
        /// </summary>
        private static readonly MGL.ITextureObject _texObj =
            MGL.CreateTextureObject(
                new Size2i(_size, _size),
                GenerateStripePatternImage());

        public void PreDraw(ISceneContext sc)
        {
            GL.glPushAttrib(GL.TEXTURE_BIT | GL.ENABLE_BIT);
            GL.glEnable(GL.TEXTURE_GEN_S);
            GL.glEnable(GL.TEXTURE_GEN_T);
            GL.glTexGeni(GL.S, GL.TEXTURE_GEN_MODE, GL.EYE_LINEAR);
            GL.glTexGeni(GL.T, GL.TEXTURE_GEN_MODE, GL.EYE_LINEAR);
            // The eye planes are scaled by the inverse of the camera's viewing scale, tying the
            // texture coordinate rate to that scale.
            var s = 1 / sc.Camera.ViewingScale;
            // Places the unit coordinate system at the camera's viewing position; its U and V axes
            // become the S and T planes.
            var codsys = sc.Camera.ViewingPos.Globalize(_codsys);
            GL.glTexGendv(GL.S, GL.EYE_PLANE, (double[])(s * codsys.U));
            GL.glTexGendv(GL.T, GL.EYE_PLANE, (double[])(s * codsys.V));
            _bind = _texObj.Bind();
            _bind.SetTexFilterParams(GLTextureFilter.Linear, GLTextureFilter.Linear);
            _bind.SetTexWrapParams(GLTextureWrap.Repeat, GLTextureWrap.Repeat);
        }

        public void PostDraw(ISceneContext sc)
        {
            _bind.Dispose();
            _bind = null;
            GL.glPopAttrib();
        }

        const int _size = 64;
        
        private unsafe static Color3b[] GenerateStripePatternImage()
        {
            var image = new Color3b[_size * _size];
            var color1 = new Color3b(208, 208, 208);
            var color2 = new Color3b(255, 255, 255);
            
            fixed (Color3b* px = image)
            {
                for (int y = 0; y < _size; y++)
                {
                    // alt flips every two rows: rows 0-1 take color1, rows 2-3 color2, rows 4-5
                    // color1 again. This gives horizontal stripes two texels high, repeated 16
                    // times over 64 rows.
                    bool alt = (y / 2) % 2 != 0;
                    for (int x = 0; x < _size; x++)
                    {
                        px[_size * y + x] = alt ? color2 : color1;
                    }
                }
            }

            return image;
        }
    }
}
