/*
 * Declares the contract for an object that renders a frame and owns releasable resources.
 */
using System;

namespace MoNo.OpenGL.Impl
{
    interface IRenderer : MGL.IContextual, IDisposable
    {
        void Render();
    }
}
