using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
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
        /// graph a root entry over the current document's entries (following each new document).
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
                BindToSource(sceneGraph, context);
                // The document's entries hang under one root entry of the scene graph, the layout
                // QuickAppWorkflow.RemoveEntryFromParent deletes from.
                var root = new Entry();
                BindingOperations.SetBinding(root, Node.EntriesSourceProperty, new Binding("Document.Val.Entries") { Source = context });
                sceneGraph.Entries.Add(root);
            });
        }

        /// <summary>
        /// The scene graph is held both by the studio viewport and by its inner viewport, so WPF gives
        /// it no inheritance context and its bindings from MainWindow.xaml (and those of the
        /// selection, materials and decorations it holds) find no DataContext: each is bound to the
        /// context itself.
        /// </summary>
        static void BindToSource(DependencyObject target, object source)
        {
            var values = new List<LocalValueEntry>();
            var enumerator = target.GetLocalValueEnumerator();
            while (enumerator.MoveNext())
                values.Add(enumerator.Current);
            foreach (var value in values)
            {
                var binding = BindingOperations.GetBinding(target, value.Property);
                if (binding != null)
                    BindingOperations.SetBinding(target, value.Property, new Binding(binding.Path.Path) { Source = source, Mode = binding.Mode, Converter = binding.Converter });
                else if (value.Value is Freezable)
                {
                    BindToSource((DependencyObject)value.Value, source);
                    foreach (var item in (value.Value as IEnumerable) ?? new object[0])
                        if (item is DependencyObject)
                            BindToSource((DependencyObject)item, source);
                }
            }
        }
    }
}
