using System.Linq;

namespace MoNo.OpenGL.GlutImpl
{
    /// <summary>
    /// Placeholder for GLUT's Roman stroke font: the glyph tables are not included, so all 128
    /// character slots are empty glyphs (no strokes, zero width) and text draws as nothing.
    /// </summary>
    internal static class glutStrokeRoman
    {
        public static readonly StrokeFont Instance = new StrokeFont("Roman", 119.05, -33.33, Enumerable.Range(0, 128).Select(c => new StrokeChar()).ToArray());
    }
}
