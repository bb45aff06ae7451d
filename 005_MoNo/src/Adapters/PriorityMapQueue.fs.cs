/*
 * Function objects that order a priority queue's (priority, value) entries by priority alone,
 * using the default comparer of the priority type. The value is never compared, so entries with
 * equal priorities compare as 0. Two-argument and curried comparers are provided, plus a reader
 * for the priority at an index of the queue's _buffer.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MoNo;

namespace Adapters
{
    internal static class PriorityQueueHelpers
    {
        [Serializable]
        internal class PairComparer<priority, value> : OptimizedClosures.FSharpFunc<Tuple<priority, value>, Tuple<priority, value>, int>
        {
            internal PairComparer() { }

            public override int Invoke(Tuple<priority, value> pair1, Tuple<priority, value> pair2)
            {
                priority first = pair1.Item1;
                priority second = pair2.Item1;
                return Comparer<priority>.Default.Compare(first, second);
            }
        }

        [Serializable]
        internal class PairKeyComparerFunc<priority, value> : FSharpFunc<Tuple<priority, value>, int>
        {
            public priority priority1;

            internal PairKeyComparerFunc(priority priority1) => this.priority1 = priority1;

            public override int Invoke(Tuple<priority, value> pair)
            {
                priority other = pair.Item1;
                return Comparer<priority>.Default.Compare(priority1, other);
            }
        }

        /// <summary>
        /// Takes the first pair and returns a function fixed to that pair's priority, so applying
        /// it to a second pair compares the two. For example, priorities 3 then 5 give a negative
        /// number.
        /// </summary>
        [Serializable]
        internal class PairCurryComparerFunc<priority, value> : FSharpFunc<Tuple<priority, value>, FSharpFunc<Tuple<priority, value>, int>>
        {
            internal PairCurryComparerFunc() { }

            public override FSharpFunc<Tuple<priority, value>, int> Invoke(Tuple<priority, value> pair)
            {
                priority key = pair.Item1;
                return new PairKeyComparerFunc<priority, value>(key);
            }
        }

        [Serializable]
        internal class BufferKeyAccessor<priority, value> : FSharpFunc<int, priority>
        {
            public PriorityMapQueue<priority, value> @this;

            /// <summary>
            /// Reads only the priority of the entry at index i and never touches its value.
            /// </summary>
            public override priority Invoke(int i) => @this._buffer[i].Item1;
        }
    }
}
