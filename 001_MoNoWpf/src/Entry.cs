/*
 * Represents one scene-graph node that draws an arbitrary object. Setting Object, directly or
 * through an IEntrySource, builds its IScene and looks up a highlight decoration for the object's
 * type. DrawLocal draws that scene only when the entry's SceneLocation matches the context and its
 * transparency matches the graph's current pass. The draw is wrapped in highlight, depth-mask and
 * pick scopes. Selection is not stored on the entry but in the SelectedEntries of the SceneGraph
 * reached by walking Parent links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MoNo.Core;
using MoNo.Core.NullableExtensions;
using MoNo.Graphics;

namespace MoNo.Wpf
{
    [System.Windows.Markup.ContentProperty("Entries")]
    public class Entry : Node
    {
        public static readonly DependencyProperty ObjectProperty =
            PropertyHelper<Entry>.Register(o => o.Object,
                new PropertyHelper<Entry>.ChangedEventHandler<object>((self, e) =>
                {
                    // An object that is already an IScene is used as is; anything else is turned
                    // into a scene by SceneFactory.
                    self.Scene = e.NewValue as IScene ?? SceneFactory.NewInstance(e.NewValue);
                    // The highlight is chosen by the object's runtime type through
                    // HighlightRegistry.
                    self.Highlight = e.NewValue.Map(obj => HighlightRegistry.GetHighlight(obj.GetType()));
                }));

        public static readonly DependencyProperty SourceProperty =
            PropertyHelper<Entry>.Register(o => o.Source,
                new PropertyHelper<Entry>.ChangedEventHandler<IEntrySource>((self, e) =>
                {
                    // Clears what the previous source set before the new one applies, so switching
                    // sources leaves no stale Object or EntriesSource.
                    if (e.OldValue != null)
                    {
                        self.Object = null;
                        self.EntriesSource = null;
                    }

                    if (e.NewValue != null)
                    {
                        self.Object = e.NewValue.Object;
                        self.EntriesSource = e.NewValue.EntriesSource;
                        // ApplyTo runs last, after Object and EntriesSource are in place.
                        e.NewValue.ApplyTo(self);
                    }
                }));

        public static readonly DependencyProperty SceneLocationProperty =
            PropertyHelper<Entry>.Register(o => o.SceneLocation);

        public static readonly DependencyProperty IsSelectableProperty =
            PropertyHelper<Entry>.Register(o => o.IsSelectable, true);

        public Entry()
        {
        }

        public Entry(object obj) : this()
        {
            Object = obj;
        }

        public object Object
        {
            get { return GetValue(ObjectProperty); }
            set { SetValue(ObjectProperty, value); }
        }

        public IEntrySource Source
        {
            get { return (IEntrySource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public SceneLocation SceneLocation
        {
            get { return (SceneLocation)GetValue(SceneLocationProperty); }
            set { SetValue(SceneLocationProperty, value); }
        }

        public bool IsSelectable
        {
            get { return (bool)GetValue(IsSelectableProperty); }
            set { SetValue(IsSelectableProperty, value); }
        }

        /// <summary>
        /// Reads membership in the owning graph's SelectedEntries. Without a SceneGraph it reads
        /// false, and setting it is ignored.
        /// </summary>
        public bool IsSelected
        {
            get { return SceneGraph?.SelectedEntries.Contains(this) == true; }
            set
            {
                if (SceneGraph != null)
                {
                    if (value)
                    {
                        SceneGraph.SelectedEntries.Add(this);
                    }
                    else
                    {
                        SceneGraph.SelectedEntries.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// IsSelected has no dependency property of its own, so its change notification has to be
        /// raised through this method.
        /// </summary>
        internal void NotifyIsSelectedChanged()
        {
            RaisePropertyChanged(() => IsSelected);
        }

        public IScene Scene { get; private set; }

        public IDecoration Highlight { get; private set; }

        public Node Parent { get; internal set; }

        /// <summary>
        /// Yields Parent, then each further parent while the current one is an Entry. The first
        /// non-Entry parent, such as a SceneGraph root, is yielded last. For example, for A under B
        /// under graph G, the sequence from A is B then G. A null Parent gives a single null.
        /// </summary>
        public IEnumerable<Node> Ancestors
        {
            get
            {
                var e = this;
                while (e != null)
                {
                    yield return e.Parent;
                    e = e.Parent as Entry;
                }
            }
        }

        /// <summary>
        /// The root is the last ancestor; this is null unless the chain ends in a SceneGraph.
        /// </summary>
        public SceneGraph SceneGraph
        {
            get { return Ancestors.LastOrDefault() as SceneGraph; }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new Entry();
        }

        protected override void DrawLocal(IScope scope)
        {
            var sc = scope.SceneContext;
            // Transparency is judged by the effective alpha. With lighting and no color material,
            // the front material's diffuse alpha must be below 1. Otherwise the current color's
            // alpha must be below 255; for example, 128 counts as transparent.
            var isPointBasedMaterial = sc.Lighting && !sc.ColorMaterial
                ? sc.FrontMaterial.Diffuse.A < 1
                : sc.Color.A < 255;
            // Records in the graph that a transparent entry exists, even during a pass that will
            // not draw it.
            if (isPointBasedMaterial) SceneGraph._TransparentEntryFound_ = true;

            // Each entry draws in one pass only: opaque entries when _IsTransparentMode_ is false,
            // transparent ones when it is true.
            if ((Scene != null) &&
                (SceneLocation == sc.Location) &&
                (isPointBasedMaterial == SceneGraph._IsTransparentMode_))
            {
                // Objects with their own local coordinate system apply it to the scope, so the
                // scene is drawn in those local coordinates.
                Object.As<ILocal3d>(local =>
                {
                    scope.MultMatrix(local.CodSys);
                });

                // Scopes unwind in reverse order: the depth mask is restored before the highlight
                // is finished.
                using (EnterHighlightZone(sc))
                using (EnterTransparentMode(sc, isPointBasedMaterial))
                {
                    if (IsSelectable)
                    {
                        // Pick name and pick color identify this entry for picking only when it is
                        // selectable.
                        using (sc.PushPickName(this))
                        using (sc.PushPickColor(this))
                        {
                            Scene.Draw(sc);
                        }
                    }
                    else
                    {
                        Scene.Draw(sc);
                    }
                }
            }
        }

        /// <summary>
        /// Always returns a scope that must be disposed. For a selected entry it sets Highlighting
        /// and runs Highlight.PreDraw if a highlight exists; disposal then runs PostDraw and clears
        /// Highlighting. Unselected entries get a no-op scope.
        /// </summary>
        private IDisposable EnterHighlightZone(ISceneContext sc)
        {
            if (IsSelected)
            {
                sc.Highlighting = true;
                if (Highlight != null)
                {
                    Highlight.PreDraw(sc);
                    return CoreUT.MakeDisposable(() =>
                    {
                        Highlight.PostDraw(sc);
                        sc.Highlighting = false;
                    });
                }
                else
                {
                    return CoreUT.MakeDisposable(() =>
                    {
                        sc.Highlighting = false;
                    });
                }
            }
            else
            {
                return CoreUT.MakeDisposable(() => { });
            }
        }

        private static IDisposable EnterTransparentMode(ISceneContext sc, bool isTransparent)
        {
            if (isTransparent)
            {
                // Turns off depth writes so transparent surfaces do not block later geometry in
                // the depth buffer. The previous mask is restored on dispose.
                var zwrite = sc.DepthMask;
                sc.DepthMask = false;
                return CoreUT.MakeDisposable(() => { sc.DepthMask = zwrite; });
            }
            else
            {
                return CoreUT.MakeDisposable(() => { });
            }
        }

        protected override Sphere3d GetBoundingSphere()
        {
            // Grows the base sphere with the scene's and the object's own bounds wherever they
            // provide any.
            var sph = base.GetBoundingSphere();
            if (Scene is IBoundary3d)
            {
                sph.Add(((IBoundary3d)Scene).BoundingSphere);
            }
            if (Object is IBoundary3d)
            {
                sph.Add(((IBoundary3d)Object).BoundingSphere);
            }
            return sph;
        }

        public override IEnumerable<IBreath> Sources
        {
            // Adds Scene and Highlight to the base dependencies; either enters as null when it is
            // not an IBreath.
            get { return base.Sources.Concat(new IBreath[] { Scene as IBreath, Highlight as IBreath }); }
        }
    }
}
