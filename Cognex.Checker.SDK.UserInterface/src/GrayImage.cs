/*
 * Holds an 8-bit grayscale image as a byte array plus size, start offset and row stride, so an
 * image can be a view into a larger buffer. Pixel (x, y) lives at offset + y*stride + x. The
 * constructors check that the last row fits in the array, and Window builds a sub-image over the
 * same array by shifting the offset. ToBitmap and Draw turn the data into indexed GDI+ bitmaps
 * that use one shared gray palette, and InitFromBitmap converts in the other direction. XML
 * serialization stores the size and base64 pixels, binary serialization stores BMP bytes, and
 * every load path resets offset to 0 and stride to width.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Cognex.Checker.SDK.UserInterface
{
    /// <summary>
    /// GrayImage represents a gray scale image as a managed array of bytes of pixel values and an image
    /// width and height.
    /// It provides serialization to and from XML and supports drawing to a System.Drawing.Graphics device
    /// though use of System.Drawing.Image and System.Drawing.Bitmap.
    /// </summary>
    [Serializable]
    sealed internal class GrayImage : IXmlSerializable, ISerializable
    {
        /// <summary>
        /// Built once on the first call to GreyPalette; after that every caller gets this same
        /// object.
        /// </summary>
        static ColorPalette palette_;
        /// <summary>
        /// Create a ColorPalette object representing a linear gray scale
        /// </summary>
        /// <returns>ColorPalette object representing a linear gray scale</returns>
        public static ColorPalette GreyPalette()
        {
            // ColorPalette has no public constructor, so the palette is taken from a throwaway 1x1
            // indexed bitmap and then filled as a linear ramp where index i is gray (i,i,i).
            if (palette_ == null)
            {
                using (Bitmap bitMap = new Bitmap(1, 1,
                    System.Drawing.Imaging.PixelFormat.Format8bppIndexed))
                {
                    palette_ = bitMap.Palette;
                }

                for (int i = 0; i < 256; ++i)
                    palette_.Entries[i] = Color.FromArgb(255, i, i, i);
            }

            return palette_;
        }

        /// <summary>
        /// IXmlSerializable needs a parameterless constructor; ReadXml then fills all fields.
        /// </summary>
        public GrayImage()
        {
        }

        /// <summary>
        /// Construct a GrayImage object using provided image data
        /// </summary>
        /// <param name="size">Image size</param>
        /// <param name="pixels">Array of pixel values in the gray scale interval [0,255]</param>
        /// <param name="offset">offset of image data in byte array</param>
        /// <param name="stride">number of bytes in memory per row of the gray image</param>
        public GrayImage(Size size, byte[] pixels, int offset, int stride)
        {
            // Checks run in this order: positive size, non-negative offset, a stride of at least
            // one row, and finally an array that reaches the end of the last row. E.g. 10x4 with
            // stride 12 at offset 0 needs 0 + 3*12 + 10 = 46 bytes, because padding after the last
            // row is not required.
            if (size.Width <= 0 || size.Height <= 0)
                throw new ArgumentOutOfRangeException("size");

            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");

            if (stride < size.Width)
                throw new ArgumentOutOfRangeException("stride");

            if (pixels == null || offset + (size.Height - 1) * stride + size.Width > pixels.Length)
                throw new ArgumentException(null, "pixels");

            // The array reference is kept, not copied, so later writes through either reference
            // change the same pixels.
            size_ = size;
            pixels_ = pixels;
            offset_ = offset;
            stride_ = stride;
        }

        /// <summary>
        /// Construct a GrayImage object using provided image data
        /// </summary>
        /// <param name="size">Image size</param>
        /// <param name="pixels">Array of pixel values in the gray scale interval [0,255]</param>
        /// <param name="offset">offset of image data in byte array</param>
        public GrayImage(Size size, byte[] pixels, int offset) : this(size, pixels, offset, size.Width) { }

        /// <summary>
        /// Construct a GrayImage object using provided image data
        /// </summary>
        /// <param name="size">Image size</param>
        /// <param name="pixels">Array of pixel values in the gray scale interval [0,255]</param>
        public GrayImage(Size size, byte[] pixels) : this(size, pixels, 0) { }

        /// <summary>
        /// Construct a GrayImage object for an image of the given width and height containing all 0s
        /// </summary>
        /// <param name="width">Image width</param>
        /// <param name="height">Image height</param>
        public GrayImage(int width, int height) : this(new Size(width, height), new byte[width * height]) { }

        /// <summary>
        /// Always produces a compact buffer (offset 0, stride equal to width), whatever the row
        /// layout of the source bitmap.
        /// </summary>
        private void InitFromBitmap(Bitmap bm)
        {
            size_ = new Size(bm.Width, bm.Height);
            offset_ = 0;
            stride_ = size_.Width;
            pixels_ = new byte[size_.Width * size_.Height];

            switch (bm.PixelFormat)
            {
                case PixelFormat.Format8bppIndexed:
                    BitmapData data = bm.LockBits(new Rectangle(0, 0, size_.Width, size_.Height), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
                    // Index values of an indexed bitmap are taken directly as gray levels. A
                    // single block copy is used when rows are unpadded; otherwise each row is
                    // copied on its own so the padding at the end of each locked row is skipped.
                    if (data.Stride == size_.Width)
                    {
                        Marshal.Copy(data.Scan0, pixels_, 0, pixels_.Length);
                    }
                    else
                    {
                        for (int y = 0; y < Height; ++y)
                        {
                            Marshal.Copy(data.Scan0 + y * data.Stride, pixels_, y * size_.Width, size_.Width);
                        }
                    }
                    bm.UnlockBits(data);
                    break;

                default:
                    // Any other pixel format is converted pixel by pixel with weights
                    // 0.3/0.59/0.11; e.g. (200,100,0) gives 60 + 59 + 0 = 119. Because it calls
                    // GetPixel for every pixel, this path is slow on large images.
                    int index = 0;
                    for (int y = 0; y < size_.Height; ++y)
                    {
                        for (int x = 0; x < size_.Width; ++x)
                        {
                            Color c = bm.GetPixel(x, y);
                            pixels_[index++] = (byte)Math.Round(c.R * 0.3 + c.G * 0.59 + c.B * 0.11);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Construct a GrayImage object from a Bitmap
        /// </summary>
        /// <param name="bm">Bitmap to use as image</param>
        public GrayImage(Bitmap bm)
        {
            InitFromBitmap(bm);
        }

        /// <summary>
        /// Image size
        /// </summary>
        public Size Size { get { return size_; } }

        /// <summary>
        /// Image width
        /// </summary>
        public int Width { get { return size_.Width; } }

        /// <summary>
        /// Image height
        /// </summary>
        public int Height { get { return size_.Height; } }

        /// <summary>
        /// Array of pixel values
        /// </summary>
        public byte[] Pixels { get { return pixels_; } }

        /// <summary>
        /// Offset of image pixels within Pixels array
        /// </summary>
        public int Offset { get { return offset_; } }

        /// <summary>
        /// Stride of image pixels
        /// </summary>
        public int Stride { get { return stride_; } }

        /// <summary>
        /// Only the array's own bounds are enforced; an x past the width reads padding or the next
        /// row instead of throwing.
        /// </summary>
        public byte GetPixel(int x, int y)
        {
            return Pixels[Offset + y * Stride + x];
        }

        public void SetPixel(int x, int y, byte value)
        {
            Pixels[Offset + y * Stride + x] = value;
        }

        /// <summary>
        /// Convert GrayImage to a Bitmap object
        /// </summary>
        /// <returns>Bitmap containing a copy of this images data</returns>
        public Bitmap ToBitmap()
        {
            Bitmap bitMap = new Bitmap(size_.Width, size_.Height, PixelFormat.Format8bppIndexed);
            bitMap.Palette = GreyPalette();

            BitmapData data = bitMap.LockBits(new Rectangle(0, 0, size_.Width, size_.Height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            // The fast path needs both this image's rows and the locked rows to be unpadded;
            // otherwise each row of width bytes is copied from offset + y*stride to Scan0 +
            // y*data.Stride.
            if (data.Stride == stride_ && stride_ == size_.Width)
            {
                Marshal.Copy(Pixels, Offset, data.Scan0, size_.Width * size_.Height);
            }
            else
            {
                for (int y = 0; y < Height; ++y)
                {
                    Marshal.Copy(Pixels, Offset + y * stride_, data.Scan0 + data.Stride * y, size_.Width);
                }
            }
            bitMap.UnlockBits(data);
            return bitMap;
        }

        /// <summary>
        /// Create a new GrayImage object based on a window of this images data
        /// </summary>
        /// <param name="x">X offset of window</param>
        /// <param name="y">Y offset of window</param>
        /// <param name="width">Window width</param>
        /// <param name="height">Window height</param>
        /// <returns>New GrayImage object</returns>
        public GrayImage Window(int x, int y, int width, int height)
        {
            // Bounds are checked against this image, and a width or height of 0 or less is then
            // rejected by the constructor. The result shares pixels_: e.g. x=2, y=1 in an image
            // with stride 12 starts at offset_ + 14 and keeps stride 12.
            if (x < 0 || y < 0 || x + width > size_.Width || y + height > size_.Height)
                throw new InvalidOperationException();
            return new GrayImage(new Size(width, height), pixels_, offset_ + y * stride_ + x, stride_);
        }

        /// <summary>
        /// Draw the image onto a Graphics object
        /// </summary>
        /// <param name="graphics">Graphics object to draw on</param>
        /// <param name="x">X offset in target Graphics coordinate space</param>
        /// <param name="y">Y offset in target Graphics coordinate space</param>
        /// <param name="width">Width of drawn image in target Graphics coordinate space</param>
        /// <param name="height">Height of drawn image in target Graphics coordinate space</param>
        public void Draw(Graphics graphics, int x, int y, int width, int height)
        {
            // Pins the array so GDI+ can wrap it in place as a bitmap with this image's stride,
            // without copying pixels; the pointer starts at the first image pixel. The wrapping
            // Bitmap is disposed inside the fixed block, after DrawImage has used it.
            unsafe
            {
                fixed (byte* buffer = &pixels_[offset_])
                {
                    using (Bitmap bm = new Bitmap(size_.Width, size_.Height, stride_,
                        PixelFormat.Format8bppIndexed, (IntPtr)buffer))
                    {
                        bm.Palette = GreyPalette();
                        graphics.DrawImage(bm, x, y, width, height);
                    }
                }
            }
        }

        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the enclosing element, then &lt;size&gt;&lt;x/&gt;&lt;y/&gt;&lt;/size&gt;, then
        /// &lt;pixels&gt;, in exactly that order, because ReadElementString consumes elements one
        /// after another. Numbers use the invariant culture so they parse the same under any
        /// locale.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();

            reader.ReadStartElement("size");
            int width = int.Parse(reader.ReadElementString("x"),
                System.Globalization.CultureInfo.InvariantCulture);
            int height = int.Parse(reader.ReadElementString("y"),
                System.Globalization.CultureInfo.InvariantCulture);
            reader.ReadEndElement();

            size_ = new Size(width, height);
            offset_ = 0;
            stride_ = size_.Width;

            pixels_ = Convert.FromBase64String(reader.ReadElementString("pixels"));

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the inner elements; the enclosing element comes from the caller. A padded or
        /// windowed image is first repacked into width*height bytes, so the stored data always
        /// matches the stride-equals-width layout that the load paths assume.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("size");
            writer.WriteElementString("x", size_.Width.ToString(
                System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteElementString("y", size_.Height.ToString(
                System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();
            if (stride_ == size_.Width)
            {
                writer.WriteElementString("pixels", Convert.ToBase64String(Pixels, Offset, size_.Width * size_.Height));
            }
            else
            {
                byte[] pixels = new byte[size_.Width * size_.Height];
                int index = 0;
                for (int y = 0; y < size_.Height; ++y)
                {
                    Array.Copy(pixels_, offset_ + y * stride_, pixels, index, size_.Width);
                    index += size_.Width;
                }
                writer.WriteElementString("pixels", Convert.ToBase64String(pixels, 0, size_.Width * size_.Height));
            }
        }

        /// <summary>
        /// Reads the same layout as ReadXml through XPath relative to node and returns false at the
        /// first missing element, while bad numbers make int.Parse throw. Size, offset and stride
        /// are set before the pixels lookup, so a false return caused by a missing pixels element
        /// still leaves the new size in place.
        /// </summary>
        public bool SetupFromXmlNode(XmlNode node)
        {
            if (node == null)
                return false;

            XmlNode nodeItem = node.SelectSingleNode("size/x");
            if (nodeItem == null)
                return false;

            XmlNode nodeItem1 = node.SelectSingleNode("size/y");
            if (nodeItem1 == null)
                return false;

            int width = int.Parse(nodeItem.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            int height = int.Parse(nodeItem1.InnerText, System.Globalization.CultureInfo.InvariantCulture);

            size_ = new Size(width, height);
            offset_ = 0;
            stride_ = size_.Width;

            XmlNode nodee = node.SelectSingleNode("pixels");
            if (nodee == null)
                return false;

            pixels_ = Convert.FromBase64String(nodee.InnerText);

            return true;
        }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// The stored bytes are a BMP file; they are decoded into a Bitmap and then copied into a
        /// compact buffer by InitFromBitmap.
        /// </summary>
        private GrayImage(SerializationInfo info, StreamingContext context)
        {
            using (MemoryStream s = new MemoryStream(info.GetValue("data", typeof(Byte[])) as Byte[]))
            {
                using (Bitmap bm = new Bitmap(s))
                {
                    InitFromBitmap(bm);
                }
            }
        }

        /// <summary>
        /// Stores the image as BMP-encoded bytes under "data", which is the key the deserialization
        /// constructor reads. The LinkDemand limits direct callers to code that holds
        /// serialization-formatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (Bitmap bitmap = ToBitmap())
            {
                using (MemoryStream mem = new MemoryStream())
                {
                    bitmap.Save(mem, System.Drawing.Imaging.ImageFormat.Bmp);
                    info.AddValue("data", mem.ToArray());
                }
            }
        }

        #endregion

        private Size size_;
        private byte[] pixels_;
        private int offset_;
        private int stride_;
    }
}
