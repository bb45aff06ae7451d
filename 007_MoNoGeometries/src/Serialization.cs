/*
 * Stores arrays of triangles in binary form: a 32-bit element count, then each triangle's three
 * points. The points are written with WriteMonoData and read back with ReadMonoData in the same
 * Point1, Point2, Point3 order. WriteTriangles and ReadTriangles are the matching pair, and
 * WriteTriangle and ca handle one element each.
 */
namespace MoNo.Geometries
{
    using System;
    using System.IO;
    using Operators = global::Microsoft.FSharp.Core.Operators;
    using CompilationMappingAttribute = global::Microsoft.FSharp.Core.CompilationMappingAttribute;
    using SourceConstructFlags = global::Microsoft.FSharp.Core.SourceConstructFlags;
    
    [global::Microsoft.FSharp.Core.AutoOpen, CompilationMappingAttribute(SourceConstructFlags.Module)]
    internal static partial class Serialization
    {
        /// <summary>
        /// Writes the three corners with no count or separator, so a reader must already know how
        /// many triangles follow.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] {1, 1})]
        internal static void WriteTriangle<TPoint>(global::System.IO.BinaryWriter @this, global::MoNo.Geometries.Triangle<TPoint> triangle) where TPoint : global::MoNo.IPoint3d
        {
            global::MoNo.IO.SerializationExtensions.WriteMonoData(@this, triangle.Point1);
            global::MoNo.IO.SerializationExtensions.WriteMonoData(@this, triangle.Point2);
            global::MoNo.IO.SerializationExtensions.WriteMonoData(@this, triangle.Point3);
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] {1, 1})]
        internal static void WriteTriangles<TPoint>(global::System.IO.BinaryWriter @this, global::MoNo.Geometries.Triangle<TPoint>[] tris) where TPoint : global::MoNo.IPoint3d
        {
            // The Int32 count comes first so ReadTriangles can size its array before reading any
            // points; an empty array writes only this count.
            @this.Write(tris.Length);
            int index = 0;
            while (index < tris.Length)
            {
                global::MoNo.Geometries.Serialization.WriteTriangle<TPoint>(@this, tris[index]);
                index++;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] {1, 0})]
        internal static global::MoNo.Geometries.Triangle<TPoint>[] ReadTriangles<TPoint>(global::System.IO.BinaryReader reader) where TPoint : struct, global::MoNo.IPoint3d
        {
            // A negative count is rejected with ArgumentException before any allocation; a count
            // of 0 yields an empty array.
            int count = reader.ReadInt32();
            bool isNegative = count < 0;
            if (isNegative)
            {
                throw new global::System.ArgumentException(Microsoft.FSharp.Core.LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count");
            }
            global::MoNo.Geometries.Triangle<TPoint>[] result = new global::MoNo.Geometries.Triangle<TPoint>[count];
            int last = count - 1;
            int index = 0;
            // The guard skips the do-while when count is 0; otherwise the loop runs once per index
            // from 0 to count - 1, and each call takes three points from the stream.
            if (index <= last)
            {
                do
                {
                    result[index] = global::MoNo.Geometries.Serialization.ca<TPoint>(reader, index);
                    index++;
                }
                while (index != last + 1);
            }
            return result;
        }

        /// <summary>
        /// Reads one triangle in the order WriteTriangle wrote it: Point1, Point2, Point3. The
        /// index of the element being read is not needed.
        /// </summary>
        internal static global::MoNo.Geometries.Triangle<TPoint> ca<TPoint>(global::System.IO.BinaryReader reader, int index) where TPoint : struct, global::MoNo.IPoint3d
        {
            TPoint point1 = global::MoNo.IO.SerializationExtensions.ReadMonoData<TPoint>(reader);
            TPoint point2 = global::MoNo.IO.SerializationExtensions.ReadMonoData<TPoint>(reader);
            // The third point is read inside the argument list, after point1 and point2, and C#
            // evaluates arguments left to right, so the stream order is kept.
            return new global::MoNo.Geometries.Triangle<TPoint>(point1, point2, global::MoNo.IO.SerializationExtensions.ReadMonoData<TPoint>(reader));
        }
    }
}
