using System.Drawing;
using System.Linq;
using Cognex.Checker.SDK.UserInterface;
using Xunit;

public class SdkBayerTests
{
    // A BGGR frame of blue 40, green 100, red 120 (row 0: B G, row 1: G R).
    static byte[] Frame(int w, int h, int offset)
    {
        byte[] f = new byte[offset + w * h];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                f[offset + y * w + x] = (byte)new[] { 40, 100, 120 }[(x & 1) + (y & 1)];
        return f;
    }

    [Fact]
    public void ThreePlaneBayerConversionFillsEveryRow()
    {
        byte[] r, g, b, gray;
        new ThreePlaneImage().ConvertBayer8ToWhiteBalancedRGBI(6, 4, Frame(6, 4, 0), 6, ThreePlaneImage.cip_bayerType.cip_bayerType_BayerBG,
            1, 1, 1, 0.3, 0.59, 0.11, out r, out g, out b, out gray, 6);
        Assert.All(gray.Skip(18), v => Assert.NotEqual(0, v));
    }

    // From the third ToBitmap on the bitmap is kept; a SetPixel after that shows in the next one.
    [Fact]
    public void SetPixelShowsInTheKeptBitmap()
    {
        ThreePlaneImage image = new ThreePlaneImage(2, 1);
        for (int i = 0; i < 3; i++)
            image.ToBitmap();
        image.SetPixel(1, 0, 200, 100, 50);
        Assert.Equal(Color.FromArgb(200, 100, 50), image.ToBitmap().GetPixel(1, 0));
    }
}
