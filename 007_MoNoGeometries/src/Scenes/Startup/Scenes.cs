/*
 * Turns mesh facets and segment soups into flat vertex data and GPU scene objects, and wraps the
 * drawing of single shapes as small callable objects. Facets.toVertexArray expands every facet
 * into three consecutive indices through VertexAt. CreateScenes walks a mesh in chunks of at most
 * 33333 facets, building one triangle scene per chunk and continuing through CreateScenesClosure.
 * ColoredMeshSequence is a resumable enumerator that yields three coloured, normal-carrying
 * vertices per facet; its pc field records where to resume, and it holds the facet enumerator
 * until the end or Close. BreathSceneSequence yields a BreathScene's src and then its scene.
 */
using System;
using System.Collections.Generic;
using MoNo;
using MoNo.Graphics;
using MoNo.Geometries.Scenes;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MoNo.OpenGL;
using Microsoft.FSharp.Core.CompilerServices;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace MoNo.Geometries.Scenes.Startup
{
    static class CG
    {
        /// <summary>
        /// One decoration instance, built once and shared by every reader of this field.
        /// </summary>
        internal readonly static IDecoration highlightDecoration;
        internal static Int32 init;

        /// <summary>
        /// The static constructor runs before any static member is first read, so
        /// highlightDecoration is never observed unset.
        /// </summary>
        static CG()
        {
            highlightDecoration = new MoNo.Geometries.Scenes.CG.MeshObjHighlightDecoration();
        }
    }
}
namespace MoNo.Geometries.Scenes
{
    internal static class Facets
    {
        /// <summary>
        /// Treats the facets as a flat list of corner slots: slot i is corner i % 3 of facet i / 3,
        /// so i = 7 gives corner 1 of facet 2. i must lie in [0, 3 * facets.Length).
        /// </summary>
        internal static Int32 VertexAt(Immutarray<Facet> facets, Int32 i)
        {
            var facet = facets[i / 3];
            return facet.GetVertex(i % 3);
        }
        /// <summary>
        /// Produces one index per corner, so facet k fills slots 3k to 3k+2; an empty facet array
        /// gives an empty index array that is still tagged as Triangles.
        /// </summary>
        internal static MGL.Array<Int32> toVertexArray(Immutarray<Facet> facets)
        {
            var dataType = GLPrimType.Triangles;
            var num = 3 * facets.Length;
            // num can only be negative if 3 * facets.Length overflows Int32, which happens above
            // roughly 715 million facets; the exception then names the parameter "count".
            if (num < 0)
            {
                throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count");
            }
            var data = new Int32[num];
            var type = dataType;
            int num2;
            // Counts i from 0 to num - 1 through num2; when num is 0 the body never runs.
            for (int i = 0; i <= num - 1; i = num2 + 1)
            {
                data[i] = VertexAt(facets, i);
                num2 = i;
            }
            // The Triangles tag tells consumers to read every three indices as one triangle,
            // matching the layout built by VertexAt.
            return new MGL.Array<int>(type, data);
        }
    }
}
namespace MoNo.Geometries.Scenes
{
    internal static partial class SceneBuilders
    {
        /// <summary>
        /// Reads the soup as a flat list of endpoints: an even i gives P1 of segment i / 2 and an
        /// odd i gives P2, so i = 5 gives P2 of segment 2.
        /// </summary>
        internal static Point3d SegmentPoint(Soup<Segment3d> soup, Int32 i)
        {
            Segment3d segment3d;
            if (i % 2 == 0)
            {
                segment3d = soup.Items[i / 2];
                return segment3d.P1;
            }
            segment3d = soup.Items[i / 2];
            return segment3d.P2;
        }
        /// <summary>
        /// Prepends triangle scenes for facets from facetIndex onward onto scenes. Each scene holds
        /// at most 100000 / 3 = 33333 facets, which is 99999 vertices. For example, 70000 facets
        /// starting at 0 give chunks of 33333, 33333 and 3334; the call at index 70000 then finds
        /// nothing left. Because each chunk is consed on, the last chunk ends up at the head.
        /// facetIndex must not exceed mesh.Facets.Length.
        /// </summary>
        internal static FSharpList<IVertexArrayScene> CreateScenes<TPoint>(IMesh<TPoint> mesh, Int32 facetIndex, FSharpList<IVertexArrayScene> scenes) where TPoint : IPoint3d
        {
            // Binds the mesh so that the tail call at the end can pass only the next index and the
            // growing list.
            var x = new CreateScenesClosure<TPoint>(mesh);
            Int32 x2;
            var num = 100000 / 3;
            var num2 = mesh.Facets.Length - facetIndex;
            // x2 becomes min(chunk cap, remaining facets).
            if (num < num2)
            {
                x2 = num;
            }
            else
            {
                x2 = num2;
            }
            var num3 = x2;
            // Base case: no facets remain, so the accumulated list is returned unchanged.
            if (num3 == 0)
            {
                return scenes;
            }
            // Each facet gets its own three vertices and no vertex is shared between facets, so
            // every triangle can carry its own normal.
            var array = new PointNormal3f[3 * num3];
            var num4 = 0;
            var num5 = num3 - 1;
            if (num5 >= num4)
            {
                do
                {
                    var facet = mesh.Facets[facetIndex + num4];
                    var point3d = mesh.Vertices[facet.Vertex1].Position;
                    var point3d2 = mesh.Vertices[facet.Vertex2].Position;
                    var point3d3 = mesh.Vertices[facet.Vertex3].Position;
                    var triangle = new Triangle<Point3d>(point3d, point3d2, point3d3);
                    // The normal is computed once from the three double-precision positions and
                    // copied to all three corners, so each triangle shades flat.
                    var vector3f = Extensions.To3f(triangle.Normal);
                    array[3 * num4 + 0] = new PointNormal3f(vector3f, Extensions.To3f(point3d));
                    array[3 * num4 + 1] = new PointNormal3f(vector3f, Extensions.To3f(point3d2));
                    array[3 * num4 + 2] = new PointNormal3f(vector3f, Extensions.To3f(point3d3));
                    num4 = num4 + 1;
                } while (num4 != num5 + 1);
            }
            // Cons puts this chunk's scene in front of the scenes built by earlier calls.
            var scenes2 = FSharpList<IVertexArrayScene>.Cons(GraphicsUT.CreateScene(MoNo.OpenGL.GLPrimType.Triangles, array), scenes);
            // Invoking with one argument and then the list reaches the two-argument Invoke, which
            // re-enters CreateScenes at the first facet after this chunk. The depth equals the
            // number of chunks.
            return x.Invoke(facetIndex + num3).Invoke(scenes2);
        }
        /// <summary>
        /// Holds one Line3d so that drawing it can wait until a scene context is supplied; Invoke
        /// passes both to GraphicsUT.Draw.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class DrawLineClosure
        {
            public Line3d target;

            public DrawLineClosure(Line3d target)
            {
                this.target = target;
            }

            internal void Invoke(ISceneContext obj)
            {
                GraphicsUT.Draw(target, obj);
            }
        }

        /// <summary>
        /// Same deferred-draw pattern as DrawLineClosure, for a Cube3d.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class DrawCubeClosure
        {
            public Cube3d target;

            public DrawCubeClosure(Cube3d target)
            {
                this.target = target;
            }

            internal void Invoke(ISceneContext obj)
            {
                GraphicsUT.Draw(target, obj);
            }
        }

        /// <summary>
        /// Same deferred-draw pattern, for a Box3d.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class DrawBoxClosure
        {
            public Box3d target;

            public DrawBoxClosure(Box3d target)
            {
                this.target = target;
            }

            internal void Invoke(ISceneContext obj)
            {
                GraphicsUT.Draw(target, obj);
            }
        }

        /// <summary>
        /// Same deferred-draw pattern, for a Sphere3d.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class DrawSphereClosure
        {
            public Sphere3d target;

            public DrawSphereClosure(Sphere3d target)
            {
                this.target = target;
            }

            internal void Invoke(ISceneContext obj)
            {
                GraphicsUT.Draw(target, obj);
            }
        }

        /// <summary>
        /// Same deferred-draw pattern, for a Segment3d.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class DrawSegmentClosure
        {
            public Segment3d target;

            public DrawSegmentClosure(Segment3d target)
            {
                this.target = target;
            }

            internal void Invoke(ISceneContext obj)
            {
                GraphicsUT.Draw(target, obj);
            }
        }

        /// <summary>
        /// Same deferred-draw pattern, for a CodSys3d.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class DrawCodSysClosure
        {
            public CodSys3d target;

            public DrawCodSysClosure(CodSys3d target)
            {
                this.target = target;
            }

            internal void Invoke(ISceneContext obj)
            {
                GraphicsUT.Draw(target, obj);
            }
        }

        /// <summary>
        /// A two-argument function value bound to one mesh, used by CreateScenes to continue with
        /// the next chunk.
        /// </summary>
        [Serializable]
        internal class CreateScenesClosure<TPoint> : OptimizedClosures.FSharpFunc<Int32, FSharpList<IVertexArrayScene>, FSharpList<IVertexArrayScene>> where TPoint : IPoint3d
        {
            public IMesh<TPoint> mesh;

            internal CreateScenesClosure(IMesh<TPoint> mesh)
            {
                this.mesh = mesh;
            }

            public override FSharpList<IVertexArrayScene> Invoke(Int32 facetIndex, FSharpList<IVertexArrayScene> scenes)
            {
                return CreateScenes(mesh, facetIndex, scenes);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class ColoredMeshSequence : GeneratedSequenceBase<ColoredPointNormal3f>
        {
            /// <summary>
            /// v1, v2, v3 and nrm are kept as fields because the second and third vertices of a
            /// facet are emitted on later GenerateNext calls.
            /// </summary>
            public IMesh<ColoredPoint3f> mesh;

            public Facet facet;

            public ColoredPoint3f v1;

            public ColoredPoint3f v2;

            public ColoredPoint3f v3;

            public Vector3f nrm;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<Facet> @enum;

            /// <summary>
            /// Resume point: 0 not started, 2 to 4 partway through a facet, 5 finished; pc is 1
            /// only between fetching the enumerator and its first MoveNext.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Int32 pc;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ColoredPointNormal3f current;

            public ColoredMeshSequence(IMesh<ColoredPoint3f> mesh, Facet facet, ColoredPoint3f v1, ColoredPoint3f v2, ColoredPoint3f v3, Vector3f nrm, IEnumerator<Facet> @enum, Int32 pc, ColoredPointNormal3f current)
            {
                this.mesh = mesh;
                this.facet = facet;
                this.v1 = v1;
                this.v2 = v2;
                this.v3 = v3;
                this.nrm = nrm;
                this.@enum = @enum;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// Returns 1 when current holds a new vertex and 0 when the sequence has ended; next is
            /// never assigned. Trace for one facet: pc 0 opens the facet enumerator and yields v1
            /// (pc 2), then v2 (pc 3), then v3 (pc 4). The following call clears the facet fields
            /// and moves to the next facet.
            /// </summary>
            public override Int32 GenerateNext(ref IEnumerable<ColoredPointNormal3f> next)
            {
                var finished = false;
                switch (pc)
                {
                    case 1:
                        finished = true;
                        break;
                    case 2:
                        pc = 3;
                        current = new ColoredPointNormal3f(v2.Color, nrm, v2.Point);
                        return 1;
                    case 3:
                        pc = 4;
                        current = new ColoredPointNormal3f(v3.Color, nrm, v3.Point);
                        return 1;
                    case 4:
                        nrm = default(Vector3f);
                        v3 = default(ColoredPoint3f);
                        v2 = default(ColoredPoint3f);
                        v1 = default(ColoredPoint3f);
                        facet = default(Facet);
                        break;
                    case 5:
                        current = default(ColoredPointNormal3f);
                        return 0;
                    default:
                        // The enumerator is opened on the first call, so each fresh enumerator
                        // walks the facets independently.
                        @enum = (mesh.Facets as IEnumerable<MoNo.Geometries.Facet>).GetEnumerator();
                        pc = 1;
                        break;
                }
                // Vertex positions give the face normal, while Color and Point feed the emitted
                // vertex.
                if (!finished && @enum.MoveNext())
                {
                    facet = @enum.Current;
                    v1 = mesh.Vertices[facet.Vertex1];
                    v2 = mesh.Vertices[facet.Vertex2];
                    v3 = mesh.Vertices[facet.Vertex3];
                    var p = v1.Position;
                    var p2 = v2.Position;
                    var p3 = v3.Position;
                    var triangle = new Triangle<Point3d>(p, p2, p3);
                    nrm = Extensions.To3f(triangle.Normal);
                    pc = 2;
                    current = new ColoredPointNormal3f(v1.Color, nrm, v1.Point);
                    return 1;
                }
                // With no more facets, the facet enumerator is released and pc is set to 5, so
                // every later call returns 0 through case 5.
                pc = 5;
                LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                @enum = null;
                pc = 5;
                current = default(ColoredPointNormal3f);
                return 0;
            }

            /// <summary>
            /// Releases the facet enumerator if the walk has started. pc is set to 5 before
            /// Dispose, so the loop ends after one pass; an exception from Dispose is captured and
            /// rethrown after the loop.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (pc != 5)
                {
                    try
                    {
                        if (pc != 0)
                        {
                            pc = 5;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                        }
                        pc = 5;
                        current = default(ColoredPointNormal3f);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }

            /// <summary>
            /// True only while pc is 1 to 4, that is, while a facet enumerator may be open and
            /// needs Close to release it.
            /// </summary>
            public override Boolean CheckClose
            {
                get
                {
                    switch (pc)
                    {
                        case 0:
                            return false;
                        case 5:
                            return false;
                        default:
                            return true;
                    }
                }
            }

            [DebuggerNonUserCode]
            public override ColoredPointNormal3f LastGenerated
            {
                get { return current; }
            }

            [DebuggerNonUserCode]
            public override IEnumerator<ColoredPointNormal3f> GetFreshEnumerator()
            {
                // Starts a new walk at pc 0 with no enumerator; only the mesh is carried over.
                return new ColoredMeshSequence(mesh, default(Facet), default(ColoredPoint3f), default(ColoredPoint3f), default(ColoredPoint3f), default(Vector3f), null, 0, default(ColoredPointNormal3f));
            }
        }

        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed partial class BreathSceneSequence<T> : GeneratedSequenceBase<Object>
        {
            /// <summary>
            /// The BreathScene whose src and scene fields are yielded, in that order.
            /// </summary>
            public BreathScene<T> @this;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Int32 pc;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Object current;

            public BreathSceneSequence(BreathScene<T> @this, Int32 pc, Object current)
            {
                this.@this = @this;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// Trace: pc 0 yields src (pc 1), pc 1 yields scene (pc 2), and pc 2 ends the sequence
            /// (pc 3). Any later call returns 0 from case 3.
            /// </summary>
            public override Int32 GenerateNext(ref IEnumerable<Object> next)
            {
                switch (pc)
                {
                    case 1:
                        pc = 2;
                        current = @this.scene;
                        return 1;
                    case 2:
                        pc = 3;
                        current = null;
                        return 0;
                    case 3:
                        current = null;
                        return 0;
                    default:
                        pc = 1;
                        current = @this.src;
                        return 1;
                }
            }

            public override void Close()
            {
                // No resource is held, so closing only jumps to the finished state; this is also
                // why CheckClose is always false.
                pc = 3;
            }

            public override Boolean CheckClose
            {
                get { return false; }
            }

            [DebuggerNonUserCode]
            public override Object LastGenerated
            {
                get { return current; }
            }

            [DebuggerNonUserCode]
            public override IEnumerator<Object> GetFreshEnumerator()
            {
                // Each fresh enumerator restarts at pc 0 over the same BreathScene.
                return new BreathSceneSequence<T>(@this, 0, null);
            }
        }
    }
}
