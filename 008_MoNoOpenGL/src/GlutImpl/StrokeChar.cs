/*
 * Holds one stroke-font glyph: its center and right extents, and a set of polylines that are each
 * an array of 2D points. The public constructor takes each stroke as an n-by-2 double array of x,y
 * rows and converts it to Point2d arrays. The parameterless constructor gives an empty glyph with
 * zero extents.
 */
namespace MoNo.OpenGL.GlutImpl
{
    /// <summary>
    /// Represents a single character in a stroke font
    /// </summary>
    internal class StrokeChar
    {
        public readonly double Center;
        /// <summary>
        /// glutStrokeWidth reports this value, truncated to int, as the character's width.
        /// </summary>
        public readonly double Right;

        public readonly Point2d[][] Strokes;

        private StrokeChar(double center, double right, params Point2d[][] strokes)
        {
            this.Center = center;
            this.Right = right;
            this.Strokes = strokes;
        }

        public StrokeChar(double center, double right, params double[][,] strokes)
            : this(center, right, MakeStrokes(strokes))
        {
            
        }

        public StrokeChar()
            :this(0.0, 0.0, new Point2d[0][])
        {
            
        }

        private static Point2d[][] MakeStrokes(double[][,] strokes)
        {
            var res = new Point2d[strokes.Length][];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = MakeStroke(strokes[i]);
            }

            return res;
        }

        private static Point2d[] MakeStroke(double[,] values)
        {
            // A stroke with zero columns becomes an empty array. Otherwise row i becomes the point
            // (values[i,0], values[i,1]), so a 3-by-2 array yields 3 points.
            if (values.GetLength(1) == 0) return new Point2d[0];
            var res = new Point2d[values.GetLength(0)];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = new Point2d(values[i, 0], values[i, 1]);
            }
            return res;
        }
    }
}
