/*
 * Builds SelectionColorMap values by drawing scenes in selection colours into a view's back
 * buffer, and wraps those builders as F# function objects that take an IView. ofScenes and
 * ofSceneGraph each create a new map, make the view's GL context current, keep colour-map
 * selection mode on for that map while drawing, and then return the map. ofWorldSceneFunc turns a
 * draw callback into a world-layer scene and passes it to ofScenes. The App.Interop closures store
 * their arguments in fields and call those builders when invoked with a view. Other closures
 * attach or detach handlers on OperationExit and SizeChanged, turn a curried callback into an
 * EventHandler, or store null for a view in a SelectionColorMaps table.
 */
using System;
using Microsoft.FSharp.Core;
using MoNo;
using MoNo.Graphics;

namespace MoNo.Graphics
{
    public static partial class SelectionColorMapModule
    {
        public static SelectionColorMap ofWorldSceneFunc(FSharpFunc<ISceneContext, Unit> drawWorldScene, IView view)
        {
            // WorldSceneDrawer adapts the F# callback to an Action<ISceneContext>, because
            // GraphicsUT.CreateScene needs a delegate; the callback's Unit result is discarded.
            IScene scene = MoNo.GraphicsUT.CreateScene(new Action<ISceneContext>(new WorldSceneDrawer(drawWorldScene).Invoke));
            // Only the world layer is supplied; background, camera and foreground are passed as
            // null.
            return ofScenes(null, scene, null, null, view);
        }

        /// <summary>
        /// Draws the four scene layers (any may be null) in selection colours to the view's back
        /// buffer, black behind; the map then picks from that buffer.
        /// </summary>
        public static SelectionColorMap ofScenes(IScene background, IScene world, IScene camera, IScene foreground, IView view)
        {
            SelectionColorMap result = new SelectionColorMap();
            ISceneContext sc = view.SceneContext;
            // If MakeCurrent returns false, nothing is drawn and the newly created map is returned
            // as it is.
            if (sc.Context.MakeCurrent())
            {
                // The using block ends selection mode when drawing finishes, including when the
                // draw throws, so later draws to this context are not recorded into the map.
                using (sc.EnterColorMapSelectionMode(result))
                {
                    // Black is the clear colour behind all four layers.
                    MoNo.GraphicsUT.DrawToBackBuffer(view, System.Drawing.Color.Black, background, world, camera, foreground);
                }
            }
            return result;
        }

        /// <summary>
        /// As ofScenes, drawing a whole scene graph.
        /// </summary>
        public static SelectionColorMap ofSceneGraph(ISceneGraph sceneGraph, IView view)
        {
            SelectionColorMap result = new SelectionColorMap();
            ISceneContext sc = view.SceneContext;
            if (sc.Context.MakeCurrent())
            {
                using (sc.EnterColorMapSelectionMode(result))
                {
                    // The whole graph is drawn in one call, in place of the four separate layers
                    // that ofScenes takes.
                    MoNo.GraphicsUT.DrawToBackBuffer(view, System.Drawing.Color.Black, sceneGraph);
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps the F# callback so that its Invoke can be bound as an Action delegate.
        /// </summary>
        internal sealed class WorldSceneDrawer
        {
            public FSharpFunc<ISceneContext, Unit> drawWorldScene;
            public WorldSceneDrawer(FSharpFunc<ISceneContext, Unit> drawWorldScene)
            {
                this.drawWorldScene = drawWorldScene;
            }
            internal void Invoke(ISceneContext obj)
            {
                drawWorldScene.Invoke(obj);
            }
        }
    }
}

namespace App.Interop
{
    /// <summary>
    /// F# function objects that capture their arguments in public fields and run them later, when
    /// the closure is invoked.
    /// </summary>
    internal static class SelectionColorMapFactories
    {
        /// <summary>
        /// Captures a scene graph; each Invoke builds a new map for the given view, so one factory
        /// can serve several views.
        /// </summary>
        internal class SceneGraphColorMapFactory : FSharpFunc<IView, SelectionColorMap>
        {
            public ISceneGraph sceneGraph;
            internal SceneGraphColorMapFactory(ISceneGraph sceneGraph)
            {
                this.sceneGraph = sceneGraph;
            }
            public override SelectionColorMap Invoke(IView view)
            {
                return SelectionColorMapModule.ofSceneGraph(sceneGraph, view);
            }
        }
        /// <summary>
        /// Holds the four layers, any of which may be null, and passes them to ofScenes in the same
        /// order.
        /// </summary>
        internal class ScenesColorMapFactory : FSharpFunc<IView, SelectionColorMap>
        {
            public IScene background;
            public IScene world;
            public IScene camera;
            public IScene foreground;
            internal ScenesColorMapFactory(IScene background, IScene world, IScene camera, IScene foreground)
            {
                this.background = background;
                this.world = world;
                this.camera = camera;
                this.foreground = foreground;
            }
            public override SelectionColorMap Invoke(IView view)
            {
                return SelectionColorMapModule.ofScenes(background, world, camera, foreground, view);
            }
        }
        /// <summary>
        /// Supplies only the world layer; the other three layers are null.
        /// </summary>
        internal class WorldSceneColorMapFactory : FSharpFunc<IView, SelectionColorMap>
        {
            public IScene worldScene;
            internal WorldSceneColorMapFactory(IScene worldScene)
            {
                this.worldScene = worldScene;
            }
            public override SelectionColorMap Invoke(IView view)
            {
                return SelectionColorMapModule.ofScenes(null, worldScene, null, null, view);
            }
        }
        /// <summary>
        /// Goes through ofWorldSceneFunc, so each Invoke wraps the callback in a new scene before
        /// drawing.
        /// </summary>
        internal class WorldSceneFuncColorMapFactory : FSharpFunc<IView, SelectionColorMap>
        {
            public FSharpFunc<ISceneContext, Unit> drawWorldScene;
            internal WorldSceneFuncColorMapFactory(FSharpFunc<ISceneContext, Unit> drawWorldScene)
            {
                this.drawWorldScene = drawWorldScene;
            }
            public override SelectionColorMap Invoke(IView view)
            {
                return SelectionColorMapModule.ofWorldSceneFunc(drawWorldScene, view);
            }
        }
        /// <summary>
        /// Captures nothing; each Invoke passes the view to
        /// GraphicsUT.DrawSelectionColorMapToBackBuffer.
        /// </summary>
        internal class BackBufferColorMapFactory : FSharpFunc<IView, SelectionColorMap>
        {
            internal BackBufferColorMapFactory()
            {
            }
            public override SelectionColorMap Invoke(IView view)
            {
                return MoNo.GraphicsUT.DrawSelectionColorMapToBackBuffer(view);
            }
        }
        /// <summary>
        /// Subscribes the given handler to OperationExit on the captured operation; returning null
        /// stands for F# unit.
        /// </summary>
        internal class OperationExitAdder : FSharpFunc<EventHandler, Unit>
        {
            public ViewOperation eventTarget;
            internal OperationExitAdder(ViewOperation eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(EventHandler eventDelegate)
            {
                eventTarget.OperationExit += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Removal detaches only a delegate equal to one that was added, so callers must pass the
        /// same handler instance they gave the adder.
        /// </summary>
        internal class OperationExitRemover : FSharpFunc<EventHandler, Unit>
        {
            public ViewOperation eventTarget;
            internal OperationExitRemover(ViewOperation eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(EventHandler eventDelegate)
            {
                eventTarget.OperationExit -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Calls the curried callback with sender and args in one step through InvokeFast, instead
        /// of applying the arguments one at a time.
        /// </summary>
        internal sealed class CallbackEventRelay
        {
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;
            public CallbackEventRelay(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object sender, EventArgs e)
            {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }
        /// <summary>
        /// Each call creates a new relay, so two calls with the same callback give handlers that
        /// are not equal. Keep the returned handler if it must be removed later.
        /// </summary>
        internal class CallbackHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            internal CallbackHandlerFactory()
            {
            }
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                return new EventHandler(new CallbackEventRelay(callback).Invoke);
            }
        }
        /// <summary>
        /// Ignores the event args and stores null for the captured view; the key stays in colorMaps
        /// rather than being removed.
        /// </summary>
        internal class ViewColorMapResetHandler : FSharpFunc<EventArgs, Unit>
        {
            public SelectionColorMaps selectionColorMaps;
            public IView view;
            internal ViewColorMapResetHandler(SelectionColorMaps selectionColorMaps, IView view)
            {
                this.selectionColorMaps = selectionColorMaps;
                this.view = view;
            }
            public override Unit Invoke(EventArgs _arg1)
            {
                selectionColorMaps.colorMaps[view] = null;
                return null;
            }
        }
        /// <summary>
        /// Subscribes the handler to the captured view events' SizeChanged; the matching remover
        /// needs the same delegate instance.
        /// </summary>
        internal class SizeChangedAdder : FSharpFunc<EventHandler, Unit>
        {
            public IViewEvents eventTarget;
            internal SizeChangedAdder(IViewEvents eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(EventHandler eventDelegate)
            {
                eventTarget.SizeChanged += eventDelegate;
                return null;
            }
        }
        internal class SizeChangedRemover : FSharpFunc<EventHandler, Unit>
        {
            public IViewEvents eventTarget;
            internal SizeChangedRemover(IViewEvents eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(EventHandler eventDelegate)
            {
                eventTarget.SizeChanged -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Works the same way as CallbackEventRelay.
        /// </summary>
        internal sealed class CallbackEventRelayAlt
        {
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;
            public CallbackEventRelayAlt(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object sender, EventArgs e)
            {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }
        /// <summary>
        /// Works the same way as CallbackHandlerFactory: it creates a new relay on each call.
        /// </summary>
        internal class CallbackHandlerFactoryAlt : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            internal CallbackHandlerFactoryAlt()
            {
            }
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                return new EventHandler(new CallbackEventRelayAlt(callback).Invoke);
            }
        }
        /// <summary>
        /// Works the same way as ViewColorMapResetHandler: it stores null for the view under its
        /// key.
        /// </summary>
        internal class ViewColorMapResetHandlerAlt : FSharpFunc<EventArgs, Unit>
        {
            public SelectionColorMaps selectionColorMaps;
            public IView view;
            internal ViewColorMapResetHandlerAlt(SelectionColorMaps selectionColorMaps, IView view)
            {
                this.selectionColorMaps = selectionColorMaps;
                this.view = view;
            }
            public override Unit Invoke(EventArgs _arg2)
            {
                selectionColorMaps.colorMaps[view] = null;
                return null;
            }
        }
    }
}
