using System;
using System.Windows.Data;
using MoNo.Studio;
using MoNo.Wpf;

namespace MoNo.Studio.Start
{
    static class Program
    {
        /// <summary>
        /// App.xaml opens MainWindow; on its first activation the window gets the studio's context,
        /// the context the viewport's scene graph, the receiver the context's messenger, and the scene
        /// graph the current document's entries (following each new document).
        /// </summary>
        [STAThread]
        static int Main()
        {
            return MoNo.Studio.Views.App.RunApplication((app, window) =>
            {
                var context = new QuickAppContext(new QuickAppModel());
                window.DataContext = context;
                var sceneGraph = window.Viewport.SceneGraph;
                ((ISceneGraphContext)context).SceneGraph = sceneGraph;
                window.Viewport.MessageReceiver.Messenger = context.Messenger;
                BindingOperations.SetBinding(sceneGraph, Node.EntriesSourceProperty, new Binding("Document.Val.Entries") { Source = context });
            });
        }
    }
}
