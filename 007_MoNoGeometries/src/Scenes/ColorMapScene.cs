/*
 * Builds a picking scene for a mesh in which every facet is drawn in a colour that encodes its
 * index, so that TryDecodeFromColor can turn such a colour back into a facet number. ofMesh
 * allocates three coloured points per facet and pins the vertex, facet and colour arrays in turn
 * through nested NativePtr.fix calls. That chain runs PinFacetsFunc, then PinColorsFunc, then
 * FillColorsFunc, which writes the colours. The filled array goes to GraphicsUT.CreateScene as
 * triangles. MeshColorMapScene draws through that scene and reverses the colour arithmetic, and
 * ColorEncoding repeats the same arithmetic without the final offset.
 */
using System;
using Microsoft.FSharp.Core;
using MoNo;
using MoNo.Geometries;
using GLPrimType = MoNo.OpenGL.GLPrimType;

namespace MoNo.Geometries.Scenes
{
    using Operators = global::Microsoft.FSharp.Core.Operators;
    using EntryPointAttribute = global::Microsoft.FSharp.Core.EntryPointAttribute;
    using CompilationArgumentCountsAttribute = global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute;
    using CompilationMappingAttribute = global::Microsoft.FSharp.Core.CompilationMappingAttribute;
    using SourceConstructFlags = global::Microsoft.FSharp.Core.SourceConstructFlags;
    
    [CompilationMappingAttribute(SourceConstructFlags.Module)]
    public static partial class ColorMapScene
    {
        public static global::MoNo.Graphics.IColorMapScene<a> ofMesh<a,T1>(a mesh) where T1 : global::MoNo.IPoint3d where a : global::MoNo.Geometries.IMesh<T1>
        {
            // Facets share no vertices in the scene: each facet takes three consecutive entries in
            // colors, so a mesh with 10 facets gets a 30-element array.
            int verticesPerFacet = 3;
            global::MoNo.ColoredPoint3f[] colors;
            a source = mesh;
            colors = global::Microsoft.FSharp.Collections.ArrayModule.ZeroCreate<global::MoNo.ColoredPoint3f>(verticesPerFacet * source.Facets.Length);
            // Pins the raw vertex array, inside which PinFacetsFunc pins the facet array and
            // PinColorsFunc the colour array before FillColorsFunc writes. Each pin is released as
            // its own fix call returns, so the addresses are valid only during these nested calls.
            global::MoNo.Geometries.Scenes.ColorMapScene.NativePtr.fix<T1[],T1,global::Microsoft.FSharp.Core.Unit>(source.Vertices.__RAW_ARRAY__, new global::MoNo.Geometries.Scenes.ColorMapScene.PinFacetsFunc<T1,a>(mesh, colors));
            // The scene is built from the filled colour array after all three pins have been
            // released.
            global::MoNo.Graphics.IVertexArrayScene scene = global::MoNo.GraphicsUT.CreateScene(GLPrimType.Triangles, colors);
            // The returned scene keeps the mesh, so a decoded index can be looked up in it through
            // Source.
            return new global::MoNo.Geometries.Scenes.ColorMapScene.MeshColorMapScene<a,T1>(mesh, scene);
        }

        [global::System.Serializable]
        internal partial class FillColorsFunc<TMesh,TPoint> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,global::Microsoft.FSharp.Core.Unit> where TPoint : global::MoNo.IPoint3d where TMesh : global::MoNo.Geometries.IMesh<TPoint>
        {
            public TMesh mesh;

            public global::System.IntPtr vertices;

            /// <summary>
            /// Address of the pinned facet array, read as Facet* in Invoke.
            /// </summary>
            public global::System.IntPtr facets;

            internal FillColorsFunc(TMesh mesh, global::System.IntPtr vertices, global::System.IntPtr facets)
            {
                this.mesh = mesh;
                this.vertices = vertices;
                this.facets = facets;
            }

            /// <summary>
            /// Gives the three corners of facet k the colour that TryDecodeFromColor turns back
            /// into k: the packing of 2^24 - k - 1, so facet 0 is white.
            /// </summary>
            public override unsafe global::Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr colors)
            {
                // Facets are read through the pinned address rather than through mesh.Facets, so
                // Invoke must run inside the fix call that pins that array.
                global::MoNo.Geometries.Facet* facet = (global::MoNo.Geometries.Facet*)this.facets.ToPointer();
                global::MoNo.ColoredPoint3f* color = (global::MoNo.ColoredPoint3f*)colors.ToPointer();
                int count = this.mesh.Facets.Length;
                for (int k = 0; k < count; k++)
                {
                    // Counting down from 16777215 gives facet k the value 2^24 - 1 - k, e.g.
                    // 16777214 for facet 1; it stays non-negative for k below 2^24.
                    int packed = 16777215 - k;
                    // The low 6 bits of packed become the top two bits of each channel, two bits
                    // per channel, and the other 18 bits fill the low six bits of red, green and
                    // blue in that order. For facet 1, packed 0xFFFFFE gives highBits 62 and
                    // lowBits 0x3FFFF, so red is 2*64+63 = 191 and green and blue are 255.
                    int highBits = packed & 63;
                    int lowBits = packed >> 6;
                    global::MoNo.Color4b col = new global::MoNo.Color4b(
                        (byte)((highBits & 3) * 64 + (lowBits & 63)),
                        (byte)((highBits >> 2 & 3) * 64 + (lowBits >> 6 & 63)),
                        (byte)((highBits >> 4 & 3) * 64 + (lowBits >> 12 & 63)),
                        (byte)255);
                    // All three corners of a facet get the same colour, so the whole triangle
                    // decodes to one index.
                    for (int i = 0; i < 3; i++)
                    {
                        // GetVertex(i) gives the vertex index of corner i, whose position is
                        // converted to single precision for the coloured point.
                        global::MoNo.Point3f point = global::MoNo.Extensions.To3f(this.mesh.Vertices[facet[k].GetVertex(i)].Position);
                        // Slot 3k+i keeps facet k's three corners together, matching the
                        // three-per-facet layout sized in ofMesh.
                        color[3 * k + i] = new global::MoNo.ColoredPoint3f(col, point);
                    }
                }
                return null;
            }
        }

        [global::System.Serializable]
        internal class PinColorsFunc<TMesh,TPoint> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,global::Microsoft.FSharp.Core.Unit> where TPoint : global::MoNo.IPoint3d where TMesh : global::MoNo.Geometries.IMesh<TPoint>
        {
            public TMesh mesh;

            public global::MoNo.ColoredPoint3f[] array;

            public global::System.IntPtr vertices;

            internal PinColorsFunc(TMesh mesh, global::MoNo.ColoredPoint3f[] array, global::System.IntPtr vertices)
            {
                this.mesh = mesh;
                this.array = array;
                this.vertices = vertices;
            }

            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr facets)
            {
                // Pins the colour array and passes its address to FillColorsFunc, together with
                // the vertex and facet addresses received from the outer pins.
                return global::MoNo.Geometries.Scenes.ColorMapScene.NativePtr.fix<global::MoNo.ColoredPoint3f[],global::MoNo.ColoredPoint3f,global::Microsoft.FSharp.Core.Unit>(this.array, new global::MoNo.Geometries.Scenes.ColorMapScene.FillColorsFunc<TMesh,TPoint>(this.mesh, this.vertices, facets));
            }
        }

        [global::System.Serializable]
        internal class PinFacetsFunc<TPoint,TMesh> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,global::Microsoft.FSharp.Core.Unit> where TPoint : global::MoNo.IPoint3d where TMesh : global::MoNo.Geometries.IMesh<TPoint>
        {
            public TMesh mesh;

            public global::MoNo.ColoredPoint3f[] array;

            internal PinFacetsFunc(TMesh mesh, global::MoNo.ColoredPoint3f[] array)
            {
                this.mesh = mesh;
                this.array = array;
            }

            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr vertices)
            {
                TMesh source = this.mesh;
                // Pins the mesh's raw facet array; the vertex address from the outer pin is
                // carried along unchanged.
                return global::MoNo.Geometries.Scenes.ColorMapScene.NativePtr.fix<global::MoNo.Geometries.Facet[],global::MoNo.Geometries.Facet,global::Microsoft.FSharp.Core.Unit>(source.Facets.__RAW_ARRAY__, new global::MoNo.Geometries.Scenes.ColorMapScene.PinColorsFunc<TMesh,TPoint>(this.mesh, this.array, vertices));
            }
        }

        [global::System.Serializable, global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto), global::System.Runtime.CompilerServices.SpecialNameAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed partial class MeshColorMapScene<TMesh,TPoint> : global::MoNo.Graphics.IColorMapScene<TMesh> where TPoint : global::MoNo.IPoint3d where TMesh : global::MoNo.Geometries.IMesh<TPoint>
        {
            /// <summary>
            /// The mesh the colours were built from, returned unchanged by Source.
            /// </summary>
            public TMesh mesh;

            public global::MoNo.Graphics.IVertexArrayScene scene;

            internal MeshColorMapScene(TMesh mesh, global::MoNo.Graphics.IVertexArrayScene scene)
            {
                this.mesh = mesh;
                this.scene = scene;
            }

            void global::MoNo.Graphics.IScene.Draw(global::MoNo.Graphics.ISceneContext sc)
            {
                // Drawing goes entirely through the vertex-array scene built in ofMesh.
                this.scene.Draw(sc);
            }

            global::Microsoft.FSharp.Core.FSharpOption<int> global::MoNo.Graphics.IColorMapScene.TryDecodeFromColor(global::MoNo.Color3b col)
            {
                int red = col.R;
                int green = col.G;
                int blue = col.B;
                // Undoes the FillColorsFunc packing: the top two bits of each channel rebuild the
                // low 6 bits of packed, and the low six bits of each channel rebuild the upper 18
                // bits, so highBits | lowBits << 6 equals 2^24 - 1 - k.
                int highBits = red / 64 | green / 64 << 2 | blue / 64 << 4;
                int lowBits = red % 64 | green % 64 << 6 | blue % 64 << 12;
                // With packed = 2^24 - 1 - k, 2^25 - packed is 2^24 + 1 + k, masking to 24 bits
                // leaves k + 1, and the minus one gives k. For facet 1, (191, 255, 255) gives
                // packed 0xFFFFFE, then 2, then 1.
                int index = (33554432 - (highBits | lowBits << 6) & 16777215) - 1;
                // Black, whose packed value is 0, is the only colour giving -1, so it decodes to
                // None; colours therefore tell apart at most 2^24 - 1 facets.
                bool isNone = index == -1;
                if (isNone)
                {
                    return null;
                }
                else
                {
                    return global::Microsoft.FSharp.Core.FSharpOption<int>.Some(index - 0);
                }
            }

            TMesh global::MoNo.Graphics.IColorMapScene<TMesh>.Source
            {
                get
                {
                    return this.mesh;
                }
            }
        }

        [CompilationMappingAttribute(SourceConstructFlags.Module)]
        internal static class ColorEncoding
        {
            /// <summary>
            /// Combines the three channels with bitwise OR into a single byte.
            /// </summary>
            internal static byte toInt1(global::MoNo.Color3b color)
            {
                return (byte)((byte)(color.R << 0) | (byte)(color.G << 0) | (byte)(color.B << 0));
            }

            /// <summary>
            /// Same arithmetic as TryDecodeFromColor without the final subtraction: a facet's
            /// colour gives k + 1 and black gives 0.
            /// </summary>
            internal static int toInt2(global::MoNo.Color3b color)
            {
                int red = color.R;
                int green = color.G;
                int blue = color.B;
                int highBits = red / 64 | green / 64 << 2 | blue / 64 << 4;
                int lowBits = red % 64 | green % 64 << 6 | blue % 64 << 12;
                return 33554432 - (highBits | lowBits << 6) & 16777215;
            }

            /// <summary>
            /// Same computation as toInt2.
            /// </summary>
            internal static int toInt(global::MoNo.Color3b col)
            {
                int red = col.R;
                int green = col.G;
                int blue = col.B;
                int highBits = red / 64 | green / 64 << 2 | blue / 64 << 4;
                int lowBits = red % 64 | green % 64 << 6 | blue % 64 << 12;
                return 33554432 - (highBits | lowBits << 6) & 16777215;
            }
        }

        [CompilationMappingAttribute(SourceConstructFlags.Module)]
        internal static class NativePtr
        {
            /// <summary>
            /// Pins target with a GCHandle for the duration of action and passes its address. The
            /// handle is freed in finally, so it is released even when action throws, and the
            /// address must not be kept after fix returns. GCHandle.Alloc with Pinned throws for
            /// objects that cannot be pinned.
            /// </summary>
            [CompilationArgumentCountsAttribute(new int[] {1, 1})]
            internal static TResult fix<TTarget,TElement,TResult>(TTarget target, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,TResult> action)
            {
                global::System.Runtime.InteropServices.GCHandle handle = global::System.Runtime.InteropServices.GCHandle.Alloc(target, global::System.Runtime.InteropServices.GCHandleType.Pinned);
                TResult result;
                try
                {
                    result = action.Invoke(handle.AddrOfPinnedObject());
                }
                finally
                {
                    handle.Free();
                }
                return result;
            }
        }
    }
}
