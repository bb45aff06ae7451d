/*
 * A context-bound object whose CreateCurrent calls a supplied factory for an IRenderer. Render
 * draws only when Current is an IRenderer and otherwise does nothing. The one-argument constructor
 * passes an empty dispose action.
 */
using System;

namespace MoNo.OpenGL.Impl
{
    internal class RenderObject : GLObject, MGL.IRenderObject
    {
        private readonly System.Func<IRenderer> _generateRenderer;


        public RenderObject(Func<IRenderer> generateRenderer, System.Action disposeAction) : base(disposeAction) { _generateRenderer = generateRenderer; }
        public RenderObject(Func<IRenderer> generateRenderer) : this(generateRenderer, () => { }) { }


        protected override MGL.IContextual CreateCurrent() { return _generateRenderer(); }


        public void Render() { var renderer = Current as IRenderer; if(renderer != null) { renderer.Render(); } }
    }
}
