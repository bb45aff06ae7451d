/*
 * Pure translation by (X, Y, Z), usable as a matrix, on homogeneous coordinates, on points or on
 * vectors.
 */
namespace MoNo {
  [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  public struct Translate3d : ITuple3d, ITransform3d {

    /// <summary>
    /// Chaining to this() assigns the auto-property backing fields first, which the struct
    /// constructor needs before it may call the setters.
    /// </summary>
    public Translate3d(double x, double y, double z)
        : this() {
      X = x;
      Y = y;
      Z = z;
    }

    public Translate3d(Vector3d v)
        : this() {
      Vector = v;
    }

    public Vector3d Vector {
      get { return new Vector3d(X, Y, Z);  }
      set {
        X = value.X;
        Y = value.Y;
        Z = value.Z;
      }
    }

    #region ITuple3<double> Members

    public double X {
      get;
      set;
    }

    public double Y {
      get;
      set;
    }

    public double Z {
      get;
      set;
    }

    #endregion

    #region ITransform3d Members

    /// <summary>
    /// The offsets fill the fourth column of an otherwise identity matrix.
    /// </summary>
    public HmMatrix3d ToMatrix() {
      return new HmMatrix3d(1, 0, 0, X,
                            0, 1, 0, Y,
                            0, 0, 1, Z,
                            0, 0, 0, 1);
    }

    public HmCod3d Apply(HmCod3d c) {
      return new HmCod3d(c.X + X, c.Y + Y, c.Z + Z, c.W);
    }

    public Point3d Apply(Point3d p) {
      return p + Vector;
    }

    /// <summary>
    /// Translation does not affect directions, so vectors come back unchanged.
    /// </summary>
    public Vector3d Apply(Vector3d v) {
      return v;
    }

    #endregion
  }
}
