using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace MoNo {
    /// <summary>
    /// Structure representing integer precision range on a number line
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    [DebuggerDisplay("{Lower}, {Upper}")]
    public struct Rangei : IEnumerable<Int32> {
        /// <summary>
        /// Null interval
        /// </summary>
        public readonly static Rangei Null = new Rangei(new Int32[0]);

        /// <summary>
        /// Lower limit of the range
        /// </summary>
        public Int32 Lower { get; private set; }
        /// <summary>
        /// Upper limit of the range
        /// </summary>
        public Int32 Upper { get; private set; }

        /// <summary>
        /// Create a range of zero width
        /// </summary>
        public Rangei(Int32 x) : this() { Lower = x; Upper = x; }

        /// <summary>
        /// Creating an interval covering the given values
        /// </summary>
        public Rangei(params Int32[] values) : this((IEnumerable<Int32>) values) { }
        /// <summary>
        /// Creating an interval covering the given value
        /// </summary>
        public Rangei(IEnumerable<Int32> values) : this() {
            // Int32 extremes stand in for infinities, so an empty sequence makes Upper < Lower and
            // the interval null.
            Lower = Int32.MaxValue;
            Upper = Int32.MinValue;
            foreach(Int32 v in values) {
                if(v < Lower) Lower = v;
                if(v > Upper) Upper = v;
            }
        }

        /// <summary>
        /// Returns the inner center of the interval
        /// </summary>
        public Int32 Center {
            // Lower + Upper can overflow, and division truncates toward zero: Center of [-3, 0] is
            // -1.
            get { return (Lower + Upper) / 2; }
        }

        /// <summary>
        /// Returns the absolute width of the interval
        /// </summary>
        public Int32 Width {
            // Unchecked subtraction overflows for the null interval, since MinValue - MaxValue
            // wraps to 1.
            get { return Upper - Lower; }
        }

        /// <summary>
        /// Determines whether the interval is NULL
        /// </summary>
        public bool IsNull {
            get { return Upper < Lower; }
        }

        /// <summary>
        /// Returns the value closest to x in the interval
        /// </summary>
        public Int32 Clamp(Int32 x) {
            if(x < Lower) return Lower;
            if(x > Upper) return Upper;
            return x;
        }

        /// <summary>
        /// Returns true if x is within the interval
        /// </summary>
        public bool Includes(Int32 x) {
            // Half-open, so [2, 5) includes 2..4, matching the values the enumerator yields.
            return Lower <= x && x < Upper;
        }
        /// <summary>
        /// Returns true if r belongs to this interval
        /// </summary>
        public bool Includes(Rangei r) {
            // Closed at both ends, unlike the single-value Includes above.
            return Lower <= r.Lower && !(r.Upper > Upper);
        }

        /// <summary>
        /// Returns whether or not x is inside the interval
        /// </summary>
        public bool Interior(Int32 x) {
            return Lower < x && x < Upper;
        }
        /// <summary>
        /// Determines whether or not r is inside the interval
        /// </summary>
        public bool Interior(Rangei r) {
            return Lower < r.Lower && r.Upper < Upper;
        }

        /// <summary>
        /// Returns whether or not x is external to the interval
        /// </summary>
        public bool Exterior(Int32 x) {
            return x < Lower || Upper < x;
        }
        /// <summary>
        /// Determines whether or not r is external to the interval
        /// </summary>
        public bool Exterior(Rangei r) {
            return r.Upper < Lower || Upper < r.Lower;
        }

        /// <summary>
        /// Returns whether or not r has a common area
        /// </summary>
        public bool Interferes(Rangei r) {
            // Adjacent ranges such as [0,2) and [2,4) do not interfere.
            return Lower < r.Upper && r.Lower < Upper;
        }

        /// <summary>
        /// Returns the distance of x and the shortest interval
        /// </summary>
        public Int32 Distance(Int32 x) {
            // Subtraction is unchecked and can wrap when the bounds are near the Int32 limits.
            if(x < Lower) return Lower - x;
            if(Upper < x) return x - Upper;
            return 0;
        }
        /// <summary>
        /// Returns the shortest distance between r and the interval
        /// </summary>
        public Int32 Distance(Rangei r) {
            if(r.Upper < Lower) return Lower - r.Upper;
            if(Upper < r.Lower) return r.Lower - Upper;
            return 0;
        }

        public override bool Equals(object obj) {
            if(!(obj is Rangei)) return false;
            return this == (Rangei) obj;
        }
        public override int GetHashCode() {
            // Wraps silently on overflow; all null intervals compare equal and share one hash.
            if(IsNull) return 0;
            return(Lower + Upper).GetHashCode();
        }

        /// <summary>
        /// Returns the interval start and end as a string
        /// </summary>
        public override string ToString() {
            return String.Format("[{0}, {1})", Lower, Upper);
        }

        #region 演算子

        /// <summary>
        /// Compare the equivalence of the two ranges
        /// </summary>
        public static bool operator ==(Rangei r1, Rangei r2) {
            return (r1.IsNull && r2.IsNull) || (r1.Lower == r2.Lower && r1.Upper == r2.Upper);
        }
        /// <summary>
        /// Compare unequal of two periods
        /// </summary>
        public static bool operator !=(Rangei r1, Rangei r2) {
            return !(r1 == r2);
        }

        /// <summary>
        /// Returns the union of two intervals
        /// </summary>
        public static Rangei operator |(Rangei r1, Rangei r2) {
            // Built through the params constructor, so the two values are sorted before they
            // become the bounds; a null input adds nothing.
            if(r1.IsNull) return r2;
            if(r2.IsNull) return r1;
            return new Rangei(Math.Min(r1.Lower, r2.Lower), Math.Max(r1.Upper, r2.Upper));
        }
        /// <summary>
        /// Returns the intersection of two intervals
        /// </summary>
        public static Rangei operator &(Rangei r1, Rangei r2) {
            // Assigns the bounds directly so disjoint inputs stay null (Upper < Lower) instead of
            // being reordered.
            return new Rangei() { Lower = Math.Max(r1.Lower, r2.Lower), Upper = Math.Min(r1.Upper, r2.Upper) };
        }

        /// <summary>
        /// Returns conversion to Range
        /// </summary>
        public static implicit operator Range(Rangei r) {
            // Both values go through the params constructor, which sorts them, so a null range
            // maps to Null before it.
            return r.IsNull ? Range.Null : new Range(r.Lower, r.Upper);
        }
        /// <summary>
        /// Returns conversion to Rangef
        /// </summary>
        public static implicit operator Rangef(Rangei r) {
            // Converts through params, which sorts the bounds, so a null range maps to Null
            // before it; large ints lose precision as float.
            return r.IsNull ? Rangef.Null : new Rangef(r.Lower, r.Upper);
        }

        #endregion

        #region getenumerator

        public IEnumerator<int> GetEnumerator() {
            // Yields Lower up to Upper - 1, so a zero-width or null interval yields nothing.
            for(var i = Lower; i < Upper; ++i) {
                yield return i;
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            for(var i = Lower; i < Upper; ++i) {
                yield return i;
            }
        }

        #endregion
    }
}
