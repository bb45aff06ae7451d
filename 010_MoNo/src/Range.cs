using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace MoNo {
    /// <summary>
    /// Structure representing a range on a number line
    /// </summary>
    [TypeConverter(typeof(TypeConverterRange))]
    [Serializable]
    [DebuggerDisplay("{Lower}, {Upper}")]
    public struct Range {
        /// <summary>
        /// Null interval
        /// </summary>
        public readonly static Range Null = new Range(new Double[0]);
        /// <summary>
        /// An interval of infinity (unbounded)
        /// </summary>
        public readonly static Range Infinity = new Range(Double.NegativeInfinity, Double.PositiveInfinity);

        /// <summary>
        /// Lower bound of range
        /// </summary>
        public Double Lower { get; private set; }
        /// <summary>
        /// Upper bound of range
        /// </summary>
        public Double Upper { get; private set; }

        /// <summary>
        /// Creating an interval covering the given values
        /// </summary>
        public Range(params Double[] values) : this((IEnumerable<Double>) values) { }
        /// <summary>
        /// Creating an interval covering the given value
        /// </summary>
        public Range(IEnumerable<Double> values) : this() {
            // Starting Lower at +infinity and Upper at -infinity makes an empty sequence produce
            // Upper < Lower, which IsNull reports as the null interval.
            Lower = Double.PositiveInfinity;
            Upper = Double.NegativeInfinity;
            // NaN values compare false both ways and are skipped, so they never widen the
            // interval.
            foreach(double v in values) {
                if(v < Lower) Lower = v;
                if(v > Upper) Upper = v;
            }
        }

        /// <summary>
        /// Returns the inner center of the interval
        /// </summary>
        public Double Center {
            // For the null interval this is +inf + -inf = NaN.
            get { return 0.5 * (Lower + Upper); }
        }
        /// <summary>
        /// Returns the absolute width of the interval
        /// </summary>
        public Double Width {
            // Negative for null intervals and infinite for Infinity; callers must check IsNull
            // first.
            get { return Upper - Lower; }
        }

        /// <summary>
        /// Determines if the interval is NULL
        /// </summary>
        public bool IsNull {
            // Upper == Lower is a zero-width but non-null interval.
            get { return Upper < Lower; }
        }

        /// <summary>
        /// Returns a value within the interval that is closest to x
        /// </summary>
        public Double Clamp(Double x) {
            // On a null interval an x below Lower returns the +infinity Lower, not a value in any
            // real range.
            if(x < Lower) return Lower;
            if(x > Upper) return Upper;
            return x;
        }

        /// <summary>
        /// Returns the conversion from the value to the interval parameter
        /// </summary>
        public Clamp ValueToParam(Double value) {
            // A zero-width interval divides by zero; the resulting infinity or NaN is passed into
            // Clamp unchecked here.
            return new Clamp((value - Lower) / (Upper - Lower));
        }
        /// <summary>
        /// Returns the conversion from interval parameter to value
        /// </summary>
        public Double ParamToValue(Clamp param) {
            // Param 0 maps to Lower and 1 to Upper, inverting ValueToParam.
            return Lower + param * (Upper - Lower);
        }

        /// <summary>
        /// Returns whether or not x is within the interval
        /// </summary>
        public bool Includes(Double x) {
            // Half-open: Lower is included but Upper is not, matching the [a, b) text from
            // ToString. Includes(Range) below, though, is closed at both ends.
            return Lower <= x && x < Upper;
        }
        /// <summary>
        /// Returns whether or not r belongs to this range
        /// </summary>
        public bool Includes(Range r) {
            return Lower <= r.Lower && r.Upper <= Upper;
        }

        /// <summary>
        /// Returns whether or not x is inside the interval
        /// </summary>
        public bool Interior(Double x) {
            return Lower < x && x < Upper;
        }
        /// <summary>
        /// Returns whether or not r is inside the interval
        /// </summary>
        public bool Interior(Range r) {
            return Lower < r.Lower && r.Upper < Upper;
        }

        /// <summary>
        /// Returns whether or not x is external to the interval
        /// </summary>
        public bool Exterior(Double x) {
            // Closed test: the endpoints are neither interior nor exterior.
            return x < Lower || Upper < x;
        }
        /// <summary>
        /// Returns whether or not r is external to the interval
        /// </summary>
        public bool Exterior(Range r) {
            return r.Upper < Lower || Upper < r.Lower;
        }

        /// <summary>
        /// Finds and returns if r has common regions
        /// </summary>
        public bool Interferes(Range r) {
            // Strict comparisons make intervals that only touch, such as [0,1) and [1,2),
            // non-interfering.
            return Lower < r.Upper && r.Lower < Upper;
        }

        /// <summary>
        /// Returns the distance of x and the shortest interval
        /// </summary>
        public Double Distance(Double x) {
            // Zero for any x between the bounds, inclusive at both ends.
            if(x < Lower) return Lower - x;
            if(Upper < x) return x - Upper;
            return 0;
        }
        /// <summary>
        /// Returns the distance between r and the shortest between intervals
        /// </summary>
        public Double Distance(Range r) {
            // Returns zero when the ranges overlap or touch.
            if(r.Upper < Lower) return Lower - r.Upper;
            if(Upper < r.Lower) return r.Lower - Upper;
            return 0;
        }

        public override bool Equals(object obj) {
            if(!(obj is Range)) return false;
            return this == (Range) obj;
        }
        public override int GetHashCode() {
            // All null intervals compare equal via ==, so they share one hash.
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
        /// Compare the equivalence of the two intervals
        /// </summary>
        public static bool operator ==(Range r1, Range r2) {
            // Every null interval equals every other regardless of its stored bounds, so Null ==
            // (some range with Upper < Lower).
            return (r1.IsNull && r2.IsNull) || (r1.Lower == r2.Lower && r1.Upper == r2.Upper);
        }
        /// <summary>
        /// Compare unequal of two periods
        /// </summary>
        public static bool operator !=(Range r1, Range r2) {
            return !(r1 == r2);
        }

        /// <summary>
        /// Determine whether the range of l is less than the range of r
        /// </summary>
        public static bool operator <(Range r1, Range r2) {
            // Comparisons with a null interval are always false, so !(a < b) does not imply a >=
            // b.
            return !r1.IsNull && !r2.IsNull && r1.Upper < r2.Lower;
        }
        /// <summary>
        /// Determine if the range of l is greater than the range of r
        /// </summary>
        public static bool operator >(Range r1, Range r2) {
            return !r1.IsNull && !r2.IsNull && r1.Lower > r2.Upper;
        }
        /// <summary>
        /// Determine if the range of l is less than or equal to the range of r
        /// </summary>
        public static bool operator <=(Range r1, Range r2) {
            return !r1.IsNull && !r2.IsNull && r1.Upper <= r2.Lower;
        }
        /// <summary>
        /// Determines whether the range of l is equal to or greater than the range of r
        /// </summary>
        public static bool operator >=(Range r1, Range r2) {
            return !r1.IsNull && !r2.IsNull && r1.Lower >= r2.Upper;
        }

        /// <summary>
        /// Determine whether the range of l is less than x
        /// </summary>
        public static bool operator <(Range r, Double x) {
            return !r.IsNull && r.Upper < x;
        }
        /// <summary>
        /// Determine if the range of l is larger than x
        /// </summary>
        public static bool operator >(Range r, Double x) {
            return !r.IsNull && r.Lower > x;
        }
        /// <summary>
        /// Determine whether the range of l is x or less
        /// </summary>
        public static bool operator <=(Range r, Double x) {
            return !r.IsNull && r.Upper <= x;
        }
        /// <summary>
        /// Determines whether the range of l is x or more
        /// </summary>
        public static bool operator >=(Range r, Double x) {
            return !r.IsNull && r.Lower >= x;
        }

        /// <summary>
        /// Determine if x of l is less than the range of r
        /// </summary>
        public static bool operator <(Double x, Range r) {
            return !r.IsNull && x < r.Lower;
        }
        /// <summary>
        /// Determines if x of l is greater than the range of r
        /// </summary>
        public static bool operator >(Double x, Range r) {
            return !r.IsNull && x > r.Upper;
        }
        /// <summary>
        /// Determine if the x of l is less than or equal to the range of r
        /// </summary>
        public static bool operator <=(Double x, Range r) {
            return !r.IsNull && x <= r.Lower;
        }
        /// <summary>
        /// Determines if x of l is greater than or equal to the range of r
        /// </summary>
        public static bool operator >=(Double x, Range r) {
            return !r.IsNull && x >= r.Upper;
        }

        /// <summary>
        /// Returns the union of two intervals
        /// </summary>
        public static Range operator |(Range r1, Range r2) {
            // The union is the covering hull: gaps between disjoint ranges are filled. A null input
            // adds nothing, whatever bounds it holds.
            if(r1.IsNull) return r2;
            if(r2.IsNull) return r1;
            return new Range() { Lower = Math.Min(r1.Lower, r2.Lower), Upper = Math.Max(r1.Upper, r2.Upper) };
        }
        /// <summary>
        /// Returns the intersection of two intervals
        /// </summary>
        public static Range operator &(Range r1, Range r2) {
            // Disjoint inputs produce Upper < Lower, which IsNull reports as empty.
            return new Range() { Lower = Math.Max(r1.Lower, r2.Lower), Upper = Math.Min(r1.Upper, r2.Upper) };
        }

        /// <summary>
        /// Converts the interval to float precision; accuracy of the range information decreases
        /// </summary>
        public static explicit operator Rangef(Range r) {
            // Double values outside float range become infinities, and nearby bounds can round to
            // the same float. The params constructor sorts its values, so a null range maps to Null
            // before it.
            return r.IsNull ? Rangef.Null : new Rangef((Single) r.Lower, (Single) r.Upper);
        }

        #endregion
    }
}
