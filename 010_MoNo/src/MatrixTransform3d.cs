using System.ComponentModel;

namespace MoNo {
	/// <summary>
	/// The MatrixTransform3d class represents a transform using a matrix
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public struct MatrixTransform3d : ITransform3d {
		/// <summary>
		/// Unit wraps HmMatrix3d.Unit and serves as the identity transform default.
		/// </summary>
		public static readonly MatrixTransform3d Unit = new MatrixTransform3d(HmMatrix3d.Unit);
		/// <summary>
		/// Gets or sets the four by four matrix that represents this transform
		/// </summary>
		public HmMatrix3d Matrix { get; set; }
		/// <summary>
		/// Constructs a new MatrixTransform3d
		/// </summary>
		/// <param name="m">The (4x4) Matrix</param>
		public MatrixTransform3d(HmMatrix3d m)
			: this() {
			this.Matrix = m;
		}
		/// <summary>
		/// Gets the matrix which represents the transform
		/// </summary>
		/// <returns>The 4x4 matrix</returns>
		public HmMatrix3d ToMatrix() {
			return Matrix;
		}
		/// <summary>
		/// Applies the transfrom to the specified homogenous coordinate
		/// </summary>
		/// <param name="c">The homogenous coordinate</param>
		/// <returns>The transformed homogenous coordinates</returns>
		public HmCod3d Apply(HmCod3d c) {
			return Matrix * c;
		}
		/// <summary>
		/// Applies the transform to a point
		/// </summary>
		/// <param name="p">The point</param>
		/// <returns>The transformed point</returns>
		public Point3d Apply(Point3d p) {
			// The point becomes a homogeneous coordinate, and Project turns the transformed value
			// back into a Point3d, so projective matrices are handled too.
			return Apply(new HmCod3d(p)).Project();
		}
		/// <summary>
		/// Applies the transform to a vector as an offset, not a true coordinate
		/// </summary>
		/// <param name="v">The vector</param>
		/// <returns>The transformed vector</returns>
		public Vector3d Apply(Vector3d v) {
			// Vector3d goes through its own HmCod3d constructor. The result keeps X, Y and Z
			// directly without calling Project, so the vector is treated as an offset, not divided
			// back out as a point.
			HmCod3d u = Apply(new HmCod3d(v));
			return new Vector3d(u.X, u.Y, u.Z);
		}
	}
}
