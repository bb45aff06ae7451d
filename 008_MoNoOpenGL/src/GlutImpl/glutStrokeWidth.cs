/*
 * Returns a character's width in a stroke font. An unknown font, a code outside Chars or a null
 * glyph gives 0.
 */
namespace MoNo.OpenGL.GlutImpl
{
    internal static class glutStrokeWidth
    {
        public static int Run(uint font, int character)
        {
            var glutFont = StrokeFont.GetFont(font);
            if (glutFont == null) return 0;
            if (character < 0 || character >= glutFont.Chars.Length) return 0;
            var strokeChar = glutFont.Chars[character];
            if (strokeChar == null) return 0;
            // The cast truncates toward zero, so a Right of 104.76 becomes 104.
            return (int) strokeChar.Right;
        }
    }
}
