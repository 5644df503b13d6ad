/*
 * Draws a group box frame by hand: the title centered at the top in yellow, or grey when disabled.
 * Dark lines run up the left and along the top on either side of the title, and white lines run
 * down the right and along the bottom. GetPreferredSize widens the box so the title fits.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// A group box that draws its title centered at the top.
    /// </summary>
    public class CustomGroupBox : GroupBox
    {
        protected override void OnPaint(PaintEventArgs e)
        {

            // NoPadding in both calls makes the measured size match the drawn text exactly.
            Size tiltSize = TextRenderer.MeasureText(e.Graphics, Text, Font, Size.Empty, TextFormatFlags.NoPadding);
            // With a client width of 200 and a title 60 wide, the title rectangle starts at x =
            // 70.
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle((ClientRectangle.Width - tiltSize.Width) / 2, 0,
                    tiltSize.Width, tiltSize.Height), Enabled? Color.FromArgb(244,247,78) : CustomColor.ButtonTextGrey, TextFormatFlags.NoPadding);
            // Draw the upper left.
            using (Pen bgpen = new Pen(Color.FromArgb(64, 66, 65)))
            {
                // The top line runs at half the title height, with a two-pixel diagonal corner,
                // and stops two pixels before the title; for a title height of 14 the line is at y
                // = 7 and ends at x = 68 in the example above.
                e.Graphics.DrawLines(bgpen, new Point[]{
                                                       new Point(0, Height - 3),
                                                       new Point(0, tiltSize.Height / 2 + 2),
                                                       new Point(2, tiltSize.Height / 2),
                                                       new Point((ClientRectangle.Width - tiltSize.Width) / 2 - 2,
                                                       tiltSize.Height / 2),
                                                   });
                // Horizontal lines
                e.Graphics.DrawLines(bgpen, new Point[]{
					new Point((ClientRectangle.Width - tiltSize.Width) / 2 + tiltSize.Width + 1,
                                                               tiltSize.Height / 2),
                                                       new Point(Width - 3, tiltSize.Height / 2),
                                                       new Point(Width - 2, tiltSize.Height / 2 + 1)
                                                   });
            }
            // Draw the light lines on the right and bottom
            e.Graphics.DrawLines(Pens.White, new Point[]{
                                                   new Point(Width - 1, tiltSize.Height / 2 + 2),
                                                   new Point(Width - 1, Height - 3),
                                                   new Point(Width - 3, Height - 1),
                                                   new Point(2, Height - 1),
                                                   new Point(1, Height - 2)
                                               });
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size result=base.GetPreferredSize(proposedSize);
            SizeF size;
            using(Graphics g=CreateGraphics())
            {
                size=g.MeasureString(this.Text,this.Font);
            }
            // The width is at least the measured title width, rounded up, plus 10; a 57.3 pixel
            // title gives 68.
            result.Width=System.Math.Max(result.Width,(int)System.Math.Ceiling(size.Width)+10);
            return result;
        }
    }
}
