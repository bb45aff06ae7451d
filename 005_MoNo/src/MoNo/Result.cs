/*
 * Result holds one of two outcomes as an F# union that C# code can also build. NewOk and NewError
 * pick the case, and IsOk, IsError and Tag tell which case an instance is. The nested Ok and Error
 * classes keep the value in a readonly field that Item reads. The CompilationMapping attributes
 * let F# code match on it like one of its own unions.
 */
using System;
using Microsoft.FSharp.Core;

namespace MoNo
{
    /// <summary>
    /// Two-case union: Ok carries the value, Error the failure.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class Result<T, E>
    {
        /// <summary>
        /// Internal, so code outside this assembly cannot derive cases beyond Ok and Error.
        /// </summary>
        internal Result()
        {
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Result<T, E> NewOk(T item)
        {
            return new Ok(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Result<T, E> NewError(E item)
        {
            return new Error(item);
        }

        public bool IsOk
        {
            get { return this is Ok; }
        }

        public bool IsError
        {
            get { return this is Error; }
        }

        public int Tag
        {
            // Tag follows the case indices in the attributes: an Error gives 1 and an Ok gives 0.
            get { return (this is Error) ? 1 : 0; }
        }

        [Serializable]
        public class Ok : Result<T, E>
        {
            internal readonly T item;

            internal Ok(T item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public T Item
            {
                get { return this.item; }
            }
        }

        [Serializable]
        public class Error : Result<T, E>
        {
            internal readonly E item;

            internal Error(E item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public E Item
            {
                get { return this.item; }
            }
        }
    }
}
