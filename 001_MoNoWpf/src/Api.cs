/*
 * Extension methods convert colours between WPF media colours, System.Drawing colours and the
 * library's Color4b and Color4f types, and a constant holds the Win32 mouse-wheel message number.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using WinForms = System.Windows.Forms;

namespace MoNo.Wpf
{
    public static class Api
    {
        public const int WM_MOUSEWHEEL = 0x020A;

        public static System.Drawing.Color ToDrawingColor(this System.Windows.Media.Color src)
        {
            return System.Drawing.Color.FromArgb(src.A, src.R, src.G, src.B);
        }

        public static System.Windows.Media.Color ToMediaColor(this System.Drawing.Color src)
        {
            return System.Windows.Media.Color.FromArgb(src.A, src.R, src.G, src.B);
        }

        /// <summary>
        /// Color4b takes its channels in R, G, B, A order, while both FromArgb calls above take
        /// alpha first.
        /// </summary>
        public static Color4b ToColor4b(this System.Windows.Media.Color src)
        {
            return new Color4b(src.R, src.G, src.B, src.A);
        }

        public static Color4f ToColor4f(this System.Windows.Media.Color src)
        {
            // The byte constructor rescales each channel from 0..255 to 0..1.
            return new Color4f(src.R, src.G, src.B, src.A);
        }

    }

}
