/*
 * Blurs rectangular areas of a 32-bit ARGB bitmap in place with a 3x3 binomial kernel, each byte
 * channel handled separately. ApplyGaussian(Bitmap, Rectangle) does the pixel work: it reads from
 * a cloned copy of the area and writes into the locked original through Gaussian. The other
 * overloads round a float rectangle or cover the whole image, then route to it.
 * ApplyGaussianToEdges and ApplyGaussianToCorners pick the strips or corner boxes around an inner
 * rectangle and blur each one separately.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;


namespace Cognex.Windows.Forms
{
    /// <summary>
    /// Summary description for ImageEffects.
    /// </summary>
    class ImageEffects
    {
        /// <summary>
        /// The constructor is private and every member is static, so the class is used only through
        /// its static methods.
        /// </summary>
        private ImageEffects()
        {
        }

        /// <summary>
        /// p points at one channel byte. rx is the byte offset to the next row (the stride), and cx
        /// is the offset to the same channel of the next pixel. borderFlags holds bits for top 1,
        /// left 2, bottom 4 and right 8, and marks which neighbours lie outside the area and must
        /// be left out.
        /// </summary>
        private static unsafe byte Gaussian(byte *p, int rx, int cx, int borderFlags)
        {
            int rrx = rx;
            int lrx = -rrx;
            int rcx = cx;
            int lcx = -rcx;
            byte result;
            byte imax = 255;

            switch (borderFlags)
            {

                // Interior kernel weights are 1 for diagonals, 2 for edge neighbours and 4 for the
                // centre, summing to 16. Adding 8 before the shift by 4 rounds to nearest, so 16
                // neighbours of 100 plus 8 yield 100.
                case 0:
                    {
                        result = (byte)((p[lrx + lcx] + p[lrx + rcx] + p[rrx + lcx] +
                            p[rrx + rcx] + ((p[lrx] + p[lcx] + p[rcx] + p[rrx]) << 1) +
                            (*p << 2) + 8) >> 4);
                        break;
                    }
                // With the row above missing, the remaining weights sum to 1+1+2*3+4 = 12, so
                // dividing by 12 keeps the brightness unchanged.
                case 1: // top
                    {
                        result = (byte)((p[rrx + lcx] + p[rrx + rcx] + 2 *
                            (p[lcx] + p[rcx] + p[rrx]) + 4 * *p) / 12);
                        break;
                    }
                case 2: // lft
                    {
                        result = (byte)((p[lrx + rcx] + p[rrx + rcx] + 2 *
                            (p[lrx] + p[rcx] + p[rrx]) + 4 * *p) / 12);
                        break;
                    }
                // At a corner only three neighbours remain: 1+2*2+4 = 9.
                case 3: // top lft
                    {
                        result = (byte)((p[rrx + rcx] + 2 * (p[rcx] + p[rrx]) + 4 * *p) / 9);
                        break;
                    }
                case 4: // btm
                    {
                        result = (byte)((p[lrx + lcx] + p[lrx + rcx] + 2 *
                            (p[lrx] + p[lcx] + p[rcx]) + 4 * *p) / 12);
                        break;
                    }
                case 6: // btm lft
                    {
                        result = (byte)((p[lrx + rcx] + 2 * (p[lrx] + p[rcx]) + 4 * *p) / 9);
                        break;
                    }
                case 8: // rght
                    {
                        result = (byte)((p[lrx + lcx] + p[rrx + lcx] + 2 *
                            (p[lrx] + p[lcx] + p[rrx]) + 4 * *p) / 12);
                        break;
                    }
                case 9: // top rght
                    {
                        result = (byte)((p[rrx + lcx] + 2 * (p[lcx] + p[rrx]) + 4 * *p) / 9);
                        break;
                    }
                case 12: // btm rght
                    {
                        result = (byte)((p[lrx + lcx] + 2 * (p[lrx] + p[lcx]) + 4 * *p) / 9);
                        break;
                    }
                // Opposite edges both set means the area is one pixel tall or wide. These cases,
                // and any other unlisted combination, return the pixel unchanged.
                case 5: // top btm
                case 7: // top lft btm
                case 10: // lft rght
                case 11: // top lft rght
                default:
                    {
                        result = *p;
                        break;
                    }
            }
            return (result > imax) ? imax : result;
        }


        /// <summary>ApplyGaussian</summary>
        /// <param name="image">Bitmap to which to apply Gaussian filter</param>
        /// <param name="r">rectangle to apply Gaussian filter</param>
        public static unsafe void ApplyGaussian(Bitmap image, Rectangle r)
        {
            // An empty image or rectangle is a no-op; the strip callers rely on this when a strip
            // has zero width or height.
            if (image.Width <= 0 || image.Height <= 0 || r.Width <= 0 || r.Height <= 0)
            {
                return;
            }

            int bytesPerPixel = 4;

            // get original data
            BitmapData origData = image.LockBits(
                r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            unsafe
            {
                byte *t = (byte *)origData.Scan0;

                // This is the padding at the end of each locked row, skipped after the last pixel
                // of every row.
                int bytesToNextRow = origData.Stride - origData.Width * bytesPerPixel;

                // get copy of orginal data for use in get
                Bitmap origImage = image.Clone(r, image.PixelFormat);
                // Reading from this clone rather than through t keeps pixels already blurred to
                // the left and above from feeding into later ones.
                int origWidth = origImage.Width;
                int origHeight = origImage.Height;
                Rectangle origRect = new Rectangle(0, 0, origWidth, origHeight);
                BitmapData getData = origImage.LockBits(
                    origRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                byte *p = (byte *)getData.Scan0;

                // Borders are computed from the area's own edges, so pixels on r's edge never
                // sample beyond r, even when the image has pixels there.
                int bytesPerRow = getData.Stride;
                int bytesToNextRowForGet = bytesPerRow -
                    getData.Width * bytesPerPixel;

                int origMaxX = origWidth - 1;
                int origMaxY = origHeight - 1;

                for (int y = 0; y < origHeight; ++y)
                {
                    for (int x = 0; x < origWidth; ++x)
                    {
                        // The top-left pixel gets 3 (top and left). In a one-row area every pixel
                        // has at least 5, so none change.
                        int borderFlags = ((y == 0) ? 1 : 0)    // top
                            + ((x == 0) ? 2 : 0)                // lft
                            + ((y == origMaxY) ? 4 : 0)         // btm
                            + ((x == origMaxX) ? 8 : 0);        // rght

                        *t = Gaussian(p, bytesPerRow, bytesPerPixel, borderFlags);
                        *(t + 1) = Gaussian(p + 1, bytesPerRow, bytesPerPixel, borderFlags);
                        *(t + 2) = Gaussian(p + 2, bytesPerRow, bytesPerPixel, borderFlags);
                        *(t + 3) = Gaussian(p + 3, bytesPerRow, bytesPerPixel, borderFlags);

                        // Both pointers advance in step, so p and t always address the same pixel
                        // of the area.
                        p += bytesPerPixel;
                        t += bytesPerPixel;
                    }
                    p += bytesToNextRowForGet;
                    t += bytesToNextRow;
                }
                origImage.UnlockBits(getData);
                image.UnlockBits(origData);
                origImage.Dispose();
            }
        }


        /// <summary>ApplyGaussian</summary>
        /// <param name="image">Bitmap to which to apply Gaussian filter</param>
        /// <param name="r">rectangle to apply Gaussian filter</param>
        public static void ApplyGaussian(Bitmap image, RectangleF r)
        {
            // The edges are rounded inward: (10.3, 0.5, 20.7, 5.5) becomes (11, 1, 20, 5).
            Rectangle intR = new Rectangle(
                (int)Math.Ceiling(r.X), (int)Math.Ceiling(r.Y),
                (int)Math.Floor(r.Width), (int)Math.Floor(r.Height));

            ApplyGaussian(image, intR);
        }

        /// <summary>ApplyGaussian</summary>
        /// <param name="image">Bitmap to which to apply Gaussian filter</param>
        public static void ApplyGaussian(Bitmap image)
        {
            // Covers the full bitmap, so the border cases in Gaussian fall on the image's own
            // edges.
            Rectangle intR = new Rectangle(0, 0, image.Width, image.Height);

            ApplyGaussian(image, intR);
        }

        /// <summary>ApplyGaussianToEdges</summary>
        /// <param name="image">Bitmap to which to apply Gaussian filter</param>
        /// <param name="r">Clipping rectangle for edges</param>
        public static void ApplyGaussianToEdges(Bitmap image, RectangleF r)
        {
            int imageWidth = image.Width;
            int imageHeight = image.Height;

            // Images smaller than 25 pixels either way are blurred whole.
            if (imageWidth < 25 || imageHeight < 25)
            {
                ApplyGaussian(image);
                return;
            }

            Rectangle intR = new Rectangle();
            int left = (int)Math.Ceiling(r.X);
            int top = (int)Math.Ceiling(r.Y);
            int width = (int)Math.Floor(r.Width);
            int height = (int)Math.Floor(r.Height);

            // An inner rectangle under 10 pixels either way also falls back to blurring the whole
            // image.
            if (width < 10 || height < 10)
            {
                ApplyGaussian(image);
                return;
            }

            // Top
            intR.X = 0;
            // The four strips cover everything outside the inner rectangle without overlapping:
            // the top and bottom span the full width, while left and right span only the inner
            // rows. For 200x100 with inner (22,12,166,76), the strips are (0,0,200,12),
            // (0,88,200,12), (0,12,22,76) and (188,12,12,76). Each strip is filtered separately,
            // so pixels along a seam use that strip's edge weights.
            intR.Y = 0;
            intR.Width = imageWidth;
            intR.Height = top;
            ApplyGaussian(image, intR);

            // Bottom
            intR.X = 0;
            intR.Y = top + height;
            intR.Width = imageWidth;
            intR.Height = imageHeight - (top + height);
            ApplyGaussian(image, intR);

            // Left
            intR.X = 0;
            intR.Y = top;
            intR.Width = left;
            intR.Height = height;
            ApplyGaussian(image, intR);

            // Right
            intR.X = left + width;
            intR.Y = top;
            intR.Width = imageWidth - (left + width);
            intR.Height = height;
            ApplyGaussian(image, intR);
        }

        /// <summary>ApplyGaussianToCorners</summary>
        /// <param name="image">Bitmap to which to apply Gaussian filter</param>
        /// <param name="r">Clipping rectangle for corner</param>
        public static void ApplyGaussianToCorners(Bitmap image, RectangleF r)
        {
            int imageWidth = image.Width;
            int imageHeight = image.Height;

            // The four boxes lie diagonally outside r's corners; each is rounded inward by the
            // RectangleF overload, and an empty box is skipped.
            RectangleF intUL = new RectangleF(0.0f, 0.0f, r.X, r.Y);
            RectangleF intLL = new RectangleF(0.0f, r.Y + r.Height,
                r.X, imageHeight - (r.Y + r.Height));
            RectangleF intUR = new RectangleF(r.X + r.Width, 0.0f,
                imageWidth - (r.X + r.Width), r.Y);
            RectangleF intLR = new RectangleF(r.X + r.Width, r.Y + r.Height,
                imageWidth - (r.X + r.Width), imageHeight - (r.Y + r.Height));

            ApplyGaussian(image, intUL);
            ApplyGaussian(image, intLL);
            ApplyGaussian(image, intUR);
            ApplyGaussian(image, intLR);
        }
    }
}
