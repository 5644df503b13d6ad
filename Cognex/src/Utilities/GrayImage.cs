/*
 * Holds an 8-bit grayscale image as a byte buffer addressed by offset and stride, so several
 * images can share one buffer as windows onto it. It can be built from a raw buffer, from a Bitmap
 * (luminance or a BGGR Bayer mosaic), from XML or from binary serialization. It can be turned back
 * into a Bitmap, drawn, rotated or resampled. Every pixel read and write uses the index Offset + y
 * * Stride + x. Every export (ToBitmap, WriteXml, GetObjectData) walks rows by stride, so any
 * window exports only its own pixels.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Cognex.Mathematics;
using Cognex.Utilities;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.IO;

namespace Cognex.Utilities
{
    /// <summary>
    /// Creates a grayscale representation of a picture file.  Ignores color.
    /// </summary>
    [Serializable]
    public sealed class GrayImage : IXmlSerializable, ISerializable
    {
        /// <summary>
        /// Image size in pixels; stays empty until a constructor, ReadXml or SetupFromXmlNode
        /// assigns it.
        /// </summary>
        private Size size_;
        /// <summary>
        /// Backing buffer, possibly shared with the image this one was windowed from or with the
        /// caller's array.
        /// </summary>
        private byte[] pixels_;
        /// <summary>
        /// Index of pixel (0, 0) within pixels_.
        /// </summary>
        private int offset_;
        /// <summary>
        /// Distance in bytes from one row's start to the next; at least Width for any image built
        /// through the validating constructor.
        /// </summary>
        private int stride_;

        /// <summary>
        /// Leaves size_ empty and pixels_ null so that ReadXml, SetupFromXmlNode or the XML
        /// serializer can fill the fields afterwards.
        /// </summary>
        public GrayImage()
        {

        }

        /// <summary>
        /// Creates GrayImage from given pixel buffer
        /// </summary>
        public GrayImage(Size size, byte[] pixels, int offset, int stride)
        {
            // Zero or negative dimensions are rejected, so every validated image has at least one
            // pixel.
            if (size.Width <= 0 || size.Height <= 0)
            {
                throw new ArgumentOutOfRangeException("size");
            }

            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            // A stride below the width would make consecutive rows overlap in the buffer.
            if (stride < size.Width)
            {
                throw new ArgumentOutOfRangeException("stride");
            }

            // The last row needs only Width bytes, not a full stride: for a 4x3 image with offset
            // 2 and stride 6 the buffer must hold at least 2 + 2*6 + 4 = 18 bytes.
            if (pixels == null || offset + (size.Height - 1) * stride + size.Width > pixels.Length)
            {
                throw new ArgumentException(null, "pixels");
            }

            size_ = size;
            pixels_ = pixels;
            offset_ = offset;
            stride_ = stride;
        }

        /// <summary>
        /// Creates GrayImage from given pixel buffer
        /// </summary>
        public GrayImage(Size size, byte[] pixels, int offset) :
            this(size, pixels, offset, size.Width)
        { }

        /// <summary>
        /// Creates GrayImage from given pixel buffer
        /// </summary>
        public GrayImage(Size size, byte[] pixels) :
            this(size, pixels, 0)
        { }

        /// <summary>
        /// Creates a GrayImage of the given dimensions
        /// </summary>
        public GrayImage(int width, int height) :
            this(new Size(width, height), new byte[width * height])
        { }

        /// <summary>
        /// Replaces all four fields with a new tightly packed buffer (stride equal to width), so
        /// the result never shares memory with the bitmap.
        /// </summary>
        private void InitFromBitmap(Bitmap bm)
        {
            size_ = new Size(bm.Width, bm.Height);
            offset_ = 0;
            stride_ = size_.Width;
            pixels_ = new byte[size_.Width * size_.Height];

            PixelFormat pf = bm.PixelFormat;
            if (pf == PixelFormat.Format8bppIndexed)
            {
                // For 8-bit indexed bitmaps the raw palette indices are copied as gray levels; the
                // palette colors themselves are not consulted.
                BitmapData bmd = bm.LockBits(new Rectangle(0, 0, size_.Width, size_.Height), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
                // Locked bitmap rows may be padded beyond the width; only when they are not can
                // the whole block be copied in one call.
                if (bmd.Stride == size_.Width)
                {
                    Marshal.Copy(bmd.Scan0, pixels_, 0, pixels_.Length);
                }
                else
                {
                    for (int h = 0; h < Height; ++h)
                    {
                        // Copies row h from its padded source position into the packed destination
                        // at h * width.
                        Marshal.Copy((IntPtr)((long)bmd.Scan0 + bmd.Stride * h), pixels_, h * size_.Width, size_.Width);
                    }
                }
                bm.UnlockBits(bmd);
            }
            else
            {
                int i = 0;
                for (int y = 0; y < size_.Height; ++y)
                {
                    for (int x = 0; x < size_.Width; ++x)
                    {
                        Color pixel = bm.GetPixel(x, y);
                        // Weighted luminance whose weights sum to 1, so the result stays within
                        // 0..255; R=200, G=100, B=50 gives 60 + 59 + 5.5 = 124.5, which Math.Round
                        // rounds to even, giving 124.
                        pixels_[i++] = (byte)Math.Round(pixel.R * 0.3 + pixel.G * 0.59 + pixel.B * 0.11);
                    }
                }
            }
        }
        
        /// <summary>
        /// Walks the bitmap in 2x2 blocks, with i writing the even row j and k writing the odd row
        /// below it, so width and height must both be even or GetPixel is asked for a column or row
        /// past the edge.
        /// </summary>
        private void InitBayerFromBitmap(Bitmap bm, ImageWrapperType iwt)
        {
            size_ = new Size(bm.Width, bm.Height);
            offset_ = 0;
            stride_ = size_.Width;
            pixels_ = new byte[size_.Width * size_.Height];
            
            for (int j = 0; j < size_.Height; j += 2)
            {
                int i = j * size_.Width;
                int k = i + size_.Width;

                for (int x = 0; x < size_.Width; x += 2)
                {
                    Color pixel1 = bm.GetPixel(x, j);
                    Color pixel2 = bm.GetPixel(x + 1, j);
                    Color pixel3 = bm.GetPixel(x, j+1);
                    Color pixel4 = bm.GetPixel(x + 1, j+1);

                    if (iwt == ImageWrapperType.ImageType_Bayer8_BGGR)
                    {
                        // BGGR layout keeps one channel per pixel: blue top-left, green top-right,
                        // green bottom-left, red bottom-right.
                        pixels_[i++] = pixel1.B;
                        pixels_[i++] = pixel2.G;
                        pixels_[k++] = pixel3.G;
                        pixels_[k++] = pixel4.R;
                    }
                    else if (iwt == ImageWrapperType.ImageType_Gray8)
                    {
                        // The gray branch applies the same luminance weighting as InitFromBitmap
                        // to each of the four pixels of the block.
                        pixels_[i++] = (byte)Math.Round(pixel1.R * 0.3 + pixel1.G * 0.59 + pixel1.B * 0.11);
                        pixels_[i++] = (byte)Math.Round(pixel2.R * 0.3 + pixel2.G * 0.59 + pixel2.B * 0.11);
                        pixels_[k++] = (byte)Math.Round(pixel3.R * 0.3 + pixel3.G * 0.59 + pixel3.B * 0.11);
                        pixels_[k++] = (byte)Math.Round(pixel4.R * 0.3 + pixel4.G * 0.59 + pixel4.B * 0.11);
                    }
                }
            }
        }
        

        /// <summary>
        /// Creates a GrayImage from the specified Bitmap file.  Ignores color information.
        /// </summary>
        public GrayImage(Bitmap bm)
        {
            InitFromBitmap(bm);
        }

        public GrayImage(Bitmap bm, ImageWrapperType iwt)
        {
            // This constructor uses an extra argument (ImageWrapperType) which determines what type of image is
            // passed to it.  It then calls the appropriate "InitFromBitmap" function.

            switch (iwt)
            {
                case ImageWrapperType.ImageType_Gray8:
                    InitFromBitmap(bm);
                    break;
                case ImageWrapperType.ImageType_Bayer8_BGGR:
                    InitBayerFromBitmap(bm, iwt);
                    break;
                // Any other type leaves size_ empty and pixels_ null, the same state as after the
                // parameterless constructor.
                default:
                    break;
            }
        }

        /// <summary>
        /// Size of image in pixels
        /// </summary>
        public Size Size
        {
            get { return size_; }
        }

        /// <summary>
        /// Width of image in pixels
        /// </summary>
        public int Width
        {
            get { return size_.Width; }
        }

        /// <summary>
        /// Height of image in pixels
        /// </summary>
        public int Height
        {
            get { return size_.Height; }
        }

        /// <summary>
        /// Pixel buffer
        /// </summary>
        public byte[] Pixels
        {
            // Returns the shared buffer itself; callers must index it with Offset and Stride,
            // since it may hold pixels outside this image.
            get { return pixels_; }
        }

        /// <summary>
        /// Offset of (0, 0) in the pixel buffer
        /// </summary>
        public int Offset
        {
            get { return offset_; }
        }

        /// <summary>
        /// Stride (bytes between adjacent rows) of the pixel buffer
        /// </summary>
        public int Stride
        {
            get { return stride_; }
        }

        /// <summary>
        /// Returns the value of the (x, y) pixel.
        /// </summary>
        public byte GetPixel(int x, int y)
        {
            // No check against Width or Height is made, only the array's own bounds; for offset 2
            // and stride 6, pixel (1, 2) is at 2 + 12 + 1 = 15, and an x past the width lands in
            // the next row or padding.
            return Pixels[Offset + y * Stride + x];
        }

        /// <summary>
        /// Sets the specified pixel.
        /// </summary>
        public void SetPixel(int x, int y, byte value)
        {
            // Writes through to the shared buffer, so a change made through a window is visible in
            // its parent and in sibling windows.
            Pixels[Offset + y * Stride + x] = value;
        }

        /// <summary>
        /// Translates the image into a Bitmap.  This image can then be rendered with a Graphics object.
        /// </summary>
        public Bitmap ToBitmap()
        {
            Bitmap result = new Bitmap(size_.Width, size_.Height, PixelFormat.Format8bppIndexed);
            result.Palette = Utility.GreyPalette();
            BitmapData bmd = result.LockBits(new Rectangle(0, 0, size_.Width, size_.Height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            // The single bulk copy is only valid when the source is packed and the destination
            // rows have no padding; otherwise each row is copied to its own scan line.
            if (bmd.Stride == stride_ && stride_ == size_.Width) {
                Marshal.Copy(Pixels, Offset, bmd.Scan0, size_.Width * size_.Height);
            } else {
                for (int h = 0; h < Height; ++h) {
                    Marshal.Copy(Pixels, Offset + h * stride_, (IntPtr)((long)bmd.Scan0 + bmd.Stride * h), size_.Width);
                }
            }
            result.UnlockBits(bmd);
            return result;
        }

        /// <summary>
        /// Returns a new Image which refers to the same data but with the given offset and dimensions.
        /// </summary>
        public GrayImage Window(int x, int y, int width, int height)
        {
            // A rectangle reaching past the right or bottom edge, or starting at a negative
            // coordinate, is refused; a zero or negative width or height passes this check and
            // then fails in the constructor.
            if (x < 0 || y < 0 || x + width > size_.Width || y + height > size_.Height)
            {
                throw new InvalidOperationException();
            }
       
            // The window keeps the parent's stride and buffer and only moves the offset, so no
            // pixels are copied.
            return new GrayImage(new Size(width, height), pixels_, offset_ + y * stride_ + x, stride_);
        }

        /// <summary>
        /// Draws the given image within the rectangle specified by (x, y, width, height).
        /// </summary>
        public void Draw(Graphics graphics, int x, int y, int width, int height) {
            unsafe {
                // Pins the buffer starting at pixel (0, 0) so its address stays fixed while the
                // Bitmap wraps it.
                fixed (byte *pixels = &pixels_[offset_]) {
                    // This Bitmap reads the pinned buffer directly, so it is disposed inside the
                    // fixed block before the pin is released.
                    using (Bitmap bm = new Bitmap(size_.Width, size_.Height, stride_, PixelFormat.Format8bppIndexed, (IntPtr)pixels)) {
                        bm.Palette = Utility.GreyPalette();
                        graphics.DrawImage(bm, x, y, width, height);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy of the image rotated by the given Transform2D.
        /// </summary>
        /// <param name="newBoxFromBox">Homogenous rotation matrix in pixel units</param>
        /// <param name="fillValue">Value for pixels that fall outside of the source image</param>
        /// <returns></returns>
        public GrayImage Rotate(Transform2D newBoxFromBox, byte fillValue)
        {
            // The result is sized to the bounding box of the source rectangle after the transform,
            // so it can hold the whole rotated image.
            Box sourceBox = new Box(Width, Height);
            Box dstBox = sourceBox.BoundingBox(newBoxFromBox);
            GrayImage result = new GrayImage((int)dstBox.Width, (int)dstBox.Height);

            int left = (int)dstBox.Left;
            int right = (int)dstBox.Right;
            int top = (int)dstBox.Top;
            int bottom = (int)dstBox.Bottom;

            // Each result pixel is mapped backward through the inverse, so every destination pixel
            // is set exactly once and none is left empty.
            Transform2D boxFromNewBox = newBoxFromBox.Inverse();

            for (int x = left; x < right; x++)
            {
                for (int y = top; y < bottom; y++)
                {
                    Vector2D newStagePoint = new Vector2D(x, y);
                    //convert the point to "box" coordinates
                    Vector2D oldStagePoint = boxFromNewBox.MapPoint(newStagePoint);

                    // Shifting by half the destination size turns the loop coordinate into a
                    // result pixel index.
                    newStagePoint += new Vector2D(dstBox.Width / 2d, dstBox.Height / 2d);
                    // Destination pixels whose source point lies outside the source box take
                    // fillValue instead.
                    if (sourceBox.Contained(oldStagePoint))
                    {
                        //oldSourcePoint is in the same "box" coordinates as SourceImage
                        oldStagePoint += new Vector2D(Width / 2d, Height / 2d);
                        result.SetPixel((int)newStagePoint.X, (int)newStagePoint.Y, GetPixel((int)oldStagePoint.X, (int)oldStagePoint.Y));
                    }
                    else
                    {
                        result.SetPixel((int)newStagePoint.X, (int)newStagePoint.Y, fillValue);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a copy of the image rotated by the given Transform2D,
        /// preserving the original size and center of rotation
        /// </summary>
        public GrayImage PatternPreview(Box dstBox, Transform2D newBoxFromBox)
        {
            Box bb = dstBox.BoundingBox(newBoxFromBox);
            // The result keeps dstBox's size; bb is computed but not used to size it.
            GrayImage result = new GrayImage((int)dstBox.Width, (int)dstBox.Height);
            Vector2D offset = new Vector2D((double)dstBox.Width / 2, (double)dstBox.Height / 2);

            int left = (int)dstBox.Left;
            int right = (int)dstBox.Right;
            int top = (int)dstBox.Top;
            int bottom = (int)dstBox.Bottom;

            for (int x = left; x < right; x++)
            {
                for (int y = top; y < bottom; y++)
                {
                    Vector2D newPoint = new Vector2D(x, y);
                    //convert the point to "box" coordinates
                    Vector2D sourcePoint = newBoxFromBox.MapPoint(newPoint);

                    newPoint += offset;
                    // The bounds test is made on truncated coordinates, so a source point of -0.5
                    // truncates to 0 and is treated as inside.
                    if (0 > (int)sourcePoint.X || (int)sourcePoint.X >= Width || 0 > (int)sourcePoint.Y || (int)sourcePoint.Y >= Height)
                    {
                        // Points that fall outside the source are filled with 0 rather than a
                        // caller-chosen value.
                        result.SetPixel((int)newPoint.X, (int)newPoint.Y, 0);
                    }
                    else
                    {
                        result.SetPixel((int)newPoint.X, (int)newPoint.Y, GetPixel((int)sourcePoint.X, (int)sourcePoint.Y));
                    }
                }
            }

            return result;
        }

        #region IXmlSerializable Members

#pragma warning disable 1591

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // If the reader is not already on the size element, it is on a wrapping element, which
            // is consumed here and closed at the end.
            bool hasParent = !(reader.LocalName.CompareTo("size") == 0);
            if (hasParent)
            {
                reader.ReadStartElement();
            }

            // Expected layout is size containing x and y, followed by pixels, matching what
            // WriteXml emits.
            reader.ReadStartElement("size");
            int width = Int32.Parse(reader.ReadElementString("x"), CultureInfo.InvariantCulture);
            int height = Int32.Parse(reader.ReadElementString("y"), CultureInfo.InvariantCulture);
            reader.ReadEndElement();

            size_ = new Size(width, height);
            offset_ = 0;
            // Serialized pixels are always tightly packed, so stride equals width and offset is
            // zero.
            stride_ = size_.Width;

            // The decoded buffer is taken as the new pixel data, replacing any shared buffer this
            // image held before.
            pixels_ = Convert.FromBase64String(reader.ReadElementString("pixels"));

            if (hasParent)
            {
                reader.ReadEndElement();
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // No wrapping element is written here; any outer element comes from the caller.
            writer.WriteStartElement("size");
            writer.WriteElementString("x", size_.Width.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("y", size_.Height.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
            // A packed image can be encoded straight from the buffer starting at Offset.
            if (stride_ == size_.Width)
            {
                writer.WriteElementString("pixels", Convert.ToBase64String(Pixels, Offset, size_.Width * size_.Height));
            } else
            {
                // Windows and padded images are compacted row by row first, so the encoded bytes
                // are exactly width * height.
                byte[] compacted = new byte[size_.Width * size_.Height];
                int i = 0;
                for (int y = 0; y < size_.Height; y++)
                {
                    Array.Copy(pixels_, offset_ + y * stride_, compacted, i, size_.Width);
                    i += size_.Width;
                }
                writer.WriteElementString("pixels", Convert.ToBase64String(compacted, 0, size_.Width * size_.Height));
            }
        }
        #endregion

#pragma warning restore 1591


        /// <summary>
        /// Reads this image up from an XmlNode
        /// </summary>
        public bool SetupFromXmlNode(XmlNode node)
        {
            // Each missing node makes the method return false; it throws only when a size value is
            // not a valid integer.
            if (node == null)
            {
                return false;
            }

            XmlNode sizeX = node.SelectSingleNode("size/x");
            if (sizeX == null)
            {
                return false;
            }

            XmlNode sizeY = node.SelectSingleNode("size/y");
            if (sizeY == null)
            {
                return false;
            }

            int width = Int32.Parse(sizeX.InnerText, CultureInfo.InvariantCulture);
            int height = Int32.Parse(sizeY.InnerText, CultureInfo.InvariantCulture);
            // Size, offset and stride are replaced before the pixels node is looked up, so a false
            // return at that point leaves the new size paired with the old buffer.
            size_ = new Size(width, height);
            offset_ = 0;
            stride_ = size_.Width;

            XmlNode pixelsNode = node.SelectSingleNode("pixels");
            if (pixelsNode == null)
            {
                return false;
            }
            // The buffer is taken as decoded and is treated as packed, matching the stride set
            // above.
            pixels_ = Convert.FromBase64String(pixelsNode.InnerText);

            return true;
        }

        #region ISerializable Members

        /// <summary>
        /// Binary deserialization rebuilds the image from BMP bytes; an empty array leaves it in
        /// the parameterless-constructor state.
        /// </summary>
        private GrayImage(SerializationInfo info, StreamingContext context)
        {
            using (MemoryStream ms = new MemoryStream(info.GetValue("data", typeof(byte[])) as byte[]))
            {
                // A zero-length array is what GetObjectData stores for an image with no size.
                if (ms.Length > 0)
                {
                    using (Bitmap bm = new Bitmap(ms))
                    {
                        // ToBitmap writes 8-bit indexed BMPs, so reloading normally takes
                        // InitFromBitmap's direct-copy path and the gray values come back
                        // unchanged.
                        InitFromBitmap(bm);
                    }
                }
            }            
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // An image with no size cannot be turned into a Bitmap, so an empty array is stored in
            // its place.
            if (size_.Height == 0 || size_.Width == 0)
            {
                info.AddValue("data", new byte[0]);
                return;
            }

            using (Bitmap bm = ToBitmap())
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // The image is stored as BMP bytes, which keep its gray values exactly.
                    bm.Save(ms, ImageFormat.Bmp);
                    info.AddValue("data", ms.ToArray());
                }
            }
        }
        #endregion
    }


}
