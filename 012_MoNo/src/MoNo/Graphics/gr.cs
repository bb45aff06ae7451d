/*
 * Draws text through OpenGL display lists, keeping one list per GL context. FontScope selects a
 * GDI copy of a Font into a device context for the life of a using block. CharRenderObject
 * compiles one character into a list, either as a bitmap or as a filled unit-size outline whose
 * metrics it keeps per context. StringRenderObject shares one glyph object among a character's
 * repeats in a line and owns a list built from those glyphs. CompositeDisplayList underlies both:
 * it prepares its children, then builds and caches its own list for the current context on first
 * use. TextSceneFactory builds one string object per line of a Text and hands them, with offsets
 * taken from their boxes, to the scene's draw action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MoNo;
using MoNo.OpenGL;
using App.Interop;
namespace MoNo.Graphics
{
    /// <summary>
    /// Restores the previous font and deletes the created HFONT when disposed. It also implements
    /// IDeviceContext, so the DC can be passed where System.Drawing expects a device context.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class FontScope : IDeviceContext
    {
        /// <summary>
        /// A zero old font means nothing was recorded, so nothing is restored or deleted. Otherwise
        /// the old font goes back in before the created one is deleted, because a GDI object should
        /// not be deleted while it is still selected into a DC.
        /// </summary>
        internal void Dispose2()
        {
            if (this._hOldFont != IntPtr.Zero)
            {
                TextFunc.SelectObject(this._hDC, this._hOldFont);
                TextFunc.DeleteObject(this._hFont);
            }
        }

        internal IntPtr GetHdc()
        {
            return this._hDC;
        }

        /// <summary>
        /// The DC belongs to the caller, not to this scope, so releasing it does nothing.
        /// </summary>
        internal void ReleaseHdc()
        {
        }

        internal IntPtr _hFont;

        internal IntPtr _hDC;

        internal IntPtr _hOldFont;

        /// <summary>
        /// Selects a GDI copy of font into hdc until disposed.
        /// </summary>
        internal FontScope(IntPtr hdc, Font font)
        {
            this._hDC = hdc;
            // ToHfont creates a new GDI font handle, which this scope owns and must delete.
            this._hFont = font.ToHfont();
            // SelectObject returns the font that was selected before, which is kept so it can be
            // restored.
            this._hOldFont = TextFunc.SelectObject(hdc, this._hFont);
        }

        internal void Dispose()
        {
            FontScope fontScope = this;
            // The class declares no finalizer, so the handles are released only through an
            // explicit Dispose.
            GC.SuppressFinalize(this);
            fontScope.Dispose2();
        }

        IntPtr IDeviceContext.GetHdc()
        {
            return this._hDC;
        }

        void IDeviceContext.ReleaseHdc()
        {
        }

        void IDisposable.Dispose()
        {
            FontScope fontScope = this;
            GC.SuppressFinalize(this);
            fontScope.Dispose2();
        }
    }
    /// <summary>
    /// _renderer maps each GL context to the list compiled in it. A context gets an entry only
    /// after its list has compiled successfully.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class CompositeDisplayList : IPrepare, IDisposable
    {
        internal FSharpFunc<uint, bool> action;

        internal bool _disposed;

        internal FSharpList<IPrepare> _children;

        internal Dictionary<MGL.IContext, uint> _renderer;

        /// <summary>
        /// action fills a new list id and tells whether it succeeded; children are prepared and
        /// disposed with this list.
        /// </summary>
        internal CompositeDisplayList(FSharpFunc<uint, bool> action, FSharpList<IPrepare> children)
        {
            this.action = action;
            this._children = children;
            this._renderer = new Dictionary<MGL.IContext, uint>();
        }

        internal void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                // The flag is set first, so any later Dispose call does nothing.
                this._disposed = true;
                // Children are disposed only on explicit disposal. The per-context list ids are
                // passed to DisplayListDisposer in either case.
                if (disposing)
                {
                    var children = this._children;
                    SeqModule.Iterate<IPrepare>(new TextMetrics.ChildDisposer(), children);
                }

                var renderer = this._renderer;
                SeqModule.Iterate<KeyValuePair<MGL.IContext, uint>>(new TextMetrics.DisplayListDisposer(), renderer);
            }
        }

        internal void Dispose()
        {
            var @this = this;
            @this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal void Prepare()
        {
            var @this = this;
            var children = this._children;
            // Children are prepared first, so the lists this one's action relies on already exist
            // in the current context when it is compiled.
            SeqModule.Iterate<IPrepare>(new TextMetrics.ChildPreparer(), children);
            uint listId;
            // A cached id is reused. A failed build returns 0, which is not cached, so the next
            // Prepare tries again. Example: if the first build fails and the second succeeds, only
            // the second id is stored.
            if (!this._renderer.TryGetValue(MGL.CurrentContext, out listId))
            {
                listId = @this._generator();
                if (listId != 0u)
                {
                    this._renderer.Add(MGL.CurrentContext, listId);
                }
            }
        }

        internal void Render()
        {
            var @this = this;
            @this.Prepare();
            uint listId;
            // If compiling failed for this context there is no entry, and nothing is drawn.
            if (this._renderer.TryGetValue(MGL.CurrentContext, out listId))
            {
                GL.glCallList(listId);
            }
        }

        void IDisposable.Dispose()
        {
            var @this = this;
            @this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        void IPrepare.Prepare()
        {
            this.Prepare();
        }

        void IPrepare.Render()
        {
            var compositeDisplayList = this;
            compositeDisplayList.Render();
        }

        internal uint _generator()
        {
            // Reserves one list name. If the action reports failure, the name is released and 0 is
            // returned; 0 is never a valid list name, so it signals failure to Prepare.
            var listId = GL.glGenLists(1);
            if (this.action.Invoke(listId))
            {
                return listId;
            }

            GL.glDeleteLists(listId, 1);
            return 0u;
        }
    }
    /// <summary>
    /// One character in one font. Its glyph lists and its outline metrics are both kept per GL
    /// context.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class CharRenderObject : IPrepare, IDisposable
    {
        internal bool use_bitmap;

        internal Font font;

        internal char @char;

        /// <summary>
        /// Outline metrics per context. Only newList fills this, and only in outline mode.
        /// </summary>
        internal Dictionary<MGL.IContext, GlyphMetrics> _metrics;

        internal Font _font;

        internal CompositeDisplayList _displayList;

        internal bool _disposed;

        internal CharRenderObject(char c, Font font, bool use_bitmap)
        {
            this.@char = c;
            this.font = font;
            this.use_bitmap = use_bitmap;
            this._font = font;
            this._metrics = new Dictionary<MGL.IContext, GlyphMetrics>();
            this._displayList = new CompositeDisplayList(new TextMetrics.CharListBuilder(this), FSharpList<IPrepare>.Empty);
        }

        /// <summary>
        /// Compiles the glyph into list id from the font selected into the current context's DC:
        /// a bitmap glyph, or a filled outline at unit size whose metrics are kept for the context.
        /// </summary>
        internal bool newList(uint id)
        {
            // The using block keeps the font selected only while the list is compiled, and
            // restores the old font even if a wgl call throws.
            using (FontScope scope = new FontScope(MGL.CurrentContext.DC, this._font))
            {
                // Bitmap mode stores no metrics. In this mode NextPosition falls back to default
                // metrics and gives a (0, 0) advance.
                if (this.use_bitmap)
                {
                    return TextFunc.wglUseFontBitmaps(scope._hDC, this.@char, 1, id);
                }
                GlyphMetrics metrics = default(GlyphMetrics);
                // An extrusion of 0 gives a flat glyph. The metrics come back through the ref
                // argument.
                bool made = TextFunc.wglUseFontOutlines(scope._hDC, this.@char, 1, id, 0f, 0f, OutlineFontFormat.Filled, ref metrics);
                if (made)
                {
                    // Stored only on success, so a failed build leaves no metrics behind for this
                    // context.
                    this._metrics[MGL.CurrentContext] = metrics;
                }
                return made;
            }
        }

        internal Vector2d NextPosition
        {
            get
            {
                GlyphMetrics glyphMetrics;
                // When this context has no metrics yet, building the list fills them in outline
                // mode. If the build fails, glyphMetrics stays at its default and the advance is
                // (0, 0).
                if (!this._metrics.TryGetValue(MGL.CurrentContext, out glyphMetrics))
                {
                    this._displayList.Prepare();
                    this._metrics.TryGetValue(MGL.CurrentContext, out glyphMetrics);
                }
                float cellIncX = glyphMetrics.CellIncX;
                float cellIncY = glyphMetrics.CellIncY;
                double size = (double)this._font.Size;
                // The outline metrics are at unit size, so both components are scaled by the font
                // size. Example: Size 12 with CellIncX 0.6 gives an x advance of 7.2.
                return new Vector2d(size * (double)cellIncX, size * (double)cellIncY);
            }
        }

        /// <summary>
        /// A second call skips disposing the list, and the flag is set either way.
        /// </summary>
        internal void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    ((IDisposable)this._displayList).Dispose();
                }
            }
            this._disposed = true;
        }

        internal void Dispose()
        {
            var @this = this;
            @this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal void Prepare()
        {
            this._displayList.Prepare();
        }

        internal void Render()
        {
            GL.glPushMatrix();
            double size = (double)this._font.Size;
            double size2 = (double)this._font.Size;
            // The unit-size glyph is scaled to the font size in x and y, with z left unchanged.
            // The push/pop pair keeps this scale from affecting later drawing.
            GL.glScaled(size, size2, 1.0);
            this._displayList.Render();
            GL.glPopMatrix();
        }

        void IDisposable.Dispose()
        {
            var @this = this;
            @this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        void IPrepare.Prepare()
        {
            this._displayList.Prepare();
        }

        void IPrepare.Render()
        {
            var charRenderObject = this;
            charRenderObject.Render();
        }
    }
    /// <summary>
    /// One line of text: its glyph objects in character order, a display list built from them, and
    /// a bounding box cached per context.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class StringRenderObject : IBoundary3d, IPrepare, IDisposable
    {
        internal Font _font;

        internal CompositeDisplayList _displayList;

        internal CharRenderObject[] _charRender;

        internal Dictionary<MGL.IContext, Box3d> _box;

        internal bool _disposed;

        /// <summary>
        /// One glyph object per distinct character, shared by its repeats; the line's list calls
        /// the glyph lists one after another.
        /// </summary>
        internal StringRenderObject(string str, Font font, bool use_bitmap)
        {
            this._font = font;
            var dic = new Dictionary<char, CharRenderObject>();
            // Seq.filter is lazy, so MissingCharFilter sees the entries added for earlier
            // characters and each distinct character gets exactly one CharRenderObject. Example:
            // the string aba yields objects for a and b only.
            SeqModule.Iterate<char>(new TextMetrics.CharRenderObjectAdder(font, use_bitmap, dic), SeqModule.Filter<char>(new TextMetrics.MissingCharFilter(dic), str));
            // Maps every position back through the dictionary. For aba, _charRender is [a, b, a],
            // and both a entries are the same instance.
            this._charRender = SeqModule.ToArray<CharRenderObject>(SeqModule.Map<char, CharRenderObject>(new TextMetrics.CharRenderObjectLookup(dic), str));
            this._box = new Dictionary<MGL.IContext, Box3d>();
            // The children list has one entry per position, repeats included. Preparing a repeated
            // glyph again finds its list already cached for the context.
            FSharpList<IPrepare> children = SeqModule.ToList<IPrepare>(SeqModule.Map<CharRenderObject, IPrepare>(new TextMetrics.CharToPrepare(), this._charRender));
            this._displayList = new CompositeDisplayList(new TextMetrics.StringDisplayListBuilder(this._charRender), children);
        }

        internal void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    var charRender = this._charRender;
                    // Repeated characters share an instance, so the same object can be disposed
                    // more than once. Its _disposed check turns the extra calls into no-ops.
                    SeqModule.Iterate<CharRenderObject>(new TextMetrics.CharDisposer(), charRender);
                    ((IDisposable)this._displayList).Dispose();
                }
            }
            this._disposed = true;
        }

        internal Box3d GetBoundingBox()
        {
            // An empty line has no glyphs and reports Box3d.Null.
            if (this._charRender.Length == 0)
            {
                return Box3d.Null;
            }

            // Ref cells let CharRangeUpdater carry min and the x, y and z ranges from one
            // character to the next.
            var min = new FSharpRef<Point2d>(Point2d.Zero);
            var xRange = new FSharpRef<Range>(default(Range));
            var yRange = new FSharpRef<Range>(default(Range));
            var zRange = new FSharpRef<Range>(default(Range));
            var charRender = this._charRender;
            SeqModule.Iterate<CharRenderObject>(new TextMetrics.CharRangeUpdater(this, min, xRange, yRange, zRange), charRender);
            return new Box3d(xRange.contents, yRange.contents, zRange.contents);
        }

        internal void Dispose()
        {
            var @this = this;
            @this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal void Render()
        {
            this._displayList.Render();
        }

        internal void Prepare()
        {
            this._displayList.Prepare();
        }

        internal Box3d BoundingBox
        {
            get
            {
                var @this = this;
                var box = Box3d.Null;
                var currentContext = MGL.CurrentContext;
                // With no current GL context, nothing is computed or cached, and Box3d.Null is
                // returned.
                if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<MGL.IContext>(currentContext, null))
                {
                    // Each context's box is computed on first request, then reused and never
                    // recomputed.
                    if (!@this._box.TryGetValue(MGL.CurrentContext, out box))
                    {
                        box = @this.GetBoundingBox();
                        @this._box.Add(MGL.CurrentContext, box);
                    }
                }
                return box;
            }
        }

        internal Sphere3d BoundingSphere
        {
            get
            {
                var @this = this;
                var boundingBox = @this.BoundingBox;
                return boundingBox.BoundingSphere;
            }
        }

        void IDisposable.Dispose()
        {
            var @this = this;
            @this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        void IPrepare.Render()
        {
            this._displayList.Render();
        }

        void IPrepare.Prepare()
        {
            this._displayList.Prepare();
        }

        Box3d IBoundary3d.BoundingBox
        {
            get
            {
                var stringRenderObject = this;
                return stringRenderObject.BoundingBox;
            }
        }

        Sphere3d IBoundary3d.BoundingSphere
        {
            get
            {
                var @this = this;
                var boundingBox = @this.BoundingBox;
                return boundingBox.BoundingSphere;
            }
        }
    }
    /// <summary>
    /// The Export attribute lets MEF discover this class as an ISceneFactory for Text targets.
    /// </summary>
    [Serializable]
    [Export(typeof(ISceneFactory))]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class TextSceneFactory : AbstractSceneFactory<Text>
    {
        protected override IScene Create(Text target, object[] args)
        {
            // Only DrawType.Bitmap selects bitmap glyphs. Every other type uses filled outlines.
            var useBitmap = target.Type == Text.DrawType.Bitmap;
            // One StringRenderObject per string in Content, in order. The boxes and offsets arrays
            // built next line up with it by index.
            var stringRenders = SeqModule.ToArray<StringRenderObject>(SeqModule.Map<string, StringRenderObject>(new TextMetrics.StringRenderFactory(target, useBitmap), target.Content));
            var boxes = SeqModule.ToArray<Box3d>(SeqModule.Map<StringRenderObject, Box3d>(new TextMetrics.StringBoundingBoxSelector(), stringRenders));
            // lowerY is derived from all the line boxes and then used with the lines to find one
            // vertical offset for the block.
            var lowerY = TextMetrics.GetFirstNegatedLowerY(boxes);
            var verticalOffset = TextMetrics.GetVerticalOffset(target, stringRenders, lowerY);
            // Each line's horizontal offset comes from its own box, so lines of different widths
            // are placed separately.
            var horizontalOffsets = Array.ConvertAll<Box3d, double>(boxes, box => TextMetrics.GetBoxHorizontalOffset(target, box));
            // The scene's draw action is TextLayoutState.Invoke, closed over the lines and offsets
            // computed here, so the layout is fixed when the scene is created.
            return GraphicsUT.CreateScene(new Action<ISceneContext>(new TextMetrics.TextLayoutState(target, stringRenders, verticalOffset, horizontalOffsets).Invoke));
        }
    }
}
