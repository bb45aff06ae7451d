namespace MoNo.OpenGL
{
    /// <summary>
    /// Primitive modes passed to begin or draw calls; LineLoop is 2 and LineStrip is 3, so member
    /// order does not match numeric order. N is the number of vertices submitted.
    /// </summary>
    public enum GLPrimType : uint
    {
        /// <summary>Each vertex drawn by glDrawArrays or glDrawElements is interpreted as a point.</summary>
        Points = 0,
        /// <summary>
        /// The vertices 2 * n - 1 and 2 * n are interpreted as defining a line segment, 
        /// for n = 1, 2, …, N/2. If N is odd, the last vertex is ignored.
        /// </summary>
        Lines = 1,
        /// <summary>
        /// The vertices n and n + 1 are interpreted as defining a line segment, 
        /// for n = 1, 2, …, N – 1.
        /// </summary>
        LineStrip = 3,
        /// <summary>Same as <see cref="LineStrip"/>, but there is also a line segment is drawn between vertex N and vertex 1.</summary>
        LineLoop = 2,
        /// <summary>
        /// The vertices 3 * n – 2, 3 * n – 1 and 3 * n are interpreted as defining a triangle, 
        /// for n = 1, 2, …, N/3. If N isn’t a multiple of three, the last few vertices are ignored.
        /// </summary>
        Triangles = 4,
        /// <summary>
        /// The vertices n, n + 1, and n + 2 are interpreted as defining a triangle, 
        /// for n = 1, 2, …, N – 2.
        /// </summary>
        TriangleStrip = 5,
        /// <summary>The vertices 1, n + 1 and n + 2 are interpreted as defining a triangle, for n = 1, 2, …, N – 2.</summary>
        TriangleFan = 6,
        /// <summary>
        /// The vertices 4 * n – 3, 4 * n – 2, 4 * n – 1 and 4 * n are interpreted as defining a quadrilateral, 
        /// for n = 1, 2, …, N/4. If N isn’t a multiple of four, the last few vertices are ignored.
        /// </summary>
        Quads = 7,
        /// <summary>
        /// The vertices n, n + 1, n + 3 and n + 2 are interpreted as defining a quadrilateral, 
        /// for n = 1, 3, 5, …, N – 3.
        /// </summary>
        QuadStrip = 8,
        /// <summary>
        /// The vertices 1, 2, …, N are interpreted as defining an N-sided convex polygon.
        /// Only convex polygons are supported.
        /// </summary>
        Polygon = 9
    }
}
