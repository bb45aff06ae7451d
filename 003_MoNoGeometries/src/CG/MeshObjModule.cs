using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using MoNo;
using GeoFacet = MoNo.Geometries.Facet;

namespace MoNo.Geometries.CG
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class MeshObjModule
  {
    /// <summary>
    /// One unnamed part over all points, one triangle per facet.
    /// </summary>
    internal static MeshObj ofPoints(Point3f[] points, FSharpOption<Immutarray<Vector3f>> normals, Immutarray<GeoFacet> facets)
    {
      // Facet indices are kept as they are. The vertex list below is the identity, so they also
      // index the points directly.
      Triangle[] tris = facets.Select(f => new Triangle(f.vtx1, f.vtx2, f.vtx3)).ToArray();
      // Vertices is 0, 1, ..., n-1, so for 4 points it is [0, 1, 2, 3]. Normals, when given,
      // therefore need one entry per point. The texture map and material are None.
      var part = new MeshPart("", new Immutarray<int>(Enumerable.Range(0, points.Length).ToArray()), normals, null, null,
        new Immutarray<Triangle>(tris), new Immutarray<Quad>(new Quad[0]), new Immutarray<Polygon>(new Polygon[0]));
      return new MeshObj("", new Immutarray<Point3f>(points), new Immutarray<MeshPart>(new[] { part }));
    }

    public static MeshObj ofMesh3d(IMesh<Point3d> mesh)
    {
      // Each vertex is narrowed to float, and no normals are passed.
      return ofPoints(mesh.Vertices.Select(p => p.To3f()).ToArray(), null, mesh.Facets);
    }

    public static MeshObj ofMesh3f(IMesh<Point3f> mesh)
    {
      return ofPoints(mesh.Vertices.ToArray(), null, mesh.Facets);
    }

    public static MeshObj ofMeshNormal3d(IMesh<PointNormal3d> mesh)
    {
      // Normals and points are read from the same vertex list, so entry i of each belongs to the
      // same vertex.
      Vector3f[] normals = mesh.Vertices.Select(v => v.Normal.To3f()).ToArray();
      return ofPoints(mesh.Vertices.Select(v => v.Point.To3f()).ToArray(), FSharpOption<Immutarray<Vector3f>>.Some(new Immutarray<Vector3f>(normals)), mesh.Facets);
    }

    public static MeshObj ofMeshNormal3f(IMesh<PointNormal3f> mesh)
    {
      Vector3f[] normals = mesh.Vertices.Select(v => v.Normal).ToArray();
      return ofPoints(mesh.Vertices.Select(v => v.Point).ToArray(), FSharpOption<Immutarray<Vector3f>>.Some(new Immutarray<Vector3f>(normals)), mesh.Facets);
    }

    /// <summary>
    /// The part's faces as triangles over the part's own vertex indices: a quad gives two, a
    /// polygon of n corners gives a fan of n - 2.
    /// </summary>
    internal static IEnumerable<GeoFacet> partFacets(MeshPart part)
    {
      foreach (Triangle t in part.Triangles)
        yield return new GeoFacet(t.v1, t.v2, t.v3);
      foreach (Quad q in part.Quads)
      {
        // The quad is cut along the v1 to v3 diagonal: (v1, v2, v3) and (v1, v3, v4).
        yield return new GeoFacet(q.v1, q.v2, q.v3);
        yield return new GeoFacet(q.v1, q.v3, q.v4);
      }
      // A fan from the first corner: [a, b, c, d, e] gives (a, b, c), (a, c, d) and (a, d, e). A
      // polygon with fewer than three corners gives no triangles.
      foreach (Polygon p in part.Polygons)
        for (int i = 2; i < p.Vertices.Length; i++)
          yield return new GeoFacet(p.Vertices[0], p.Vertices[i - 1], p.Vertices[i]);
    }

    internal static Point3f[] partPoints(MeshObj mobj, MeshPart part)
    {
      // Point i of the result is the object point at the part's i-th vertex, so part-local facet
      // indices stay valid. Vertices [5, 2] give [points[5], points[2]].
      return part.Vertices.Select(i => mobj.Points[i]).ToArray();
    }

    /// <summary>
    /// All parts joined into one mesh over all the object's points.
    /// </summary>
    public static Mesh<Point3f> toMesh3f(MeshObj mobj)
    {
      // Facet indices are part-local, and mapping them through part.Vertices makes them object
      // point indices: with vertices [7, 9, 4], facet (0, 1, 2) becomes (7, 9, 4). Points that no
      // part uses stay in the mesh.
      GeoFacet[] facets = mobj.Parts.SelectMany(part => partFacets(part).Select(f =>
        new GeoFacet(part.Vertices[f.vtx1], part.Vertices[f.vtx2], part.Vertices[f.vtx3]))).ToArray();
      return new Mesh<Point3f>(mobj.Points.ToArray(), facets);
    }

    public static Mesh<Point3d> toMesh3d(MeshObj mobj)
    {
      return Mesh.toMesh3d(toMesh3f(mobj));
    }

    /// <summary>
    /// Each part gets one smoothed normal per vertex, worked out from its own faces only.
    /// </summary>
    public static MeshObj toSmooth(MeshObj mobj)
    {
      MeshPart[] parts = mobj.Parts.Select(part =>
      {
        // The mesh holds only this part's points and faces, so the smoothing never mixes faces of
        // different parts.
        Mesh<PointNormal3d> smooth = Mesh.toSmooth(new Mesh<Point3f>(partPoints(mobj, part), partFacets(part).ToArray()));
        var normals = new Immutarray<Vector3f>(smooth.Vertices.Select(v => v.Normal.To3f()).ToArray());
        // Only the normals are replaced. Every other part field is kept, and the object's points
        // are passed on unchanged.
        return new MeshPart(part.Name, part.Vertices, FSharpOption<Immutarray<Vector3f>>.Some(normals), part.TexMap, part.Material, part.Triangles, part.Quads, part.Polygons);
      }).ToArray();
      return new MeshObj(mobj.Name, mobj.Points, new Immutarray<MeshPart>(parts));
    }

    /// <summary>
    /// One object per part, holding only the points that part uses.
    /// </summary>
    public static IEnumerable<MeshObj> decompose(MeshObj mobj)
    {
      return mobj.Parts.Select(part =>
      {
        Point3f[] points = partPoints(mobj, part);
        // The points are now only this part's, so the vertex list becomes the identity. Faces,
        // normals and texture coordinates index vertices, so they stay valid without change.
        var single = new MeshPart(part.Name, new Immutarray<int>(Enumerable.Range(0, points.Length).ToArray()), part.Normals, part.TexMap, part.Material, part.Triangles, part.Quads, part.Polygons);
        return new MeshObj(part.Name, new Immutarray<Point3f>(points), new Immutarray<MeshPart>(new[] { single }));
      }).ToArray();
    }

    public static IEnumerable<Mesh<Point3f>> decomposeToMesh3f(MeshObj mobj)
    {
      // Each mesh holds only its part's points, with facets that index them.
      return mobj.Parts.Select(part => new Mesh<Point3f>(partPoints(mobj, part), partFacets(part).ToArray())).ToArray();
    }

    public static IEnumerable<Mesh<Point3d>> decomposeToMesh3d(MeshObj mobj)
    {
      return decomposeToMesh3f(mobj).Select(mesh => Mesh.toMesh3d(mesh)).ToArray();
    }

    /// <summary>
    /// A part with normals gives a mesh of point-normal vertices, any other a mesh of points.
    /// </summary>
    public static IEnumerable<TriMesh> decomposeToTriMesh(MeshObj mobj)
    {
      return mobj.Parts.Select(part =>
      {
        Point3f[] points = partPoints(mobj, part);
        GeoFacet[] facets = partFacets(part).ToArray();
        // A None option is null, so this test means the part has no normals.
        if (part.Normals == null)
          return TriMesh.NewTriMesh3f(new Mesh<Point3f>(points, facets));
        Immutarray<Vector3f> normals = part.Normals.Value;
        // normals[i] goes with points[i] because both follow the part's vertex order. The normals
        // must have at least as many entries as the part has vertices.
        return TriMesh.NewTriMeshNormal3f(new Mesh<PointNormal3f>(points.Select((p, i) => new PointNormal3f(normals[i], p)).ToArray(), facets));
      }).ToArray();
    }
  }
}
