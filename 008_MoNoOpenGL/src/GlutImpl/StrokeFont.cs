/*
 * Describes a stroke font by its name, its vertical extent and its glyphs, which are indexed by
 * character code. GetFont maps a GLStrokeFont value to one of two shared font instances.
 */
namespace MoNo.OpenGL.GlutImpl
{
    internal class StrokeFont
    {
        public readonly string Name;
        public readonly double Top;
        public readonly double Bottom;
        public readonly StrokeChar[] Chars;

        public StrokeFont(string name, double top, double bottom, params StrokeChar[] chars)
        {
            this.Name = name;
            this.Top = top;
            this.Bottom = bottom;
            this.Chars = chars;
        }

        public static StrokeFont GetFont(uint font)
        {
            switch (font)
            {
                case (uint)GLStrokeFont.Roman:
                    return glutStrokeRoman.Instance;
                case (uint)GLStrokeFont.MonoRoman:
                    return glutStrokeMonoRoman.Instance;
                // Any value other than the two listed fonts gives null, which callers have to
                // check.
                default: return null;
            }
        }
    }
}
