/*
 * Holds an RGB image as three separate byte planes that share one layout: pixel (x, y) sits at
 * Offset + y * Stride + x in each plane. The constructors check that layout against the arrays
 * they are given. InitFromBitmap instead builds compact planes, with offset 0 and stride equal to
 * width, from a Bitmap. Window returns a view over the same arrays with a shifted offset, so a
 * write through either image reaches both. ToBitmapNoCache, ToBitmap and ToGray read through the
 * pixel accessors. XML output always packs rows to stride equal to width, and binary serialization
 * round-trips through a BMP stream that InitFromBitmap decodes again.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;


namespace Cognex.Utilities
{
    /// <summary>
    /// Represents an RGB image with three 8-bit unsigned integer planes
    /// </summary>
    [Serializable]
    public sealed class ThreePlaneImage : IXmlSerializable, ISerializable
    {
        #region Construction

        /// <summary>
        /// Creates a new instance of ThreePlaneImage with size 0,0
        /// </summary>
        public ThreePlaneImage()
        {
        }

        /// <summary>
        /// Creates a new instance of ThreePlaneImage
        /// </summary>
        /// <param name="size">size of the new image</param>
        /// <param name="redPixels">red coversion of image</param>
        /// <param name="greenPixels">g coversion of image</param>
        /// <param name="bluePixels">b coversion of image</param>
        /// <param name="offset">Offset from beginning of data for the start of the image data</param>
        /// <param name="stride">Width of the underlying pixel data. Must be >= 'Width'</param>
        ///<exception cref="T:System.ArgumentOutOfRangeException"> size are less than or equal to 0 or  'offset' is less than to 0 or 'stride' is less than 'size.Width'</exception>
        ///<exception cref="T:System.ArgumentException">Any of the (r,g,b)Pixels are null or 'offset+(size.Height - 1) * stride + size.Width' > 'Length'</exception>
        public ThreePlaneImage(Size size, byte[] redPixels, byte[] greenPixels, byte[] bluePixels, int offset, int stride)
        {
            if (size.Width <= 0 || size.Height <= 0)
                throw new ArgumentOutOfRangeException("size");
            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");
            if (stride < size.Width)
                throw new ArgumentOutOfRangeException("stride");
            // The last byte a plane must hold is at offset + (Height - 1) * Stride + Width - 1.
            // For example, a 4 x 3 image with stride 6 and offset 2 needs planes of at least 2 + 2
            // * 6 + 4 = 18 bytes. Each plane is tested separately, and a null plane fails the same
            // test.
            if (redPixels == null || offset + (size.Height - 1) * stride + size.Width > redPixels.Length
                || greenPixels == null || offset + (size.Height - 1) * stride + size.Width > greenPixels.Length
                || bluePixels == null || offset + (size.Height - 1) * stride + size.Width > bluePixels.Length)
                throw new ArgumentException(null, "pixels");
            // The arrays are kept by reference, not copied, so the caller and every window made
            // from this image keep sharing them.
            this.size_ = size;
            this.redPixels_ = redPixels;
            this.greenPixels_ = greenPixels;
            this.bluePixels_ = bluePixels;
            this.offset_ = offset;
            this.stride_ = stride;
        }

        /// <summary>
        /// Creates a new instance of ThreePlaneImage
        /// </summary>
        /// <param name="size">size of the new image</param>
        /// <param name="redPixels">red coversion of image</param>
        /// <param name="greenPixels">g coversion of image</param>
        /// <param name="bluePixels">b coversion of image</param>
        /// <param name="offset">Offset from beginning of data for the start of the image data</param>
        ///<exception cref="T:System.ArgumentOutOfRangeException"> size are less than or equal to 0 or  'offset' is less than to 0</exception>
        ///<exception cref="T:System.ArgumentException">Any of the (r,g,b)Pixels are null or 'offset+(size.Height - 1) * stride + size.Width' > 'Length'</exception>
        public ThreePlaneImage(Size size, byte[] redPixels, byte[] greenPixels, byte[] bluePixels, int offset)
            : this(size, redPixels, greenPixels, bluePixels, offset, size.Width)
        {
        }


        /// <summary>
        /// Creates a new instance of ThreePlaneImage
        /// </summary>
        /// <param name="size">size of the new image</param>
        /// <param name="redPixels">red coversion of image</param>
        /// <param name="greenPixels">g coversion of image</param>
        /// <param name="bluePixels">b coversion of image</param>
        ///<exception cref="T:System.ArgumentOutOfRangeException"> size are less than or equal to 0.</exception>
        ///<exception cref="T:System.ArgumentException">Any of the (r,g,b)Pixels are null or 'offset+(size.Height - 1) * stride + size.Width' > 'Length'</exception>
        public ThreePlaneImage(Size size, byte[] redPixels, byte[] greenPixels, byte[] bluePixels)
            : this(size, redPixels, greenPixels, bluePixels, 0)
        {
        }

        /// <summary>
        /// Creates a new image of specified width and height. The image pixels will be cleared.
        /// </summary>
        /// <param name="width">width of the new image</param>
        /// <param name="height">height of the new image</param>
        ///<exception cref="T:System.ArgumentOutOfRangeException"> 'width' or 'height' are less than or equal to 0 </exception>
        /// <exception cref="OutOfMemoryException">the memory for the image could not be allocated</exception>
        public ThreePlaneImage(int width, int height)
            : this(new Size(width, height), new byte[width * height], new byte[width * height], new byte[width * height])
        {
        }

        /// <summary>
        /// Replaces all state with newly allocated compact planes of Width * Height bytes. Both the
        /// Bitmap constructor and the deserialization constructor use it.
        /// </summary>
        private void InitFromBitmap(Bitmap bm)
        {
            size_ = new Size(bm.Width, bm.Height);
            offset_ = 0;
            stride_ = size_.Width;
            redPixels_ = new byte[size_.Width * size_.Height];
            bluePixels_ = new byte[size_.Width * size_.Height];
            greenPixels_ = new byte[size_.Width * size_.Height];

            // For 8-bit indexed bitmaps the raw index bytes are read straight into the red plane
            // and then duplicated into green and blue, so the palette is not looked up.
            if (bm.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                BitmapData srcData = bm.LockBits(new Rectangle(0, 0, this.size_.Width, this.size_.Height), ImageLockMode.ReadOnly, bm.PixelFormat);
                // When GDI+ rows carry no padding, the whole block is copied at once. Otherwise
                // each row is copied from Scan0 + Stride * y, which skips the padding; a
                // 10-pixel-wide 8-bit bitmap has its stride rounded up to 12.
                if (srcData.Stride == this.size_.Width)
                {
                    Marshal.Copy(srcData.Scan0, this.redPixels_, 0, this.redPixels_.Length);
                }
                else
                {
                    for (int y = 0; y < this.Height; ++y)
                        Marshal.Copy(new IntPtr(srcData.Scan0.ToInt64() + srcData.Stride * y), this.redPixels_, y * this.size_.Width, this.size_.Width);
                }
                bm.UnlockBits(srcData);
                Array.Copy(this.redPixels_, this.greenPixels_, this.redPixels_.Length);
                Array.Copy(this.redPixels_, this.bluePixels_, this.redPixels_.Length);
            }
            else
            {
            // Every other pixel format goes through GetPixel, which yields the color channels
            // whatever the source layout is. ix walks the compact planes row by row.
            int ix = 0;
            for (int y = 0; y < this.size_.Height; y++)
                for (int x = 0; x < this.size_.Width; x++)
                {
                    Color c = bm.GetPixel(x, y);
                    this.redPixels_[ix] = c.R;
                    this.greenPixels_[ix] = c.G;
                    this.bluePixels_[ix] = c.B;
                    ix++;
                }
            }
        }
        /// <summary>
        /// Create a new three-plane image from an existing device-independent bitmap.
        /// </summary>
        /// <param name="bm">bitmap to copy the pixels from</param>
        public ThreePlaneImage(Bitmap bm)
        {
            // The pixels are copied, so later changes to bm do not affect this image.
            this.InitFromBitmap(bm);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Size of image
        /// </summary>
        public Size Size
        {
            get
            {
                return this.size_;
            }
        }

        /// <summary>
        /// Width of image
        /// </summary>
        public int Width
        {
            get
            {
                return this.size_.Width;
            }
        }

        /// <summary>
        /// Height of the image
        /// </summary>
        public int Height
        {
            get
            {
                return this.size_.Height;
            }
        }

        /// <summary>
        /// Image pixel buffer for red plane
        /// </summary>
        public byte[] RedPixels
        {
            get
            {
                // Returns the whole shared array. For a window this array also holds the parent's
                // pixels outside the window, so index it with Offset and Stride.
                return this.redPixels_;
            }
        }

        /// <summary>
        /// Image pixel buffer for green plane
        /// </summary>
        public byte[] GreenPixels
        {
            get
            {
                return this.greenPixels_;
            }
        }

        /// <summary>
        /// Image pixel buffer for blue plane
        /// </summary>
        public byte[] BluePixels
        {
            get
            {
                return this.bluePixels_;
            }
        }

        /// <summary>
        /// Offset from beginning of data to start of image data
        /// </summary>
        public int Offset
        {
            get
            {
                return this.offset_;
            }
        }

        /// <summary>
        /// Width of underlying pixel data
        /// </summary>
        public int Stride
        {
            get
            {
                return this.stride_;
            }
        }
        #endregion

        #region Pixel Access methods
        /// <summary>
        /// Accesses individual pixels
        /// </summary>
        /// <param name="x">x-coordinate of pixel</param>
        /// <param name="y">y-coordinate of pixel</param>
        /// <returns>byte that is the value of the red pixel</returns>
        ///<exception cref="T:System.IndexOutOfRangeException">The value of 'x' is outside of the range 0,Width-1; or the value of 'y' is outside of the range 0,Height-1</exception>
        public byte GetRedPixel(int x, int y)
        {
            // All the accessors share this index arithmetic: with Offset 2010 and Stride 100,
            // pixel (3, 1) is element 2010 + 100 + 3 = 2113.
            return this.RedPixels[this.Offset + y * this.Stride + x];
        }

        /// <summary>
        /// Accesses individual pixels
        /// </summary>
        /// <param name="x">x-coordinate of pixel</param>
        /// <param name="y">y-coordinate of pixel</param>
        /// <returns>byte that is the value of the green pixel</returns>
        ///<exception cref="T:System.IndexOutOfRangeException">The value of 'x' is outside of the range 0,Width-1; or the value of 'y' is outside of the range 0,Height-1</exception>
        public byte GetGreenPixel(int x, int y)
        {
            return this.GreenPixels[this.Offset + y * this.Stride + x];
        }


        /// <summary>
        /// Accesses individual pixels
        /// </summary>
        /// <param name="x">x-coordinate of pixel</param>
        /// <param name="y">y-coordinate of pixel</param>
        /// <returns>byte that is the value of the blue pixel</returns>
        ///<exception cref="T:System.IndexOutOfRangeException">The value of 'x' is outside of the range 0,Width-1; or the value of 'y' is outside of the range 0,Height-1</exception>
        public byte GetBluePixel(int x, int y)
        {
            return this.BluePixels[this.Offset + y * this.Stride + x];
        }

        /// <summary>
        /// Sets individual pixels
        /// </summary>
        /// <param name="x">x-coordinate of pixel</param>
        /// <param name="y">y-coordinate of pixel</param>
        /// <param name="redValue">red value to store at the specified x, y location</param>
        /// <param name="greenValue">green value to store at the specified x, y location</param>
        /// <param name="blueValue">blue value to store at the specified x, y location</param>
        ///<exception cref="T:System.IndexOutOfRangeException">The value of 'x' is outside of the range 0,Width-1; or the value of 'y' is outside of the range 0,Height-1</exception>
        public void SetPixel(int x, int y, byte redValue, byte greenValue, byte blueValue)
        {
            // The same index is written in all three planes. On a window this also changes the
            // parent image.
            this.RedPixels[this.Offset + y * this.Stride + x] = redValue;
            this.GreenPixels[this.Offset + y * this.Stride + x] = greenValue;
            this.BluePixels[this.Offset + y * this.Stride + x] = blueValue;
            this.cachedBitmap_ = null;
        }
        #endregion

        #region Conversion methods

        /// <summary>
        /// Converts the image to a device-dependent bitmap, with a new bitmap allocated and passed back every time
        /// </summary>
        /// <returns>a new 24-bit RGB bitmap</returns>
        unsafe public Bitmap ToBitmapNoCache()
        {
            // Builds a fresh bitmap on every call; the caller owns it.
            Bitmap bm = new Bitmap(this.size_.Width, this.size_.Height, PixelFormat.Format24bppRgb);
            BitmapData bmData = bm.LockBits(new Rectangle(0, 0, this.size_.Width, this.size_.Height), ImageLockMode.WriteOnly, bm.PixelFormat);
            byte* bmPtr = (byte*)bmData.Scan0.ToPointer();

            // GDI+ pads each row to its Stride, so after Width * 3 bytes are written the pointer
            // skips the rest of the row. For a width of 5 that is 15 bytes written, a stride of
            // 16, and 1 byte skipped.
            int widthDiff = bmData.Stride - this.size_.Width * 3;

            for (int y = 0; y < this.Height; y++)
            {
                // Format24bppRgb stores its bytes in blue, green, red order, hence the order of
                // the writes below.
                for (int x = 0; x < this.Width; x++)
                {
                    *(bmPtr++) = this.GetBluePixel(x, y);
                    *(bmPtr++) = this.GetGreenPixel(x, y);
                    *(bmPtr++) = this.GetRedPixel(x, y);
                }
                bmPtr += widthDiff;
            }

            bm.UnlockBits(bmData);

            return bm;
        }

        /// <summary>
        /// Create device-dependent version of this image as a Bitmap. 
        /// The bitmap is created on the first and second calls to this method, and cached on the third call.
        /// </summary>
        /// <returns>device-dependent Bitmap</returns>
        public Bitmap ToBitmap()
        {
            // if there is already a cached Bitmap, and it has a valid pixel format then we are done.
            // (Mono throws where .NET answers Undefined for a disposed bitmap.)
            try
            {
                if ((this.cachedBitmap_ != null) && (this.cachedBitmap_.PixelFormat != PixelFormat.Undefined))
                    return this.cachedBitmap_;
            }
            catch (ArgumentException) { }

            // When no valid cached bitmap is held, a new one is built on each call.
            Bitmap newBitmap = this.ToBitmapNoCache();

            // countToBitmap_ is 0 on the first call and 1 on the second, so those two callers get
            // bitmaps of their own. From the third call on, the bitmap is stored and the same
            // instance is returned to every later caller. SetPixel drops it; pixel changes written
            // straight into the planes or through a window do not show in it.
            if (this.countToBitmap_++ > 1)
            {
                this.cachedBitmap_ = newBitmap;
            }
            else
            {
                this.cachedBitmap_ = null;
            }
            return newBitmap;
        }

        /// <summary>
        /// Converts a color image to a grayscale representation
        /// </summary>
        /// <param name="redScale">a real number representing the weight given to red</param>
        /// <param name="greenScale">a real number representing the weight given to green</param>
        /// <param name="blueScale">a real number representing the weight given to blue</param>
        /// <returns>The grayscale image</returns>
        public GrayImage ToGray(double redScale, double greenScale, double blueScale)
        {
            // The output is always compact (Width * Height bytes, row by row), even when this
            // image is a window with a larger stride.
            byte[] bp = new byte[this.Width * this.Height];
            int i = 0;
            for (int y = 0; y < this.Height; y++)
            {
                for (int x = 0; x < this.Width; x++)
                {
                    // The byte cast truncates the weighted sum; it does not round or clamp. With
                    // the default weights, pixel (100, 200, 50) gives 30 + 118 + 5.5 = 153.5,
                    // which is stored as 153.
                    bp[i] = (byte)(this.GetRedPixel(x, y) * redScale + this.GetGreenPixel(x, y) * greenScale + this.GetBluePixel(x, y) * blueScale);
                    i++;
                }
            }
            GrayImage gi = new GrayImage(this.Size, bp);
            return gi;
        }


        /// <summary>
        /// Converts a color image to a grayscale representation
        /// This conversion uses the "standard" weightings for converting a color image to a luminance representation.
        /// It is roughly equivalent to ToGray(0.3,0.59,0.11).
        /// See <see cref="Cognex.Utilities.ThreePlaneImage.ToGray(System.Double, System.Double, System.Double)">ThreePlaneImage.ToGray(Double, Double, Double)</see>
        /// </summary>
        /// <returns>the grayscale image</returns>
        public GrayImage ToGray()
        {
            // These weights add up to 1, so the result stays within the 0 to 255 range of the
            // inputs.
            return ToGray(0.3, 0.59, 0.11);
        }
        #endregion

        #region Other
        /// <summary>
        /// Returns a smaller piece of another image, without copying the image data.
        /// </summary>
        /// <param name="x">x-coordinate of upper left corner of the rectangle to be reused</param>
        /// <param name="y">y-coordinate of upper left corner of the rectangle to be reused</param>
        /// <param name="width">width of the rectangle to be reused</param>
        /// <param name="height">height of the rectangle to be reused</param>
        /// <returns>a new ThreePlaneImage sharing (x,y,width,height) 
        ///          as its (0,0,width,height) in the original image's coordinate system.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">The combination of 'x','y','width', 'height' is outside the image</exception>
        public ThreePlaneImage Window(int x, int y, int width, int height)
        {
            // Only the right and bottom edges and a negative corner are checked here. A zero or
            // negative width or height is rejected by the constructor with
            // ArgumentOutOfRangeException.
            if (x < 0 || y < 0 || x + width > this.size_.Width || y + height > this.size_.Height)
            {
                throw new InvalidOperationException();
            }
            // The new offset is measured from the start of the shared arrays, so nested windows
            // add up. Window(10, 20, 30, 40) on a compact image 100 pixels wide starts at 20 * 100
            // + 10 = 2010, and the stride stays 100.
            return new ThreePlaneImage(new Size(width, height), this.redPixels_, this.greenPixels_, this.bluePixels_, this.offset_ + y * this.stride_ + x, this.stride_);
        }

        /// <summary>
        /// Draw image scaled in a graphics clipping region
        /// </summary>
        /// <param name="graphics">Graphics context to draw in</param>
        /// <param name="x">x-coordinate of image target rectangle</param>
        /// <param name="y">y-coordinate of image target rectangle</param>
        /// <param name="width">width of image target rectangle</param>
        /// <param name="height">height of image target rectangle</param>
        public void Draw(Graphics graphics, int x, int y, int width, int height)
        {
            // Goes through the caching ToBitmap, and DrawImage scales the bitmap to the target
            // rectangle.
            Bitmap bm = this.ToBitmap();
            graphics.DrawImage(bm, x, y, width, height);
        }


        #endregion

        #region XML Serialization

        #region IXmlSerializable Members

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            // No schema is supplied, which is what IXmlSerializable.GetSchema is expected to
            // return.
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Expects the layout that WriteXml produces: the wrapper element, then size with x and
            // y, then the three Base64 planes in red, green, blue order. An element with another
            // name makes the reader throw. Numbers are parsed with the invariant culture, matching
            // how they were written.
            reader.ReadStartElement();
            reader.ReadStartElement("size");
            int width = int.Parse(reader.ReadElementString("x"), CultureInfo.InvariantCulture);
            int height = int.Parse(reader.ReadElementString("y"), CultureInfo.InvariantCulture);
            reader.ReadEndElement();
            this.size_ = new Size(width, height);
            // Loaded data is always compact, with offset 0 and stride equal to width. The plane
            // lengths are not checked against the size.
            this.offset_ = 0;
            this.stride_ = this.size_.Width;
            this.redPixels_ = Convert.FromBase64String(reader.ReadElementString("redPixels"));
            this.greenPixels_ = Convert.FromBase64String(reader.ReadElementString("greenPixels"));
            this.bluePixels_ = Convert.FromBase64String(reader.ReadElementString("bluePixels"));
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Only the content is written here. The enclosing element comes from the XmlSerializer
            // caller, and it is the wrapper that ReadXml steps into.
            writer.WriteStartElement("size");
            writer.WriteElementString("x", this.size_.Width.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("y", this.size_.Height.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            // When rows are contiguous, each plane is encoded directly from Offset for Width *
            // Height bytes. This also covers a window whose rows span the full stride.
            if (this.stride_ == this.size_.Width)
            {
                writer.WriteElementString("redPixels", Convert.ToBase64String(this.RedPixels, this.Offset, this.size_.Width * this.size_.Height));
                writer.WriteElementString("greenPixels", Convert.ToBase64String(this.GreenPixels, this.Offset, this.size_.Width * this.size_.Height));
                writer.WriteElementString("bluePixels", Convert.ToBase64String(this.BluePixels, this.Offset, this.size_.Width * this.size_.Height));
            }
            else
            {
                // Otherwise each row is copied into packed buffers. With stride 6 and width 4,
                // rows are read from offset, offset + 6 and offset + 12, and written at 0, 4 and
                // 8.
                byte[] redData = new byte[this.size_.Width * this.size_.Height];
                byte[] greenData = new byte[this.size_.Width * this.size_.Height];
                byte[] blueData = new byte[this.size_.Width * this.size_.Height];

                int p = 0;
                for (int i = 0; i < this.size_.Height; i++)
                {
                    Array.Copy(this.redPixels_, this.offset_ + i * this.stride_, redData, p, this.size_.Width);
                    Array.Copy(this.greenPixels_, this.offset_ + i * this.stride_, greenData, p, this.size_.Width);
                    Array.Copy(this.bluePixels_, this.offset_ + i * this.stride_, blueData, p, this.size_.Width);
                    p += this.size_.Width;
                }

                writer.WriteElementString("redPixels", Convert.ToBase64String(redData, 0, this.size_.Width * this.size_.Height));
                writer.WriteElementString("greenPixels", Convert.ToBase64String(greenData, 0, this.size_.Width * this.size_.Height));
                writer.WriteElementString("bluePixels", Convert.ToBase64String(blueData, 0, this.size_.Width * this.size_.Height));
            }
        }

        #endregion

        /// <summary>
        /// Initializes the image from an XML node holding its size and pixel planes
        /// </summary>
        /// <param name="node">node holding the size and the pixel data</param>
        /// <returns>true if all parts of the image were found</returns>
        public bool SetupFromXmlNode(XmlNode node)
        {
            // Fields are assigned as each part is read, so a false return does not restore values
            // already replaced.
            if (node == null)
                return false;
            XmlNode widthNode = node.SelectSingleNode("size/x");
            if (widthNode == null)
                return false;
            XmlNode heightNode = node.SelectSingleNode("size/y");
            if (heightNode == null)
                return false;

            // int.Parse throws on non-numeric text rather than returning false.
            int width = int.Parse(widthNode.InnerText, CultureInfo.InvariantCulture);
            int height = int.Parse(heightNode.InnerText, CultureInfo.InvariantCulture);

            this.size_ = new Size(width, height);
            this.offset_ = 0;
            this.stride_ = this.size_.Width;

            XmlNode redNode = node.SelectSingleNode("redPixels");
            if (redNode == null)
                return false;
            this.redPixels_ = Convert.FromBase64String(redNode.InnerText);

            XmlNode greenNode = node.SelectSingleNode("greenPixels");
            if (greenNode == null)
                return false;
            this.greenPixels_ = Convert.FromBase64String(greenNode.InnerText);

            XmlNode blueNode = node.SelectSingleNode("bluePixels");
            if (blueNode == null)
                return false;
            this.bluePixels_ = Convert.FromBase64String(blueNode.InnerText);
            return true;
        }

        #endregion

        #region Serialization
        private ThreePlaneImage(SerializationInfo info, StreamingContext context)
        {
            // Decodes the BMP bytes that GetObjectData stored under the key data. The rebuilt
            // image is compact even if the serialized one was a window.
            byte[] arrayBmpFileImage = info.GetValue("data", typeof(byte[])) as byte[];
            using (MemoryStream stBmp = new MemoryStream(arrayBmpFileImage))
            {
                using (Bitmap bm = new Bitmap(stBmp))
                {
                    this.InitFromBitmap(bm);
                }
            }
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The pixels are stored as a complete BMP file in a byte array, so on load the planes
            // are rebuilt from a 24-bit bitmap.
            using (Bitmap bm = this.ToBitmap())
            {
                using (MemoryStream stBmp = new MemoryStream())
                {
                    bm.Save(stBmp, ImageFormat.Bmp);
                    info.AddValue("data", stBmp.ToArray());
                }
            }
        }

        #endregion

        /// <summary>
        /// size_, offset_ and stride_ describe where the visible pixels sit inside the planes, and
        /// all three planes share that layout.
        /// </summary>
        private Size size_;
        private byte[] redPixels_;
        private byte[] greenPixels_;
        private byte[] bluePixels_;
        private int offset_;
        private int stride_;
        /// <summary>
        /// cachedBitmap_ and countToBitmap_ are used by ToBitmap, where the count decides when
        /// a bitmap is kept; SetPixel drops the kept bitmap.
        /// </summary>
        private Bitmap cachedBitmap_;
        private int countToBitmap_;
    }
}
