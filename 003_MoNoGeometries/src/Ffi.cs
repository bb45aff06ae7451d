using System;
using System.Linq;
using System.Drawing;

using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries
{
	/// <summary>
	/// Foreign Function Interface stuff for using geometries from languages that know about the C ABI 
	/// (e.g. everything but C++...)
	/// (casting to void* gets turned into just casting to IntPtr, which should be sufficient for passing pointers
	/// to byte among them while on the CLI)
	/// </summary>
	public static class Ffi
	{
		#region Points
		/// <summary>
		/// Native code reads this struct through a pointer, so the field order (position, then
		/// normal) is its memory layout. Reordering the fields breaks every native reader.
		/// </summary>
		public unsafe struct FfiPointNormal3d
		{
			internal Point3d position;
			internal Vector3d normal;

			public Point3d pos { get { return position; } }

			public Vector3d nrm { get { return normal; } }

			public FfiPointNormal3d(Point3d pos, Vector3d nrm)
			{
				this.position = pos;
				this.normal = nrm;
			}
		}
		#endregion

		#region Meshes
		/// <summary>
		/// The field order (two counts, then two pointers) is the layout native code reads. It must
		/// stay in step with the native declaration.
		/// </summary>
		public unsafe struct FfiMesh3d
		{
			internal int pointCount;
			internal int facetCount;
			internal nint pointsPtr;
			internal nint facetsPtr;

			public int npoints { get { return pointCount; } }

			public int nfacets { get { return facetCount; } }

			/// <summary>
			/// A pointer to the start of the point data.
			/// </summary>
			public nint points { get { return pointsPtr; } }

			/// <summary>
			/// A pointer to the start of the facets indexing into <seealso cref="points"/>.
			/// </summary>
			public nint facets { get { return facetsPtr; } }
			
			public unsafe FfiMesh3d(int npoints, int nfacets, Point3d* points, Facet* facets)
			{
				this.pointCount = npoints;
				this.facetCount = nfacets;
				this.pointsPtr = (nint) points;
				this.facetsPtr = (nint) facets;
			}		
		}

		public unsafe struct FfiMeshNormal3d
		{
			internal int pointCount;
			internal int facetCount;
			internal nint pointsPtr;
			internal nint facetsPtr;

			public int npoints { get { return pointCount; } }

			public int nfacets { get { return facetCount; } }

			/// <summary>
			/// A pointer to the start of the point data.
			/// </summary>
			public nint points { get { return pointsPtr; } }

			/// <summary>
			/// A pointer to the start of the facets indexing into <seealso cref="points"/>.
			/// </summary>
			public nint facets { get { return facetsPtr; } }
			
			public unsafe FfiMeshNormal3d(int npoints, int nfacets, FfiPointNormal3d* points, Facet* facets)
			{
				this.pointCount = npoints;
				this.facetCount = nfacets;
				this.pointsPtr = (nint) points;
				this.facetsPtr = (nint) facets;
			}		
		}

		public static class FfiMeshNormal3dModule
		{
			///// <summary>
			///// Read a <see cref="PointNormal3d"/> struct out of (a copy of) the data in this value. 
			///// </summary> 
			internal unsafe static PointNormal3d GetPointNormal(FfiMeshNormal3d mesh, int i)
			{
				// i is not bounds-checked, so the caller must keep it below npoints.
				var pn = ((FfiPointNormal3d*) mesh.points)[i];
				// The normal goes first here, the reverse of the FfiPointNormal3d constructor.
				return new PointNormal3d(pn.nrm, pn.pos);
			}

			internal unsafe static MoNo.Geometries.Facet GetFacet(FfiMeshNormal3d mesh, int i)
			{
				var facet = ((MoNo.Geometries.Facet*) mesh.facets)[i];
				return facet;
			}

			/// <summary>
			/// Turn an *absolute pointer to a structure somewhere* into an instance of that type via
			/// *copying out the data into a new managed structure*.
			/// 
			/// i.e. allocate and copy. potentially expensive!!
			/// </summary>
			public unsafe static MoNo.Geometries.Mesh<PointNormal3d> toMeshNormal3d(FfiMeshNormal3d* ptr)
			{
				// The header is copied once, so the counts and pointers stay fixed for the whole
				// copy.
				var m = *ptr;

				// A negative count throws before anything is allocated. A zero count gives an
				// empty array and the pointer is never read.
				if (m.npoints < 0) { throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count"); }
				var p = new PointNormal3d[m.npoints];
				for (int i = 0; i < m.npoints; ++i) 
					p[i] = GetPointNormal(m, i);

				// This check runs after the points are read, so a bad facet count throws only once
				// the point copy is done.
				if (m.nfacets < 0) { throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count"); }
				var f = new MoNo.Geometries.Facet[m.nfacets];
				for (int i = 0; i < m.nfacets; ++i)
					f[i] = GetFacet(m, i);

				return new MoNo.Geometries.Mesh<PointNormal3d>(p, f);
			}

			/// <summary>
			/// Turn an *absolute pointer* (to an instance of the struct type) into an instance of said structure type,
			/// via COPY and DEALLOCATE.
			/// 
			/// potentially expensive!!!
			/// </summary>
			public unsafe static MoNo.Geometries.Mesh<PointNormal3d> intoMeshNormal3d(FSharpFunc<nint, Unit> release, FfiMeshNormal3d* ptr)
			{
				// release gets the header pointer only after the copy has finished or thrown. It
				// runs in both cases, so the memory is never read after it is freed.
				try { return toMeshNormal3d(ptr); } finally { release.Invoke((nint)ptr); }
			}

			/// <summary>
			/// Pin some *managed* memory into a fixed statement for the duration of this call and present it
			/// as an unmanaged instance of a type which may be pointed into.
			/// </summary>
			public unsafe static /*'a*/ T convertAndPinned<T>(Mesh<PointNormal3d> src, FSharpFunc<FfiMeshNormal3d, T> f)
			{
				// The managed points are copied into FfiPointNormal3d so that native code sees the
				// position-then-normal layout.
				var points_managed_copy = src.vertices.__RAW_ARRAY__;
				if (points_managed_copy == null) { throw new ArgumentNullException("array"); }
				var points_native_copy = new FfiPointNormal3d[points_managed_copy.Length];
				for (int i = 0; i < points_managed_copy.Length; ++i) 
					points_native_copy[i] =
						new FfiPointNormal3d(points_managed_copy[i].Point,
										     points_managed_copy[i].Normal);

				// The points are pinned first, then the facets are pinned inside that call. Both
				// stay fixed only while f runs, so f must not keep either pointer.
				return NativePtr.pinned<FfiPointNormal3d, T>(points_native_copy, new PointsPinnedClosure<T>(src, f));  
			}

			internal class FacetsPinnedClosure<T> : FSharpFunc<nint, T>
			{
				public Mesh<PointNormal3d> src;
				public FSharpFunc<FfiMeshNormal3d, T> continuation;
				public nint points;

				internal FacetsPinnedClosure(Mesh<PointNormal3d> src, FSharpFunc<FfiMeshNormal3d, T> continuation, nint points)
				{
					this.src = src;
					this.continuation = continuation;
					this.points = points;
				}

				/// <summary>
				/// Both arrays are pinned here. The counts come from src, so they match the pinned
				/// arrays.
				/// </summary>
				public override unsafe T Invoke(nint facets)
				{
					return continuation.Invoke(new FfiMeshNormal3d(src.vertices.Length,
																	src.facets.Length,
																	(FfiPointNormal3d*) points,
																	(MoNo.Geometries.Facet*) facets));
				}
			}

			internal class PointsPinnedClosure<T> : FSharpFunc<nint, T>
			{
				public Mesh<PointNormal3d> src;
				public FSharpFunc<FfiMeshNormal3d, T> continuation;

				internal PointsPinnedClosure(Mesh<PointNormal3d> src, FSharpFunc<FfiMeshNormal3d, T> continuation)
				{
					this.src = src;
					this.continuation = continuation;
				}

				public override T Invoke(nint points)
				{
					// Runs while the point array is still pinned and nests the facet pinning
					// inside it.
					return NativePtr.pinned<MoNo.Geometries.Facet, T>(src.facets.__RAW_ARRAY__, new FacetsPinnedClosure<T>(src, continuation, points));
				}
			}
		}

		public static class FfiMesh3dModule
		{
			internal unsafe static Point3d GetPoint(FfiMesh3d mesh, int i)
			{
				return ((Point3d*) mesh.points)[i];
			}

			internal unsafe static MoNo.Geometries.Facet GetFacet(FfiMesh3d mesh, int i)
			{
				var facet = ((MoNo.Geometries.Facet*) mesh.facets)[i];
				return facet;
			}

			public unsafe static MoNo.Geometries.Mesh<Point3d> toMesh3d(FfiMesh3d* ptr)
			{
				var m = *ptr;

				if (m.npoints < 0) { throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count"); }
				var p = new Point3d[m.npoints];
				for (int i = 0; i < m.npoints; ++i) 
					p[i] = GetPoint(m, i);

				if (m.nfacets < 0) { throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count"); }
				var f = new MoNo.Geometries.Facet[m.nfacets];
				for (int i = 0; i < m.nfacets; ++i)
					f[i] = GetFacet(m, i);

				return new MoNo.Geometries.Mesh<Point3d>(p, f);
			}

			public unsafe static MoNo.Geometries.Mesh<Point3d> intoMesh3d(FSharpFunc<nint, Unit> release, FfiMesh3d* ptr)
			{
				try { return toMesh3d(ptr); } finally { release.Invoke((nint)ptr); }
			}

			public unsafe static /*'a*/ T pinned<T>(Mesh<Point3d> src, FSharpFunc<FfiMesh3d, T> f)
			{
				// No copy is made. The pointer goes straight into src's vertex array, so native
				// writes through it change src.
				return NativePtr.pinned<Point3d, T>(src.vertices.__RAW_ARRAY__, new PointsPinnedClosure<T>(src, f)); 
			}

			internal class FacetsPinnedClosure<T> : FSharpFunc<nint, T>
			{
				public Mesh<Point3d> src;
				public FSharpFunc<FfiMesh3d, T> continuation;
				public nint points;

				internal FacetsPinnedClosure(Mesh<Point3d> src, FSharpFunc<FfiMesh3d, T> continuation, nint points)
				{
					this.src = src;
					this.continuation = continuation;
					this.points = points;
				}

				public override unsafe T Invoke(nint facets)
				{
					// The counts come from src, so they match the pinned arrays.
					return continuation.Invoke(new FfiMesh3d(src.vertices.Length, src.facets.Length, (Point3d*) points, (MoNo.Geometries.Facet*) facets));
				}
			}

			internal class PointsPinnedClosure<T> : FSharpFunc<nint, T>
			{
				public Mesh<Point3d> src;
				public FSharpFunc<FfiMesh3d, T> continuation;

				internal PointsPinnedClosure(Mesh<Point3d> src, FSharpFunc<FfiMesh3d, T> continuation)
				{
					this.src = src;
					this.continuation = continuation;
				}

				public override T Invoke(nint points)
				{
					return NativePtr.pinned<MoNo.Geometries.Facet, T>(src.facets.__RAW_ARRAY__, new FacetsPinnedClosure<T>(src, continuation, points));
				}
			}
		}
		#endregion

		#region Polylines
		/// <summary>
		/// The field order (pointer, count, loop flag) is the layout native code reads.
		/// </summary>
		public unsafe struct FfiPolyline3d
		{
			internal nint pointsPtr;
			internal int pointCount;
			internal bool loopFlag;

			public nint points { get { return pointsPtr; } }

			public int npoints { get { return pointCount; } }

			public bool isloop { get { return loopFlag; } }
			
			public unsafe FfiPolyline3d(Point3d* points, int npoints, bool isloop)
			{
				this.pointsPtr = (nint) points;
				this.pointCount = npoints;
				this.loopFlag = isloop;
			}		
		}
		
		public static class FfiPolyline3dModule
		{
			internal unsafe static Point3d GetPoint(FfiPolyline3d pol, int i)
			{
				return ((Point3d*) pol.points)[i];
			}

			public unsafe static Polyline<Point3d> toPolyline3d(FfiPolyline3d* ptr)
			{
				var m = *ptr;

				// A negative count throws. A zero count gives an empty polyline and the pointer is
				// never read.
				if (m.npoints < 0) { throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count"); }
				var p = new Point3d[m.npoints];
				for (int i = 0; i < m.npoints; ++i)
					p[i] = GetPoint(m, i);

				return new Polyline<Point3d>(m.isloop, p); 
			}

			public unsafe static Polyline<Point3d> intoPolyline3d(FSharpFunc<nint, Unit> release, FfiPolyline3d* ptr)
			{
				// release runs after the copy, whether it succeeded or threw.
				try { return toPolyline3d(ptr); } finally { release.Invoke((nint)ptr); }
			}

			public unsafe static /*'a*/ T pinned<T>(Polyline<Point3d> src, FSharpFunc<FfiPolyline3d, T> f)
			{
				// The pointer goes into src's own point array and is valid only while f runs.
				return NativePtr.pinned<Point3d, T>(src.points.__RAW_ARRAY__, new PolylinePinnedClosure<T>(src, f)); 
			}

			internal class PolylinePinnedClosure<T> : FSharpFunc<nint, T>
			{
				public Polyline<Point3d> src;
				public FSharpFunc<FfiPolyline3d, T> continuation;

				internal PolylinePinnedClosure(Polyline<Point3d> src, FSharpFunc<FfiPolyline3d, T> continuation)
				{
					this.src = src;
					this.continuation = continuation;
				}

				public override unsafe T Invoke(nint points)
				{
					// The count and loop flag come from src, so they describe the pinned array.
					return continuation.Invoke(new FfiPolyline3d((Point3d*) points, src.points.Length, src.isLoop));
				}
			}
		}
		#endregion
	}

}
