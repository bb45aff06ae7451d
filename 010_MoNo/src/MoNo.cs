/*
 * Provides value types for flat and spatial geometry: angles, angle ranges, local coordinate
 * frames, delegate-backed bounds and axis-aligned boxes. Angle stores a signed 64-bit fixed-point
 * fraction of a turn, so integer wraparound does its normalizing. Angular stores an unbounded
 * double in radians. The two types meet through their Radian properties and the implicit
 * Angle-to-Angular conversion. AngularRange keeps a lower and upper Angular and can grow or shrink
 * itself in place through Add and Clip. Box2d and Box2i pair one range per axis and pass nearly
 * every test to those ranges, joining the axes with "and" or "or".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MoNo
{
	#region struct Angle

	/// <summary>
	/// 予め正規化された角度を扱うための構造体です。
	/// 内部的にはlong型（符号付き64bit整数）の値として角度を保持しています。
	/// </summary>
	[Serializable, System.ComponentModel.TypeConverter( typeof( System.ComponentModel.ExpandableObjectConverter ) )]
	public struct Angle
	{
		/// <summary>
		/// The whole long range stands for one full turn, so one unit is 1/2^64 of a turn. 0 is 0
		/// degrees, 2^62 is 90 degrees and long.MinValue is -180 degrees. Adding or subtracting raw
		/// values therefore wraps around the circle with no extra normalizing step.
		/// </summary>
		long _data;

		/// <summary>
		/// 符号付き64ビット整数からAngleを生成します。
		/// </summary>
		public Angle( long data )
		{
			// Every long is a valid angle, so no range check is needed: the whole range maps onto
			// a single turn.
			_data = data;
		}

		/// <summary>
		/// 現在の角度と等価なAngularを得ます。
		/// </summary>
		public Angular ToAngular()
		{
			// The Angular is built from the normalized Radian getter, so its value lies roughly
			// between -π and π and never outside one turn.
			return new Angular { Radian = this.Radian };
		}

		/// <summary>
		/// 符号付き64ビット整数で角度を取得または設定します。
		/// </summary>
		public long Data
		{
			get { return _data; }

			// Assigning any long sets the angle directly, in units of 1/2^64 of a turn.
			set { _data = value; }
		}

		/// <summary>
		/// 正負の180度以内で正規化されたラジアン値を取得または設定します。
		/// </summary>
		public double Radian
		{
			get
			{
				// Treats long.MaxValue as a half turn: 2^62 gives about π/2, and long.MinValue
				// gives about -π.
				return _data * (Math.PI / long.MaxValue);
			}

			set
			{
				// Works in turns, so 5π/2 becomes 1.25. Each loop body runs at most once and
				// strips the whole turns: 1.25 - Floor(1.25) = 0.25 and -1.25 + Floor(1.25) =
				// -0.25. This leaves a value in [-1, 1).
				value /= 2.0 * Math.PI;

				while( value >= +1.0 ) value -= Math.Floor( value );
				while( value < -1.0 ) value += Math.Floor(-value );

				// Folds into [-0.5, 0.5): 0.75 becomes -0.25, -0.75 becomes 0.25, 0.5 becomes -0.5
				// and -1.0 becomes 0.
				if( value >= 0.5 ) value -= 1.0;
				if( value < -0.5 ) value += 1.0;

				// Multiplies the turns by 2^64 (that is, -2·long.MinValue): 0.25 gives 2^62 and
				// -0.5 gives long.MinValue.
				_data = ( long ) ( -2.0 * value * long.MinValue );
			}
		}

		/// <summary>
		/// 正負の180度以内で正規化された度数法値を取得または設定します。
		/// </summary>
		public double Degree
		{
			get
			{
				// Uses the same scaling as Radian, with long.MaxValue standing for 180 degrees.
				return _data * (180.0 / long.MaxValue);
			}

			set
			{
				// Normalizes like the Radian setter but with 360 per turn: 450 becomes 1.25, then
				// 0.25, then 2^62, which equals Deg090.
				value /= 360.0;

				while( value >= +1.0 ) value -= Math.Floor( value );
				while( value < -1.0 ) value += Math.Floor(-value );

				if( value >= 0.5 ) value -= 1.0;
				if( value < -0.5 ) value += 1.0;

				// Both +180 and -180 end at -0.5 and store long.MinValue, so Degree reads either
				// of them back as -180.
				_data = ( long ) ( -2.0 * value * long.MinValue );
			}
		}

		/// <summary>
		/// 0度が左で正回転を右とした0から2PIまでの正規化されたラジアンを取得します。
		/// </summary>
		public double UnsignedRadian
		{
			// Shifts the negative half up by one full turn to give [0, 2π): -π/2 becomes 3π/2.
			get { double r = this.Radian; return r < 0.0 ? r + 2.0 * Math.PI : r; }
		}

		/// <summary>
		/// 0度が左で正回転を右とした0から360までの正規化された角度を取得します。
		/// </summary>
		public double UnsignedDegree
		{
			// Makes the same shift in degrees: -90 reads as 270, and Deg180 reads as 180 even
			// though its signed Degree is -180.
			get { double d = this.Degree; return d < 0.0 ? d + 360.0 : d; }
		}

		/// <summary>
		/// 現在のAngleの値と指定のオブジェクトを比較します。
		/// 指定のオブジェクトのデータ型がAngleと異なるかnullである場合、falseを返します。
		/// </summary>
		public override bool Equals( object obj )
		{
			// Equality is exact on the raw long, so two angles built from slightly different
			// doubles can compare unequal.
			return obj is Angle && this == ( Angle ) obj;
		}

		/// <summary>
		/// 現在のAngleのハッシュコードを取得します。
		/// </summary>
		public override int GetHashCode()
		{
			return _data.GetHashCode();
		}

		/// <summary>
		/// 現在のAngleを文字列に変換します。
		/// 角度は度数法で表現されます。
		/// </summary>
		public override string ToString()
		{
			// Uses the signed Degree, so the printed value lies in [-180, 180).
			return string.Format( "{0} deg", Degree );
		}


		/// <summary>
		/// AngleをAngularに暗黙的に型変換します。
		/// </summary>
		public static implicit operator Angular( Angle a )
		{
			// The result goes through Radian, so it is normalized to one turn however the Angle
			// was built.
			return a.ToAngular();
		}

		/// <summary>
		/// 指定のAngleを加算します。
		/// </summary>
		public static Angle operator +( Angle a1, Angle a2 )
		{
			// In the default unchecked context raw addition wraps, which is addition modulo a full
			// turn. For example, Deg090 + Deg090 = 2^63, which wraps to long.MinValue, or -180
			// degrees.
			return new Angle(a1._data + a2._data);
		}

		/// <summary>
		/// 指定のAngleを減算します。
		/// </summary>
		public static Angle operator -( Angle a1, Angle a2 )
		{
			// Wraps the same way, so the result is the signed short way round: 170 degrees minus
			// -170 degrees gives -20 degrees, not 340.
			return new Angle(a1._data - a2._data);
		}

		/// <summary>
		/// 指定のintを整数倍します。
		/// </summary>
		public static Angle operator *( int coef, Angle a )
		{
			// Multiplies the raw value as an integer, so the result wraps: 4 * Deg090 comes back
			// to 0.
			return new Angle(coef * a._data);
		}

		/// <summary>
		/// 指定のdoubleを実数倍します。
		/// </summary>
		public static Angle operator *( double coef, Angle a )
		{
			// Scales through double and casts back to long, so the lowest bits of large raw values
			// are lost to double precision. For example, 0.5 * Deg090 gives Deg045.
			return new Angle((long) (coef * a._data));
		}

		/// <summary>
		/// 指定のdoubleで実数除算します。
		/// </summary>
		public static Angle operator /( Angle a, double b )
		{
			// Divides in double, then the cast to long truncates toward zero.
			return new Angle((long) (a._data / b));
		}

		/// <summary>
		/// 指定のintで整数除算します。
		/// </summary>
		public static Angle operator /( Angle a, int b )
		{
			// Integer division truncates toward zero: long.MinValue / 2 gives -2^62, which is -90
			// degrees.
			return new Angle(a._data / b);
		}

		/// <summary>
		/// 角度を反転させます。
		/// </summary>
		public static Angle operator -( Angle a )
		{
			// Negating long.MinValue wraps back to long.MinValue, so -(-180 degrees) stays -180
			// degrees, which is the same direction.
			return new Angle(-a._data);
		}

		/// <summary>
		/// 指定のAngleと等値であるかを判定します。
		/// </summary>
		public static bool operator ==( Angle a1, Angle a2 )
		{
			return a1._data == a2._data;
		}

		/// <summary>
		/// 指定のAngleと等値でないかを判定します。
		/// </summary>
		public static bool operator !=( Angle a1, Angle a2 )
		{
			return ! (a1._data == a2._data);
		}


		/// <summary>
		/// ラジアンからAngleのインスタンスを生成します。
		/// </summary>
		public static Angle FromRadian( double rad )
		{
			// The object initializer runs the normalizing Radian setter on a zeroed struct.
			return new Angle { Radian = rad };
		}

		/// <summary>
		/// 度数法の値からAngleのインスタンスを生成します。
		/// </summary>
		public static Angle FromDegree( double deg )
		{
			return new Angle { Degree = deg };
		}

		/// <summary>
		/// リアンから度数法に値に変換します。
		/// </summary>
		public static double RadToDeg( double rad )
		{
			// Plain scaling with no normalization, unlike Angle.Degree: 3π gives 540.
			return 180 * rad / Math.PI;
		}

		/// <summary>
		/// 度数法からリアンに値に変換します。
		/// </summary>
		public static double DegToRad( double deg )
		{
			return Math.PI * deg / 180.0;
		}

		/// <summary>
		/// 始角から終角までをt幅(0～1)で線形補間した角度を返します。
		/// </summary>
		public static Angle Interpolate( Angle from, Angle to, Clamp t )
		{
			// to - from is the wrapped signed difference, so the interpolation follows the shorter
			// arc. From 170 to -170 degrees at t = 0.5, the difference is +20, so the result is
			// 170 + 10 = 180, which is stored as -180.
			return from + t * ( to - from );
		}

		/// <summary>
		/// 始角から終角へ正回転方向に線形補間した角度を返します。
		/// </summary>
		public static Angle PositiveInterpolate( Angle from, Angle to, Clamp t )
		{
			// The UnsignedDegree of to - from is a positive sweep in [0, 360), so the path always
			// turns positively. From -170 to 170 at t = 0.5 the sweep is 340, so the result is
			// -170 + 170 = 0 degrees. FromDegree renormalizes the sum.
			return FromDegree( from.Degree + t * ( to - from ).UnsignedDegree );
		}

		/// <summary>
		/// 始角から終角へ負回転方向に線形補間した角度を返します。
		/// </summary>
		public static Angle NegativeInterpolate( Angle from, Angle to, Clamp t )
		{
			// The mirror case: the unsigned sweep of from - to is subtracted. From 170 to -170 at
			// t = 0.5 this gives 170 - 170 = 0 degrees, turning negatively.
			return FromDegree( from.Degree - t * ( from - to ).UnsignedDegree );
		}


		public static readonly Angle Deg000 = new Angle(unchecked(0));

		/// <summary>
		/// The unchecked cast turns 2^63 into long.MinValue, so Deg180 reads as -180 through Degree
		/// and as 180 through UnsignedDegree.
		/// </summary>
		public static readonly Angle Deg180 = new Angle(unchecked((long)+0x8000000000000000));

		/// <summary>
		/// 2^62 is a quarter of the 2^64 units in a turn.
		/// </summary>
		public static readonly Angle Deg090 = new Angle(unchecked((long)+0x4000000000000000));

		public static readonly Angle Deg045 = new Angle(unchecked((long)+0x2000000000000000));
	}

	#endregion


	#region struct Angular

	/// <summary>
	/// Radianで内部的に値を保持する角度を扱う構造体です。
	/// </summary>
	[Serializable, System.ComponentModel.TypeConverter( typeof( System.ComponentModel.ExpandableObjectConverter ) )]
	public struct Angular : System.IComparable<Angular>
	{
		/// <summary>
		/// 角度をラジアンの値で取得または設定を行います。
		/// </summary>
		public double Radian { get; set; }

		/// <summary>
		/// 角度を度数法の値で取得または設定を行います。
		/// </summary>
		public double Degree
		{
			// Plain conversion with no normalization, so Degree can be any double.
			get { return Angle.RadToDeg( Radian  ); }
			set { Radian = Angle.DegToRad( value ); }
		}

		/// <summary>
		/// 2*PIを係数とした値を取得または設定します。
		/// </summary>
		public double Factor
		{
			// Factor counts turns: π gives 0.5 and -π/2 gives -0.25.
			get { return Radian   / (2.0 * Math.PI); }
			set { Radian = value * (2.0 * Math.PI ); }
		}


		/// <summary>
		/// 角度の値がAngle型の値と等価であれば、その値を返します。
		/// </summary>
		public Angle ToAngle()
		{
			// Angle.FromRadian normalizes and snaps the value to the fixed-point grid, so 3π
			// becomes -π (stored as long.MinValue).
			return Angle.FromRadian( Radian );
		}

		/// <summary>
		/// 角度を正負180度の間で正規化した値を返します。
		/// </summary>
		/// <returns>正規化された角度</returns>
		public Angular Normalize180()
		{
			// Shifts by π, wraps into [0, 2π) and shifts back, which gives [-π, π). For example,
			// 270 degrees becomes 450, then 90, then -90.
			return ( this + PI ).Normalize360() - PI;
		}

		/// <summary>
		/// 角度を0度から360度の間で正規化した値を返します。
		/// </summary>
		/// <returns>正規化された角度</returns>
		public Angular Normalize360()
		{
			// Keeps only the fractional turn. Floor rounds down for negatives too, so -0.25 turn
			// becomes 0.75 turn (270 degrees). An infinite or NaN input gives NaN, because
			// infinity minus infinity is NaN.
			return new Angular { Factor = Factor - Math.Floor( Factor ) };
		}

		/// <summary>
		/// 現在の角度の余弦を返します。
		/// </summary>
		public double Cos()
		{
			return Math.Cos( Radian );
		}

		/// <summary>
		/// 現在の角度の正弦を返します。
		/// </summary>
		public double Sin()
		{
			return Math.Sin( Radian );
		}

		/// <summary>
		/// 現在の角度の正接を返します。
		/// </summary>
		public double Tan()
		{
			return Math.Tan( Radian );
		}


		public override bool Equals( object obj )
		{
			// Goes through == on doubles, so NaN never equals itself; use IsNaN to test for it.
			return obj is Angular && this == ( Angular ) obj;
		}

		public override int GetHashCode()
		{
			return Radian.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format( "{0}x2π", Factor );
		}

		/// <summary>
		/// Double.CompareTo orders NaN before every number and treats it as equal to itself. The
		/// &lt; and &gt; operators below instead return false whenever NaN is involved.
		/// </summary>
		public int CompareTo( Angular other )
		{
			return Radian.CompareTo( other.Radian );
		}


		public static Angular operator +( Angular a1, Angular a2 )
		{
			return new Angular { Radian = a1.Radian + a2.Radian };
		}

		public static Angular operator -( Angular a1, Angular a2 )
		{
			return new Angular { Radian = a1.Radian - a2.Radian };
		}

		public static Angular operator *( double coef, Angular a )
		{
			return new Angular { Radian = coef * a.Radian };
		}

		public static Angular operator /( Angular a, double b )
		{
			return new Angular { Radian = a.Radian / b };
		}

		/// <summary>
		/// Returns the ratio of two angles as a plain number. A zero divisor follows double rules
		/// and gives infinity or NaN.
		/// </summary>
		public static double operator /( Angular a, Angular b )
		{
			return a.Radian / b.Radian;
		}

		public static Angular operator -( Angular a )
		{
			return new Angular { Radian = -a.Radian };
		}

		public static bool operator ==( Angular a1, Angular a2 )
		{
			return a1.Radian == a2.Radian;
		}

		public static bool operator !=( Angular a1, Angular a2 )
		{
			return ! (a1.Radian == a2.Radian);
		}

		public static bool operator <( Angular a1, Angular a2 )
		{
			return a1.Radian < a2.Radian;
		}

		public static bool operator <=( Angular a1, Angular a2 )
		{
			return a1.Radian <= a2.Radian;
		}

		public static bool operator >( Angular a1, Angular a2 )
		{
			return a1.Radian > a2.Radian;
		}

		public static bool operator >=( Angular a1, Angular a2 )
		{
			return a1.Radian >= a2.Radian;
		}


		public static bool IsNaN( Angular a )
		{
			return double.IsNaN( a.Radian );
		}

		public static Angular FromRadian( double rad )
		{
			return new Angular { Radian = rad };
		}

		public static Angular FromDegree( double deg )
		{
			return new Angular { Degree = deg };
		}

		/// <summary>
		/// cosの逆関数を実行し、ラジアン単位の値のAngularを得ます。
		/// </summary>
		public static Angular Acos( double cos )
		{
			return new Angular { Radian = Math.Acos( cos ) };
		}

		/// <summary>
		/// sinの逆関数を実行し、ラジアン単位の値のAngularを得ます。
		/// </summary>
		public static Angular Asin( double sin )
		{
			return new Angular { Radian = Math.Asin( sin ) };
		}

		/// <summary>
		/// tanの逆関数を実行し、ラジアン単位の値のAngularを得ます。
		/// </summary>
		public static Angular Atan( double tan )
		{
			return new Angular { Radian = Math.Atan( tan ) };
		}

		/// <summary>
		/// yとxの逆正接を実行し、ラジアン単位の値のAngularを得ます。
		/// </summary>
		public static Angular Atan2( double y, double x )
		{
			return new Angular { Radian = Math.Atan2( y, x ) };
		}

		/// <summary>
		/// 2つの角度のうち大きい方の角度を返します。
		/// </summary>
		public static Angular Max( Angular a1, Angular a2 )
		{
			// Math.Max and Math.Min return NaN if either argument is NaN.
			return new Angular { Radian = Math.Max( a1.Radian, a2.Radian ) };
		}

		/// <summary>
		/// 2つの角度のうち小さい方の角度を返します。
		/// </summary>
		public static Angular Min( Angular a1, Angular a2 )
		{
			return new Angular { Radian = Math.Min( a1.Radian, a2.Radian ) };
		}

		/// <summary>
		/// 始角から終角までをt幅(0～1)で線形補間した角度を返します。
		/// </summary>
		public static Angular Interpolate( Angular from, Angular to, Clamp t )
		{
			// No wrapping happens here: going from 350 to 10 degrees at t = 0.5 gives 180, unlike
			// Angle.Interpolate.
			return from + t * ( to - from );
		}


		public static readonly Angular Zero = default( Angular );

		public static readonly Angular PI = new Angular { Radian = Math.PI };

		/// <summary>
		/// These infinities seed AngularRange so that the first Add replaces both bounds.
		/// </summary>
		public static readonly Angular PositiveInfinity = new Angular { Radian = double.PositiveInfinity };

		public static readonly Angular NegativeInfinity = new Angular { Radian = double.NegativeInfinity };

		public static readonly Angular NaN = new Angular { Radian = double.NaN };
	}

	#endregion


	#region struct AngularRange

	/// <summary>
	/// 範囲を持つ角度を扱います。
	/// </summary>
	[Serializable
	,System.Diagnostics.DebuggerDisplay( "{Lower}, {Upper}" )
	]
	public struct AngularRange
	{
		/// <summary>
		/// Upper below Lower marks an empty range (see IsNull). The Null value keeps +∞ as its
		/// lower bound and -∞ as its upper bound.
		/// </summary>
		private Angular _lower, _upper;


		/// <summary>
		/// 指定のAngularのいずれかを含む最大範囲で初期化します。
		/// </summary>
		public AngularRange( params Angular[] values ) : this( ( System.Collections.Generic.IEnumerable<Angular> )values ) { }

		/// <summary>
		/// 指定のAngularのいずれかを含む最大範囲で初期化します。
		/// </summary>
		public AngularRange( System.Collections.Generic.IEnumerable<Angular> values )
		{
			// Starts inverted, so the first value sets both bounds and an empty sequence leaves an
			// empty range.
			_lower = Angular.PositiveInfinity;
			_upper = Angular.NegativeInfinity;

			foreach (var value in values)
				Add(value);
		}

		/// <summary>
		/// 始角から終角の範囲で初期化します。
		/// </summary>
		public AngularRange( Angle lower, Angle upper )
		{
			_lower = lower.ToAngular();
			// Lower is the normalized start angle. Upper adds the positive sweep from lower to
			// upper, wrapped into [0, 2π), so Upper can exceed π: 170 to -170 degrees gives 170 to
			// 190 degrees. Equal angles give zero width.
			_upper = _lower + (upper - lower).ToAngular().Normalize360();
		}


		/// <summary>
		/// 下限値を取得します。
		/// </summary>
		public Angular Lower { get { return _lower; } }
		/// <summary>
		/// 上限値を取得します。
		/// </summary>
		public Angular Upper { get { return _upper; } }

		/// <summary>
		/// 範囲の中央値を取得します。
		/// </summary>
		public Angular Center { get { return 0.5 * ( Lower + Upper ); } }
		/// <summary>
		/// 範囲の幅を取得します。
		/// </summary>
		public Angular Width { get { return Upper - Lower; } }

		/// <summary>
		/// 範囲が存在しないかどうかを判定します。
		/// </summary>
		public bool IsNull { get { return Upper < Lower; } }


		/// <summary>
		/// 指定の値を範囲内でクランプした値を返します。
		/// </summary>
		public Angular Clamp( Angular x )
		{
			// Clamps to the closed interval, although Includes treats Upper as excluded.
			if ( x < _lower ) return _lower;
			if ( x > _upper ) return _upper;

			return x;
		}


		/// <summary>
		/// valueを範囲内でclampした値を、rangeを０～１として返します。
		/// </summary>
		public Clamp ValueToParam( Angular value )
		{
			// Gives the position of value as a fraction of the width and passes it to Clamp: for
			// [0, π], π/2 gives 0.5. A zero width divides by zero.
			return new Clamp( ( value - _lower ) / ( _upper - _lower ) );
		}

		/// <summary>
		/// rangeを０～１として、valueを範囲内でclampした値を返します。
		/// </summary>
		public Angular ParamToValue( Clamp param )
		{
			// The inverse of ValueToParam: 0 gives Lower and 1 gives Upper.
			return _lower + param * ( _upper - _lower );
		}


		/// <summary>
		/// 指定の点が含まれているかを判定します。
		/// </summary>
		public bool Includes( Angular x )
		{
			// Half-open, matching the "[Lower, Upper)" format of ToString, so Upper itself lies
			// outside.
			return _lower <= x && x < _upper;
		}

		/// <summary>
		/// 指定の範囲が含まれているかを判定します。
		/// </summary>
		public bool Includes( AngularRange r )
		{
			// Compares bounds inclusively, so every range includes itself.
			return _lower <= r._lower && r._upper <= _upper;
		}

		/// <summary>
		/// 指定の範囲と干渉するかを判定します。
		/// </summary>
		public bool Interferes( AngularRange r )
		{
			// Strict on both sides, so ranges that only touch, such as [0, 1) and [1, 2), do not
			// interfere. Because of its infinite bounds, the Null value never interferes.
			return _lower < r._upper && r._lower < _upper;
		}

		/// <summary>
		/// 指定の点をより大きい数値側にあるかを判定します。
		/// </summary>
		public bool Superior( Angular x )
		{
			// True when the whole range lies above x.
			return _lower > x;
		}

		/// <summary>
		/// 指定の範囲よりすべての数値が大きいかを判定します。
		/// </summary>
		public bool Superior( AngularRange r )
		{
			return _lower >= r._upper;
		}

		/// <summary>
		/// 指定の点をより小きい数値側にあるかを判定します。
		/// </summary>
		public bool Inferior( Angular x )
		{
			// Since Upper is excluded, an x equal to Upper counts as lying above the range.
			return _upper <= x;
		}

		/// <summary>
		/// 指定の範囲よりすべての数値が小さいかを判定します。
		/// </summary>
		public bool Inferior( AngularRange r )
		{
			return _upper <= r._lower;
		}


		/// <summary>
		/// 指定の点を含むように、上下限値を更新します。
		/// </summary>
		public void Add( Angular x )
		{
			// Both checks run, so on a range seeded with infinities a single value sets both
			// bounds.
			if ( x < _lower ) _lower = x;
			if ( _upper < x ) _upper = x;
		}

		/// <summary>
		/// 指定の範囲を含むように、上下限値を更新します。
		/// </summary>
		public void Add( AngularRange r )
		{
			// Adds only the two endpoints. Adding Null itself sets Lower to -∞ and Upper to +∞.
			this.Add( r.Lower );
			this.Add( r.Upper );
		}

		/// <summary>
		/// 指定の範囲と終端的に干渉するように、上下限値を更新します。
		/// 指定の範囲と干渉しない場合は、内容を削除します。
		/// </summary>
		public void Clip( AngularRange r )
		{
			// Assigning to this replaces the whole struct, so disjoint or merely touching ranges
			// become Null.
			if ( ! this.Interferes( r ) ) { this = Null; return; }

			// Otherwise narrows to the overlap: [0, 3) clipped by [1, 5) becomes [1, 3).
			if ( _lower < r._lower ) _lower = r._lower;
			if ( _upper > r._upper ) _upper = r._upper;
		}


		/// <summary>
		/// 現在のAngularRangeの値と指定のオブジェクトを比較します。
		/// 指定のオブジェクトのデータ型がAngularRangeと異なるかnullである場合、falseを返します。
		/// </summary>
		public override bool Equals( object obj )
		{
			return obj is AngularRange && this == ( AngularRange ) obj;
		}

		/// <summary>
		/// 現在のAngularRangeのハッシュコードを取得します。
		/// </summary>
		public override int GetHashCode()
		{
			// Sums the bounds, so [0, 2) and [1, 1) share a hash. Equality still checks each bound
			// separately.
			return ( Lower + Upper ).GetHashCode();
		}

		public override string ToString()
		{
			return string.Format( "[{0}, {1})", Lower, Upper );
		}


		public static bool operator ==( AngularRange r1, AngularRange r2 )
		{
			return r1.Lower == r2.Lower && r1.Upper == r2.Upper;
		}

		public static bool operator !=( AngularRange r1, AngularRange r2 )
		{
			return ! ( r1 == r2 );
		}

		/// <summary>
		/// 指定の二つの範囲のいずれかが含まれる最小範囲を返します。
		/// </summary>
		public static AngularRange operator |( AngularRange r1, AngularRange r2 )
		{
			// Two Angular arguments select the params constructor, which adds both values as
			// points. If one side is Null, Min and Max drop its infinities and the other range
			// comes back.
			return new AngularRange( Angular.Min(r1.Lower, r2.Lower), Angular.Max(r1.Upper, r2.Upper) );
		}

		/// <summary>
		/// 指定の二つの範囲の重複する最大範囲を返します。
		/// </summary>
		public static AngularRange operator &( AngularRange r1, AngularRange r2 )
		{
			// The two bounds are stored as they are, so disjoint ranges give an inverted range
			// and IsNull is true.
			return new AngularRange { _lower = Angular.Max(r1.Lower, r2.Lower), _upper = Angular.Min(r1.Upper, r2.Upper) };
		}


		/// <summary>
		/// 範囲が存在しないことを示す値を返します。
		/// </summary>
		public static readonly AngularRange Null = new AngularRange( new Angular[0] );

		/// <summary>
		/// 0から2PIまでの角度の範囲を返します。
		/// </summary>
		public static readonly AngularRange Full = new AngularRange( Angular.Zero, 2.0 * Angular.PI );
	}

	#endregion


	#region class Basis2d

	/// <summary>
	/// 2次元空間でのローカル座標系を保持する構造体です。
	/// </summary>
	[Serializable]
	public struct Basis2d
	{
		/// <summary>
		/// Uベクトルを取得または設定します。
		/// </summary>
		public Vector2d u;
		/// <summary>
		/// Vベクトルを取得または設定します。
		/// </summary>
		public Vector2d v;
		/// <summary>
		/// 原点を取得または設定します。
		/// </summary>
		public Point2d o;

		/// <summary>
		/// 指定のグローバルで宣言された各軸ベクトルと原点から、
		/// このインスタンスのを初期化します。
		/// </summary>
		public Basis2d( Vector2d u, Vector2d v, Point2d o )
		{
			this.u = u;
			this.v = v;
			this.o = o;
		}

		/// <summary>
		/// 指定のグローバルで宣言されたベクトルを、ローカルで宣言されたベクトルに、変換します。
		/// </summary>
		public Vector2d Localize( Vector2d v_global )
		{
			// Builds a matrix with u and v as columns and inverts it on every call. Globalize
			// applies the same matrix without inverting it.
			return Matrix2d.FromColumns(u, v).Inverse() * v_global;
		}

		/// <summary>
		/// 指定のグローバルで宣言された点を、ローカルで宣言された点に、変換します。
		/// </summary>
		public Point2d Localize( Point2d p_global )
		{
			// Removes the origin first, then reuses the vector overload and attaches the result to
			// Point2d.Zero.
			return Point2d.Zero + this.Localize( p_global - o );
		}

		/// <summary>
		/// 指定のローカルで宣言されたベクトルを、グローバルで宣言されたベクトルに、変換します。
		/// </summary>
		public Vector2d Globalize( Vector2d v_local )
		{
			// No origin term, because a vector has no position.
			return Matrix2d.FromColumns(u, v) * v_local;
		}

		/// <summary>
		/// 指定のローカルで宣言された点を、グローバルで宣言された点に、変換します。
		/// </summary>
		public Point2d Globalize( Point2d p_local )
		{
			// Local (2, 1) with u = (1, 0), v = (0, 1) and o = (5, 5) gives (7, 6).
			return o + p_local.X * u + p_local.Y * v;
		}




		/// <summary>
		/// Sums the component hashes. Equal bases give equal sums because == compares the same
		/// fields.
		/// </summary>
		public override int GetHashCode() { return u.GetHashCode() + v.GetHashCode() + o.GetHashCode(); }

		public override bool Equals( object obj ) { return obj is Basis2d && this == ( Basis2d ) obj; }


		public static bool operator ==( Basis2d basis1, Basis2d basis2 ) { return basis1.u == basis2.u && basis1.v == basis2.v && basis1.o == basis2.o; }

		public static bool operator !=( Basis2d basis1, Basis2d basis2 ) { return ! ( basis1 == basis2 ); }
	}

	#endregion


	#region class Basis3d

	/// <summary>
	/// 3次元空間でのローカル座標系を保持する構造体です。
	/// </summary>
	[Serializable]
	public struct Basis3d
	{
		/// <summary>
		/// Uベクトルを取得または設定します。
		/// </summary>
		public Vector3d u;
		/// <summary>
		/// Vベクトルを取得または設定します。
		/// </summary>
		public Vector3d v;
		/// <summary>
		/// Nベクトルを取得または設定します。
		/// </summary>
		public Vector3d n;
		/// <summary>
		/// 原点を取得または設定します。
		/// </summary>
		public Point3d o;

		/// <summary>
		/// 指定のグローバルで宣言された各軸ベクトルと原点から、
		/// このインスタンスのを初期化します。
		/// </summary>
		public Basis3d( Vector3d u, Vector3d v, Vector3d n, Point3d o )
		{
			this.u = u;
			this.v = v;
			this.n = n;
			this.o = o;
		}

		/// <summary>
		/// 指定のグローバルで宣言されたベクトルを、ローカルで宣言されたベクトルに、変換します。
		/// </summary>
		public Vector3d Localize( Vector3d v_global )
		{
			// Columns u, v and n form the matrix, which is inverted on every call.
			return Matrix3d.FromColumns(u, v, n).Inverse() * v_global;
		}

		/// <summary>
		/// 指定のグローバルで宣言された点を、ローカルで宣言された点に、変換します。
		/// </summary>
		public Point3d Localize( Point3d p_global )
		{
			// Subtracts the origin before localizing, as in the 2D version.
			return Point3d.Zero + this.Localize( p_global - o );
		}

		/// <summary>
		/// 指定のローカルで宣言されたベクトルを、グローバルで宣言されたベクトルに、変換します。
		/// </summary>
		public Vector3d Globalize( Vector3d v_local )
		{
			return Matrix3d.FromColumns(u, v, n) * v_local;
		}

		/// <summary>
		/// 指定のローカルで宣言された点を、グローバルで宣言された点に、変換します。
		/// </summary>
		public Point3d Globalize( Point3d p_local )
		{
			// Each local coordinate scales its own axis vector, and the origin is added at the
			// end.
			return o + p_local.X * u + p_local.Y * v + p_local.Z * n;
		}




		public override int GetHashCode()
		{
			return u.GetHashCode() + v.GetHashCode() + n.GetHashCode() + o.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			return obj is Basis3d && this == ( Basis3d ) obj;
		}


		public static bool operator ==( Basis3d basis1, Basis3d basis2 )
		{
			return basis1.u == basis2.u && basis1.v == basis2.v && basis1.n == basis2.n && basis1.o == basis2.o;
		}

		public static bool operator !=( Basis3d basis1, Basis3d basis2 )
		{
			return ! ( basis1 == basis2 );
		}
	}

	#endregion

	#region 境界 Boundary3d

	/// <summary>
	/// デリゲートを使用して、IBoundary3dのインスタンスを生成可能な汎用クラスです。
	/// 望ましい内容のIBoundary3dを実装することが難しい場合にも、このクラスが有効に活用できる場合があります。
	/// </summary>
	public class Boundary3d : IBoundary3d
	{
		/// <summary>
		/// Backs BoundingBox. The single-delegate constructors derive one delegate from the other;
		/// for example, a box-only boundary takes its sphere from the box's BoundingSphere.
		/// </summary>
		private readonly Func<Box3d> _getBoundingBox;
		private readonly Func<Sphere3d> _getBoundingSphere;


		/// <summary>
		/// 初期化します。
		/// </summary>
		public Boundary3d( Func<Box3d> getBoundingBox, Func<Sphere3d> getBoundingSphere )
		{
			_getBoundingBox = getBoundingBox;
			_getBoundingSphere = getBoundingSphere;
		}

		/// <summary>
		/// 初期化します。
		/// </summary>
		public Boundary3d( Func<Box3d> getBoundingBox ) : this( getBoundingBox, () => getBoundingBox().BoundingSphere ) { }

		/// <summary>
		/// 初期化します。
		/// </summary>
		public Boundary3d( Func<Sphere3d> getBoundingSphere ) : this( () => getBoundingSphere().BoundingBox, getBoundingSphere ) { }

		/// <summary>
		/// 初期化します。
		/// </summary>
		public Boundary3d( Func<IBoundary3d> getBoundary ) : this( () => getBoundary().BoundingBox, () => getBoundary().BoundingSphere ) { }


		/// <summary>
		/// The delegate is invoked on every read with no caching. With the Func&lt;IBoundary3d&gt;
		/// constructor, each read calls getBoundary again.
		/// </summary>
		public Box3d BoundingBox { get { return _getBoundingBox.Invoke(); } }

		public Sphere3d BoundingSphere { get { return _getBoundingSphere.Invoke(); } }
	}

	#endregion

	#region double型二次元直方体

	/// <summary>
	/// double型の二次元方向の値を保持し、直方体形状を扱います。
	/// </summary>
	[Serializable, System.ComponentModel.TypeConverter( typeof( System.ComponentModel.ExpandableObjectConverter ) )]
	public struct Box2d : ITuple2<Range>, IBoundary2d
	{
		/// <summary>
		/// Holds one Range per axis, and every box test defers to these ranges.
		/// </summary>
		public Range X { get; private set; }
		public Range Y { get; private set; }


		public Box2d( Range x, Range y ) : this() { X = x; Y = y; }

		/// <summary>
		/// A single point gives a zero-width range on each axis.
		/// </summary>
		public Box2d( Point2d p ) : this( new Range( new double[] { p.X } ), new Range( new double[] { p.Y } ) ) { }

		/// <summary>
		/// The points sequence is enumerated twice, once for each axis.
		/// </summary>
		public Box2d( IEnumerable<Point2d> points ) : this( new Range( points.Select( p => p.X ) ), new Range( points.Select( p => p.Y ) ) ) { }

		public Box2d( params Point2d[] points ) : this( ( IEnumerable<Point2d> )points ) { }

		/// <summary>
		/// Two Point2d arguments select the params points constructor, so the box spans origin and
		/// origin + size.
		/// </summary>
		public Box2d( Point2d origin, Size2d size ) : this( origin, new Point2d( origin.X + size.X, origin.Y + size.Y ) ) { }

		public Box2d( Size2d size ) : this( Point2d.Zero, size ) { }


		public Point2d Lower { get { return new Point2d( X.Lower, Y.Lower ); } }

		public Point2d Upper { get { return new Point2d( X.Upper, Y.Upper ); } }

		public Point2d Center { get { return new Point2d( X.Center, Y.Center ); } }

		public Size2d Size { get { return new Size2d( X.Width, Y.Width ); } }

		public double Area { get { return X.Width * Y.Width; } }

		/// <summary>
		/// The box is empty when either axis is empty.
		/// </summary>
		public bool IsNull { get { return X.IsNull || Y.IsNull; } }


		public Range this[ int i ]
		{
			get
			{
				switch ( i )
				{
					case 0: return X;
					case 1: return Y;
					// Any index other than 0 or 1 returns Range.Null instead of throwing.
					default: return Range.Null;
				}
			}
		}

		/// <summary>
		/// 矩形の4つの頂点を取得します。
		/// </summary>
		public Point2d[] Vertices
		{
			get
			{
				// The corners come in the order (lower, lower), (upper, lower), (upper, upper),
				// (lower, upper), so each consecutive pair, including last-to-first, shares an
				// edge.
				return new Point2d[]
				{
					new Point2d( X.Lower, Y.Lower ),
					new Point2d( X.Upper, Y.Lower ),
					new Point2d( X.Upper, Y.Upper ),
					new Point2d( X.Lower, Y.Upper ),
				};
			}
		}


		public Box2d Expand( double delta )
		{
			// Moves both corners outward by delta on each axis and rebuilds the box through the
			// points constructor. For example, [0, 2]×[0, 2] with delta 1 becomes [-1, 3]×[-1, 3].
			return new Box2d( Lower - delta * Vector2d.One, Upper + delta * Vector2d.One );
		}


		public static bool operator ==( Box2d a, Box2d b ) { return a.X == b.X && a.Y == b.Y; }

		public static bool operator !=( Box2d a, Box2d b ) { return ! ( a == b ); }


		/// <summary>
		/// 指定の二つの矩形のいずれかが含まれる最小矩形を返します。
		/// </summary>
		public static Box2d operator |( Box2d a, Box2d b )
		{
			// Works axis by axis using the ranges' own | and & operators.
			return new Box2d( a.X | b.X, a.Y | b.Y );
		}

		/// <summary>
		/// 指定の二つの矩形の重複する最大範囲を返します。
		/// </summary>
		public static Box2d operator &( Box2d a, Box2d b )
		{
			return new Box2d( a.X & b.X, a.Y & b.Y );
		}


		/// <summary>
		/// 指定の点が含まれるかを判定します。
		/// </summary>
		public bool Includes( Point2d p )
		{
			return X.Includes( p.X ) && Y.Includes( p.Y );
		}

		/// <summary>
		/// 指定の矩形が含まれるかを判定します。
		/// </summary>
		public bool Includes( Box2d box )
		{
			return X.Includes( box.X ) && Y.Includes( box.Y );
		}

		/// <summary>
		/// 指定の点が内部に存在するかを判定します。
		/// </summary>
		public bool Interior( Point2d p )
		{
			return X.Interior( p.X ) && Y.Interior( p.Y );
		}

		/// <summary>
		/// 指定の矩形が内部に存在するかを判定します。
		/// </summary>
		public bool Interior( Box2d box )
		{
			return X.Interior( box.X ) && Y.Interior( box.Y );
		}

		/// <summary>
		/// 指定の点が外部に存在するかを判定します。
		/// </summary>
		public bool Exterior( Point2d p )
		{
			// Exterior on either axis is enough, whereas Includes and Interior need both axes.
			return X.Exterior( p.X ) || Y.Exterior( p.Y );
		}

		/// <summary>
		/// 指定の矩形が外部に存在するかを判定します。
		/// </summary>
		public bool Exterior( Box2d box )
		{
			return X.Exterior( box.X ) || Y.Exterior( box.Y );
		}

		/// <summary>
		/// 指定の矩形と干渉するかを判定します。
		/// </summary>
		public bool Interferes( Box2d box )
		{
			// Boxes interfere only when both axes overlap.
			return X.Interferes( box.X ) && Y.Interferes( box.Y );
		}


		/// <summary>
		/// この矩形領域において最も近い点を取得します。
		/// </summary>
		public Point2d GetNearest( Point2d p )
		{
			// Clamping each coordinate separately gives the nearest point of an axis-aligned box,
			// and Distance relies on this.
			return new Point2d( this.X.Clamp( p.X ), this.Y.Clamp( p.Y ) );
		}

		/// <summary>
		/// この矩形領域において最も遠い点を取得します。
		/// </summary>
		public Point2d GetFarthest( Point2d p )
		{
			var c = Center;
			// On each axis, picks the bound on the far side of the center. A coordinate exactly at
			// the center takes the lower bound.
			return new Point2d( p.X < c.X ? X.Upper : X.Lower, p.Y < c.Y ? Y.Upper : Y.Lower );
		}

		/// <summary>
		/// この矩形領域から指定の点までの距離を取得します。
		/// </summary>
		public double Distance( Point2d p )
		{
			return ( p - this.GetNearest( p ) ).Length;
		}

		/// <summary>
		/// この矩形領域から指定の矩形領域までの距離を取得します。
		/// </summary>
		public double Distance( Box2d box )
		{
			// Joins the per-axis gaps from Range.Distance as the two legs of a right triangle.
			return new Vector2d( X.Distance( box.X ), Y.Distance( box.Y ) ).Length;
		}


		/// <summary>
		/// 現在のBoxの値と指定のオブジェクトを比較します。
		/// 指定のオブジェクトのデータ型がBoxと異なるかnullである場合、falseを返します。
		/// </summary>
		public override bool Equals( object o ) { return o is Box2d && this == ( Box2d ) o; }

		/// <summary>
		/// 現在のBoxのハッシュコードを取得します。
		/// </summary>
		public override int GetHashCode() { return X.GetHashCode() + Y.GetHashCode(); }

		public override string ToString()
		{
			return string.Format( "Lower = {0}, Upper = {1}", Lower, Upper );
		}


		/// <summary>
		/// 外接矩形として自身を返します。
		/// </summary>
		[System.ComponentModel.Browsable( false )]
		public Box2d BoundingRect { get { return this; } }


		/// <summary>
		/// 領域が存在しないことを示す値を返します。
		/// </summary>
		public static readonly Box2d Null = new Box2d( Range.Null, Range.Null );

		/// <summary>
		/// 無限の領域を示す値を返します。
		/// </summary>
		public static readonly Box2d Infinity = new Box2d( Range.Infinity, Range.Infinity );
	}

	#endregion

	#region int型二次元直方体

	/// <summary>
	/// int型の二次元方向の値を保持し、直方体形状を扱います。
	/// </summary>
	[Serializable]
	public struct Box2i : ITuple2<Rangei>, IEnumerable<Point2i>
	{
		public Rangei X { get; private set; }
		public Rangei Y { get; private set; }


		public Box2i( Rangei x, Rangei y ) : this() { X = x; Y = y; }

		/// <summary>
		/// The points sequence is enumerated twice, once for each axis.
		/// </summary>
		public Box2i( IEnumerable<Point2i> points ) : this( new Rangei( points.Select( p => p.X ) ), new Rangei( points.Select( p => p.Y ) ) ) { }

		public Box2i( params Point2i[] points ) : this( ( IEnumerable<Point2i> )points ) { }

		/// <summary>
		/// origin + size as a vector gives the opposite corner, and both points go through the
		/// params constructor.
		/// </summary>
		public Box2i( Point2i origin, Size2i size ) : this( origin, origin + new Vector2i( size.X, size.Y ) ) { }

		public Box2i( Size2i size ) : this( Point2i.Zero, size ) { }


		public Rangei this[ int i ]
		{
			get
			{
				switch ( i )
				{
					case 0: return X;
					case 1: return Y;
					// Any index other than 0 or 1 returns Rangei.Null instead of throwing.
					default: return Rangei.Null;
				}
			}
		}


		public Point2i Lower { get { return new Point2i( X.Lower, Y.Lower ); } }

		public Point2i Upper { get { return new Point2i( X.Upper, Y.Upper ); } }

		/// <summary>
		/// Center takes whatever integer Rangei.Center yields on each axis.
		/// </summary>
		public Point2i Center { get { return new Point2i( X.Center, Y.Center ); } }

		public Size2i Size { get { return new Size2i( X.Width, Y.Width ); } }

		/// <summary>
		/// The area is an int product of the widths.
		/// </summary>
		public int Area { get { return X.Width * Y.Width; } }

		public bool IsNull { get { return X.IsNull || Y.IsNull; } }


		public Box2i Expand( int delta )
		{
			// Works like Box2d.Expand in whole units: [0, 2]×[0, 2] with delta 1 becomes [-1,
			// 3]×[-1, 3].
			return new Box2i( Lower - delta * Vector2i.One, Upper + delta * Vector2i.One );
		}


		public static bool operator ==( Box2i a, Box2i b ) { return a.X == b.X && a.Y == b.Y; }

		public static bool operator !=( Box2i a, Box2i b ) { return ! ( a == b ); }


		/// <summary>
		/// 指定の二つの矩形のいずれかが含まれる最小矩形を返します。
		/// </summary>
		public static Box2i operator |( Box2i a, Box2i b )
		{
			return new Box2i( a.X | b.X, a.Y | b.Y );
		}

		/// <summary>
		/// 指定の二つの矩形の重複する最大範囲を返します。
		/// </summary>
		public static Box2i operator &( Box2i a, Box2i b )
		{
			return new Box2i( a.X & b.X, a.Y & b.Y );
		}


		/// <summary>
		/// 指定の点が含まれるかを判定します。
		/// </summary>
		public bool Includes( Point2i p )
		{
			return X.Includes( p.X ) && Y.Includes( p.Y );
		}

		/// <summary>
		/// 指定の矩形が含まれるかを判定します。
		/// </summary>
		public bool Includes( Box2i box )
		{
			return X.Includes( box.X ) && Y.Includes( box.Y );
		}

		/// <summary>
		/// 指定の点が内部に存在するかを判定します。
		/// </summary>
		public bool Interior( Point2i p )
		{
			return X.Interior( p.X ) && Y.Interior( p.Y );
		}

		/// <summary>
		/// 指定の矩形が内部に存在するかを判定します。
		/// </summary>
		public bool Interior( Box2i box )
		{
			return X.Interior( box.X ) && Y.Interior( box.Y );
		}

		/// <summary>
		/// 指定の点が外部に存在するかを判定します。
		/// </summary>
		public bool Exterior( Point2i p )
		{
			return X.Exterior( p.X ) || Y.Exterior( p.Y );
		}

		/// <summary>
		/// 指定の矩形が外部に存在するかを判定します。
		/// </summary>
		public bool Exterior( Box2i box )
		{
			return X.Exterior( box.X ) || Y.Exterior( box.Y );
		}

		/// <summary>
		/// 指定の矩形と干渉するかを判定します。
		/// </summary>
		public bool Interferes( Box2i box )
		{
			return X.Interferes( box.X ) && Y.Interferes( box.Y );
		}


		/// <summary>
		/// この矩形領域において最も近い点を取得します。
		/// </summary>
		public Point2i GetNearest( Point2i p )
		{
			return new Point2i( this.X.Clamp( p.X ), this.Y.Clamp( p.Y ) );
		}

		/// <summary>
		/// この矩形領域において最も遠い点を取得します。
		/// </summary>
		public Point2i GetFarthest( Point2i p )
		{
			var c = Center;
			// Picks the bound on the far side of the center on each axis; a tie at the center
			// takes the lower bound.
			return new Point2i( p.X < c.X ? X.Upper : X.Lower, p.Y < c.Y ? Y.Upper : Y.Lower );
		}

		/// <summary>
		/// この矩形領域から指定の点までの距離を取得します。
		/// </summary>
		public double Distance( Point2i p )
		{
			return ( p - this.GetNearest( p ) ).Length;
		}

		/// <summary>
		/// この矩形領域から指定の矩形領域までの距離を取得します。
		/// </summary>
		public double Distance( Box2i box )
		{
			// Packs the per-axis gaps into a Vector2i, whose Length gives a double distance.
			return new Vector2i( X.Distance( box.X ), Y.Distance( box.Y ) ).Length;
		}


		/// <summary>
		/// 現在のBoxの値と指定のオブジェクトを比較します。
		/// 指定のオブジェクトのデータ型がBoxと異なるかnullである場合、falseを返します。
		/// </summary>
		public override bool Equals( object o ) { return o is Box2i && this == ( Box2i ) o; }

		/// <summary>
		/// 現在のBoxのハッシュコードを取得します。
		/// </summary>
		public override int GetHashCode() { return X.GetHashCode() + Y.GetHashCode(); }

		public IEnumerator<Point2i> GetEnumerator()
		{
			// Rows on the outside, columns inside: it yields every x for the first y, then for the
			// next y. Points are produced lazily, taking whatever values the Rangei enumerators
			// yield.
			foreach ( var y in Y ) foreach ( var x in X ) yield return new Point2i( x, y );
		}

		/// <summary>
		/// The non-generic enumerator forwards to the generic one.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator() { return this.GetEnumerator(); }


		/// <summary>
		/// 領域が存在しないことを示す値を返します。
		/// </summary>
		public static readonly Box2i Null = new Box2i( Rangei.Null, Rangei.Null );
	}

	#endregion
}
