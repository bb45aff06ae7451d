/*
 * Defines 4×4 homogeneous transformation matrices in double (HmMatrix3d) and float (HmMatrix3f)
 * with matching operations. Field names give row then column, so products combine rows of the left
 * operand with columns of the right, and a matrix times HmCod3d treats the coordinate as a column
 * vector. The determinant is a cofactor expansion that reuses six 2×2 minors, and Inverse scales
 * the adjugate by 1/Det without testing it, so callers check IsRegular first. The float type
 * widens implicitly to double, while double narrows to float only by explicit cast.
 */
using System;


namespace MoNo
{
	/// <summary>
	/// Value type with sixteen public mutable fields; copies are independent, and
	/// default(HmMatrix3d) is the zero matrix that Zero returns.
	/// </summary>
	[Serializable]
	public struct HmMatrix3d
	{
		/// <summary>
		/// Identity: Unit * m and m * Unit both equal m, and Unit * c leaves a coordinate
		/// unchanged.
		/// </summary>
		public static readonly HmMatrix3d Unit =
			new HmMatrix3d(1, 0, 0, 0,
										 0, 1, 0, 0,
										 0, 0, 1, 0,
										 0, 0, 0, 1);

		/// <summary>
		/// XX..XW form the first row; the W row holds the projective part, which is 0,0,0,1 for
		/// affine transforms.
		/// </summary>
		public double XX;
		public double XY;
		public double XZ;
		public double XW;
		public double YX;
		public double YY;
		public double YZ;
		public double YW;
		public double ZX;
		public double ZY;
		public double ZZ;
		public double ZW;
		public double WX;
		public double WY;
		public double WZ;
		public double WW;


		/// <summary>
		/// Arguments are taken row by row; the lower-case w in parameter names still maps to the W
		/// fields.
		/// </summary>
		public HmMatrix3d(double XX, double XY, double XZ, double Xw,
											double YX, double YY, double YZ, double Yw,
											double ZX, double ZY, double ZZ, double Zw,
											double wX, double wY, double wZ, double ww)
		{
			this.XX = XX;
			this.XY = XY;
			this.XZ = XZ;
			this.XW = Xw;
			this.YX = YX;
			this.YY = YY;
			this.YZ = YZ;
			this.YW = Yw;
			this.ZX = ZX;
			this.ZY = ZY;
			this.ZZ = ZZ;
			this.ZW = Zw;
			this.WX = wX;
			this.WY = wY;
			this.WZ = wZ;
			this.WW = ww;
		}


		public double Det
		{
			get
			{
				// Six 2×2 minors from the Z and W columns, shared by the four 3×3 minors below.
				var yzzwwzzw = ZZ * WW - ZW * WZ;
				var yzywwyzw = YZ * WW - YW * WZ;
				var yzyzwzyw = YZ * ZW - YW * ZZ;
				var yywzywwz = WZ * XW - WW * XZ;
				var yyxzxwzz = XZ * ZW - XW * ZZ;
				var yyxzxywz = XZ * YW - XW * YZ;

				// Expansion along the X column with alternating signs; each bracket is the 3×3
				// minor of the remaining rows expanded along the Y column. For Unit only the first
				// term survives, giving 1.
				return XX * (YY * yzzwwzzw - ZY * yzywwyzw + WY * yzyzwzyw)
					 - YX * (XY * yzzwwzzw + ZY * yywzywwz + WY * yyxzxwzz)
					 + ZX * (XY * yzywwyzw + YY * yywzywwz + WY * yyxzxywz)
					 - WX * (XY * yzyzwzyw - YY * yyxzxwzz + ZY * yyxzxywz);
			}
		}


		/// <summary>
		/// Sum of the diagonal; Unit gives 4.
		/// </summary>
		public double Trace => XX + YY + ZZ + WW;
		/// <summary>
		/// False when Det is zero or so close to zero that its reciprocal overflows to infinity.
		/// </summary>
		public bool IsRegular => !Double.IsInfinity(1 / Det);


		/// <summary>
		/// Each entry is a 3×3 cofactor placed at the transposed position (the adjugate), then
		/// scaled by 1/Det; with Det 0 the double division gives infinities or NaN instead of
		/// throwing.
		/// </summary>
		public HmMatrix3d Inverse()
		{
			// The first entry is the cofactor of XX, the second the cofactor of YX, and so on down
			// each column of the original. Example: a uniform scale with diagonal 2,2,2,1 has Det
			// 8 and an XX cofactor of 4, so the result holds 0.5 there.
			return 1 / Det *
				new HmMatrix3d(
					YY * (ZZ * WW - ZW * WZ) + YZ * (ZW * WY - ZY * WW) + YW * (ZY * WZ - ZZ * WY),
					ZY * (XZ * WW - XW * WZ) + ZZ * (XW * WY - XY * WW) + ZW * (XY * WZ - XZ * WY),
					WY * (XZ * YW - XW * YZ) + WZ * (XW * YY - XY * YW) + WW * (XY * YZ - XZ * YY),
					XY * (ZZ * YW - YZ * ZW) + XZ * (YY * ZW - YW * ZY) + XW * (YZ * ZY - YY * ZZ),
									YZ * (ZX * WW - ZW * WX) + YW * (ZZ * WX - ZX * WZ) + YX * (ZW * WZ - ZZ * WW),
					ZZ * (XX * WW - XW * WX) + ZW * (XZ * WX - XX * WZ) + ZX * (XW * WZ - XZ * WW),
					WZ * (XX * YW - XW * YX) + WW * (XZ * YX - XX * YZ) + WX * (XW * YZ - XZ * YW),
					XZ * (YW * ZX - YX * ZW) + XW * (YX * ZZ - YZ * ZX) + XX * (YZ * ZW - YW * ZZ),
					YW * (ZX * WY - ZY * WX) + YX * (ZY * WW - ZW * WY) + YY * (ZW * WX - ZX * WW),
					ZW * (XX * WY - XY * WX) + ZX * (XY * WW - XW * WY) + ZY * (XW * WX - XX * WW),
					WW * (XX * YY - XY * YX) + WX * (XY * YW - XW * YY) + WY * (XW * YX - XX * YW),
					XW * (YY * ZX - YX * ZY) + XX * (YW * ZY - YY * ZW) + XY * (YX * ZW - YW * ZX),
					YX * (ZZ * WY - ZY * WZ) + YY * (ZX * WZ - ZZ * WX) + YZ * (ZY * WX - ZX * WY),
					ZX * (XZ * WY - XY * WZ) + ZY * (XX * WZ - XZ * WX) + ZZ * (XY * WX - XX * WY),
					WX * (XZ * YY - XY * YZ) + WY * (XX * YZ - XZ * YX) + WZ * (XY * YX - XX * YY),
					XX * (YY * ZZ - YZ * ZY) + XY * (YZ * ZX - YX * ZZ) + XZ * (YX * ZY - YY * ZX));
		}


		/// <summary>
		/// Swaps rows and columns; for a pure rotation this equals Inverse.
		/// </summary>
		public HmMatrix3d Transpose()
		{
			return new HmMatrix3d(XX, YX, ZX, WX,
														XY, YY, ZY, WY,
														XZ, YZ, ZZ, WZ,
														XW, YW, ZW, WW);
		}


		/// <summary>
		/// Boxed values of any other type, including HmMatrix3f, compare unequal.
		/// </summary>
		public override bool Equals(object o)
		{
			if(!(o is HmMatrix3d))
			{
				return false;
			}

			else
			{
				return this == (HmMatrix3d)o;
			}
		}


		/// <summary>
		/// Hashes only XX, which still keeps equal matrices on equal hashes because == compares XX
		/// along with the other fifteen fields.
		/// </summary>
		public override int GetHashCode()
		{
			return XX.GetHashCode();
		}


		/// <summary>
		/// Narrowing: each entry is rounded to float, losing precision, and magnitudes beyond float
		/// range become infinity.
		/// </summary>
		public static explicit operator HmMatrix3f(HmMatrix3d m) => new HmMatrix3f(
			(float)m.XX, (float)m.XY, (float)m.XZ, (float)m.XW,
			(float)m.YX, (float)m.YY, (float)m.YZ, (float)m.YW,
			(float)m.ZX, (float)m.ZY, (float)m.ZZ, (float)m.ZW,
			(float)m.WX, (float)m.WY, (float)m.WZ, (float)m.WW);


		/// <summary>
		/// Flattened in row-major order: indices 0 to 3 are row X, 12 to 15 are row W.
		/// </summary>
		public static explicit operator double[] (HmMatrix3d m) => new[]
		{
			m.XX, m.XY, m.XZ, m.XW,
			m.YX, m.YY, m.YZ, m.YW,
			m.ZX, m.ZY, m.ZZ, m.ZW,
			m.WX, m.WY, m.WZ, m.WW
		};


		/// <summary>
		/// Negates all sixteen entries, so m + (-m) equals Zero.
		/// </summary>
		public static HmMatrix3d operator -(HmMatrix3d m) => new HmMatrix3d(
			-m.XX, -m.XY, -m.XZ, -m.XW,
			-m.YX, -m.YY, -m.YZ, -m.YW,
			-m.ZX, -m.ZY, -m.ZZ, -m.ZW,
			-m.WX, -m.WY, -m.WZ, -m.WW);


		/// <summary>
		/// Entry-wise sum; the subtraction below has the same layout.
		/// </summary>
		public static HmMatrix3d operator +(HmMatrix3d m1, HmMatrix3d m2) => new HmMatrix3d(
			m1.XX + m2.XX, m1.XY + m2.XY, m1.XZ + m2.XZ, m1.XW + m2.XW,
			m1.YX + m2.YX, m1.YY + m2.YY, m1.YZ + m2.YZ, m1.YW + m2.YW,
			m1.ZX + m2.ZX, m1.ZY + m2.ZY, m1.ZZ + m2.ZZ, m1.ZW + m2.ZW,
			m1.WX + m2.WX, m1.WY + m2.WY, m1.WZ + m2.WZ, m1.WW + m2.WW);


		public static HmMatrix3d operator -(HmMatrix3d m1, HmMatrix3d m2) => new HmMatrix3d(
			m1.XX - m2.XX, m1.XY - m2.XY, m1.XZ - m2.XZ, m1.XW - m2.XW,
			m1.YX - m2.YX, m1.YY - m2.YY, m1.YZ - m2.YZ, m1.YW - m2.YW,
			m1.ZX - m2.ZX, m1.ZY - m2.ZY, m1.ZZ - m2.ZZ, m1.ZW - m2.ZW,
			m1.WX - m2.WX, m1.WY - m2.WY, m1.WZ - m2.WZ, m1.WW - m2.WW);


		/// <summary>
		/// Entry (i,j) is row i of m1 dotted with column j of m2; applied to a coordinate, m1 * m2
		/// acts as m2 first and then m1, so the order of factors matters.
		/// </summary>
		public static HmMatrix3d operator *(HmMatrix3d m1, HmMatrix3d m2) => new HmMatrix3d(
			m1.XX * m2.XX + m1.XY * m2.YX + m1.XZ * m2.ZX + m1.XW * m2.WX,
			m1.XX * m2.XY + m1.XY * m2.YY + m1.XZ * m2.ZY + m1.XW * m2.WY,
			m1.XX * m2.XZ + m1.XY * m2.YZ + m1.XZ * m2.ZZ + m1.XW * m2.WZ,
			m1.XX * m2.XW + m1.XY * m2.YW + m1.XZ * m2.ZW + m1.XW * m2.WW,
			m1.YX * m2.XX + m1.YY * m2.YX + m1.YZ * m2.ZX + m1.YW * m2.WX,
			m1.YX * m2.XY + m1.YY * m2.YY + m1.YZ * m2.ZY + m1.YW * m2.WY,
			m1.YX * m2.XZ + m1.YY * m2.YZ + m1.YZ * m2.ZZ + m1.YW * m2.WZ,
			m1.YX * m2.XW + m1.YY * m2.YW + m1.YZ * m2.ZW + m1.YW * m2.WW,
			m1.ZX * m2.XX + m1.ZY * m2.YX + m1.ZZ * m2.ZX + m1.ZW * m2.WX,
			m1.ZX * m2.XY + m1.ZY * m2.YY + m1.ZZ * m2.ZY + m1.ZW * m2.WY,
			m1.ZX * m2.XZ + m1.ZY * m2.YZ + m1.ZZ * m2.ZZ + m1.ZW * m2.WZ,
			m1.ZX * m2.XW + m1.ZY * m2.YW + m1.ZZ * m2.ZW + m1.ZW * m2.WW,
			m1.WX * m2.XX + m1.WY * m2.YX + m1.WZ * m2.ZX + m1.WW * m2.WX,
			m1.WX * m2.XY + m1.WY * m2.YY + m1.WZ * m2.ZY + m1.WW * m2.WY,
			m1.WX * m2.XZ + m1.WY * m2.YZ + m1.WZ * m2.ZZ + m1.WW * m2.WZ,
			m1.WX * m2.XW + m1.WY * m2.YW + m1.WZ * m2.ZW + m1.WW * m2.WW);


		/// <summary>
		/// Multiplies the column vector (X, Y, Z, W); the result's W is the W row dotted with c,
		/// and no division by W happens here.
		/// </summary>
		public static HmCod3d operator *(HmMatrix3d m, HmCod3d c) => new HmCod3d(
			m.XX * c.X + m.XY * c.Y + m.XZ * c.Z + m.XW * c.W,
			m.YX * c.X + m.YY * c.Y + m.YZ * c.Z + m.YW * c.W,
			m.ZX * c.X + m.ZY * c.Y + m.ZZ * c.Z + m.ZW * c.W,
			m.WX * c.X + m.WY * c.Y + m.WZ * c.Z + m.WW * c.W);


		/// <summary>
		/// A scalar on the left multiplies every entry; Inverse relies on this form.
		/// </summary>
		public static HmMatrix3d operator *(double s, HmMatrix3d m) => new HmMatrix3d(
			s * m.XX, s * m.XY, s * m.XZ, s * m.XW,
			s * m.YX, s * m.YY, s * m.YZ, s * m.YW,
			s * m.ZX, s * m.ZY, s * m.ZZ, s * m.ZW,
			s * m.WX, s * m.WY, s * m.WZ, s * m.WW);


		/// <summary>
		/// Exact component comparison, so tiny rounding differences make matrices unequal, and a
		/// matrix containing NaN is unequal to itself.
		/// </summary>
		public static bool operator ==(HmMatrix3d m1, HmMatrix3d m2) =>
			m1.XX == m2.XX && m1.XY == m2.XY && m1.XZ == m2.XZ && m1.XW == m2.XW &&
			m1.YX == m2.YX && m1.YY == m2.YY && m1.YZ == m2.YZ && m1.YW == m2.YW &&
			m1.ZX == m2.ZX && m1.ZY == m2.ZY && m1.ZZ == m2.ZZ && m1.ZW == m2.ZW &&
			m1.WX == m2.WX && m1.WY == m2.WY && m1.WZ == m2.WZ && m1.WW == m2.WW;


		public static bool operator !=(HmMatrix3d m1, HmMatrix3d m2)
		{
			return !(m1 == m2);
		}


		/// <summary>
		/// A new default struct with all sixteen fields 0; its Det is 0, so IsRegular is false.
		/// </summary>
		public static HmMatrix3d Zero
		{
			get { return new HmMatrix3d(); }
		}
	}


	/// <summary>
	/// Single-precision counterpart with the same layout and formulas; arithmetic stays in float,
	/// so Det and Inverse round more than in the double version.
	/// </summary>
	[Serializable]
	public struct HmMatrix3f
	{
		public static readonly HmMatrix3f Unit =
			new HmMatrix3f(1, 0, 0, 0,
										 0, 1, 0, 0,
										 0, 0, 1, 0,
										 0, 0, 0, 1);

		public float XX;
		public float XY;
		public float XZ;
		public float XW;
		public float YX;
		public float YY;
		public float YZ;
		public float YW;
		public float ZX;
		public float ZY;
		public float ZZ;
		public float ZW;
		public float WX;
		public float WY;
		public float WZ;
		public float WW;


		public HmMatrix3f(float XX, float XY, float XZ, float Xw,
											float YX, float YY, float YZ, float Yw,
											float ZX, float ZY, float ZZ, float Zw,
											float wX, float wY, float wZ, float ww)
		{
			this.XX = XX;
			this.XY = XY;
			this.XZ = XZ;
			this.XW = Xw;
			this.YX = YX;
			this.YY = YY;
			this.YZ = YZ;
			this.YW = Yw;
			this.ZX = ZX;
			this.ZY = ZY;
			this.ZZ = ZZ;
			this.ZW = Zw;
			this.WX = wX;
			this.WY = wY;
			this.WZ = wZ;
			this.WW = ww;
		}


		/// <summary>
		/// Same minor sharing and expansion as HmMatrix3d.Det, evaluated in float.
		/// </summary>
		public float Det
		{
			get
			{
				var yzzwwzzw = ZZ * WW - ZW * WZ;
				var yzywwyzw = YZ * WW - YW * WZ;
				var yzyzwzyw = YZ * ZW - YW * ZZ;
				var yywzywwz = WZ * XW - WW * XZ;
				var yyxzxwzz = XZ * ZW - XW * ZZ;
				var yyxzxywz = XZ * YW - XW * YZ;

				return XX * (YY * yzzwwzzw - ZY * yzywwyzw + WY * yzyzwzyw)
					 - YX * (XY * yzzwwzzw + ZY * yywzywwz + WY * yyxzxwzz)
					 + ZX * (XY * yzywwyzw + YY * yywzywwz + WY * yyxzxywz)
					 - WX * (XY * yzyzwzyw - YY * yyxzxwzz + ZY * yyxzxywz);
			}
		}


		public float Trace => XX + YY + ZZ + WW;
		/// <summary>
		/// The same reciprocal test in float, where overflow starts much sooner: a nonzero |Det|
		/// below about 2.9e-39 also reports false.
		/// </summary>
		public bool IsRegular => !float.IsInfinity(1 / Det);


		/// <summary>
		/// The same adjugate formula; 1 / Det is float division, so the scaling uses the float
		/// overload of operator *.
		/// </summary>
		public HmMatrix3f Inverse()
		{
			return 1 / Det *
				new HmMatrix3f(
					YY * (ZZ * WW - ZW * WZ) + YZ * (ZW * WY - ZY * WW) + YW * (ZY * WZ - ZZ * WY),
					ZY * (XZ * WW - XW * WZ) + ZZ * (XW * WY - XY * WW) + ZW * (XY * WZ - XZ * WY),
					WY * (XZ * YW - XW * YZ) + WZ * (XW * YY - XY * YW) + WW * (XY * YZ - XZ * YY),
					XY * (ZZ * YW - YZ * ZW) + XZ * (YY * ZW - YW * ZY) + XW * (YZ * ZY - YY * ZZ),
					YZ * (ZX * WW - ZW * WX) + YW * (ZZ * WX - ZX * WZ) + YX * (ZW * WZ - ZZ * WW),
					ZZ * (XX * WW - XW * WX) + ZW * (XZ * WX - XX * WZ) + ZX * (XW * WZ - XZ * WW),
					WZ * (XX * YW - XW * YX) + WW * (XZ * YX - XX * YZ) + WX * (XW * YZ - XZ * YW),
					XZ * (YW * ZX - YX * ZW) + XW * (YX * ZZ - YZ * ZX) + XX * (YZ * ZW - YW * ZZ),
					YW * (ZX * WY - ZY * WX) + YX * (ZY * WW - ZW * WY) + YY * (ZW * WX - ZX * WW),
					ZW * (XX * WY - XY * WX) + ZX * (XY * WW - XW * WY) + ZY * (XW * WX - XX * WW),
					WW * (XX * YY - XY * YX) + WX * (XY * YW - XW * YY) + WY * (XW * YX - XX * YW),
					XW * (YY * ZX - YX * ZY) + XX * (YW * ZY - YY * ZW) + XY * (YX * ZW - YW * ZX),
					YX * (ZZ * WY - ZY * WZ) + YY * (ZX * WZ - ZZ * WX) + YZ * (ZY * WX - ZX * WY),
					ZX * (XZ * WY - XY * WZ) + ZY * (XX * WZ - XZ * WX) + ZZ * (XY * WX - XX * WY),
					WX * (XZ * YY - XY * YZ) + WY * (XX * YZ - XZ * YX) + WZ * (XY * YX - XX * YY),
					XX * (YY * ZZ - YZ * ZY) + XY * (YZ * ZX - YX * ZZ) + XZ * (YX * ZY - YY * ZX));
		}


		public HmMatrix3f Transpose()
		{
			return new HmMatrix3f(XX, YX, ZX, WX,
														XY, YY, ZY, WY,
														XZ, YZ, ZZ, WZ,
														XW, YW, ZW, WW);
		}


		public override bool Equals(object o)
		{
			if(!(o is HmMatrix3f))
			{
				return false;
			}

			else
			{
				return this == (HmMatrix3f)o;
			}
		}


		public override int GetHashCode()
		{
			return XX.GetHashCode();
		}


		/// <summary>
		/// Widening needs no cast because every float is exactly representable as a double.
		/// </summary>
		public static implicit operator HmMatrix3d(HmMatrix3f m) =>
			new HmMatrix3d(m.XX, m.XY, m.XZ, m.XW,
											m.YX, m.YY, m.YZ, m.YW,
											m.ZX, m.ZY, m.ZZ, m.ZW,
											m.WX, m.WY, m.WZ, m.WW);


		/// <summary>
		/// Row-major, like the double version's array cast.
		/// </summary>
		public static explicit operator float[] (HmMatrix3f m) => new[]
		{
			m.XX, m.XY, m.XZ, m.XW,
			m.YX, m.YY, m.YZ, m.YW,
			m.ZX, m.ZY, m.ZZ, m.ZW,
			m.WX, m.WY, m.WZ, m.WW
		};


		public static HmMatrix3f operator -(HmMatrix3f m) => new HmMatrix3f(
			-m.XX, -m.XY, -m.XZ, -m.XW,
			-m.YX, -m.YY, -m.YZ, -m.YW,
			-m.ZX, -m.ZY, -m.ZZ, -m.ZW,
			-m.WX, -m.WY, -m.WZ, -m.WW);


		public static HmMatrix3f operator +(HmMatrix3f m1, HmMatrix3f m2) => new HmMatrix3f(
			m1.XX + m2.XX, m1.XY + m2.XY, m1.XZ + m2.XZ, m1.XW + m2.XW,
			m1.YX + m2.YX, m1.YY + m2.YY, m1.YZ + m2.YZ, m1.YW + m2.YW,
			m1.ZX + m2.ZX, m1.ZY + m2.ZY, m1.ZZ + m2.ZZ, m1.ZW + m2.ZW,
			m1.WX + m2.WX, m1.WY + m2.WY, m1.WZ + m2.WZ, m1.WW + m2.WW);


		public static HmMatrix3f operator -(HmMatrix3f m1, HmMatrix3f m2) => new HmMatrix3f(
			m1.XX - m2.XX, m1.XY - m2.XY, m1.XZ - m2.XZ, m1.XW - m2.XW,
			m1.YX - m2.YX, m1.YY - m2.YY, m1.YZ - m2.YZ, m1.YW - m2.YW,
			m1.ZX - m2.ZX, m1.ZY - m2.ZY, m1.ZZ - m2.ZZ, m1.ZW - m2.ZW,
			m1.WX - m2.WX, m1.WY - m2.WY, m1.WZ - m2.WZ, m1.WW - m2.WW);


		/// <summary>
		/// Same row-by-column product as the double type, rounded to float at each step.
		/// </summary>
		public static HmMatrix3f operator *(HmMatrix3f m1, HmMatrix3f m2) => new HmMatrix3f(
			m1.XX * m2.XX + m1.XY * m2.YX + m1.XZ * m2.ZX + m1.XW * m2.WX,
			m1.XX * m2.XY + m1.XY * m2.YY + m1.XZ * m2.ZY + m1.XW * m2.WY,
			m1.XX * m2.XZ + m1.XY * m2.YZ + m1.XZ * m2.ZZ + m1.XW * m2.WZ,
			m1.XX * m2.XW + m1.XY * m2.YW + m1.XZ * m2.ZW + m1.XW * m2.WW,
			m1.YX * m2.XX + m1.YY * m2.YX + m1.YZ * m2.ZX + m1.YW * m2.WX,
			m1.YX * m2.XY + m1.YY * m2.YY + m1.YZ * m2.ZY + m1.YW * m2.WY,
			m1.YX * m2.XZ + m1.YY * m2.YZ + m1.YZ * m2.ZZ + m1.YW * m2.WZ,
			m1.YX * m2.XW + m1.YY * m2.YW + m1.YZ * m2.ZW + m1.YW * m2.WW,
			m1.ZX * m2.XX + m1.ZY * m2.YX + m1.ZZ * m2.ZX + m1.ZW * m2.WX,
			m1.ZX * m2.XY + m1.ZY * m2.YY + m1.ZZ * m2.ZY + m1.ZW * m2.WY,
			m1.ZX * m2.XZ + m1.ZY * m2.YZ + m1.ZZ * m2.ZZ + m1.ZW * m2.WZ,
			m1.ZX * m2.XW + m1.ZY * m2.YW + m1.ZZ * m2.ZW + m1.ZW * m2.WW,
			m1.WX * m2.XX + m1.WY * m2.YX + m1.WZ * m2.ZX + m1.WW * m2.WX,
			m1.WX * m2.XY + m1.WY * m2.YY + m1.WZ * m2.ZY + m1.WW * m2.WY,
			m1.WX * m2.XZ + m1.WY * m2.YZ + m1.WZ * m2.ZZ + m1.WW * m2.WZ,
			m1.WX * m2.XW + m1.WY * m2.YW + m1.WZ * m2.ZW + m1.WW * m2.WW);


		/// <summary>
		/// Column-vector product in float, matching the HmMatrix3d overload.
		/// </summary>
		public static HmCod3f operator *(HmMatrix3f m, HmCod3f c) => new HmCod3f(
			m.XX * c.X + m.XY * c.Y + m.XZ * c.Z + m.XW * c.W,
			m.YX * c.X + m.YY * c.Y + m.YZ * c.Z + m.YW * c.W,
			m.ZX * c.X + m.ZY * c.Y + m.ZZ * c.Z + m.ZW * c.W,
			m.WX * c.X + m.WY * c.Y + m.WZ * c.Z + m.WW * c.W);


		public static HmMatrix3f operator *(float s, HmMatrix3f m) => new HmMatrix3f(
			s * m.XX, s * m.XY, s * m.XZ, s * m.XW,
			s * m.YX, s * m.YY, s * m.YZ, s * m.YW,
			s * m.ZX, s * m.ZY, s * m.ZZ, s * m.ZW,
			s * m.WX, s * m.WY, s * m.WZ, s * m.WW);


		/// <summary>
		/// Exact float comparison, with the same NaN and rounding behavior as the double equality.
		/// </summary>
		public static bool operator ==(HmMatrix3f m1, HmMatrix3f m2) =>
			m1.XX == m2.XX && m1.XY == m2.XY && m1.XZ == m2.XZ && m1.XW == m2.XW &&
			m1.YX == m2.YX && m1.YY == m2.YY && m1.YZ == m2.YZ && m1.YW == m2.YW &&
			m1.ZX == m2.ZX && m1.ZY == m2.ZY && m1.ZZ == m2.ZZ && m1.ZW == m2.ZW &&
			m1.WX == m2.WX && m1.WY == m2.WY && m1.WZ == m2.WZ && m1.WW == m2.WW;


		public static bool operator !=(HmMatrix3f m1, HmMatrix3f m2)
		{
			return !(m1 == m2);
		}


		/// <summary>
		/// All-zero default value, matching HmMatrix3d.Zero.
		/// </summary>
		public static HmMatrix3f Zero
		{
			get { return new HmMatrix3f(); }
		}
	}
}
