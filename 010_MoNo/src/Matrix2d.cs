/*
 * Holds a 2x2 matrix of doubles in fields XX, XY (first row) and YX, YY (second row), with row and
 * column views, trace, determinant, inverse and arithmetic operators. The constructor, FromRows
 * and FromColumns all fill those fields; IsRegular and Inverse both rely on Det.
 */
using System;

namespace MoNo {
	/// <summary>
	/// Represents a 2d matrix
	/// </summary>
	[Serializable()]
	public struct Matrix2d {
      public static readonly Matrix2d Identity = new Matrix2d(1, 0, 0, 1);     
		public double XX,XY,YX,YY;
      public Vector2d RowX { get { return new Vector2d(XX, XY); } }
      public Vector2d RowY { get { return new Vector2d(YX, YY); } }
      public Vector2d ColumnX { get { return new Vector2d(XX, YX); } }
      public Vector2d ColumnY { get { return new Vector2d(XY, YY); } }
      public double Trace { get { return XX + YY; } }
      public double Det { get { return Vector2d.Det(RowX, RowY); } }
      public bool IsRegular {
         // Det of 0 or -0 makes 1/Det positive or negative infinity, which Math.Abs folds to
         // positive infinity; a tiny Det such as 1e-300 still gives a finite 1e300 and counts as
         // regular.
         get { return Math.Abs(1 / Det) != Double.PositiveInfinity; }
      }
      public Matrix2d(double xx, double xy, double yx, double yy) {
         this.XX = xx; this.XY = xy;
         this.YX = yx; this.YY = yy;
      }
      public Matrix2d Transpose() {
         // Passing the rows in as columns swaps XY and YX.
         return FromColumns(RowX, RowY);
      }
      public Matrix2d Inverse() {         
         // Scales the adjugate by 1/Det; for XX=2, YY=4 and zero off-diagonals, Det is 8 and the
         // result has XX=0.5, YY=0.25. A zero Det gives non-finite entries.
         return (1.0 / Det) * new Matrix2d(YY, -XY, -YX, XX);
      }
      public static Matrix2d operator + (Matrix2d m1, Matrix2d m2) {
         return new Matrix2d(m1.XX + m2.XX, m1.XY + m2.XY, m1.YX + m2.YX, m1.YY + m2.YY);
      }
      public static Matrix2d operator - (Matrix2d m1, Matrix2d m2) {
         return new Matrix2d(m1.XX - m2.XX, m1.XY - m2.XY, m1.YX - m2.YX, m1.YY - m2.YY);
      }
      public static Matrix2d operator * (Matrix2d m1, Matrix2d m2) {
         // Each entry is a row of m1 dotted with a column of m2.
         return new Matrix2d(m1.XX * m2.XX + m1.XY * m2.YX, m1.XX * m2.XY + m1.XY * m2.YY,
                             m1.YX * m2.XX + m1.YY * m2.YX, m1.YX * m2.XY + m1.YY * m2.YY);
      }
      public static Vector2d operator *(Matrix2d m, Vector2d v) {
         return new Vector2d(m.XX * v.X + m.XY * v.Y, m.YX * v.X + m.YY * v.Y);
      }
      public static Matrix2d operator *(double s, Matrix2d m) {
         return new Matrix2d(s * m.XX, s * m.XY, s * m.YX, s * m.YY);
      }
		public static Matrix2d Zero { get { return new Matrix2d(0.0, 0, 0, 0); } }
      public static Matrix2d FromColumns(Vector2d col1, Vector2d col2) {
         return new Matrix2d(col1.X, col2.X, col1.Y, col2.Y);
      }
      public static Matrix2d FromRows(Vector2d row1, Vector2d row2) {
         return new Matrix2d(row1.X, row1.Y, row2.X, row2.Y);
      }
	}
}
