/*
 * Represents a 2-D vector as a mutable value type holding two doubles. It adds implicit
 * conversions to and from the System.Drawing Point, PointF and SizeF types, operators with
 * matching named methods, length, angle, dot and cross products, a perpendicular and rotation.
 * Exact equality lives in ==, and Equals and != are built on it; NearlyEquals instead tests each
 * component against a tolerance. Conversions into Vector2D widen int or float coordinates without
 * loss, while conversions out narrow to float. XML serialization writes the components as x then y
 * child elements in invariant culture, and reading consumes them in that same order.
 */
#region Using directives

using System;
using Cognex.Checker.SDK.Utilities.Mathematics;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

#endregion

namespace Cognex.Mathematics
{
    /// <summary>
    /// Vector 2-dimensional primitive mathematical type.
    /// </summary>
    [Serializable]
    public struct Vector2D : IXmlSerializable
    {
        #region Private fields

        /// <summary>
        /// The x-component of the vector.
        /// </summary>
        private double x_;

        /// <summary>
        /// The y-component of the vector.
        /// </summary>
        private double y_;

        #endregion

        #region Public constructors

        /// <summary>
        /// Construct a vector from its coordinates.
        /// </summary>
        /// <param name="x">The x-component of the vector.</param>
        /// <param name="y">The y-component of the vector.</param>
        public Vector2D(double x, double y)
        {
            // Copy the arguments.
            x_ = x;
            // A struct constructor must assign every field before it returns, so both components
            // are set here even when one of them is zero.
            y_ = y;
        }

        /// <summary>
        /// Construct a vector from a PointF.
        /// </summary>
        /// <param name="point">The point that contains the vector
        /// coordinates.</param>
        public Vector2D(PointF point)
        {
            // Copy the point.
            x_ = point.X;
            // Each float coordinate widens to double exactly, so a PointF survives a round trip
            // through Vector2D and back unchanged.
            y_ = point.Y;
        }

        /// <summary>
        /// Implicit conversion from PointF to Vector2D.
        /// </summary>
        /// <param name="point">The PointF to convert.</param>
        /// <remarks>CodeReview - This is a conversion operator that ought to
        /// be used rather than a constructor.</remarks>
        public static implicit operator Vector2D(PointF point)
        {
            // Because this conversion is implicit, a PointF can be passed wherever a Vector2D
            // parameter is expected, for example to Add or Subtract, without a cast.
            return (new Vector2D(point));
        }

        /// <summary>
        /// Construct a vector from a Point.
        /// </summary>
        /// <param name="point">The point that contains the vector
        /// coordinates.</param>
        public Vector2D(Point point)
        {
            // Copy the point.
            x_ = point.X;
            // Point holds int coordinates, and every int converts to double exactly, so no
            // rounding happens here.
            y_ = point.Y;
        }

        /// <summary>
        /// Implicit conversion from Point to Vector2D.
        /// </summary>
        /// <param name="point">The Point to convert.</param>
        /// <remarks>CodeReview - This is a conversion operator that ought to
        /// be used rather than a constructor.</remarks>
        public static implicit operator Vector2D(Point point)
        {
            // Makes a Point usable wherever a Vector2D is expected, through the Point constructor
            // above.
            return (new Vector2D(point));
        }

        /// <summary>
        /// Constructor from a SizeF.
        /// </summary>
        /// <param name="size">The SizeF that contains the vector
        /// coordinates.</param>
        public Vector2D(SizeF size)
        {
            // Copy the size.
            x_ = size.Width;
            // Width becomes the x component and Height becomes the y component, so a SizeF(3, 4)
            // gives the vector (3, 4).
            y_ = size.Height;
        }

        /// <summary>
        /// Implicit conversion from SizeF to Vector2D.
        /// </summary>
        /// <param name="size">The SizeF to convert.</param>
        /// <remarks>CodeReview - This is a conversion operator that ought to
        /// be used rather than a constructor.</remarks>
        public static implicit operator Vector2D(SizeF size)
        {
            // Makes a SizeF usable wherever a Vector2D is expected, through the SizeF constructor
            // above.
            return (new Vector2D(size));
        }

        /// <summary>
        /// Implicit conversion from Vector2D to SizeF.
        /// </summary>
        /// <param name="v">The Vector2D to convert.</param>
        public static implicit operator SizeF(Vector2D v)
        {
            // Narrowing to float rounds each component to about seven significant digits: 0.1
            // comes back as roughly 0.100000001, and a magnitude beyond the float range becomes
            // infinity. The conversion is implicit even though it can lose precision.
            return (new SizeF((float)v.x_, (float)v.y_));
        }

        /// <summary>
        /// Convert a Vector2D to a SizeF.
        /// </summary>
        /// <param name="v">The vector to be converted.</param>
        public static SizeF ToSizeF(Vector2D v)
        {
            // The cast calls the implicit SizeF operator above, so this method gives exactly the
            // same narrowed result.
            return ((SizeF)v);
        }
        
        /// <summary>
        /// Implicit conversion from Vector2D to PointF.
        /// </summary>
        /// <param name="v">The Vector2D to convert.</param>
        public static implicit operator PointF(Vector2D v)
        {
            // Rounds each component to float in the same way as the SizeF conversion, so a
            // Vector2D to PointF to Vector2D round trip can change the value.
            return (new PointF((float)v.x_, (float)v.y_));
        }

        /// <summary>
        /// Convert a Vector2D to a PointF.
        /// </summary>
        /// <param name="v">The vector to be converted.</param>
        public static PointF ToPointF(Vector2D v)
        {
            // The cast calls the implicit PointF operator above.
            return ((PointF)v);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Get or set the X component of the vector.
        /// </summary>
        public double X
        {
            get
            {
                return x_;
            }

            // Vector2D is a value type, so setting X on a copy, such as a local taken from a list
            // element, leaves the original vector unchanged.
            set
            {
                x_ = value;
            }
        }

        /// <summary>
        /// Get or set the Y component of the vector.
        /// </summary>
        public double Y
        {
            get
            {
                return y_;
            }

            // Like X, this changes only the instance it is called on, never other copies of the
            // vector.
            set
            {
                y_ = value;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Determine value equality between two points.
        /// </summary>
        /// <param name="left">The first point.</param>
        /// <param name="right">The second point.</param>
        /// <returns>True if the points are equal.</returns>
        public static bool operator ==(Vector2D left, Vector2D right)
        {
            // Return comparison of each field.
            return (left.x_ == right.x_ && left.y_ == right.y_);
        }

        /// <summary>
        /// Determine equality of two vectors.
        /// </summary>
        /// <param name="obj">The vector being compared to.</param>
        /// <returns>True if the vectors are equal.</returns>
        public override bool Equals(object obj)
        {
            // Return whether obj is a vector with equal components.
            return ((obj is Vector2D)) && (this == ((Vector2D)obj));
        }

        /// <summary>
        /// Determine approximate equality of two vectors.
        /// </summary>
        /// <param name="obj">The object to which to compare.</param>
        /// <param name="epsilon">The tolerance to use in determining
        /// equality.</param>
        /// <returns>True if the objects are nearly equal.</returns>
        public bool NearlyEquals(object obj, double epsilon)
        {
            // Any obj that is not a boxed Vector2D returns false before a comparison is made.
            // Otherwise each component is tested on its own with the same epsilon, and both tests
            // must pass. For that reason the tolerance applies per axis, not to the distance
            // between the two vectors.
            return ((obj is Vector2D) && XMath.RealEqual(x_, ((Vector2D)obj).x_, epsilon) && XMath.RealEqual(y_, ((Vector2D)obj).y_, epsilon));
        }

        /// <summary>
        /// Determine value inequality of two vectors.
        /// </summary>
        /// <param name="left">The first vector.</param>
        /// <param name="right">The second vector.</param>
        /// <returns>True if the vectors are not equal.</returns>
        public static bool operator !=(Vector2D left, Vector2D right)
        {
            // Return opposite comparison of each field.
            return (!(left == right));
        }

        /// <summary>
        /// Compute a simple hash code to assist comparison operations.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // Return a simple sum of x and y.
            return (x_ + y_).GetHashCode();
        }

        /// <summary>
        /// Convert vector to a string.
        /// </summary>
        /// <returns>The string form of a vector.</returns>
        public override string ToString()
        {
            // Return string.
            return (string.Format(CultureInfo.CurrentCulture,
                "{0},{1}", X, Y));
        }

        public static Vector2D operator +(Vector2D v)
        {
            return v;
        }

        /// <summary>
        /// negatives a point.
        /// </summary>
        /// <param name="v">The vector to negate.</param>
        /// <returns>A new vector negated from the original.</returns>
        public static Vector2D operator -(Vector2D v)
        {
            // Create and return a new point.
            return (new Vector2D(-v.x_, -v.y_));
        }

        /// <summary>
        /// negatives a point.
        /// </summary>
        /// <param name="v">The vector to negate.</param>
        /// <returns>A new vector negated from the original.</returns>
        public static Vector2D Negate(Vector2D v)
        {
            // Negate the point.
            return (-v);
        }

        /// <summary>
        /// Subtracts right from left.
        /// </summary>
        /// <param name="left">The first vector.</param>
        /// <param name="right">The second vector.</param>
        /// <returns>The difference of the two vectors.</returns>
        public static Vector2D operator -(Vector2D left, Vector2D right)
        {
            // Create and return a new one.
            return (new Vector2D(left.x_ - right.x_, left.y_ - right.y_));
        }

        /// <summary>
        /// Subtracts right from left.
        /// </summary>
        /// <param name="left">The first vector.</param>
        /// <param name="right">The second vector.</param>
        /// <returns>The difference of the two vectors.</returns>
        public static Vector2D Subtract(Vector2D left, Vector2D right)
        {
            // Do the subtraction.
            return (left - right);
        }

        /// <summary>
        /// Adds two vectors together.
        /// </summary>
        /// <param name="left">The first vector.</param>
        /// <param name="right">The second vector.</param>
        /// <returns>The sum of the two vectors.</returns>
        public static Vector2D operator +(Vector2D left, Vector2D right)
        {
            // Create and return a new one.
            return (new Vector2D(left.x_ + right.x_, left.y_ + right.y_));
        }

        /// <summary>
        /// Adds two vectors together.
        /// </summary>
        /// <param name="left">The first vector.</param>
        /// <param name="right">The second vector.</param>
        /// <returns>The sum of the two vectors.</returns>
        public static Vector2D Add(Vector2D left, Vector2D right)
        {
            // Do the addition.
            return (left + right);
        }

        /// <summary>
        /// Multiplies vector by a scalar.
        /// </summary>
        /// <param name="left">The first vector.</param>
        /// <param name="right">The second vector.</param>
        /// <returns>The product of the vector and scalar.</returns>
        public static Vector2D operator *(Vector2D left, double right)
        {
            // Create and return a new vector.
            return (new Vector2D(right * left.x_, right * left.y_));
        }
        
        /// <summary>
        /// Multiplies a scalar by a vector.
        /// </summary>
        /// <param name="left">The first scalar.</param>
        /// <param name="right">The second vector.</param>
        /// <returns>The product of a scalar and vector.</returns>
        public static Vector2D operator *(double left, Vector2D right)
        {
            // Create and return a new one.
            return (new Vector2D(left * right.x_, left * right.y_));
        }

        /// <summary>
        /// Multiplies a scalar by a vector.
        /// </summary>
        /// <param name="left">The first scalar.</param>
        /// <param name="right">The second vector.</param>
        /// <returns>The product of a scalar and vector.</returns>
        public static Vector2D Multiply(double left, Vector2D right)
        {
            // Do the multiplication.
            return (left * right);
        }

        /// <summary>
        /// Multiplies vector by a scalar.
        /// </summary>
        /// <param name="left">The first vector.</param>
        /// <param name="right">The second vector.</param>
        /// <returns>The product of the vector and scalar.</returns>
        public static Vector2D Multiply(Vector2D left, double right)
        {
            // Do the multiplication.
            return (left * right);
        }
        
        /// <summary>
        /// Divides vector by a scalar.
        /// </summary>
        /// <param name="left">The first vector.</param>
        /// <param name="right">The second vector.</param>
        /// <returns>The quotient of the vector and scalar.</returns>
        public static Vector2D operator /(Vector2D left, double right)
        {
            // Create and return a new one.
            return (new Vector2D(left.x_ / right, left.y_ / right));
        }

        /// <summary>
        /// Divides vector by a scalar.
        /// </summary>
        /// <param name="left">The first vector.</param>
        /// <param name="right">The second vector.</param>
        /// <returns>The quotient of the vector and scalar.</returns>
        public static Vector2D Divide(Vector2D left, double right)
        {
            // Divide the vector.
            return (left / right);
        }
        
        /// <summary>
        /// Get the length of the vector.
        /// </summary>
        /// <returns>The length of the vector.</returns>
        public double Length
        {
            // Takes the square root of x squared plus y squared, so (3, 4) gives 5 and (0, 0)
            // gives 0. Components larger than about 1e154 square to infinity, and Length then
            // returns infinity even when the true length would fit in a double.
            get
            {
                // Return computed length.
                return (Math.Sqrt((x_ * x_) + (y_ * y_)));
            }
        }

        /// <summary>
        /// Computes the angle of the vector with respect to the x-axis.
        /// </summary>
        /// <returns>The angle of this vector.</returns>
        public Angle Angle
        {
            // Atan2 takes y first and returns radians in the range minus pi to pi. For example,
            // (0, 1) gives pi/2, (-1, 0) gives pi, (0, -1) gives minus pi/2, and the zero vector
            // gives 0.
            get
            {
                // Return computed result.
                return (Angle.FromRadians(Math.Atan2(y_, x_)));
            }
        }

        /// <summary>
        /// Computes twice the area of the triangle between two vectors with
        /// one leg connected at the origin.
        /// </summary>
        /// <param name="right">The other vector.</param>
        /// <returns>Twice the area of the triangle between the vectors with
        /// one leg at the origin.</returns>
        public double Cross(Vector2D right)
        {
            // Performa and return the cross product.
            return ((x_ * right.y_) - (y_ * right.x_));
        }

        /// <summary>
        /// Computes the dot product of two vectors.
        /// </summary>
        /// <param name="right">The other vector.</param>
        /// <returns>The dot product of two vectors.</returns>
        public double Dot(Vector2D right)
        {
            // Performa and return the dot product.
            return ((x_ * right.x_) + (y_ * right.y_));
        }
        
        /// <summary>
        /// Computes the perpendicular to this vector.
        /// </summary>
        /// <returns>The perpendicular to this vector.</returns>
        public Vector2D Perpendicular()
        {
            // Create and return perpendicular vector.
            return (new Vector2D(y_, -x_));
        }

        /// <summary>
        /// Computes the rotation of this vector through an angle.
        /// </summary>
        /// <param name="angle">The angle through which to rotate.</param>
        /// <returns>The rotated vector.</returns>
        public Vector2D Rotate(Angle angle)
        {
            // Compute sine and cosine values.
            double c = Math.Cos(angle.ToRadians());
            // With the cosine above, this applies the rotation matrix [c -s; s c]. That turns the
            // vector counterclockwise when y points up, and clockwise on screen where y points
            // down. For example, (1, 0) rotated by 90 degrees gives (cos 90, sin 90), which is
            // about 6e-17 for x rather than exactly 0, and 1 for y.
            double s = Math.Sin(angle.ToRadians());

            // Create and return rotated vector.
            return (new Vector2D(
                (x_ * c) - (y_ * s), (x_ * s) + (y_ * c)));
        }

        #endregion

        #region IXmlSerializable

        /// <summary>
        /// This method is reserved and should not be used. 
        /// When implementing the IXmlSerializable interface, you should return 
        /// null from this method, and instead, if specifying a custom schema
        /// is required, apply the System.Xml.Serialization.XmlSchemaProviderAttribute
        /// to the class.  When using this attribute you need to provide as parameter
        /// to the XmlSchemaProviderAttribute the name of a static method on the classe
        /// that return the schema and a instance of an XmlQualifiedName type that
        /// represents the complete name (namespace and name) of the type.
        /// .
        /// </summary>
        XmlSchema IXmlSerializable.GetSchema()
        {
            // XmlSerializer does not use this method to build a schema, so returning null here is
            // the expected convention for IXmlSerializable.
            return null;
        }

        /// <summary>
        /// Generates a object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // The reader must sit on the wrapper element that the serializer created for this
            // vector. This call consumes that opening tag so the reads below land on the children.
            reader.ReadStartElement();
            // The element name is not checked, so the first child element is always taken as x.
            // The text is parsed by XmlConvert rules, which use invariant culture and match the
            // formatting in WriteXml.
            x_ = reader.ReadElementContentAsDouble();
            // The second child element is always taken as y, so the writer's x-before-y order is
            // required.
            y_ = reader.ReadElementContentAsDouble();
            // Consumes the wrapper's closing tag so the reader is left past this vector, ready for
            // the next member the serializer reads.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Converts a object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Only the two child elements are written here, because the serializer writes the
            // wrapper's opening and closing tags itself. Invariant culture keeps '.' as the
            // decimal separator whatever the thread culture is, so (1.5, -2) becomes
            // <x>1.5</x><y>-2</y>.
            writer.WriteElementString("x", x_.ToString(CultureInfo.InvariantCulture));
            // Written after x, which ReadXml relies on when it reads the components by position.
            writer.WriteElementString("y", y_.ToString(CultureInfo.InvariantCulture));
        }

        #endregion
    }
}
