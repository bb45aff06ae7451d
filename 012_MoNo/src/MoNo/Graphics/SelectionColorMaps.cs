/*
 * Caches one selection colour map per view, drawing it with a supplied function the first time Get
 * asks for that view. When Get first sees a view, it also subscribes reset handlers to that view's
 * operation exit and size change events and keeps the subscriptions. PickAt and PickRect read from
 * the cached or freshly drawn map, and disposing ends the subscriptions. The constructors differ
 * only in which factory function draws the maps.
 */
namespace MoNo.Graphics
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Microsoft.FSharp.Core;
	using MoNo;
	using MoNo.OpenGL;
	using static MoNo.OpenGL.MGL;
	using Microsoft.FSharp.Collections;

	[Serializable]
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	public class SelectionColorMaps : IDisposable
	{
        /// <summary>
        /// Called with a view to draw that view's map. Each constructor overload wraps its
        /// arguments into one of these.
        /// </summary>
        internal FSharpFunc<IView,SelectionColorMap> drawSelectionColorMap;
        /// <summary>
        /// A view's entry may be missing or null; Get treats both cases as needing a draw.
        /// </summary>
        internal Dictionary<IView,SelectionColorMap> colorMaps;
        /// <summary>
        /// Event subscriptions made by Get, kept so Dispose can end them.
        /// </summary>
        internal List<IDisposable> disposables;

        /// <summary>
        /// Keeps one selection colour map per view, drawn by drawSelectionColorMap when first
        /// needed and dropped when the view's operation exits or its size changes.
        /// </summary>
        public SelectionColorMaps(FSharpFunc<IView, SelectionColorMap> drawSelectionColorMap) {
            this.drawSelectionColorMap = drawSelectionColorMap;
            this.colorMaps = new Dictionary<IView, SelectionColorMap>();
            this.disposables = new List<IDisposable>();
        }

        /// <summary>
        /// Maps drawn from the view's own scene graph in the back buffer.
        /// </summary>
        public SelectionColorMaps() : this(new App.Interop.SelectionColorMapFactories.BackBufferColorMapFactory()) {
        }

        /// <summary>
        /// The remaining overloads pick other factories; the caching and reset handling stay the
        /// same.
        /// </summary>
        public SelectionColorMaps(ISceneGraph sceneGraph) : this(new App.Interop.SelectionColorMapFactories.SceneGraphColorMapFactory(sceneGraph)) {
        }

        public SelectionColorMaps(IScene background, IScene world, IScene camera, IScene foreground) : this(new App.Interop.SelectionColorMapFactories.ScenesColorMapFactory(background, world, camera, foreground)) {
        }

        public SelectionColorMaps(IScene worldScene) : this(new App.Interop.SelectionColorMapFactories.WorldSceneColorMapFactory(worldScene)) {
        }

        public SelectionColorMaps(FSharpFunc<ISceneContext, Unit> drawWorldScene) : this(new App.Interop.SelectionColorMapFactories.WorldSceneFuncColorMapFactory(drawWorldScene)) {
        }

        /// <summary>
        /// The view's map, drawn now if it has none. The first time a view is seen, its operation
        /// exit and size change are watched to drop the map.
        /// </summary>
        public SelectionColorMap Get(IView view) {
            SelectionColorMap map;
            // Subscriptions are made whenever the view has no entry, so a view whose entry was
            // removed is subscribed again on its next Get.
            if (!this.colorMaps.TryGetValue(view, out map)) {
                var exit = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
                    new App.Interop.SelectionColorMapFactories.OperationExitAdder(view.Operation),
                    new App.Interop.SelectionColorMapFactories.OperationExitRemover(view.Operation),
                    new App.Interop.SelectionColorMapFactories.CallbackHandlerFactory());
                this.disposables.Add(Microsoft.FSharp.Control.ObservableModule.Subscribe(new App.Interop.SelectionColorMapFactories.ViewColorMapResetHandler(this, view), exit));
                var resize = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
                    new App.Interop.SelectionColorMapFactories.SizeChangedAdder(view.Events),
                    new App.Interop.SelectionColorMapFactories.SizeChangedRemover(view.Events),
                    new App.Interop.SelectionColorMapFactories.CallbackHandlerFactoryAlt());
                this.disposables.Add(Microsoft.FSharp.Control.ObservableModule.Subscribe(new App.Interop.SelectionColorMapFactories.ViewColorMapResetHandlerAlt(this, view), resize));
            }
            // TryGetValue leaves map null on a miss, so this check covers both a new view and an
            // entry stored as null.
            if (map == null) {
                map = this.drawSelectionColorMap.Invoke(view);
                this.colorMaps[view] = map;
            }
            return map;
        }

        public FSharpOption<object> PickAt(IView view, Point2i pt) {
            // Picking draws the view's map first if it has none, so the first pick on a view
            // includes drawing the map.
            return MoNo.GraphicsUT.PickAt(this.Get(view), pt);
        }

        public object[] PickRect(IView view, Box2i rect) {
            // Uses the same map as PickAt and passes the rectangle unchanged.
            return MoNo.GraphicsUT.PickRect(this.Get(view), rect);
        }
        
        void IDisposable.Dispose() {
            var diss = this.disposables;
            // Only the subscriptions end; the cached maps stay in the dictionary.
            foreach(var x in diss)
              x.Dispose();
        }
	}
}
