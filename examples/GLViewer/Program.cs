using System;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using MoNo.Core;
using MoNo.Geometries;
using MoNo.Graphics;
using MoNo.Graphics.Scenes;

namespace MoNo.Examples
{
    /// <summary>
    /// Shows an axis scene and the scene of a mesh file (.stl or .off) in a GLViewControl.
    /// Usage: GLViewer [mesh file [snapshot.png]]; with a snapshot path, the view's image is saved
    /// once shown and the program ends (for a display nobody looks at, such as Xvfb).
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // The scene factories come from the plug-in assembly named here, not from a scan of the
            // folder (whose WPF assemblies do not load under Mono).
            CoreUT.InitializePluginContainer(new CompositionContainer(new AssemblyCatalog(typeof(MoNo.Geometries.Scenes.Line3dSceneFactory).Assembly)));
            var view = new GLViewControl { Dock = DockStyle.Fill };
            view.SceneGraph.WorldScenes.Add(new AxisScene());
            view.SceneGraph.Lights[0].Enabled = true;
            if (args.Length > 0)
            {
                var mesh = Path.GetExtension(args[0]).ToLowerInvariant() == ".off" ?
                    (object)OffFormat.readMesh3d(args[0]).Run() : STLFormat.readTris3d(false, args[0]).Run();
                view.SceneGraph.WorldScenes.Add(SceneFactory.NewInstance(mesh));
            }
            var form = new Form { Text = "GLViewer " + string.Join(" ", args), ClientSize = new Size(640, 480) };
            form.Controls.Add(view);
            form.Shown += (s, e) =>
            {
                view.Fit();
                if (args.Length > 1)
                {
                    view.Refresh();
                    view.GetImage().Save(args[1], ImageFormat.Png);
                    form.Close();
                }
            };
            Application.Run(form);
        }
    }
}
