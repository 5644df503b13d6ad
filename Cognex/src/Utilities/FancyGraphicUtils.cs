/*
 * Static bitmap helpers that scale, shift onto a one-pixel-larger canvas, tint, scale alpha, or
 * turn a bitmap's matching pixels into a Region. Munge chains WidenBitmap into Tint and disposes
 * the intermediate bitmap. Every returned Bitmap or Region is newly allocated and owned by the
 * caller.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Cognex.Utilities
{
    public class FancyGraphicUtils
    {
        public static Bitmap ScaleBitmap(Bitmap bm, float scaleFactor) {
            // Sizes truncate, e.g. 101x50 at 0.5 gives 50x25; a side truncated to 0 makes the
            // Bitmap constructor throw.
            Bitmap newbm = new Bitmap(
                    (int)(bm.Width * scaleFactor), 
                    (int)(bm.Height * scaleFactor));

            using (Graphics g = Graphics.FromImage(newbm)) {
                g.DrawImage(bm, 0, 0, newbm.Width, newbm.Height);
            } // using()

            return newbm;
        } // ScaleBitmap()

        public static Bitmap WidenBitmap(Bitmap bm) {
            // This constructor stretches bm into the larger canvas; the matched resolution lets
            // DrawImage at a Point below draw bm at its pixel size.
            Bitmap newbm = new Bitmap(bm, bm.Width + 1, bm.Height + 1);
            newbm.SetResolution(bm.HorizontalResolution, bm.VerticalResolution);

            using (Graphics g = Graphics.FromImage(newbm)) {
                // SourceCopy lets the transparent fill replace the top row and left column instead
                // of blending to no effect.
                g.CompositingMode = CompositingMode.SourceCopy;
                using (Brush brush = new SolidBrush(Color.Transparent)) {
                    g.FillRectangle(brush, 0, 0, newbm.Width, 1);
                    g.FillRectangle(brush, 0, 0, 1, newbm.Height);
                }
                g.CompositingMode = CompositingMode.SourceOver;
                g.DrawImage(bm, new Point(1, 1));
            }
            return newbm;
        }

        public static Bitmap Munge(Bitmap bm) {
            // Alters the caller's bitmap, which keeps 96 DPI afterwards.
            bm.SetResolution(96f, 96f);
            using (Bitmap widened = WidenBitmap(bm)) {
                // Blue scales by 1.5 and is capped: 100 becomes 150, 200 becomes 255.
                return Tint(widened, 1.0d, 1.0d, 1.5d);
            }
        }

        public static Bitmap MakeTransparent(Bitmap bm, double alphaFactor) {
            Bitmap newbm = new Bitmap(bm.Width, bm.Height);

            for (int i = 0; i < bm.Height; i++) {
                for (int j = 0; j < bm.Width; j++) {
                    Color c = bm.GetPixel(j, i);
                    // Alpha is not clamped, so alphaFactor must keep it within 0..255 or
                    // Color.FromArgb throws.
                    newbm.SetPixel(j, i, Color.FromArgb((int)(alphaFactor * c.A), (int)c.R, (int)c.G, Math.Min(255, (int)(1.5 * c.B))));
                } // for(j)
            } // for(i)

            return newbm;
        } // MakeTransparent()

        public static Bitmap Tint(Bitmap bm, double rFactor, double gFactor, double bFactor) {
            Bitmap newbm = new Bitmap(bm.Width, bm.Height);

            for (int i = 0; i < bm.Height; i++) {
                for (int j = 0; j < bm.Width; j++) {
                    Color c = bm.GetPixel(j, i);
                    // Each colour channel is multiplied, truncated and capped at 255, so rFactor
                    // 1.2 turns R 250 into 255; alpha is kept.
                    newbm.SetPixel(j, i, Color.FromArgb((int)c.A, Math.Min(255, (int)(rFactor * c.R)), Math.Min(255, (int)(gFactor * c.G)), Math.Min(255, (int)(bFactor * c.B))));
                } // for(j)
            } // for(i)

            return newbm;
        } // Tint()

        static private bool inRegion(Color color, Color matchColor) {
            // Only Color.Empty itself, not a colour built from zero values, means any
            // non-transparent pixel matches.
            if (matchColor == Color.Empty) {
                return color.A != 0;
            } // if()
			Color pureColor = Color.FromArgb(matchColor.R, matchColor.G, matchColor.B);
            return color != pureColor && color.A != 0;
        } // inRegion()

        static public Region GetRegion(Bitmap _img) {
            return GetRegion(_img, Color.Empty);
        } // GetRegion()

        static public Region GetRegion(Bitmap _img, Color color) {
            // A new Region is infinite, so it is emptied before the unions build it up.
            Region region = new Region();
            region.MakeEmpty();

            Rectangle rect = new Rectangle(0, 0, 0, 0);
            // Rows become one-pixel-tall runs; within marks an open run and usedrect whether the
            // previous pixel matched. Matches at x=1..2 close at x=3 with width 3-1=2.
            for (int y=0; y < _img.Height; y++) {
                bool within = false;
                bool usedrect = false;
                bool rectIsTransparent = false;

                for (int x = 0; x < _img.Width; x++) {
                    Color pixelColor = _img.GetPixel(x,y);

                    rectIsTransparent = inRegion(pixelColor, color);

                    if(!within && rectIsTransparent != false) {
                        rect.X = x;
                        rect.Y = y;
                        rect.Height = 1;
                        within = true;
                    } else if(within && usedrect != false && !rectIsTransparent) {
                        rect.Width = x - rect.X;
                        region.Union(rect);
                        within = false;
                    } else if (within && x == _img.Width-1) {
                        if (rectIsTransparent) {
                            rect.Width = x-rect.X +1;
                        } // if()
                    } // if() elseif() ...

                    usedrect = rectIsTransparent;
                } // for() 

                if (within) {
                    region.Union(rect);
                } // if()
            } // for()

            return region;
        } // GetRegion()
    } // class FancyGraphicUtils
} // namespace Cognex.Utilities
