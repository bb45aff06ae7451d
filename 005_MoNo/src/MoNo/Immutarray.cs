using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace MoNo
{
    /// <summary>
    /// Read-only view of an array. The array is wrapped, not copied: whoever builds one hands the
    /// array over and writes it no more.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class Immutarray<T> : IEnumerable<T>, IEnumerable
    {
        public T[] __RAW_ARRAY__;

        public Immutarray(T[] array)
        {
            this.__RAW_ARRAY__ = array;
        }

        public T this[int index]
        {
            get { return this.__RAW_ARRAY__[index]; }
        }

        public int Length
        {
            get { return this.__RAW_ARRAY__.Length; }
        }

        public static explicit operator T[](Immutarray<T> array)
        {
            return array.__RAW_ARRAY__;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)this.__RAW_ARRAY__).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.__RAW_ARRAY__.GetEnumerator();
        }
    }
}
