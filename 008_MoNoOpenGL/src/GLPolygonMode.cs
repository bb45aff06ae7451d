namespace MoNo.OpenGL
{
    /// <summary>Specifies how polygons are rasterized. 
    /// The default value for both <see cref="GLFace.Front"/> and <see cref="GLFace.Back"/> is <see cref="GLPolygonMode.Fill"/>.</summary>
    public enum GLPolygonMode : uint
    {
        /// <summary>polygon vertices that are marked as the start of a boundary edge are drawn as points</summary>
        Point = 0x1B00,
        /// <summary>boundary edges of the polygon are drawn as line segments</summary>
        Line = 0x1B01,
        /// <summary>the interior of the polygon is filled</summary>
        Fill = 0x1B02
    }
}
