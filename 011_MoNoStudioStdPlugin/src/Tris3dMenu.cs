/*
 * Adds two context-menu commands, exported through MEF, for entries holding a soup of Point3d
 * triangles in a QuickAppContext. Each command wraps a continuation workflow as a WPF command. One
 * passes the entry and context to a depth-image capture; the other passes the triangle soup and
 * its entry to a move workflow.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MoNo.Geometries;
using MoNo.Wpf;

namespace MoNo.Studio.StdPlugin
{
    [Serializable]
    [Export(typeof(IContextMenuFactory))]
    public class Tris3dMenu : ContextMenuFactory<QuickAppContext, Soup<Triangle<Point3d>>>
    {
        public override FSharpList<MenuItem> CreateMenuItems(Soup<Triangle<Point3d>> target, Entry entry, QuickAppContext con)
        {
            // Each call builds new workflow objects that capture that call's target and entry.
            return ListModule.OfArray(new[]
            {
                MenuItem.New("create DepthImage",
                    MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(con, null,
                        MoNo.Computations.cont.Run<Unit>(new global::SceneActions.TriangleTranslator.CaptureDepthWorkflow(entry, con))),
                    null, null, null),
                MenuItem.New("move",
                    MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(con, null,
                        MoNo.Computations.cont.Run<Unit>(new global::SceneActions.TriangleTranslator.TranslateSoupWorkflow(target, entry))),
                    null, null, null)
            });
        }
    }
}
