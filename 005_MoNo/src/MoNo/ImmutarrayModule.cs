/*
 * Array-module helpers for Immutarray: constructors (empty, init), element-wise operations (map,
 * MapToArray, iter), reductions (max, min, sum and their By forms) and concat. Every operation
 * that takes an Immutarray, apart from concat, reads the wrapped array through __RAW_ARRAY__ and
 * raises ArgumentNullException when it is null. It then walks that array by index, so callbacks
 * and results follow element order. Operations that return an Immutarray build a fresh backing
 * array and wrap it rather than writing into the source. concat turns each input into a plain
 * array through small FSharpFunc subclasses and joins them with ArrayModule.Concat, and the nested
 * Parallel module holds counterparts of those function classes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MoNo
{
    /// <summary>
    /// ModuleSuffix and RequireQualifiedAccess make this an F# module whose functions must be
    /// called through the module name.
    /// </summary>
    [CompilationRepresentationAttribute(CompilationRepresentationFlags.ModuleSuffix)]
    [RequireQualifiedAccessAttribute()]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ImmutarrayModule
    {
        /// <summary>
        /// Allocates a new zero-length array on every call rather than returning a shared empty
        /// instance.
        /// </summary>
        public static Immutarray<a> empty<a>()
        {
            return new Immutarray<a>(new a[0]);
        }
        
        [CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
        public static Immutarray<a> init<a>(int count, FSharpFunc<int, a> initializer)
        {
            // A negative count raises ArgumentException naming count. A count of zero skips the
            // loop because its upper bound, count - 1, is -1, so the result is empty.
            if (count < 0)
            {
                Operators.Raise<Unit>(new ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count"));
            }
            a[] res = new a[count];
            // initializer is called once per index in ascending order, so init 3 (fun i -> i * i)
            // gives [0; 1; 4].
            for (int i = 0; i <= count - 1; i++)
            {
                res[i] = initializer.Invoke(i);
            }
            return new Immutarray<a>(res);
        }

        [CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
        public static b[] MapToArray<a, b>(FSharpFunc<a, b> mapping, Immutarray<a> array)
        {
            a[] source = array.__RAW_ARRAY__;
            if (source == null)
            {
                Operators.Raise<Unit>(new ArgumentNullException("array"));
            }
            int length = source.Length;
            b[] array2 = new b[length];
            for (int i = 0; i <= length - 1; i++)
            {
                array2[i] = mapping.Invoke(source[i]);
            }
            return array2;
        }

        [CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
        public static Immutarray<b> map<a, b>(FSharpFunc<a, b> mapping, Immutarray<a> array)
        {
            a[] source = array.__RAW_ARRAY__;
            if (source == null)
            {
                Operators.Raise<Unit>(new ArgumentNullException("array"));
            }
            int length = source.Length;
            b[] array2 = new b[length];
            for (int i = 0; i <= length - 1; i++)
            {
                array2[i] = mapping.Invoke(source[i]);
            }
            return new Immutarray<b>(array2);
        }

        [CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
        public static void iter<a>(FSharpFunc<a, Unit> action, Immutarray<a> array)
        {
            a[] array2 = array.__RAW_ARRAY__;
            if (array2 == null)
            {
                Operators.Raise<Unit>(new ArgumentNullException("array"));
            }
            int num = array2.Length;
            for (int i = 0; i <= num - 1; i++)
            {
                action.Invoke(array2[i]);
            }
        }
        
        public static a max<a>(Immutarray<a> array)
        {
            a[] array2 = array.__RAW_ARRAY__;
            if (array2 == null)
            {
                Operators.Raise<Unit>(new ArgumentNullException("array"));
            }
            // An empty array raises ArgumentException. Otherwise the scan is seeded with element 0
            // and compares from index 1.
            if (array2.Length == 0)
            {
                Operators.Raise<Unit>(new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array"));
            }
            a figure_ = array2[0];
            for (int i = 1; i < array2.Length; i++)
            {
                a item = array2[i];
                a current = figure_;
                // The strict greater-than keeps the earliest of equal maxima: for [3; 7; 7] the
                // element at index 1 is returned.
                if (LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic<a>(item, current))
                {
                    figure_ = item;
                }
            }
            return figure_;
        }

        public static a min<a>(Immutarray<a> array)
        {
            a[] array2 = array.__RAW_ARRAY__;
            if (array2 == null)
            {
                Operators.Raise<Unit>(new ArgumentNullException("array"));
            }
            if (array2.Length == 0)
            {
                Operators.Raise<Unit>(new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array"));
            }
            a figure_ = array2[0];
            for (int i = 1; i < array2.Length; i++)
            {
                a item = array2[i];
                a current = figure_;
                // The strict less-than keeps the first of equal minima, mirroring max.
                if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<a>(item, current))
                {
                    figure_ = item;
                }
            }
            return figure_;
        }

        public static a sum<a>(Immutarray<a> array)
        {
            a[] array2 = array.__RAW_ARRAY__;
            if (array2 == null)
            {
                Operators.Raise<Unit>(new ArgumentNullException("array"));
            }
            // The accumulator starts at the generic zero, so an empty array sums to zero instead
            // of raising.
            a value = LanguagePrimitives.GenericZeroDynamic<a>();
            for (int i = 0; i < array2.Length; i++)
            {
                a acc = value;
                a item = array2[i];
                // Checked addition raises OverflowException on integer overflow; for [1; 2; 3] the
                // accumulator goes 0, 1, 3, 6. The Dynamic helpers resolve zero and + at run time,
                // so an element type lacking them fails only when called.
                value = LanguagePrimitives.CheckedAdditionDynamic<a, a, a>(acc, item);
            }
            return value;
        }

        [CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
        public static a maxBy<a, b>(FSharpFunc<a, b> projection, Immutarray<a> array)
        {
            a[] array2 = array.__RAW_ARRAY__;
            if (array2 == null)
            {
                Operators.Raise<Unit>(new ArgumentNullException("array"));
            }
            if (array2.Length == 0)
            {
                Operators.Raise<Unit>(new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array"));
            }
            a value = array2[0];
            // projection runs exactly once per element. key caches the best projected key so it is
            // never recomputed for a comparison.
            b key = projection.Invoke(value);
            for (int i = 1; i < array2.Length; i++)
            {
                a item = array2[i];
                b key2 = projection.Invoke(item);
                b key3 = key;
                // Ties keep the earlier element: maxBy String.length over ["ab"; "cd"] returns
                // "ab".
                if (LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic<b>(key2, key3))
                {
                    key = key2;
                    value = item;
                }
            }
            return value;
        }

        [CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
        public static a minBy<a, b>(FSharpFunc<a, b> projection, Immutarray<a> array)
        {
            a[] array2 = array.__RAW_ARRAY__;
            if (array2 == null)
            {
                Operators.Raise<Unit>(new ArgumentNullException("array"));
            }
            if (array2.Length == 0)
            {
                Operators.Raise<Unit>(new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array"));
            }
            a value = array2[0];
            // Same single-projection scheme as maxBy, with strict less-than so the first element
            // holding the smallest key wins.
            b key = projection.Invoke(value);
            for (int i = 1; i < array2.Length; i++)
            {
                a item = array2[i];
                b key2 = projection.Invoke(item);
                b key3 = key;
                if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<b>(key2, key3))
                {
                    key = key2;
                    value = item;
                }
            }
            return value;
        }

        [CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
        public static b sumBy<a, b>(FSharpFunc<a, b> projection, Immutarray<a> array)
        {
            a[] array2 = array.__RAW_ARRAY__;
            if (array2 == null)
            {
                Operators.Raise<Unit>(new ArgumentNullException("array"));
            }
            // Starts from the zero of the projected type, so an empty array yields that zero
            // without calling projection.
            b value = LanguagePrimitives.GenericZeroDynamic<b>();
            for (int i = 0; i < array2.Length; i++)
            {
                b acc = value;
                b item = projection.Invoke(array2[i]);
                // Each projected value is added with overflow checking: sumBy String.length over
                // ["a"; "bcd"] accumulates 0, 1, 4.
                value = LanguagePrimitives.CheckedAdditionDynamic<b, b, b>(acc, item);
            }
            return value;
        }

        /// <summary>
        /// ArrayFlattenMapper converts each input to its element array, then ArrayModule.Concat
        /// joins them in sequence order, so [[1; 2]; [3]] gives [1; 2; 3]. An empty sequence gives
        /// an empty result.
        /// </summary>
        public static Immutarray<b> concat<a, b>(IEnumerable<a> arrays) where a: Immutarray<b>
        {
            return new Immutarray<b>(ArrayModule.Concat<b>(SeqModule.Map<a, b[]>(new ArrayFlattenMapper<a, b>(), arrays)));
        }
        
        /// <summary>
        /// Counterparts of the flattening function classes below, grouped under a nested module.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Module)]
        public static class Parallel
        {
            [Serializable]
            internal class ParallelArrayFlattenBase<b, c> : FSharpFunc<b, c[]> where b : Immutarray<c>
            {
                internal ParallelArrayFlattenBase()
                {
                }
                public override c[] Invoke(b x)
                {
                    return (c[])x;
                }
            }

            [Serializable]
            internal class ParallelComposedArrayMapper<a, c, b> : FSharpFunc<a, c[]> where b : Immutarray<c>
            {
                public FSharpFunc<a,b> mapping;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<b, c[]> next;

                internal ParallelComposedArrayMapper(FSharpFunc<a, b> mapping, FSharpFunc<b, c[]> g)
                {
                    this.mapping = mapping;
                    this.next = g;
                }
                public override c[] Invoke(a x)
                {
                    // The mapped value is cast to Immutarray<c>, and a null backing array raises
                    // ArgumentNullException instead of being returned.
                    Immutarray<c> array = (Immutarray<c>)this.mapping.Invoke(x);
                    c[] raw = array.__RAW_ARRAY__;
                    if (raw == null)
                    {
                        Operators.Raise<Unit>(new ArgumentNullException("array"));
                    }
                    return raw;
                }
            }

        }
        [Serializable]
        internal class ArrayFlattenBase<b, c> : FSharpFunc<b, c[]> where b : Immutarray<c>
        {
            internal ArrayFlattenBase()
            {
            }
            public override c[] Invoke(b x)
            {
                return (c[])x;
            }
        }

        [Serializable]
        internal class ComposedArrayMapper<a, c, b> : FSharpFunc<a, c[]> where b : Immutarray<c>
        {
            public FSharpFunc<a,b> mapping;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<b, c[]> next;

            internal ComposedArrayMapper(FSharpFunc<a, b> mapping, FSharpFunc<b, c[]> g)
            {
                this.mapping = mapping;
                this.next = g;
            }
            public override c[] Invoke(a x)
            {
                // The mapped value is cast to Immutarray<c> to reach __RAW_ARRAY__. A null backing
                // array raises ArgumentNullException naming array.
                Immutarray<c> array = (Immutarray<c>)this.mapping.Invoke(x);
                c[] raw = array.__RAW_ARRAY__;
                if (raw == null)
                {
                    Operators.Raise<Unit>(new ArgumentNullException("array"));
                }
                return raw;
            }
        }

        [Serializable]
        internal class ArrayFlattenMapper<a, b> : FSharpFunc<a, b[]> where a : Immutarray<b>
        {
            internal ArrayFlattenMapper()
            {
            }
            public override b[] Invoke(a x)
            {
                return (b[])x;
            }
        }
    }
}
