/*
 * PolygonMode picks one way to rasterize polygons, while PolygonStyles is a flag set that can
 * combine faces, edges and vertices.
 */
using System;

namespace MoNo.Graphics
{
    public enum PolygonMode
    {
        Point = 1,
        Line = 2,
        Fill = 3,
    }
    [Flags]
    public enum PolygonStyles
    {
        None = 0,
        Face  = 0x01,
        Edge  = 0x02,
        Vertex = 0x04,
        FaceEdge = Face | Edge,
        FaceVertex = Face | Vertex,
        EdgeVertex = Edge | Vertex,
        All = Face | Edge | Vertex
    }
}
