/*
 * Tracks a rubber-band rectangle dragged with the mouse and draws it in XOR mode. Each Draw first
 * erases the last drawn rectangle by drawing it again, then draws the new one. The mouse handlers
 * update the corners. OnPaint, OnMouseUp and Clear forget the last rectangle so that the next Draw
 * does not XOR it back onto the screen.
 */
using MoNo.OpenGL;

namespace MoNo.Graphics.Scenes
{
  public class RubberRectScene : IScene
  {
    private Box2iScene _previous = Box2iScene.Null;

    public Box2i Rectangle
    {
      get { return new Box2i(new[] { _begin, _current }); }
    }

    private bool _active = false;
    private Point2i _begin;
    private Point2i _current;

    public bool Active
    {
      get { return _active; }
    }

    public void OnMouseDown(Point2i cursor)
    {
      _active = true;
      _begin = _current = cursor;
    }

    public void OnMouseMove(Point2i cursor)
    {
      if (_active)
      {
        _current = cursor;
      }
    }

    public void OnMouseUp(Point2i cursor)
    {
      if (_active)
      {
        _active = false;
        _current = cursor;
        _previous = Box2iScene.Null;
      }
    }

    public void OnPaint()
    {
      // A full repaint has already removed the XOR rectangle, so drawing it again would bring it
      // back.
      _previous = Box2iScene.Null;
    }

    public void Clear()
    {
      _active = false;
      _begin = Point2i.Zero;
      _current = Point2i.Zero;
      _previous = Box2iScene.Null;
    }

    // 古い矩形を消して新しい矩形を描く
    public void Draw(ISceneContext context)
    {
      var current = new Box2iScene(_begin, _current);

      GL.glEnable(GLUT.GL_COLOR_LOGIC_OP);
      GL.glLogicOp(GLUT.GL_XOR);
      _previous.Draw(context);
      current.Draw(context);
      GL.glDisable(GLUT.GL_COLOR_LOGIC_OP);

      _previous = current;
    }
  }
}
