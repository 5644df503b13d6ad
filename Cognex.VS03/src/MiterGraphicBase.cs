using System;
using Cognex.Mathematics;

namespace Cognex.VS03
{
    internal abstract class MiterGraphicBase
    {
        private Vector2D centre_;
        private Angle angle_;
        private Vector2D edgeCentre_;
        private Angle edgeAngle_;
        private int rulerOffset_;
        private double rulerExtentLeft_ = -10;
        private double rulerExtentRight_ = 10;

        protected MiterGraphicBase()
        {
        }

        /// <summary>
        /// This method is used to draw the graphics.
        /// </summary>
        /// <param name="graphics">The graphics object to use for drawing.</param>
        /// <param name="display">The display object used for drawing.</param>
        /// <param name="bladeStyle"></param>
        abstract public void Draw(System.Drawing.Graphics graphics,
            Cognex.Windows.Forms.Display display,
            Cognex.Utilities.ImageStyle bladeStyle);


        /// <summary>
        /// Returns a class describing the potential usage for this tool if
        /// the point and display are used to hit it.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="display"></param>
        /// <param name="selected"></param>
        /// <param name="outOfBounds"></param>
        /// <returns></returns>
        abstract public Cognex.Windows.Forms.ShapeHitInfo HitTest( Vector2D point, 
            Cognex.Windows.Forms.Display display, bool selected, bool outOfBounds);

        /// <summary>
        /// Get/set center of miter.
        /// </summary>
        public Vector2D Centre
        {
            get
            {
                return centre_;
            }
            set
            {
                centre_ = value;
            }
        }

        /// <summary>
        /// Get/set Angle.
        /// </summary>
        public Angle Angle
        {
            get
            {
                return angle_;
            }
            set
            {
                angle_ = value;
            }
        }

        /// <summary>
        ///  Get/set center where previous edge was found.
        /// </summary>
        public Vector2D EdgeCentre
        {
            get
            {
                return edgeCentre_;
            }
            set
            {
                edgeCentre_ = value;
            }
        }

        /// <summary>
        ///  Get/set angle where previous edge was found.
        /// </summary>
        public Angle EdgeAngle
        {
            get
            {
                return edgeAngle_;
            }
            set
            {
                edgeAngle_ = value;
            }
        }

        /// <summary>
        /// This is the x offset (when unrotated) to the ruler.
        /// </summary>
        public int RulerOffset
        {
            get
            {
                return rulerOffset_;
            }
            set
            {
                rulerOffset_ = value;
            }
        }

        /// <summary>
        /// Gets the left bounds of the ruler, which determines how far to execute
        /// left on the search.
        /// </summary>
        public double RulerExtentLeft
        {
            get
            {
                return rulerExtentLeft_;
            }
            set
            {
                // got to search at least from the ruler offset
                rulerExtentLeft_ = Math.Min(value, -10);
            }
        }

        /// <summary>
        /// This field defines the extent of the RHS of the ruler.
        /// </summary>
        public double RulerExtentRight
        {
            get 
            {
                return rulerExtentRight_; 
            }
            set 
            {
                rulerExtentRight_ = Math.Max(value, 10);
            }
        }
    }
}
