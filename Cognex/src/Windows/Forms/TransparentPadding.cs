/*
 * Supplies a beveled surface whose bevel colors come from two fixed colors, black for the upper
 * left and silver for the lower right, each used at a faint and a stronger alpha. The drawing-data
 * step stores a clip path and gradient focus, and the bitmap step paints the bezel and softens its
 * edges.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Cognex.Windows.Forms
{
    using Mathematics;

	/// <summary>
	/// A beveled surface drawn with semi-transparent padding colors.
	/// </summary>
    internal class TransparentPadding : BeveledSurface
    {
        #region Drawing Colors

        /// <summary>
        /// Gets the upper left beveled color
        /// </summary>
        public Color UpperLeft
        {
            get { return upperLeft_; }
        }
        private Color upperLeft_ = Color.Black;

        /// <summary>
        /// Gets the lower right beveled color
        /// </summary>
        public Color LowerRight
        {
            get { return lowerRight_; }
        }
        private Color lowerRight_ = Color.Silver;
        #endregion

        protected override void ComputeDrawingData()
        {
            this.ComputeBezel();
            this.clipPath_ = TransparentPadding.ComputeClipPath(this.ImageRect);
            this.focus_ = TransparentPadding.ComputeFocus(this.BezelDepth, this.DrawingRect);
        }

        protected override void CreateBitmap()
        {
            // A zero or negative size returns before NewImage, so nothing is created or drawn.
            if ((DrawingRect.Width <= 0) ||
            (DrawingRect.Height <= 0))
            {
                return;
            }
            NewImage();
            // Upper left runs from alpha 16 to fully opaque, while lower right stays lighter, from
            // alpha 4 to 128, about half opacity.
            Color fromSemi = Color.FromArgb(16, UpperLeft);
            Color fromSolid = Color.FromArgb(255, UpperLeft);
            Color toSemi = Color.FromArgb(4, LowerRight);
            Color toSolid = Color.FromArgb(128, LowerRight);
            DrawBezelBitmap(fromSemi, fromSolid, toSemi, toSolid);
            ImageEffects.ApplyGaussianToEdges(Image, ImageRect);
        }
    }
}
