using System;

namespace MoNo {
   /// <summary>
   /// The Line3D class
   /// </summary>
   [Serializable()]
   [System.Diagnostics.DebuggerDisplay("Origin = {Origin}; Direction = {Direction}")]
   public struct Line3d {
      /// <summary>
      /// Origin and Direction are public mutable fields, so a Line3d copy can be changed without
      /// affecting the line it came from.
      /// </summary>
      public Point3d Origin;
      /// <summary>
      /// Direction is not normalized, so the parameter t in Position and ProjectionParam is
      /// measured in multiples of this vector, not in length units.
      /// </summary>
      public Vector3d Direction;
      /// <summary>
      /// Constructs a new Line3d
      /// </summary>
      /// <param name="o">Origin of the Line3d</param>
      /// <param name="d">Direction vector of the line</param>
      /// <remarks>This constructor takes the origin and the direction vector of a line</remarks>
      public Line3d(Point3d o, Vector3d d) {
         this.Origin = o; this.Direction = d;
      }
      /// <summary>
      /// Constructs a new Line3d
      /// </summary>
      /// <param name="p1">Starting point of the Line3d</param>
      /// <param name="p2">Point through which the line passes</param>
      /// <remarks>This constructor takes two points instead of an origin and a direction</remarks>
      public Line3d(Point3d p1, Point3d p2) : this(p1, p2 - p1) {
      }
      /// <summary>
      /// Compares two line3d's for equality
      /// </summary>
      /// <param name="a">The first Line3d</param>
      /// <param name="b">The second Line3d</param>
      /// <returns><c>true</c> if both Line3d's are the same, <c>false</c> otherwise</returns>
      /// <remarks>Two line3ds are equal if their origin and their directions agree</remarks>
      public static bool operator ==(Line3d a, Line3d b) {
         // Equality is exact and per representation, so the same geometric line with another
         // origin or a scaled direction compares unequal.
         return a.Origin == b.Origin && a.Direction == b.Direction;
      }
      /// <summary>
      /// Compares two line3d's for inequality
      /// </summary>
      /// <param name="a">The first Line3d</param>
      /// <param name="b">The second Line3d</param>
      /// <returns><c>true</c> if the Line3d's not the same, <c>false</c> otherwise</returns>
      public static bool operator !=(Line3d a, Line3d b) {
         return !(a == b);
      }
      /// <summary>
      /// Evaluates the line
      /// </summary>
      /// <param name="t">Line parameter</param>
      /// <returns>The point at location t</returns>
      /// <remarks>This functions evaluates the line at parameter <c>t</c></remarks>
      public Point3d Position(double t) {
         return Origin + t * Direction;
      }
      /// <summary>
      /// Gets the line parameter
      /// </summary>
      /// <param name="p">A point on this line</param>
      /// <returns>The parameter</returns>
      public double ProjectionParam(Point3d p) {
         // Dividing by LengthSquared rather than Length gives t in units of Direction. For Origin
         // (0,0,0), Direction (2,0,0) and p (4,1,0), t is 8 / 4 = 2. A zero Direction makes this
         // NaN.
         return Vector3d.Dot(Direction, p - Origin) / Direction.LengthSquared;
      }
      /// <summary>
      /// Projects a point onto a line. 
      /// </summary>
      /// <param name="p">The point to be projected</param>
      /// <param name="t">The location on the line as a parameter value</param>
      /// <returns>The projected point</returns>
      /// <remarks>Projects a point onto a Line3d and returns the location</remarks>
      public Point3d Project(Point3d p, out double t) {
         t = ProjectionParam(p);
         return Position(t);
      }
      /// <summary>
      /// Projects a point onto a line. 
      /// </summary>
      /// <param name="p">The point to be projected</param>
      /// <returns>The projected point</returns>
      public Point3d Project(Point3d p) {
         return Position(ProjectionParam(p));
      }
      /// <summary>
      /// The distance from the line to a point
      /// </summary>
      /// <param name="p">The point</param>
      /// <returns>The distance between the line and the point</returns>
      public double Distance(Point3d p) {
         // Distance is the length of the perpendicular from p to its projection on the infinite
         // line, not to a segment.
         return (p - Project(p)).Length;
      }
      /// <summary>
      /// The distance from the line to a point
      /// </summary>
      /// <param name="p">The point</param>
      /// <param name="t">The parameter on this line where the point p projects to</param>
      /// <returns>The distance between the line and the point</returns>
      public double Distance(Point3d p, out double t) {
         return (p - Project(p, out t)).Length;
      }
      /// <summary>
      /// The distance to another line. The point on line1 is calculated
      /// as l1.Position(t1). The point on line2 is calulated as l2.Position(t2)
      /// This function does not check intensively whether or not both lines are parallel. 
      /// In this case, the length of the point to line distance.
      /// If one of the lines has length 0 (=> direction vector is 0 vector) the parameters are
      /// calculated using ProjectionParam and the length of the point to point distance is returned
      /// </summary>
      /// <param name="line">The second line</param>
      /// <param name="t1">The parameter value of the first line</param>
      /// <param name="t2">The parameter value of the second line</param>
      /// <returns>The distance between both lines</returns>
      public double Distance(Line3d line, out double t1, out double t2) {
         // The next lines solve the two-by-two normal equations for the closest points. a * c - d
         // * d is the squared length of the cross product of both directions, so it is zero when
         // the lines are parallel or one direction is zero.
         Vector3d diff = line.Origin - Origin;
         double a = Direction.LengthSquared;
         double c = line.Direction.LengthSquared;
         double d = Vector3d.Dot(Direction, line.Direction);
         double temp0 = Vector3d.Dot(Direction, diff);
         double temp1 = Vector3d.Dot(line.Direction, diff);

         // With a zero denominator, inv becomes infinity and t1 and t2 become NaN or infinite,
         // which the check below catches. Nearly parallel lines that stay finite are not caught
         // and can give very large parameters.
         double inv = 1.0 / (a * c - d * d);
         t1 = inv * (c * temp0 - d * temp1);
         t2 = inv * (d * temp0 - a * temp1);


         // check if we are dealing with a point to point distance
         if(System.Double.IsNaN(t1) || System.Double.IsInfinity(t1) 
            || System.Double.IsNaN(t2) || System.Double.IsInfinity(t2)) {
            // In the fallback, the other line is pinned at its origin if its direction is zero,
            // else this line is, and only the remaining parameter is solved. The result is a point
            // to line distance, or the point to point distance if both directions are zero.
            if(c == 0) {
               t2 = 0;
               t1 = a == 0 ? 0 : ProjectionParam(line.Origin);
            } else {
               t1 = 0;
               line.Project(this.Origin, out t2);
            }
         }

         Point3d p1 = this.Position(t1);
         Point3d p2 = line.Position(t2);
         return (p1 - p2).Length;
      }
      /// <summary>
      /// Reverses a line
      /// </summary>
      /// <returns>The reversed line</returns>
      /// <remarks>
      /// The reversed line is a line with the same origin but with opposite direction vector
      /// </remarks>
      public Line3d Reverse() {
         // Only the direction is negated, so Position(t) on the reversed line equals Position(-t)
         // on this line.
         return new Line3d(Origin, -Direction);
      }
      /// <summary>
      /// Converts a Line3d into a Line2d by removing the Third dimension
      /// </summary>
      /// <returns>The projected line</returns>
      public Line2d To2d() {
         // Dropping Z is an orthogonal projection onto the XY plane. A direction parallel to Z
         // becomes a zero 2D direction.
         return new Line2d(Origin.To2d(), Direction.To2d());
      }
      public override bool Equals(object obj) {
         if(!(obj is Line3d)) {
            return false;
         }
         // The unboxed value goes to operator ==, so Equals inherits its exact,
         // representation-based comparison.
         return this == (Line3d)obj;
      }
      public override int GetHashCode() {
         // Equal lines have equal components and therefore equal hashes. Adding the two hashes
         // lets distinct lines collide, which costs only hash-table speed.
         return Origin.GetHashCode() + Direction.GetHashCode();
      }
   }
}
