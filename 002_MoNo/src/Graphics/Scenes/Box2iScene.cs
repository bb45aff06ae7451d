/*
 * Holds an integer rectangle and draws its outline as a GL line loop through its four corners,
 * skipping a null rectangle.
 */
using MoNo;
using MoNo.OpenGL;

namespace MoNo.Graphics.Scenes
{
  public struct Box2iScene : IScene
  {
    public static readonly Box2iScene Null = new Box2iScene(Box2i.Null);

    public Box2i Rect;

    public Box2iScene(Box2i r)
    {
      Rect = r;
    }

    public Box2iScene(Point2i p1, Point2i p2)
    {
      Rect = new Box2i(new [] { p1, p2 });
    }

    public void Draw(ISceneContext context)
    {
      if (Rect.IsNull) return;
      // These immediate-mode calls use whatever GL state and matrices are current; the context
      // argument is not read.
      GL.glBegin(GLUT.GL_LINE_LOOP);
      GL.glVertex2i(Rect.Lower.X, Rect.Lower.Y);
      GL.glVertex2i(Rect.Lower.X, Rect.Upper.Y);
      GL.glVertex2i(Rect.Upper.X, Rect.Upper.Y);
      GL.glVertex2i(Rect.Upper.X, Rect.Lower.Y);
      GL.glEnd();
    }
  }
}
