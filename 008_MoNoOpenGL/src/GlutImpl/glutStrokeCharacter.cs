/*
 * Draws character c of a stroke font as line strips, then moves the current matrix right by its
 * advance. Unknown fonts, out-of-range codes and empty slots draw nothing.
 */
namespace MoNo.OpenGL.GlutImpl
{
  static class glutStrokeCharacter
  {
    public static void Run(uint font, int c)
    {
      var strokeFont = StrokeFont.GetFont(font);

      if (strokeFont == null)
        return;

      if (c < 0 || c >= strokeFont.Chars.Length)
        return;
      var chr = strokeFont.Chars[c];
      if (chr == null)
        return;

      foreach (var stroke in chr.Strokes)
      MGL.BeginEnd(GLPrimType.LineStrip, (gl) => gl.Vertices(stroke));

      GL.glTranslated(chr.Right, 0, 0);
    }
  }
}
