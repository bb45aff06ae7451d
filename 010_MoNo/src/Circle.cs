/*
 * Circles in double and integer coordinates support containment, interior, exterior and overlap
 * tests. Every test compares the distance between centres, or between centre and point, with the
 * radii. A negative radius marks the null state. Circle2d can also grow in place to cover an added
 * point or circle, and it supplies its own bounding rectangle. Circle2i supplies a bounding square
 * instead.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace MoNo
{
    #region class Circle2d

    [TypeConverter(typeof(ExpandableObjectConverter)), Serializable()]
    public struct Circle2d : IBoundary2d
    {
        /// <summary>
        /// Both fields have public setters, and Add changes them in place; on a copy of the struct,
        /// such as a returned property value, those changes are lost.
        /// </summary>
        private Point2d _center;
        private double _radius;

        #region Property

        public Point2d Center
        {
            get { return _center; }
            set { _center = value; }
        }
        public double Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        public Circle2d(Point2d center, double radius)
        {
            _center = center;
            _radius = radius;
        }

        #endregion

        /// <summary>
        /// Any negative radius counts as null; Null uses negative infinity.
        /// </summary>
        public bool IsNull { get { return _radius < 0; } }

        #region Object Method

        public override string ToString()
        {
            return String.Format("{0}, {1}", _center, _radius);
        }
        public override bool Equals(object o)
        {
            if (!(o is Circle2d))
                return false;
            return this == (Circle2d)o;
        }

        public override int GetHashCode()
        {
            return _center.GetHashCode() + _radius.GetHashCode();
        }

        #endregion
        
        #region Relation

        public static bool operator ==(Circle2d cir1, Circle2d cir2)
        {
            return
                cir1._center == cir2._center &&
                cir1._radius == cir2._radius;
        }
        public static bool operator !=(Circle2d cir1, Circle2d cir2)
        {
            return !(cir1 == cir2);
        }
        
        /// <summary>
        /// Closed test: a point exactly on the circle is included but not interior.
        /// </summary>
        public bool Includes(Point2d p)
        {
            return (p - _center).Length <= _radius;
        }
        public bool Interior(Point2d p)
        {
            return (p - _center).Length < _radius;
        }
        public bool Exterior(Point2d p)
        {
            return (p - _center).Length > _radius;
        }
        
        /// <summary>
        /// This circle includes cir when the distance between centres plus cir's radius fits within
        /// this radius; centres (0,0) and (3,0) with radii 5 and 2 give 3+2=5, so it is included
        /// but not interior.
        /// </summary>
        public bool Includes(Circle2d cir)
        {
            return (cir._center - _center).Length + cir._radius <= _radius;
        }
        public bool Interior(Circle2d cir)
        {
            return (cir._center - _center).Length + cir._radius < _radius;
        }
        /// <summary>
        /// Circles that touch from outside, with centre distance equal to the radius sum, are
        /// neither exterior nor interfering.
        /// </summary>
        public bool Exterior(Circle2d cir)
        {
            return (cir._center - _center).Length > cir._radius + _radius;
        }

        public bool Interferes(Circle2d cir)
        {
            return (cir._center - _center).Length < cir._radius + _radius;
        }

        /// <summary>
        /// A null circle becomes a zero-radius circle at p; a point already inside or on the circle
        /// changes nothing.
        /// </summary>
        public void Add(Point2d p)
        {
            if (IsNull)
            {
                _center = p;
                _radius = 0;
            }
            else if (Exterior(p))
            {
                // p1 is the point on the circle diametrically away from p, and the new circle
                // spans p to p1; circle (0,0) r1 with p (3,0) gives p1 (-1,0), centre (1,0) and
                // radius 2.
                Point2d p1 = _center + _radius * (_center - p).Normalize();
                _center = Point2d.Interpolate(p, p1);
                _radius = (p - p1).Length / 2;
            }
        }
        public void Add(Circle2d cir)
        {
            // A null argument leaves this circle unchanged; if this is null or already inside cir,
            // cir is copied.
            if (cir.IsNull)
                return;
            else if(IsNull || cir.Includes(this))
            {
                _center = cir._center;
                _radius = cir._radius;
            }
            else if (!Includes(cir))
            {
                // p1 and p2 are the far points of the two circles along the centre line; (0,0) r1
                // with (4,0) r1 gives p1 (-1,0), p2 (5,0), centre (2,0) and radius 3.
                Vector2d v = (cir._center - _center).Normalize();
                Point2d p1 = _center - _radius * v;
                Point2d p2 = cir._center + cir._radius * v;
                _center = Point2d.Interpolate(p1, p2);
                _radius = (p1 - p2).Length / 2;
            }
        }
        #endregion

        #region IBoundary2d メンバ

        /// <summary>
        /// The square runs from Center minus Radius to Center plus Radius on both axes; a null
        /// circle gives Box2d.Null.
        /// </summary>
        public Box2d BoundingRect
        {
            get
            {
                if (this.IsNull)
                    return Box2d.Null;
                else
                {
                    Point2d p1 = this.Center - this.Radius * Vector2d.One;
                    Point2d p2 = this.Center + this.Radius * Vector2d.One;
                    return new Box2d(p1, p2);
                }
            }
        }
        public Circle2d BoundingCircle { get { return this; } }

        #endregion

        public static readonly Circle2d Null = new Circle2d(Point2d.Zero, double.NegativeInfinity);
    }
    #endregion

    #region class Circle2i

    [TypeConverter(typeof(ExpandableObjectConverter)), Serializable()]
    public struct Circle2i
    {
        /// <summary>
        /// Integer counterpart of Circle2d without the growth methods; the radius is stored as an
        /// int.
        /// </summary>
        private Point2i _center;
        private int _radius;

        #region Property

        public Point2i Center
        {
            get { return _center; }
            set { _center = value; }
        }
        public int Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        public Circle2i(Point2i center, int radius)
        {
            _center = center;
            _radius = radius;
        }

        #endregion

        public bool IsNull { get { return _radius < 0; } }

        #region Object Method

        public override string ToString()
        {
            return String.Format("{0}, {1}", _center, _radius);
        }
        public override bool Equals(object o)
        {
            if (!(o is Circle2i))
                return false;
            return this == (Circle2i)o;
        }

        public override int GetHashCode()
        {
            return _center.GetHashCode() + _radius.GetHashCode();
        }

        #endregion

        #region Relation


        public static bool operator ==(Circle2i cir1, Circle2i cir2)
        {
            return
                cir1._center == cir2._center &&
                cir1._radius == cir2._radius;
        }
        public static bool operator !=(Circle2i cir1, Circle2i cir2)
        {
            return !(cir1 == cir2);
        }

        /// <summary>
        /// Distance is measured on the integer offset vector and compared with the integer radius.
        /// </summary>
        public bool Includes(Point2i p)
        {
            return (p - _center).Length <= _radius;
        }
        public bool Interior(Point2i p)
        {
            return (p - _center).Length < _radius;
        }
        public bool Exterior(Point2i p)
        {
            return (p - _center).Length > _radius;
        }

        public bool Includes(Circle2i cir)
        {
            return (cir._center - _center).Length + cir._radius <= _radius;
        }
        public bool Interior(Circle2i cir)
        {
            return (cir._center - _center).Length + cir._radius < _radius;
        }
        public bool Exterior(Circle2i cir)
        {
            return (cir._center - _center).Length > cir._radius + _radius;
        }

        public bool Interferes(Circle2i cir)
        {
            return (cir._center - _center).Length < cir._radius + _radius;
        }

        /// <summary>
        /// Built from the lower-left corner Center - Radius and side 2*Radius; a null circle gives
        /// Square2i.Null.
        /// </summary>
        public Square2i BoundingSquare
        {
            get
            {
                if (IsNull)
                    return Square2i.Null;
                return new Square2i(Center - Radius * Vector2i.One, 2 * Radius);
            }
        }
        #endregion

        /// <summary>
        /// int.MinValue as radius satisfies IsNull.
        /// </summary>
        public static readonly Circle2i Null = new Circle2i(Point2i.Zero, int.MinValue);
    }

    #endregion
}
