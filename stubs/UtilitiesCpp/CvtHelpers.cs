/*
 * Stand-in for the maker's native image helper library: bilinear demosaicing of 8-bit BGGR
 * Bayer data into red, green, blue and gray planes with white balance gains.
 */
using System;
using System.Drawing;

namespace Cognex.UtilitiesCpp
{
    public static class CvtHelpers
    {
        /// <summary>
        /// Bayer BGGR (row 0: B G, row 1: G R) at src[offset + y * W + x] to four W x H planes;
        /// each channel is multiplied by its gain and clamped at 255; gray = 0.3 R + 0.59 G + 0.11 B.
        /// </summary>
        public static void BayerToThreePlaneAndGrayWithWhiteBalance(byte[] src, int offset, Size size,
            out byte[] red, out byte[] green, out byte[] blue, out byte[] gray,
            double redGain, double greenGain, double blueGain)
        {
            int w = size.Width, h = size.Height;
            red = new byte[w * h];
            green = new byte[w * h];
            blue = new byte[w * h];
            gray = new byte[w * h];
            double[] gains = { blueGain, greenGain, redGain };
            double[] rgb = new double[3];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    for (int c = 0; c < 3; c++)
                    {
                        // A channel the pixel holds is taken as it is; else its samples in the
                        // 3 x 3 neighbourhood are averaged.
                        double sum = 0;
                        int n = 0;
                        int r = Channel(x, y) == c ? 0 : 1;
                        for (int j = Math.Max(0, y - r); j <= Math.Min(h - 1, y + r); j++)
                        {
                            for (int i = Math.Max(0, x - r); i <= Math.Min(w - 1, x + r); i++)
                            {
                                if (Channel(i, j) == c)
                                {
                                    sum += src[offset + j * w + i];
                                    n++;
                                }
                            }
                        }
                        rgb[c] = n == 0 ? 0 : Math.Min(255.0, sum / n * gains[c]);
                    }
                    int p = y * w + x;
                    blue[p] = (byte)Math.Round(rgb[0]);
                    green[p] = (byte)Math.Round(rgb[1]);
                    red[p] = (byte)Math.Round(rgb[2]);
                    gray[p] = (byte)Math.Min(255.0, Math.Round(0.3 * rgb[2] + 0.59 * rgb[1] + 0.11 * rgb[0]));
                }
            }
        }

        // 0 blue, 1 green, 2 red at pixel (x, y) of a BGGR pattern.
        private static int Channel(int x, int y)
        {
            return (x & 1) + (y & 1);
        }
    }
}
