/*
 * Rates how usable an 8-bit greyscale image is for white balance by splitting it into four planes
 * by row and column parity. GetWhiteBalanceQuality drives the flow: BayerToQuadrantPlanes builds
 * the four half-size planes, and ImageStats gives each one a histogram plus sum, median, min and
 * max. Thresholds on pixels at 255 and on the medians then pick the result. Each bitmap these
 * methods return carries the one grey palette that Grey8Palette caches in a static field. Source
 * bitmaps are locked for reading and unlocked before returning.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace Cognex.Utilities
{
  public class ColorBalance
  {
    /// <summary>
    /// The explicit values rank the results from dark (0) through sufficient (1) to bright (2),
    /// whatever the declaration order.
    /// </summary>
    public enum WhiteBalanceQuality
    {
      /// <summary>
      /// white balance context maybe successfully performed on the light level of the image
      /// </summary>
      ImageSufficient = 1,
      /// <summary>
      /// the light level of the four planes is too low, probably some gamma or contrast reduction would help
      /// </summary>
      ImageTooDark = 0,
      /// <summary>
      /// white balance may not be accurate because the image have already indicates some ceiling pixel values
      /// </summary>
      ImageTooBright = 2
    }

    /// <summary>
    /// Built on the first Grey8Palette call and then assigned to every bitmap that CropImage and
    /// BayerToQuadrantPlanes create.
    /// </summary>
    static ColorPalette palette_;

    public static Bitmap CropImage(Bitmap img, Rectangle cropArea)
    {
      // The crop is 8bpp indexed and is filled one byte per pixel, so the source is read as one
      // byte per pixel too.
      Bitmap bmp = new Bitmap(cropArea.Size.Width, cropArea.Size.Height, PixelFormat.Format8bppIndexed);
      bmp.Palette = Grey8Palette();
      Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
      BitmapData bmpData = bmp.LockBits(rect, ImageLockMode.WriteOnly, bmp.PixelFormat);

      int bmpOffset = bmpData.Stride - bmp.Width;

      BitmapData imgData = img.LockBits(new Rectangle(0, 0, img.Width, img.Height), ImageLockMode.ReadOnly, img.PixelFormat);

      // Skips the source padding plus the columns outside the crop, landing on cropArea.Left of
      // the next row. Example: stride 644 with crop width 100 gives 544.
      int imgOffset = imgData.Stride - bmp.Width;
      unsafe
      {
        byte* bmpPtr = (byte*)(bmpData.Scan0.ToPointer());
        // Starts at the crop's top-left pixel, so crop row r comes from source row Top + r.
        byte* imgPtr = (byte*)imgData.Scan0.ToPointer() + cropArea.Left + cropArea.Top * imgData.Stride;

        for (int y = 0; y < bmp.Height; ++y)
        {
          for (int x = 0; x < bmp.Width; ++x)
          {
            *bmpPtr++ = *imgPtr++;
          }
          bmpPtr += bmpOffset;
          imgPtr += imgOffset;
        }
      }

      img.UnlockBits(imgData);
      bmp.UnlockBits(bmpData);
      return bmp;
    }

    /// <summary>
    /// this is to construct the grey palette only once and reuse it for every new bitmap - in order to avoid the creation of more than one
    /// palette - created on first invokation
    /// </summary>
    /// <returns></returns>
    public static ColorPalette Grey8Palette()
    {
      // Built once; later calls return the same object, so all bitmaps share it.
      if (palette_ == null)
      {
        using (Bitmap image = new Bitmap(1, 1, PixelFormat.Format8bppIndexed))
        {
          palette_ = image.Palette;
        }

        // set all the entries to grey
        for (int i = 0; i < 256; i++)
        {
          // Entry i maps index i to opaque grey (i, i, i), so pixel values read directly as
          // brightness from 0 to 255.
          palette_.Entries[i] = Color.FromArgb(255, i, i, i); // set all the entries to grey
        }
      }
      return palette_;
    }

    /// <summary>
    /// validates whether the pixeklFormat and the Palette of the given bitmap are 8 bit grey scale
    /// </summary>
    /// <param name="inputBM"></param>
    /// <returns></returns>
    public static bool Validate8bppGray(Bitmap inputBM)
    {
      bool valid = true;
      if (inputBM.PixelFormat != PixelFormat.Format8bppIndexed)
      {
        return false;
      }

      Color[] colorEntries = inputBM.Palette.Entries;
      if (colorEntries.Length != 256)
      {
        return false;
      }

      // Each entry must have R, G and B equal to its index, and a single mismatch makes the result
      // false. Alpha is not checked.
      for (int i = 0; i < 256; i++)
      {
        valid &= (colorEntries[i].R == i);
        valid &= (colorEntries[i].G == i);
        valid &= (colorEntries[i].B == i);
      }

      return valid;
    }

    /// <summary>
    /// Even rows feed plane 0 from even columns and plane 1 from odd columns. Odd rows feed planes
    /// 2 and 3 the same way. The caller owns the returned bitmaps.
    /// </summary>
    public static Bitmap[] BayerToQuadrantPlanes(Bitmap inputBM)
    {
      Validate8bppGray(inputBM);

      Bitmap[] quadrantBMs = new Bitmap[4];
      // Integer halving drops a last odd row or column: a 641x481 input gives four 320x240 planes.
      quadrantBMs[0] = new Bitmap(inputBM.Width / 2, inputBM.Height / 2, PixelFormat.Format8bppIndexed);
      quadrantBMs[1] = new Bitmap(inputBM.Width / 2, inputBM.Height / 2, PixelFormat.Format8bppIndexed);
      quadrantBMs[2] = new Bitmap(inputBM.Width / 2, inputBM.Height / 2, PixelFormat.Format8bppIndexed);
      quadrantBMs[3] = new Bitmap(inputBM.Width / 2, inputBM.Height / 2, PixelFormat.Format8bppIndexed);

      quadrantBMs[0].Palette = Grey8Palette();
      quadrantBMs[1].Palette = Grey8Palette();
      quadrantBMs[2].Palette = Grey8Palette();
      quadrantBMs[3].Palette = Grey8Palette();

      Rectangle quadrantRectangle = new Rectangle(0, 0, quadrantBMs[1].Width, quadrantBMs[1].Height);
      BitmapData[] quadrantBMsData = new BitmapData[4];
      quadrantBMsData[0] = quadrantBMs[0].LockBits(quadrantRectangle, ImageLockMode.WriteOnly, quadrantBMs[0].PixelFormat);
      quadrantBMsData[1] = quadrantBMs[1].LockBits(quadrantRectangle, ImageLockMode.WriteOnly, quadrantBMs[1].PixelFormat);
      quadrantBMsData[2] = quadrantBMs[2].LockBits(quadrantRectangle, ImageLockMode.WriteOnly, quadrantBMs[2].PixelFormat);
      quadrantBMsData[3] = quadrantBMs[3].LockBits(quadrantRectangle, ImageLockMode.WriteOnly, quadrantBMs[3].PixelFormat);

      // All four planes share size and format, so plane 0's row padding holds for each.
      int offset = quadrantBMsData[0].Stride - quadrantBMs[0].Width;

      BitmapData inputBMData = inputBM.LockBits(new Rectangle(0, 0, inputBM.Width, inputBM.Height), ImageLockMode.ReadOnly, inputBM.PixelFormat);

      // Skips the row padding plus any unpaired last column. Example: width 641 copies 640 bytes
      // per row, so the offset is stride minus 640.
      int inputOffset = inputBMData.Stride - (inputBM.Width / 2) * 2;

      unsafe
      {
        byte* pr = (byte*)(quadrantBMsData[0].Scan0.ToPointer());
        byte* pg = (byte*)(quadrantBMsData[1].Scan0.ToPointer());
        byte* pgl = (byte*)(quadrantBMsData[2].Scan0.ToPointer());
        byte* pb = (byte*)(quadrantBMsData[3].Scan0.ToPointer());
        byte* pbmp = (byte*)(inputBMData.Scan0.ToPointer());


        // Covers an even number of rows, so every even row has its odd partner and a final odd row
        // is never read.
        for (int y = 0; y < (inputBMData.Height / 2) * 2; y++)
        {
          for (int x = 0; x + 1 < inputBMData.Width; x += 2)
          {
            // Each plane pointer advances only on rows of its parity, which keeps every plane
            // row-aligned.
            if ((y & 1) == 0)
            {
              *pr++ = *pbmp; pbmp++;
              *pg++ = *pbmp; pbmp++;
            }
            else
            {
              *pgl++ = *pbmp; pbmp++;
              *pb++ = *pbmp; pbmp++;
            }
          }

          if ((y & 1) == 0)
          {
            pr += offset;
            pg += offset;
          }
          else
          {
            pgl += offset;
            pb += offset;
          }
          pbmp += inputOffset;
        }
      }

      inputBM.UnlockBits(inputBMData);
      quadrantBMs[0].UnlockBits(quadrantBMsData[0]);
      quadrantBMs[1].UnlockBits(quadrantBMsData[1]);
      quadrantBMs[2].UnlockBits(quadrantBMsData[2]);
      quadrantBMs[3].UnlockBits(quadrantBMsData[3]);

      return quadrantBMs;
    }

    /// <summary>
    /// Derives the statistics from the 256 histogram bins rather than from the pixels. sum is the
    /// total of all pixel values. min and max are the lowest and highest values present.
    /// </summary>
    public static int[] ImageStats(Bitmap inputBM, out int sum, out int median, out int min, out int max)
    {
      int[] histogram = new int[256];
      Validate8bppGray(inputBM);

      BitmapData inputBMData = inputBM.LockBits(new Rectangle(0, 0, inputBM.Width, inputBM.Height), ImageLockMode.ReadOnly, inputBM.PixelFormat);

      int inputOffset = inputBMData.Stride - inputBM.Width;

      unsafe
      {
        byte* pbmp = (byte*)inputBMData.Scan0.ToPointer();

        for (int y = 0; y < inputBM.Height; y++)
        {
          for (int x = 0; x < inputBM.Width; ++x)
          {
            histogram[*pbmp++]++;
          }
          pbmp += inputOffset;
        }
      }
      inputBM.UnlockBits(inputBMData);

      // The median is the first value whose cumulative count reaches half the pixel count, rounded
      // down. Example: pixels 10, 10, 20, 30 give mid 2, which is reached at value 10.
      int mid = (inputBM.Height * inputBM.Width) / 2;
      bool midFound = false;
      int sampleCount = 0;
      int median_ = 0;
      sum = 0;

      // With no pixels these sentinels come back unchanged, and the median is 0 because mid is 0.
      min = int.MaxValue;
      max = int.MinValue;

      for (int x = 0; x < histogram.Length; x++)
      {
        sampleCount += histogram[x];
        sum += x * histogram[x];

        if ((histogram[x] > 0) && (min > x)) min = x;
        if ((histogram[x] > 0) && (max < x)) max = x;

        if (!midFound)
          if (sampleCount >= mid)
          {
            median_ = x;
            midFound = true;
          }
      }
      median = median_;
      return histogram;
    }

    /// <summary>
    /// Returns ImageTooBright when a plane has too many pixels at 255 or a median above 250.
    /// Returns ImageTooDark when even the largest median is below 210, and ImageSufficient
    /// otherwise. sums receives each plane's pixel total.
    /// </summary>
    public static ColorBalance.WhiteBalanceQuality GetWhiteBalanceQuality(Bitmap bayerBM, out int[] sums)
    {
      Bitmap[] quadrants = ColorBalance.BayerToQuadrantPlanes(bayerBM);

      sums = new int[4];
      int[] medians = new int[4];
      int[] mins = new int[4];
      int[] maxs = new int[4];

      int[] histogram1 = ColorBalance.ImageStats(quadrants[0], out sums[0], out medians[0], out mins[0], out maxs[0]);
      int[] histogram2 = ColorBalance.ImageStats(quadrants[1], out sums[1], out medians[1], out mins[1], out maxs[1]);
      int[] histogram3 = ColorBalance.ImageStats(quadrants[2], out sums[2], out medians[2], out mins[2], out maxs[2]);
      int[] histogram4 = ColorBalance.ImageStats(quadrants[3], out sums[3], out medians[3], out mins[3], out maxs[3]);

      double biggestMedian = int.MinValue;

      // The planes are all one size, so plane 0's limit fits each, and it is read before disposal.
      // Example: 320x240 gives 76800 * 5 / 100 = 3840.
      int maximumAllowedCount = (quadrants[0].Width * quadrants[0].Height * 5) / 100;
      foreach (Bitmap quadrant in quadrants)
      {
        quadrant.Dispose();
      }
      // 5% of the full pixel count
      // count those pixels from histogram
      if (histogram1[255] > maximumAllowedCount || histogram2[255] > maximumAllowedCount ||
          histogram3[255] > maximumAllowedCount || histogram4[255] > maximumAllowedCount)
      {
        return ColorBalance.WhiteBalanceQuality.ImageTooBright;
      }

      // Returns at the first median above 250, before the darkness test runs.
      for (int x = 0; x < 4; x++)
      {
        int median = medians[x];
        if (median > biggestMedian) biggestMedian = median;

        if ((double)median > 250)
        {
          return ColorBalance.WhiteBalanceQuality.ImageTooBright;
        }
      }

      // Reached only with no saturated plane, so the brightest median alone decides between dark
      // and sufficient.
      if (biggestMedian < 210)
      {
        return ColorBalance.WhiteBalanceQuality.ImageTooDark;
      }

      return ColorBalance.WhiteBalanceQuality.ImageSufficient;
    }
  }
}
