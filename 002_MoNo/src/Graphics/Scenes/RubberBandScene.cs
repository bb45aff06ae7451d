/*
 * Draws a temporary overlay with XOR logic, where drawing the same scene twice erases it. Each
 * Draw redraws the previous scene to remove it, draws the current one, then makes the current
 * scene the previous one and clears it.
 */
using MoNo.Graphics;
using MoNo.OpenGL;

namespace MoNo.Graphics.Scenes
{
  public struct RubberBandScene : IScene
  {
    IScene _previous;
    IScene _current;

    public IScene CurrentScene
    {
      get { return _current; }
      set { _current = value; }
    }

    public void Clear()
    {
      _previous = null;
      _current = null;
    }

    public void Draw(ISceneContext context)
    {
      GL.glEnable(GLUT.GL_COLOR_LOGIC_OP);
      GL.glLogicOp(GLUT.GL_XOR);

      if (_previous != null)
      {
        _previous.Draw(context);
      }
      if (_current != null)
      {
        _current.Draw(context);
      }

      GL.glDisable(GLUT.GL_COLOR_LOGIC_OP);

      // CurrentScene must be set again before every Draw, or the old scene is erased with nothing
      // to replace it. Because this is a struct, the shift is lost if Draw runs on a copy.
      _previous = _current;
      _current = null;
    }
  }
}
