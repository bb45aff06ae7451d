/*
 * Wraps one glBegin/glEnd pair so that a using block can draw a primitive: the constructor begins
 * it, Dispose ends it, and everything called in between becomes part of it. The Vertex, Color,
 * Normal and TexCoord overloads unpack the library's point, vector and colour types into the
 * matching float or double GL call. The combined vertex overloads set attributes before the
 * position. Vertices feeds a sequence through the single-vertex overloads.
 */
using MoNo.OpenGL;
using System.Collections.Generic;
using System.Drawing;

namespace MoNo.OpenGL.Impl
{
	class BeginEnd : MGL.IBeginEnd
	{
		readonly GLPrimType _prim;
		public BeginEnd(GLPrimType prim)
		{
			_prim = prim;
			// The primitive type is cast straight to its GL numeric value. Only Dispose ends the
			// primitive, so the object has to be disposed for glEnd to run.
			GL.glBegin((uint)prim);
		}

		public GLPrimType PrimType { get { return _prim; } }

		public void Dispose()
		{
			GL.glEnd();
		}

		public void Vertex(double x, double y) { GL.glVertex2d(x, y); }
		public void Vertex(float x, float y) { GL.glVertex2f(x, y); }
		public void Vertex(Point2d p) { GL.glVertex2d(p.X, p.Y); }

		public void Vertex(double x, double y, double z) { GL.glVertex3d(x, y, z); }
		public void Vertex(float x, float y, float z) { GL.glVertex3f(x, y, z); }
		public void Vertex(Point3d p) { GL.glVertex3d(p.X, p.Y, p.Z); }
		public void Vertex(Point3f p) { GL.glVertex3f(p.X, p.Y, p.Z); }

		/// <summary>
		/// Normal and colour go first because GL attaches the current attribute values to a vertex
		/// at the moment the vertex call is made. Reversing the order would give this vertex the
		/// previous vertex's normal or colour.
		/// </summary>
		public void Vertex(PointNormal3f vtx) { Normal(vtx.Normal); Vertex(vtx.Point); }
		public void Vertex(ColoredPoint3f vtx) { Color(vtx.Color); Vertex(vtx.Point); }
		/// <summary>
		/// Colour, then normal, then position: both attributes must be current before the position
		/// call that consumes them.
		/// </summary>
		public void Vertex(ColoredPointNormal3f vtx) { Color(vtx.Color); Normal(vtx.Normal); Vertex(vtx.Point); }

		public void Vertex(Point3d p, Vector3d n) { Normal(n); Vertex(p); }
		public void Vertex(Point3d p, Vector3d n, Color4b c) { Color(c); Normal(n); Vertex(p); }

		public void Vertex(double x, double y, double z, double w) { GL.glVertex4d(x, y, z, w); }
		public void Vertex(float x, float y, float z, float w) { GL.glVertex4f(x, y, z, w); }

		/// <summary>
		/// Homogeneous coordinates pass W through unchanged; GL divides by W later, so (2, 4, 6, 2)
		/// lands at the same place as (1, 2, 3, 1).
		/// </summary>
		public void Vertex(HmCod3d c) { GL.glVertex4d(c.X, c.Y, c.Z, c.W); }
		public void Vertex(HmCod3f c) { GL.glVertex4f(c.X, c.Y, c.Z, c.W); }

		/// <summary>
		/// In colour-map selection mode every Color overload returns without calling GL, which
		/// leaves the current colour as it was. Normals, vertices and texture coordinates are still
		/// sent.
		/// </summary>
		public void Color(float r, float g, float b, float a) { if (!MGL.IsColorMapSelectionMode) GL.glColor4f(r, g, b, a); }
		public void Color(byte r, byte g, byte b, byte a) { if (!MGL.IsColorMapSelectionMode) GL.glColor4ub(r, g, b, a); }
		public void Color(Color4b color) { if (!MGL.IsColorMapSelectionMode) GL.glColor4ub(color.R, color.G, color.B, color.A); }
		public void Color(Color4f color) { if (!MGL.IsColorMapSelectionMode) GL.glColor4f(color.R, color.G, color.B, color.A); }
		/// <summary>
		/// System.Drawing.Color exposes its components as bytes, so this overload uses the byte
		/// variant, like Color4b.
		/// </summary>
		public void Color(System.Drawing.Color color) { if (!MGL.IsColorMapSelectionMode) GL.glColor4ub(color.R, color.G, color.B, color.A); }

		public void Normal(double x, double y, double z) { GL.glNormal3d(x, y, z); }
		public void Normal(float x, float y, float z) { GL.glNormal3f(x, y, z); }
		public void Normal(Vector3d n) { GL.glNormal3d(n.X, n.Y, n.Z); }
		public void Normal(Vector3f n) { GL.glNormal3f(n.X, n.Y, n.Z); }
		/// <summary>
		/// A direction is first turned into a vector and then goes through the double overload.
		/// </summary>
		public void Normal(Direction3d n) { Normal(n.ToVector()); }

		public void MaterialColor(GLFace face, GLMaterialColor pname, Color4f color) { MGL.SetMaterialColor(face, pname, color); }
		/// <summary>
		/// The overloads that take no face apply to both front and back faces.
		/// </summary>
		public void MaterialColor(GLMaterialColor pname, Color4f color) { MGL.SetMaterialColor(GLFace.FrontAndBack, pname, color); }

		public void MaterialShininess(GLFace face, float shininess) { MGL.SetShininess(face, shininess); }
		public void MaterialShininess(float shininess) { MGL.SetShininess(GLFace.FrontAndBack, shininess); }

		public void TexCoord(double u, double v) { GL.glTexCoord2d(u, v); }
		public void TexCoord(float u, float v) { GL.glTexCoord2f(u, v); }
		public void TexCoord(Point2d uv) { GL.glTexCoord2d(uv.X, uv.Y); }

		/// <summary>
		/// Points are emitted in enumeration order, each through the matching single Vertex
		/// overload, so per-point colours and normals keep their order too. An empty sequence emits
		/// nothing.
		/// </summary>
		public void Vertices(IEnumerable<Point2d> points) { foreach (var p in points) Vertex(p); }
		public void Vertices(IEnumerable<Point3d> points) { foreach (var p in points) Vertex(p); }
		public void Vertices(IEnumerable<Point3f> points) { foreach (var p in points) Vertex(p); }
		public void Vertices(IEnumerable<PointNormal3f> points) { foreach (var p in points) Vertex(p); }
		public void Vertices(IEnumerable<ColoredPoint3f> points) { foreach (var p in points) Vertex(p); }
		public void Vertices(IEnumerable<ColoredPointNormal3f> points) { foreach (var p in points) Vertex(p); }
		public void Vertices(IEnumerable<HmCod3d> points) { foreach (var p in points) Vertex(p); }
		public void Vertices(IEnumerable<HmCod3f> points) { foreach (var p in points) Vertex(p); }

		public void Vertices(params Point2d[] points) { foreach (var p in points) Vertex(p); }
		public void Vertices(params Point3d[] points) { foreach (var p in points) Vertex(p); }
		public void Vertices(params Point3f[] points) { foreach (var p in points) Vertex(p); }
		public void Vertices(params PointNormal3f[] points) { foreach (var p in points) Vertex(p); }
		public void Vertices(params ColoredPoint3f[] points) { foreach (var p in points) Vertex(p); }
		public void Vertices(params ColoredPointNormal3f[] points) { foreach (var p in points) Vertex(p); }
		public void Vertices(params HmCod3d[] points) { foreach (var p in points) Vertex(p); }
		public void Vertices(params HmCod3f[] points) { foreach (var p in points) Vertex(p); }

	}
}
