/*
 * Draws Text one character at a time in the GLUT stroke roman font; GLUT moves the modelview
 * matrix past each glyph, so the characters line up.
 */
using MoNo.OpenGL;

namespace MoNo.Graphics.Scenes
{
  public class TextScene : IScene
  {
    public string Text
    {
      get { return _text; }
      set { _text = value; }
    }
    private string _text = "";

    public TextScene()
    {
    }
    public TextScene(string text)
    {
      _text = text;
    }
    public void Draw(ISceneContext context)
    {
      // Text must not be null here, or foreach throws.
      foreach (var ch in _text)
      {
        GLUT.glutStrokeCharacter(GLUT.GLUT_STROKE_ROMAN, ch);
      }
    }
  }
}
