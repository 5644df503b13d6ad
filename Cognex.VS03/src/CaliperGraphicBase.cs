using System.Drawing;

using Cognex.Windows.Forms;
using Cognex.Utilities;
using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;

namespace Cognex.VS03
{
   /// <summary>
   /// Abstract base class for all kinds of calipers. Contains
   /// the geometric aspects that are common to all types of calipers.
   /// </summary>
   abstract internal class CaliperGraphicBase
   {
      private const int kRulerLength = 240;

      private static Color selectionColor_ = Color.FromArgb(144, 255, 255, 0);

      private Vector2D centre_;   // origin of local coordinate system
      private Angle    angle_;    // orientation of local coordinates

      /// <summary>
      /// Minimum length of a blade or a magnet that the calipers use.
      /// </summary>
      /// <remarks>
      /// The smaller the value of <see cref="MinimumLength"/>, the more narrow
      /// the calipers can be.
      /// </remarks>
      private static int minimumLength_ = 10;

      /// <summary>
      /// Construction.
      /// </summary>
      protected CaliperGraphicBase()
      {
      }

      /// <summary>
      /// Draws a graphicl representation of the calipers in a display.
      /// </summary>
      /// <param name="graphics">The <see cref="System.Drawing.Graphics"/> object
      /// to draw into.</param>
      /// <param name="display">The <see cref="Cognex.Windows.Forms.Display"/> that is
      /// displaying the image to annotate with the draw results.</param>
      /// <param name="leftBladeStyle">The style to use to annotate the left blade.</param>
      /// <param name="rightBladeStyle">The style to use to annotate the right blade.</param>
      /// <param name="drawDisplay">True to draw the blades and the baseline 
      /// (the "ruler"). False to draw only the results.</param>
      abstract public void Draw(Graphics      graphics,       Display      display,       
                            ImageStyle leftBladeStyle, ImageStyle rightBladeStyle,
                            bool       drawDisplay);

      /// <summary>
      /// Tests whether a point is covered by a blade or the base line of these calipers.
      /// </summary>
      /// <param name="point">The image point to inspect.</param>
      /// <param name="display">The <see cref="Cognex.Windows.Forms.Display"/> 
      /// used to show the image.</param>
      /// <param name="selected">True to include the handle points in hit testing,
      /// false to test only the blades and the base line.</param>
      /// <param name="outOfBounds">True to allow handle points to be out of bounds,
      /// false to confine handle points to the bounds of the image.</param>
      /// <returns>If the <paramref name="point"/> is on a blade or the
      /// base line, <c>centerLine</c> is returned. Otherweise returns
      /// <c>noHit</c>.</returns>
      /// <remarks>Overloads must implement it to permit hitting whatever
      /// the respective type of calipers are made of.</remarks>
      public abstract ShapeHitInfo HitTest(Vector2D          point,
                                                    Display           display,
                                                    bool              selected,
                                                    bool              outOfBounds);

      /// <summary>
      /// Color to use to annotate the currently selected caliper.
      /// </summary>
      public static Color SelectionColor
      {
         get 
         { 
            return selectionColor_;
         }
      }

      /// <summary>
      /// The centre of these calipers.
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
      /// The direction of the base line the calipers are centered on.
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


      private double blade1Position_ = - 50; // always <= blade2Position.
      private double blade2Position_ =   50; // always >= blade1Position.

      private double rulerExtentLeft_  = -MinimumLength;         // always negative
      private double rulerExtentRight_ = MinimumLength;          // always positive

      /// <summary>
      /// Position of the first, or left, blade relative to the centre of
      /// the calipers.
      /// </summary>
      public double Blade1Position
      {
         get
         {
            return blade1Position_;
         }
         set
         {
            blade1Position_ = value;
            if (blade1Position_ > blade2Position_)
            {
               blade2Position_ = value; 
            }

         }
      }
      
      /// <summary>
      /// Position of the second, or right, blade relative to the centre of
      /// the calipers.
      /// </summary>
      public double Blade2Position
      {
         get
         {
            return blade2Position_;
         }
         set
         {
            blade2Position_ = value;
            if (blade1Position_ > blade2Position_)
            {
               blade1Position_ = value; 
            }
         }
      }

      /// <summary>
      /// Minimum px length of a baseline or a magnet.
      /// </summary>
      public static int MinimumLength
      {  
         get 
         {
            return minimumLength_;
         }
      }

      /// <summary>
      /// X coordinate of the left end of the baseline relative to its centre.
      /// </summary>
      public double RulerExtentLeft
      {
         get 
         {
            return rulerExtentLeft_;
         }
         set 
         { 
            rulerExtentLeft_ = XMath.Min(value, - MinimumLength);
         }
      }

      /// <summary>
      /// X coordinate of the right end of the baseline relative to its centre.
      /// </summary>
      public double RulerExtentRight
      {
         get 
         {
            return rulerExtentRight_;
         }
         set 
         { 
            rulerExtentRight_ = XMath.Max(value, MinimumLength);
         }
      }
   }
}
