using System;
using Microsoft.FSharp.Core;
using MoNo;
using MoNo.Graphics;

namespace MoNo.Ctrl
{
    public interface ICommandContext : IContRunner
    {
        OperationDriver OperationDriver { get; }
        IViewContext ViewContext { get; }
    }
}
namespace MoNo.Graphics
{
    /// <summary>
    /// very basic features of viewport operator
    /// </summary>
    [Serializable()]
    public abstract class AbstractViewOperationPlugin<T> : IViewOperationPlugin where T : ViewOperation
    {
        /// <summary>
        /// The typed operation; the explicit IViewOperationPlugin.Operation returns this same
        /// value.
        /// </summary>
        public abstract T ViewOperation { get; }

        ViewOperation IViewOperationPlugin.Operation
        {
            get
            {
                return ViewOperation;
            }
        }

        public abstract string Key
        {
            get;
        }

        public abstract string Name
        {
            get;
        }
    }

    /// <summary>
    /// The standard view operation, under the key "Default".
    /// </summary>
    [Serializable]
    [System.ComponentModel.Composition.Export(typeof(IViewOperationPlugin))]
    public class DefaultViewOperationPlugin : AbstractViewOperationPlugin<StandardViewOperation>
    {
        internal StandardViewOperation viewOpt = new StandardViewOperation();

        public override StandardViewOperation ViewOperation
        {
            get { return viewOpt; }
        }

        public override string Key
        {
            get { return "Default"; }
        }

        public override string Name
        {
            get { return "Standard"; }
        }
    }

    [Serializable]
    public class FbContext : IDisposable
    {
        /// <summary>
        /// the view must associated with the OpenGL rendering context in the current thread.
        /// </summary>
        public FbContext(IView view, MoNo.OpenGL.MGL.IFramebuffer fb)
        {
            this.scope = view.SceneContext.Push();

            this.fb = fb;
            // The returned IDisposable keeps the framebuffer bound until Dispose.
            this.fbbind = this.fb.Bind();
        }

        public void Dispose()
        {
            // Unbind first, then leave the scope, the reverse of the constructor.
            fbbind.Dispose();
            scope.Dispose();
        }
        /// <summary>
        /// Takes over a framebuffer already bound (fbbind) with a scene begun in it (scope).
        /// </summary>
        public FbContext(MoNo.OpenGL.MGL.IFramebuffer fb, IDisposable fbbind, IScope scope)
        {
            this.fb = fb;
            this.fbbind = fbbind;
            this.scope = scope;
        }

        public ISceneContext SceneContext
        {
            get { return scope.SceneContext; }
        }

        internal IScope scope;
        internal IDisposable fbbind;
        internal MoNo.OpenGL.MGL.IFramebuffer fb;
    }

    /// <summary>
    /// the color map scene which can decode a selection color to an id
    /// </summary>
    public interface IColorMapScene : IScene
    {
        /// <summary>
        /// Returns None for a colour that does not map to any id.
        /// </summary>
        FSharpOption<int> TryDecodeFromColor(MoNo.Color3b p0);
    }

    internal interface IPrepare : IDisposable
    {
        void Prepare();
        void Render();
    }

    /// <summary>
    /// * very basic features of viewport operator
    /// </summary>
    public interface IViewOperationPlugin
    {
        ViewOperation Operation
        {
            get;
        }
        string Key
        {
            get;
        }
        string Name
        {
            get;
        }
    }
}
