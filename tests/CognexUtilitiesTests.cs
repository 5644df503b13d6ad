/*
 * Covers the image and history utilities: an XML round trip of a Bayer image wrapper, demosaicing
 * with the default white-balance gains, the undo buffer's undo and redo rules, pixel writes on a
 * three-plane image after its bitmap was built, and replacement of a disposed plug-and-play
 * manager.
 */
using System.Drawing;
using System.IO;
using System.Xml;
using Cognex.Mathematics;
using Cognex.Utilities;
using Xunit;

public class CognexUtilitiesTests
{
    // A Bayer frame with a row stride wider than the image is written compact and read back as Bayer.
    [Fact]
    public void ImageWrapperXmlRoundTripKeepsTypeAndPixels()
    {
        // Three pixels per row with a stride of 4, so each row ends in a padding byte 9 that the
        // read-back must drop.
        byte[] pixels = { 1, 2, 3, 9, 4, 5, 6, 9 };
        var image = new ImageWrapper(new GrayImage(new Size(3, 2), pixels, 0, 4), true);
        var text = new StringWriter();
        using (XmlWriter writer = XmlWriter.Create(text))
            XmlSerializable.SerializeObject(image, "image", writer);

        ImageWrapper read;
        using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
        {
            // Puts the reader on the root element before DeserializeObject reads it.
            reader.MoveToContent();
            read = (ImageWrapper)XmlSerializable.DeserializeObject(reader, typeof(ImageWrapper));
        }
        Assert.Equal(ImageWrapperType.ImageType_Bayer8_BGGR, read.RawImageType);
        Assert.Equal(new Size(3, 2), read.Size);
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, read.Raw.Pixels);
    }

    // A uniform BGGR frame demosaics to uniform planes, each channel times its default gain.
    [Fact]
    public void BayerFrameDemosaicsWithWhiteBalanceGains()
    {
        // The gains are shared static state, so they are reset here so that a gain set by another
        // test cannot change the expected values.
        ImageWrapper.ResetWhiteBalance();
        byte[] bayer = new byte[6 * 4];
        for (int y = 0; y < 4; y++)
            for (int x = 0; x < 6; x++)
                bayer[y * 6 + x] = (byte)((x & 1) + (y & 1) == 0 ? 100 : (x & 1) + (y & 1) == 1 ? 50 : 200);
        var image = new ImageWrapper(new GrayImage(new Size(6, 4), bayer), true);
        ThreePlaneImage planes = image.Planar;
        for (int i = 0; i < 24; i++)
        {
            // The frame is uniform per channel, so every pixel averages equal samples; red keeps
            // 200, green 50 becomes 53.95 and blue 100 becomes 204.7 with the default gains,
            // rounded to 54 and 205.
            Assert.Equal(200, planes.RedPixels[i]);
            Assert.Equal(54, planes.GreenPixels[i]);
            Assert.Equal(205, planes.BluePixels[i]);
        }
        // Gray is weighted from the unrounded channel values, 60 + 31.83 + 22.52 = 114.35, rounded
        // to 114.
        Assert.Equal((byte)System.Math.Round(0.3 * 200 + 0.59 * 53.95 + 0.11 * 204.7), image.Gray.Pixels[7]);
    }

    [Fact]
    public void UndoBufferUndoesRedoesAndDropsRedoOnPush()
    {
        var undo = new UndoBuffer<Box>();
        undo.Clear(new Box(1, 1));
        undo.Push(new Box(2, 2));
        undo.Push(new Box(3, 3));
        // From 3, undo returns 2 and then the starting box 1, after which nothing is left to undo.
        Assert.Equal(2, undo.Undo().Width);
        Assert.Equal(1, undo.Undo().Width);
        Assert.False(undo.CanUndo);
        Assert.Equal(2, undo.Redo().Width);
        // A push after a redo drops the redo entry 3, and undo from 4 goes back to 2.
        undo.Push(new Box(4, 4));
        Assert.False(undo.CanRedo);
        Assert.Equal(2, undo.Undo().Width);
    }

    [Fact]
    public void ThreePlaneSetPixelShowsInTheKeptBitmap()
    {
        ThreePlaneImage image = new ThreePlaneImage(2, 1);
        // The bitmap is built several times first, so the check shows that a later SetPixel still
        // reaches the bitmap ToBitmap returns.
        for (int i = 0; i < 3; i++)
            image.ToBitmap();
        image.SetPixel(1, 0, 200, 100, 50);
        Assert.Equal(Color.FromArgb(200, 100, 50), image.ToBitmap().GetPixel(1, 0));
    }

    [Fact]
    public void DisposedPlugAndPlayManagerIsReplaced()
    {
        System.Guid usb = System.Guid.NewGuid();
        PlugAndPlayManager manager = PlugAndPlayManager.Only(usb, "usb");
        manager.Dispose();
        // Once the manager from Only is disposed, Only must hand out a new instance for the same
        // key.
        Assert.NotSame(manager, PlugAndPlayManager.Only(usb, "usb"));
    }
}
