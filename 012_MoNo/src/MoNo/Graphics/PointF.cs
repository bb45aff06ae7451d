/*
 * A two-float point value whose X and Y are read-only. Ordering is by X, then by Y, and hashing
 * mixes Y, then X. The two Equals paths differ on NaN. The typed Equals and Equals(object) treat
 * NaN as equal to NaN. The comparer version uses plain float equality, where NaN never matches.
 */
namespace MoNo.Graphics
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Microsoft.FSharp.Core;
	using MoNo;
	using MoNo.OpenGL;
	using static MoNo.OpenGL.MGL;
	using Microsoft.FSharp.Collections;

	[Serializable]
	[CompilationMapping(SourceConstructFlags.ObjectType), StructAttribute()]
	public struct PointF : IEquatable<PointF>, IStructuralEquatable, IComparable<PointF>, IComparable, IStructuralComparable
	{
        internal float xValue;
        internal float yValue;
        
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public float X {
            get { 
              return this.xValue;
            }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public float Y {
          get {
              return this.yValue;
          }
        }
        
        public int CompareTo(PointF obj) {
            PointF sy = obj;
            // Y decides only when X ties. (1, 5) against (1, 2) gives a positive result, and (0,
            // 9) against (1, 0) gives a negative one.
            int copyOfStruct = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(LanguagePrimitives.GenericComparer, this.xValue, sy.xValue);
            return (copyOfStruct != 0 ? copyOfStruct : 

                    LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(LanguagePrimitives.GenericComparer, this.yValue, sy.yValue));
        }
        
        public int CompareTo(object obj) {
            // obj must be a boxed PointF. Anything else, including null, throws on the cast.
            return this.CompareTo((PointF)obj);
        }
        
        public int CompareTo(object obj, IComparer comp) {
            PointF sy = (PointF)obj;
            // The same X-then-Y order, using the given comparer.
            int copyOfStruct = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, this.xValue, sy.xValue);
            return (copyOfStruct != 0 ? copyOfStruct : 

                    LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, this.yValue, sy.yValue));
        }
        
        public int GetHashCode(IEqualityComparer comp) {
            int hash = 0;
            // Y is mixed in first, so swapping X and Y usually changes the hash.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.yValue) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.xValue) + ((hash << 6) + (hash >> 2)));
            return hash;
        }
        
        public override int GetHashCode() {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        
        public bool Equals(object obj, IEqualityComparer comp) {
            if (!(obj is PointF)) {
                return false;
            }
            PointF sy = (PointF)obj;
            // The comparer isn't used. With ==, a NaN coordinate makes the points unequal, even a
            // point compared with itself.
            return (this.xValue == sy.xValue ? this.yValue == sy.yValue : false);
        }
        
        public bool Equals(PointF obj) {
            PointF sy = obj;
            // NaN matches NaN here, so a point with a NaN coordinate equals itself.
            if (float.IsNaN(this.xValue) ? float.IsNaN(sy.xValue) : this.xValue == sy.xValue) {
                if (float.IsNaN(this.yValue) ? float.IsNaN(sy.yValue) : this.yValue == sy.yValue) {
                  return true;
                }
            }
            
            return false;
        }
        
        public override bool Equals(object obj) {
            return obj is PointF && this.Equals((PointF)obj);
        }
	}
}
