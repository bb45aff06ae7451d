using System;
using System.Diagnostics;


namespace MoNo
{
	/// <summary>
	/// 2次元直線
	/// </summary>
	[Serializable, DebuggerDisplay("Origin = {Origin}; Direction = {Direction}")]
	public struct Line2d
	{
		/// <summary>
		/// Origin and Direction are public fields, so a line may be built with a zero Direction.
		/// </summary>
		public Point2d Origin;
		public Vector2d Direction;

		public Line2d(Point2d o, Vector2d d)
		{
			Origin = o;
			Direction = d;
		}

		/// <summary>
		/// Direction is p2 - p1, so Position(1) returns p2.
		/// </summary>
		public Line2d(Point2d p1, Point2d p2) : this(p1, p2 - p1) { }


		/// <summary>
		/// t=0のときOriginに、t=1のときOrigin+Directionになる。
		/// Directionは必ずしも単位ベクトルでなくてもよいので、
		/// tはOriginからの距離ではないことに注意。
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		public Point2d Position(double t) => Origin + t * Direction;


		/// <summary>
		/// p から直線に下ろした垂線の足を求める
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public Point2d Project(Point2d p, out double t)
		{
			// Divides by the squared length, so t stays in Direction units; a zero Direction gives
			// NaN.
			t = Vector2d.Dot(Direction, p - Origin) / Direction.LengthSquared;
			return Position(t);
		}


		/// <summary>
		/// p から直線に下ろした垂線の足を求める
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public Point2d Project(Point2d p)
		{
			double t;
			return Project(p, out t);
		}


		/// <summary>
		/// 点Ｐと直線Ｌの距離（最短になる部分）を求めます．
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public double Distance(Point2d p) => (p - Project(p)).Length;


		/// <summary>
		/// 点Ｐと直線Ｌの距離（最短になる部分）を求めます．
		/// </summary>
		/// <param name="p"></param>
		/// <param name="t"></param>
		/// <returns></returns>
		public double Distance(Point2d p, out double t) => (p - Project(p, out t)).Length;


		/// <summary>
		/// 他のLineとの交点を求める。このLineのt1倍、他方のLineのt2倍した位置で交差する。
		/// 戻り値は Origin + t1 * Direction になる
		/// </summary>
		/// <param name="line"></param>
		/// <param name="t1"></param>
		/// <param name="t2"></param>
		/// <returns></returns>
		public Point2d GetIntersection(Line2d line, out double t1, out double t2)
		{
			// Solves Origin + t1*a = line.Origin + t2*l with Cramer's rule; C is the 2D cross
			// product of the two directions.
			var d = line.Origin - Origin;
			var a = Direction;
			var l = line.Direction;

			// Parallel lines make C zero, so t1 and t2 become infinite or NaN and the returned
			// point is not finite.
			var C = a.X * l.Y - l.X * a.Y;

			t1 = (d.X * l.Y - d.Y * l.X) / C;
			t2 = (d.X * a.Y - d.Y * a.X) / C;

			return Position(t1);
		}


		/// <summary>
		/// 方向が逆向きのラインを返す。
		/// </summary>
		/// <returns></returns>
		public Line2d Reverse() => new Line2d(Origin, -Direction);

		/// <summary>
		/// XY平面背面にあるLine3dを返す。
		/// </summary>
		/// <returns></returns>
		public Line3d To3d() => new Line3d(Origin.To3d(), Direction.To3d());

		public static bool operator ==(Line2d a, Line2d b) => a.Origin == b.Origin && a.Direction == b.Direction;
		public static bool operator !=(Line2d a, Line2d b) => !(a == b);

		public override bool Equals(object obj)
		{
			if(!(obj is Line2d))
			{
				return false;
			}

			return this == (Line2d)obj;
		}

		/// <summary>
		/// Sums the two hashes, so lines with swapped hash contributions can collide; equal lines
		/// still hash equally.
		/// </summary>
		public override int GetHashCode() => Origin.GetHashCode() + Direction.GetHashCode();
	}
}
