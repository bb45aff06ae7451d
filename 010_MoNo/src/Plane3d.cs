using System;
using System.Linq;

namespace MoNo {
	/// <summary>
	/// The Plane3d class represents a plane in 3d
	/// </summary>
	[Serializable()]
	public struct Plane3d {
		/// <summary>
		/// The null plane
		/// </summary>
		public static readonly Plane3d Null = new Plane3d(0, 0, 0, 0);
		/// <summary>
		/// Represents the plane equation Ax + By + Cz + D = 0.
		/// All of the parameters are public variables. They represent 
		/// the constants in the plane equation respectively.
		/// </summary>
		public double A, B, C, D;
		/// <summary>
		/// Constructs a new plane with parameters a, b, c and d
		/// </summary>    
		/// <param name="a">A</param>
		/// <param name="b">B</param>
		/// <param name="c">C</param>
		/// <param name="d">D</param>
		public Plane3d(double a, double b, double c, double d) {
			// The coefficients are kept unnormalized, so Evaluate returns a scaled distance unless
			// Normalize was applied.
			A = a; B = b; C = c; D = d;
		}
		/// <summary>
		/// Creates a new plane from a homogenous coordinate
		/// </summary>
		/// <param name="cod">Homogenous coordinate</param>    
		public Plane3d(HmCod3d cod) : this(cod.X, cod.Y, cod.Z, cod.W) {
		}
		/// <summary>
		/// Creates a new plane from a gradient and a scalar
		/// </summary>
		/// <param name="gradient"></param>
		/// <param name="d"></param>
		/// <remarks>The Gradient defines in which direction is the plane oriented.
		/// It is the normal of the plane. The scalar is the offset. Or rather the scalar determines the
		/// position of this plane. The position of the plane equals D / Length(Gradient)</remarks>
		public Plane3d(Vector3d gradient, double d)
			: this(gradient.X, gradient.Y, gradient.Z, d) { }
		/// <summary>
		/// Creates a new plane
		/// </summary>
		/// <param name="gradient">Gradient of the plane</param>
		/// <param name="p">Point P of the plane, a point that lies in the plane</param>
		/// <remarks>Constructs a plane that is orientated according to Gradient and passes through p</remarks>
		public Plane3d(Vector3d gradient, Point3d p)
			: this(gradient, -Vector3d.Dot(gradient, new Vector3d(p.X, p.Y, p.Z))) {
		}
		/// <summary>
		/// Creates a new plane from a coordinate system
		/// </summary>
		/// <param name="codsys">The coordinate system</param>
		/// <remarks>The new plane is the plane which is positioned as codsys, normal is codsys.N and origin is codsys.O</remarks>
		public Plane3d(CodSys3d codsys) : this(codsys.N, codsys.O) {
		}
		/// <summary>
		/// Checks whether this plane is null. (Gradient has the form 0*x+0*y+0*z)
		/// </summary>
		public bool IsNull { get { return Gradient == Vector3d.Zero; } }
		/// <summary>
		/// Gets the gradient
		/// </summary>
		/// <returns>The gradient</returns>
		/// <remarks>The gradient is a vector with the form A*x+B*y+C*z</remarks>
		public Vector3d Gradient { get { return new Vector3d(A, B, C); } }
		/// <summary>
		/// Gets the normal vector of this plane
		/// </summary>
		public Direction3d Normal { get { return Gradient.Direction; } }
		/// <summary>
		/// Evaluates the plane equation by a certain x, y and z
		/// </summary>
		/// <param name="x">The x to be passed in</param>
		/// <param name="y">The y to be passed in</param>
		/// <param name="z">The z to be passed in</param>
		/// <returns>The value of the plane equation at the point x,y,z</returns>
		public double Evaluate(double x, double y, double z) {
			return A * x + B * y + C * z + D;
		}
		/// <summary>
		/// Evaluates the plane equation by a certain point
		/// </summary>
		/// <param name="p">The point to be passed in</param>
		/// <returns>The value of the plane equation at the point p</returns>
		public double Evaluate(Point3d p) {
			return Evaluate(p.X, p.Y, p.Z);
		}
		/// <summary>
		/// Calculates the distance from a point to a plane
		/// </summary>
		/// <param name="x">X of the point</param>
		/// <param name="y">Y of the point</param>
		/// <param name="z">Z of the point</param>
		/// <returns>The distance</returns>
		public double Distance(double x, double y, double z) {
			// Dividing by the gradient length turns the value of the equation into a true
			// Euclidean distance. For plane (0,0,2,-10) and point (0,0,8), |16 - 10| / 2 = 3.
			return Math.Abs(Evaluate(x, y, z)) / Gradient.Length;
		}
		/// <summary>
		/// Calculates the distance from a point to a plane
		/// </summary>
		/// <param name="p">The point</param>
		/// <returns>The distance from the plane to the point</returns>
		public double Distance(Point3d p) {
			return Distance(p.X, p.Y, p.Z);
		}
		/// <summary>
		/// Projects a point onto the plane
		/// </summary>
		/// <param name="p">The point to project</param>
		/// <returns>The projected point</returns>
		public Point3d Project(Point3d p) {
			Vector3d gradient = this.Gradient;
			// Dividing by LengthSquared rather than Length makes t times gradient the full offset
			// to the plane, whether or not the gradient is unit length.
			double t = Evaluate(p) / gradient.LengthSquared;
			return p - t * gradient;
		}
		/// <summary>
		/// Intersects this plane with the line supplied
		/// </summary>
		/// <param name="line">The line to intersect the plane with</param>
		/// <returns>The Parameter value of the line at the point of intersection</returns>
		public double GetIntersection(Line3d line) {
			// This returns a parameter for line.Position, not a point. A line parallel to the
			// plane gives a zero dot product and therefore an infinite or NaN result.
			return -Evaluate(line.Origin) / Vector3d.Dot(Gradient, line.Direction);
		}
		/// <summary>
		/// Normalizes the plane. 
		/// </summary>
		/// <returns>The normalized plane</returns>
		/// <remarks>To normalize a plane we divide all parameters by the length of its gradient. The plane stays equal.</remarks>
		public Plane3d Normalize() {
			double inv = 1 / Gradient.Length;
			// D is scaled together with the gradient, so the solution set is unchanged. The sign
			// of the gradient is kept, so the plane's orientation is preserved.
			return new Plane3d(inv * A, inv * B, inv * C, inv * D);
		}
		public HmCod3d ToHmCod3d() {
			return new HmCod3d(A, B, C, D);
		}
		public override bool Equals(object obj) {
			// Equality compares raw coefficients, so a plane and a scaled copy of it (2A, 2B, 2C,
			// 2D) describe the same points but are not equal.
			return obj is Plane3d && (Plane3d)obj == this;
		}
		public override int GetHashCode() {
			// The hash comes from the same four coefficients that operator == compares, so equal
			// planes give equal hashes.
			return ToHmCod3d().GetHashCode();
		}
		/// <summary>
		/// Checks two planes for equality
		/// </summary>
		/// <param name="plane1">Plane 1</param>
		/// <param name="plane2">Plane 2</param>
		/// <returns>True if both planes are equal, false otherwise</returns>
		public static bool operator ==(Plane3d plane1, Plane3d plane2) {
			return plane1.A == plane2.A && plane1.B == plane2.B
			    && plane1.C == plane2.C && plane1.D == plane2.D;
		}
		/// <summary>
		/// Checks two planes for inequality
		/// </summary>
		/// <param name="plane1">Plane 1</param>
		/// <param name="plane2">Plane 2</param>
		/// <returns>True if both planes are inequal, false otherwise</returns>
		public static bool operator !=(Plane3d plane1, Plane3d plane2) {
			return !(plane1 == plane2);
		}
		/// <summary>
		/// Adds two planes
		/// </summary>
		/// <param name="plane1">Plane 1</param>
		/// <param name="plane2">Plane 2</param>
		/// <returns>The result</returns>
		public static Plane3d operator +(Plane3d plane1, Plane3d plane2) {
			// Addition and subtraction are per coefficient in homogeneous form. The result is a
			// linear combination of the two equations, and it passes through points that lie on
			// both planes.
			return new Plane3d(plane1.ToHmCod3d() + plane2.ToHmCod3d());
		}
		/// <summary>
		/// Subtracts two planes
		/// </summary>
		/// <param name="plane1">Plane 1</param>
		/// <param name="plane2">Plane 2</param>
		/// <returns>The result</returns>
		public static Plane3d operator -(Plane3d plane1, Plane3d plane2) {
			return new Plane3d(plane1.ToHmCod3d() - plane2.ToHmCod3d());
		}
		/// <summary>
		/// Negates a plane
		/// </summary>
		/// <param name="plane">The plane</param>
		/// <returns>The reversed plane</returns>
		public static Plane3d operator -(Plane3d plane) {
			// Negation keeps the same set of points and only flips the gradient, and with it the
			// sign of Evaluate on each side.
			return new Plane3d(-plane.Gradient, -plane.D);
		}
      /// <summary>
      /// A nonzero scalar keeps the same plane but scales Evaluate. A zero scalar gives Null.
      /// </summary>
      public static Plane3d operator *(double scalar, Plane3d plane) {
         return new Plane3d(scalar * plane.ToHmCod3d());
      }
	}
}
