/*
 * Declares a full 3D view: the view context plus camera, scene graph and scene context, picking,
 * fitting, image capture and touch switches.
 */
using System.Windows.Forms;
using System.Drawing;
using MoNo.Graphics;
using MoNo.Core;

namespace MoNo.Graphics
{
    public interface IView : IViewContext
    {
        long MillisecondsPerFrame { get; }
        ICamera Camera { get; }
        ISceneContext SceneContext { get; }
        ISceneGraph SceneGraph { get; }

        /// <summary>
        /// Both Pick overloads take a screen area, as position and size or as a Box2i, and return a
        /// Selection.
        /// </summary>
        Selection Pick(int x, int y, int dx, int dy);
        Selection Pick(Box2i rect);

        void DrawScreenScene(IScene scene);
        void DrawWorldScene(IScene scene);

        void Fit();

        Form FindForm();

        Color BackColor { get; set; }
        ViewOperation Operation { get; set; }
        IBoundary3d FitBoundary { get; set; }

        ISceneContext CreateSceneContext(ICamera camera);

        Image GetImage();

        bool IsTouchEnabled { get; set; }
        bool IsGestureEnabled { get; set; }
    }
}
