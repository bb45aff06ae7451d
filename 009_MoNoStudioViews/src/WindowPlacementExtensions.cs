using System;
using System.IO;
using System.Windows;
using MoNo.Studio;

namespace MoNo.Framework
{
    /// <summary>
    /// Keeps a window's placement (maximized flag and normal bounds) in a file under the user data
    /// directory named after the window's type, e.g. MainWindow.placement.
    /// </summary>
    public static class WindowPlacementExtensions
    {
        static string defaultPath(Window window)
        {
            return Path.Combine(MoNo.Studio.Applications.ProductInfo.UserDataDirectory, window.GetType().Name + ".placement");
        }

        /// <summary>
        /// Needs the window handle (call from OnSourceInitialized on). A missing or unreadable file
        /// leaves the window where it is, as on the first start.
        /// </summary>
        public static void loadByDefaultPath(this Window window)
        {
            try
            {
                var v = File.ReadAllText(defaultPath(window)).Split(' ');
                var rect = new Box2i(new Point2i(int.Parse(v[1]), int.Parse(v[2])), new Point2i(int.Parse(v[3]), int.Parse(v[4])));
                WindowPlacementModule.set(window, new WindowPlacement(bool.Parse(v[0]), rect));
            }
            catch (Exception)
            {
            }
        }

        public static void saveByDefaultPath(this Window window)
        {
            var wp = WindowPlacementModule.get(window);
            var path = defaultPath(window);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, string.Format("{0} {1} {2} {3} {4}", wp.IsMaximized, wp.Rect.Lower.X, wp.Rect.Lower.Y, wp.Rect.Upper.X, wp.Rect.Upper.Y));
        }
    }
}
