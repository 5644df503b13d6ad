/*
 * Carries one hit-test result: a distance in client coordinates, where BestHitDistance of zero
 * marks the best possible hit, and any application object that identifies the shape that was hit.
 * Both values can be set freely after construction, and ToString joins them for display.
 */
namespace Cognex.Windows.Forms
{
    /// <summary>
    /// A type for passing information back about where and what
    /// was hit in a <see cref="Cognex.Windows.Forms.CompositeShape"/>.
    /// </summary>
    /// <remarks>
    /// This is typically used with
    /// <see cref="Cognex.Windows.Forms.CompositeShape.Hit">CompositeShape.Hit</see>.
    /// </remarks>
    public class ShapeHitInfo
    {
        #region public constant(s)

        /// <summary>The distance reported for the best possible hit.</summary>
        public const double BestHitDistance = 0d;

        #endregion public constant(s)

        #region protected field(s)

        /// <summary>The distance away from the hit point.</summary>
        double distance_;

        /// <summary>Application data that identifies the shape that was hit.</summary>
        object cookie_;

        #endregion protected field(s)

        #region public constructor(s)

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>
        /// We don't place much restriction over the construction of this type, because it may
        /// only be used to return information from the hit testing process.
        /// </remarks>
        /// <param name="distance">Distance away from the hit point, in client coordinates.</param>
        /// <param name="cookie">The application data for the hit shape.</param>
        public ShapeHitInfo(double distance, object cookie)
        {
            // Initialize.
            distance_ = distance;
            // The cookie is stored by reference and may be null.
            cookie_ = cookie;
        }

        #endregion public constructor(s)

        #region public property definition(s)

        /// <summary>
        /// The distance away from the hit point, in client coordinates.
        /// </summary>
        public double Distance
        {
            get { return distance_; }
            // Any value is accepted, including negative ones, because no range is enforced.
            set { distance_ = value; }
        }

        /// <summary>
        /// The application data that for the hit shape.  This is often
        /// used by mouse listeners so that the application can find out 
        /// exactly where the mouse was.
        /// </summary>
        public object Cookie
        {
            get { return cookie_; }
            // Replacing the cookie changes which application object this result reports.
            set { cookie_ = value; }
        }

        #endregion public property definition(s)

        #region public method(s)

        /// <summary>
        /// <see cref="object.ToString"/>
        /// </summary>
        public override string ToString()
        {
            // The distance is formatted with the current culture. A distance of 2.5 with a cookie
            // whose ToString gives "Edge" yields "2.5 - Edge". A null cookie is shown as empty
            // text.
            return (distance_.ToString() + " - " + cookie_);
        }
        #endregion public method(s)
    }
}
