using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace MoNo {
    /// <summary>
    /// Structure representing a range on a float precision number line
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    [DebuggerDisplay("{Lower}, {Upper}")]
    public struct Rangef {
        /// <summary>
        /// Null interval
        /// </summary>
        public readonly static Rangef Null = new Rangef(new Single[0]);
        /// <summary>
        /// An interval of infinity (unbounded)
        /// </summary>
        public readonly static Rangef Infinity = new Rangef() {
            Lower = Single.NegativeInfinity,
            Upper = Single.PositiveInfinity
        };

        /// <summary>
        /// Lower limit of the range
        /// </summary>
        public Single Lower { get; private set; }
        /// <summary>
        /// Upper limit of the range
        /// </summary>
        public Single Upper { get; private set; }

        /// <summary>
        /// Create a range of zero width
        /// </summary>
        public Rangef(Single x) : this() { Lower = x; Upper = x; }
        /// <summary>
        /// Creating an interval covering the given values
        /// </summary>
        public Rangef(params Single[] values) : this((IEnumerable<Single>) values) { }
        /// <summary>
        /// Creating an interval covering the given value
        /// </summary>
        public Rangef(IEnumerable<Single> values) : this() {
            // Same empty-sequence convention as Range: no values leaves the interval null.
            Lower = Single.PositiveInfinity;
            Upper = Single.NegativeInfinity;
            // NaN values fail both comparisons and are skipped.
            foreach(Single v in values) {
                if(v < Lower) Lower = v;
                if(v > Upper) Upper = v;
            }
        }

        /// <summary>
        /// Private so the public single-argument and params constructors are not confused with a
        /// (lower, upper) pair by callers; it trusts the given order.
        /// </summary>
        private Rangef(Single lower,Single upper) : this() {
            Lower = lower;
            Upper = upper;
        }

        /// <summary>
        /// Return the inner center of the range
        /// </summary>
        public Single Center {
            // Null intervals yield NaN, since their bounds are opposite infinities.
            get { return 0.5f * (Lower + Upper); }
        }

        /// <summary>
        /// Returns the absolute width of the range
        /// </summary>
        public Single Width {
            get { return Upper - Lower; }
        }

        /// <summary>
        /// Determines whether the range is NULL
        /// </summary>
        public bool IsNull {
            get { return Upper < Lower; }
        }

        /// <summary>
        /// Returns the value closest to x in the interval
        /// </summary>
        public Single Clamp(Single x) {
            if(x < Lower) return Lower;
            if(x > Upper) return Upper;
            return x;
        }
        /// <summary>
        /// Returns the conversion from the value to the interval parameter
        /// </summary>
        public Clamp ValueToParam(Single value) {
            // A zero-width range divides by zero, producing infinity or NaN.
            return new Clamp((value - Lower) / (Upper - Lower));
        }
        /// <summary>
        /// Returns the conversion from interval parameter to value
        /// </summary>
        public Single ParamToValue(Clamp param) {
            // param.Value is narrowed to float before scaling, so precision is float throughout.
            return Lower + (Single) param.Value * (Upper - Lower);
        }

        /// <summary>
        /// Returns true if x is within the interval
        /// </summary>
        public bool Includes(Single x) {
            // Half-open at Upper, while Includes(Rangef) is closed.
            return Lower <= x && x < Upper;
        }
        /// <summary>
        /// Returns true if r belongs to this range
        /// </summary>
        public bool Includes(Rangef r) {
            return Lower <= r.Lower && r.Upper <= Upper;
        }

        /// <summary>
        /// Returns whether or not r has a common area
        /// </summary>
        public bool Interferes(Rangef r) {
            // Touching ranges do not interfere because both comparisons are strict.
            return Lower < r.Upper && r.Lower < Upper;
        }

        /// <summary>
        /// Returns the shortest distance of x and interval
        /// </summary>
        public Single Distance(Single x) {
            if(x < Lower) return Lower -  x;
            if(Upper < x) return x - Upper;
            return 0f;
        }
        /// <summary>
        /// Returns the shortest distance between r and the interval
        /// </summary>
        public Single Distance(Rangef r) {
            if(r.Upper < Lower) return Lower - r.Upper;
            if(Upper < r.Lower) return r.Lower - Upper;
            return 0.0f;
        }

        public override bool Equals(object obj) {
            if(!(obj is Rangef)) return false;
            return this == (Rangef) obj;
        }
        public override int GetHashCode() {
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
        public static bool operator ==(Rangef r1, Rangef r2) {
            // All null intervals compare equal, whatever their stored bounds.
            return (r1.IsNull && r2.IsNull) || (r1.Lower == r2.Lower && r1.Upper == r2.Upper);
        }
        /// <summary>
        /// Compare unequal of two periods
        /// </summary>
        public static bool operator !=(Rangef r1, Rangef r2) {
            return !(r1 == r2);
        }

        /// <summary>
        /// Returns the union of two ranges
        /// </summary>
        public static Rangef operator |(Rangef r1, Rangef r2) {
            // Fills any gap between disjoint ranges; the result is their hull. A null input adds
            // nothing.
            if(r1.IsNull) return r2;
            if(r2.IsNull) return r1;
            return new Rangef(Math.Min(r1.Lower, r2.Lower), Math.Max(r1.Upper, r2.Upper));
        }
        /// <summary>
        /// Returns the intersection of two intervals
        /// </summary>
        public static Rangef operator &(Rangef r1, Rangef r2) {
            // Disjoint inputs give Upper < Lower, a null interval.
            return new Rangef(Math.Max(r1.Lower, r2.Lower), Math.Min(r1.Upper, r2.Upper));
        }

        /// <summary>
        /// Double precision by zoning up the information in the interval
        /// </summary>
        public static implicit operator Range(Rangef r) {
            // Goes through the params constructor, which re-sorts the bounds, so a null range maps
            // to Null before it; widening float to double is exact.
            return r.IsNull ? Range.Null : new Range((Double) r.Lower, (Double) r.Upper);
        }

        #endregion
    }
}
