/*
 * The least a view must offer: events, scenes, cursor and redraw; ViewProxy implements it for
 * other targets.
 */
using System.Windows.Forms;
using System.Drawing;

namespace MoNo.Graphics
{
    public interface IViewContext
    {
        IViewEvents Events { get; }
        ISceneHolder Scenes { get; }
        Cursor Cursor { get; set; }
        void Invalidate();
        void Refresh();
    }
}
