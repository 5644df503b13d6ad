using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Cognex.Checker.SDK.UserInterface
{
    /// <summary>
    /// This class holds the three planes of a color image.  Corresponding pixels in
    /// each of the three pixel arrays will correspond to the same X, Y coordinate.
    /// A ThreePlaneImage can be created to share the underlying arrays of another
    /// ThreePlaneImage so operations and changes to one will affect the other since
    /// the same memory is 'shared'.  The ThreePlaneImage is organized by columns and
    /// rows and each thire plane has the same Size (Width and Height).  Furthermore, 
    /// each row may not be required to a continuous string of pixels, there is an
    /// assumption of a Stride between rows which allows a different number of pixels
    /// to be between Rows from Width so that there may be space between rows in the
    /// image.  The stride must be large than or equal to the Width of the image.
    /// </summary>
    [Serializable]
    public sealed class ThreePlaneImage : IXmlSerializable, ISerializable
    {
        // Holds the Size of the color image
        private Size size_;

        // Holds the data for the red pixel plane
        private byte[] redPixels_;

        // holds the data for the green pixel plane
        private byte[] greenPixels_;

        // Holds the data for the blue pixel plane
        private byte[] bluePixels_;

        // The offset into the plane to get to the start of the x and y coordinate passed into the image
        private int offset_;

        // The position in the plane to get to the start of the next y coordinate in the image
        private int stride_;

        // The cached copy of the ThreePlaneImage turned into a Bitmap
        private Bitmap cachedBitmap_;

        // The count of times the ToBitmap function was called.  To avoid creation of a Bitmap
        // if no one is going to use it or avoid creating caching of an infrequently used function
        private int countToBitmap_;

        /// <summary>
        /// Used for serialization an empty ThreePlaneImage is created
        /// </summary>
        public ThreePlaneImage()
        {
        }

        /// <summary>
        /// Used to created a ThreePlaneImage with a certain Size, out of certain R, G B planes
        /// at a certain offset containing a certain Stride.
        /// </summary>
        /// <param name="size">The Widthe and height for each plane of the image</param>
        /// <param name="redPixels">The pixel data for the red plane</param>
        /// <param name="greenPixels">The pixel data for the green plane</param>
        /// <param name="bluePixels">The pixel data for the blue plane</param>
        /// <param name="offset">The offset to the first pixel representing the origin pixel of the image
        /// in each of the red, green, and blue planes passed in</param>
        /// <param name="stride">The offset to get between lined of pixels, 
        /// stride must be as large as size.Width</param>
        public ThreePlaneImage(Size size, byte[] redPixels, byte[] greenPixels, byte[] bluePixels, int offset, int stride)
        {
            if (size.Width <= 0 || size.Height <= 0)
            {
                throw new ArgumentOutOfRangeException("size");
            }
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (stride < size.Width)
            {
                throw new ArgumentOutOfRangeException("stride");
            }
            if (redPixels == null ||
                offset + (size.Height - 1) * stride + size.Width > redPixels.Length ||
                greenPixels == null ||
                offset + (size.Height - 1) * stride + size.Width > greenPixels.Length ||
                bluePixels == null ||
                offset + (size.Height - 1) * stride + size.Width > bluePixels.Length)
            {
                throw new ArgumentException(null, "pixels");
            }

            size_ = size;
            redPixels_ = redPixels;
            greenPixels_ = greenPixels;
            bluePixels_ = bluePixels;
            offset_ = offset;
            stride_ = stride;
        }

        /// <summary>
        /// Creates the ThreePlaneImage where the stride is the width of the image
        /// </summary>
        /// <param name="size">The Widthe and height for each plane of the image</param>
        /// <param name="redPixels">The pixel data for the red plane</param>
        /// <param name="greenPixels">The pixel data for the green plane</param>
        /// <param name="bluePixels">The pixel data for the blue plane</param>
        /// <param name="offset">The offset to the first pixel representing the origin pixel of the image
        /// in each of the red, green, and blue planes passed in</param>
        public ThreePlaneImage(Size size, byte[] redPixels,
            byte[] greenPixels, byte[] bluePixels, int offset)
            : this(size, redPixels, greenPixels, bluePixels, offset,
            size.Width)
        {
        }

        /// <summary>
        /// Creates the ThreePlaneImage of the passed in size over teh passed in pixel images which
        /// have the point of origin at offset 0, and stride the same as the width of the image.
        /// </summary>
        /// <param name="size">The Widthe and height for each plane of the image</param>
        /// <param name="redPixels">The pixel data for the red plane</param>
        /// <param name="greenPixels">The pixel data for the green plane</param>
        /// <param name="bluePixels">The pixel data for the blue plane</param>         
        public ThreePlaneImage(Size size, byte[] redPixels, byte[] greenPixels, byte[] bluePixels) :
            this(size, redPixels, greenPixels, bluePixels, 0)
        {
        }

        /// <summary>
        /// Creates a ThreePlaneImage of a certain Width and Height, allocates the pixel data that
        /// would be used for the red, green, and blue planes, but does not preset any pixel values.
        /// </summary>
        /// <param name="width">The Width of the planes contained in the image</param>
        /// <param name="height">The Height of the planes contained in the image</param>
        public ThreePlaneImage(int width, int height) :
            this(new Size(width, height), new byte[width * height], new byte[width * height],
            new byte[width * height])
        {
        }

        private void InitFromBitmap(Bitmap bm)
        {
            size_ = new Size(bm.Width, bm.Height);
            offset_ = 0;
            stride_ = size_.Width;

            redPixels_ = new byte[size_.Width * size_.Height];
            bluePixels_ = new byte[size_.Width * size_.Height];
            greenPixels_ = new byte[size_.Width * size_.Height];


            if (bm.PixelFormat == PixelFormat.Format8bppIndexed)
            {      
                BitmapData bmData = bm.LockBits(new Rectangle(0, 0,
                    size_.Width, size_.Height), ImageLockMode.ReadOnly, bm.PixelFormat);

                if (bmData.Stride == size_.Width)
                {
                    System.Runtime.InteropServices.Marshal.Copy(bmData.Scan0, redPixels_, 0, redPixels_.Length);
                }
                else
                {
                    for (int ValidWidth = 0; ValidWidth < Height; ValidWidth++)
                        System.Runtime.InteropServices.Marshal.Copy(IntPtr.Add(bmData.Scan0, bmData.Stride * ValidWidth), redPixels_, ValidWidth * size_.Width, size_.Width);

                }
                
                bm.UnlockBits(bmData);
                Array.Copy(redPixels_, greenPixels_, redPixels_.Length);
                Array.Copy(redPixels_, bluePixels_, redPixels_.Length);
                return;
            }
            int index = 0;
            for (int y = 0; y < size_.Height; y++)
            {
                for (int x = 0; x < size_.Width; x++)
                {
                    Color c = bm.GetPixel(x, y);
                    redPixels_[index] = c.R;
                    greenPixels_[index] = c.G;
                    bluePixels_[index] = c.B;
                    ++index;
                }
            }
        }

        public ThreePlaneImage(Bitmap bm)
        {
            InitFromBitmap(bm);
        }

        public Size Size
        {
            get { return size_; }
        }

        public int Width
        {
            get { return size_.Width; }
        }

        public int Height
        {
            get { return size_.Height; }
        }

        public byte[] RedPixels
        {
            get { return redPixels_; }
        }

        public byte[] GreenPixels
        {
            get { return greenPixels_; }
        }

        public byte[] BluePixels
        {
            get { return bluePixels_; }
        }

        public int Offset
        {
            get { return offset_; }
        }

        public int Stride
        {
            get { return stride_; }
        }

        public byte GetRedPixel(int x, int y)
        {
            return RedPixels[Offset + y * Stride + x];
        }

        public byte GetGreenPixel(int x, int y)
        {
            return GreenPixels[Offset + y * Stride + x];
        }

        public byte GetBluePixel(int x, int y)
        {
            return BluePixels[Offset + y * Stride + x];
        }

        public void SetPixel(int x, int y, byte redValue, byte greenValue, byte blueValue)
        {
            RedPixels[Offset + y * Stride + x] = redValue;
            GreenPixels[Offset + y * Stride + x] = greenValue;
            BluePixels[Offset + y * Stride + x] = blueValue;
            cachedBitmap_ = null;
        }

        public Bitmap ToBitmapNoCache()
        {
            Bitmap bm = new Bitmap(size_.Width,
                size_.Height, PixelFormat.Format24bppRgb);

            BitmapData bmData = bm.LockBits(new Rectangle(0, 0,
                size_.Width, size_.Height), ImageLockMode.WriteOnly,
                bm.PixelFormat);

            unsafe
            {
                byte* curPixel =
                    (byte*)bmData.Scan0.ToPointer();

                int scanlineJumpOver = bmData.Stride - size_.Width * 3;

                for (int y = 0; y < Height; ++y)
                {
                    for (int x = 0; x < Width; ++x)
                    {
                        *curPixel++ = GetBluePixel(x, y);
                        *curPixel++ = GetGreenPixel(x, y);
                        *curPixel++ = GetRedPixel(x, y);
                    }
                    curPixel += scanlineJumpOver;
                }
            }

            bm.UnlockBits(bmData);

            return bm;
        }

        public enum cip_bayerType
        {
            cip_bayerType_BayerGR,
            cip_bayerType_BayerRG,
            cip_bayerType_BayerBG,
            cip_bayerType_BayerGB
        };

        const int kWeightMult = 256;
        const int kWeightShift = 8;

        private int CalculateWhiteBalancedValue(int value, int whitebalance)
        {
            return Math.Min(value * whitebalance >> kWeightShift, 255);
        }

        private int CalculateAveragedValue(int val1, int val2)
        {
            return (val1 + val2 + 1) / 2;
        }

        public void ConvertBayer8ToWhiteBalancedRGBI(
            int bayerWidth, // i
            int bayerHeight, // i
            byte[] bayerImagePixels, // i
            int bayerRowUpdateWidth, // i
            ThreePlaneImage.cip_bayerType bayerType, // i
            double redWhiteBalance, // i
            double greenWhiteBalance, // i
            double blueWhiteBalance, // i
            double redWeight, // i
            double greenWeight, // i
            double blueWeight, // i
            out byte[] redPixels, // o
            out byte[] greenPixels, // o
            out byte[] bluePixels, // o
            out byte[] greyscalePixels, // o
            int rgbiRowUpdate)  // i
        {
            int redW = (int)Math.Floor(redWeight * kWeightMult + 0.5) & 0x1FF;
            int greenW = (int)Math.Floor(greenWeight * kWeightMult + 0.5) & 0x1FF;
            int blueW = (int)Math.Floor(blueWeight * kWeightMult + 0.5) & 0x1FF;

            int redWB = (int)Math.Floor(redWhiteBalance * kWeightMult + 0.5);
            int greenWB = (int)Math.Floor(greenWhiteBalance * kWeightMult + 0.5);
            int blueWB = (int)Math.Floor(blueWhiteBalance * kWeightMult + 0.5); ;


            redPixels = new byte[bayerWidth * bayerHeight];
            bluePixels = new byte[bayerWidth * bayerHeight];
            greenPixels = new byte[bayerWidth * bayerHeight];
            greyscalePixels = new byte[bayerWidth * bayerHeight];

            int lastInsertPixel = 0;
            int bayerRowBufferEnd = bayerRowUpdateWidth;
            int lastGreenPlaceLeftPixel;

            for (int row = 0; row < bayerHeight; ++row)
            {
                bool evenRow = ((row % 2) == 0);

                lastGreenPlaceLeftPixel = bayerRowBufferEnd;
                bayerRowBufferEnd = lastInsertPixel;
                if (row < bayerHeight - 1)
                {
                    // The next row
                    lastInsertPixel = bayerRowUpdateWidth * (row + 1);
                }
                else
                {
                    // The previous row, since we can't wrap around.
                    lastInsertPixel = lastGreenPlaceLeftPixel;
                }

                byte[] firstColorPlane;
                byte[] secondColorPlane;
                int firstColorWeight;
                int secondColorWeight;
                int firstColorWB;
                int secondColorWB;

                // Determine our mapping of Bayer to RGB
                if ((!evenRow &&
                    (bayerType == ThreePlaneImage.cip_bayerType.cip_bayerType_BayerBG ||
                    bayerType == ThreePlaneImage.cip_bayerType.cip_bayerType_BayerGB))
                    ||
                    (evenRow &&
                    (bayerType == ThreePlaneImage.cip_bayerType.cip_bayerType_BayerRG ||
                    bayerType == ThreePlaneImage.cip_bayerType.cip_bayerType_BayerGR)))
                {
                    firstColorPlane = bluePixels;
                    secondColorPlane = redPixels;
                    firstColorWeight = blueW;
                    secondColorWeight = redW;
                    firstColorWB = blueWB;
                    secondColorWB = redWB;
                }
                else
                {
                    firstColorPlane = redPixels;
                    secondColorPlane = bluePixels;
                    firstColorWeight = redW;
                    secondColorWeight = blueW;
                    firstColorWB = redWB;
                    secondColorWB = blueWB;
                }

                if (!evenRow &&
                    (bayerType == ThreePlaneImage.cip_bayerType.cip_bayerType_BayerGR ||
                     bayerType == ThreePlaneImage.cip_bayerType.cip_bayerType_BayerGB)
                ||
                    evenRow &&
                    (bayerType == ThreePlaneImage.cip_bayerType.cip_bayerType_BayerRG ||
                     bayerType == ThreePlaneImage.cip_bayerType.cip_bayerType_BayerBG))
                {
                    // Green at left
                    int greenPixel = bayerImagePixels[bayerRowBufferEnd + 1];
                    greenPixel = CalculateWhiteBalancedValue(greenPixel, firstColorWB);

                    int lastRedMinusOne = 0;
                    for (int col = 0; col < bayerWidth; ++col)
                    {
                        int measuredRedValue = greenPixel;
                        int greenPlaceRedValue = lastRedMinusOne;
                        if ((col & 1) == 0)
                        {
                            if (col < bayerWidth - 1)
                            {
                                // Average in the value to the right when not at the right edge
                                int nextPixel =
                                    bayerImagePixels[bayerRowBufferEnd + col + 1];
                                nextPixel =
                                    CalculateWhiteBalancedValue(nextPixel, firstColorWB);
                                measuredRedValue =
                                    CalculateAveragedValue(greenPixel, nextPixel);
                            }

                            // Average the rows above and below in the same column
                            int aboveValue =
                                bayerImagePixels[lastGreenPlaceLeftPixel + col];
                            aboveValue =
                                CalculateWhiteBalancedValue(aboveValue, secondColorWB);

                            int belowValue =
                                bayerImagePixels[lastInsertPixel + col];
                            belowValue =
                                CalculateWhiteBalancedValue(belowValue, secondColorWB);

                            lastRedMinusOne =
                                CalculateAveragedValue(aboveValue, belowValue);

                            // The green value measured at this cell
                            int centerGreenValue =
                                bayerImagePixels[bayerRowBufferEnd + col];
                            centerGreenValue =
                                CalculateWhiteBalancedValue(centerGreenValue, greenWB);

                            // Store the computed values into the buffers
                            firstColorPlane[row * rgbiRowUpdate + col] = (byte)measuredRedValue;
                            greenPixels[row * rgbiRowUpdate + col] = (byte)centerGreenValue;
                            secondColorPlane[row * rgbiRowUpdate + col] = (byte)lastRedMinusOne;
                            greenPixel = centerGreenValue;
                        }
                        else
                        {
                            if (col < bayerWidth - 1)
                            {
                                int nextGreenValue =
                                    bayerImagePixels[bayerRowBufferEnd + col + 1];
                                nextGreenValue =
                                    CalculateWhiteBalancedValue(nextGreenValue, greenWB);
                                measuredRedValue =
                                    CalculateAveragedValue(greenPixel, nextGreenValue);
                            }

                            int aboveGreenValue =
                                bayerImagePixels[lastGreenPlaceLeftPixel + col];
                            aboveGreenValue =
                                CalculateWhiteBalancedValue(aboveGreenValue, greenWB);
                            int belowGreenValue =
                                bayerImagePixels[lastInsertPixel + col];
                            belowGreenValue =
                                CalculateWhiteBalancedValue(belowGreenValue, greenWB);
                            lastRedMinusOne =
                                CalculateAveragedValue(aboveGreenValue, belowGreenValue);
                            greenPixels[row * rgbiRowUpdate + col] =
                                (byte)CalculateAveragedValue(lastRedMinusOne, measuredRedValue);

                            // The color value measured at this cell
                            int colorValue =
                                bayerImagePixels[bayerRowBufferEnd + col];
                            colorValue =
                                CalculateWhiteBalancedValue(colorValue, firstColorWB);
                            firstColorPlane[row * rgbiRowUpdate + col] = (byte)colorValue;

                            measuredRedValue = greenPlaceRedValue;
                            if (col < bayerWidth - 1)
                            {
                                int aboveNextValue =
                                    bayerImagePixels[lastGreenPlaceLeftPixel + col + 1];
                                aboveNextValue =
                                    CalculateWhiteBalancedValue(aboveNextValue, secondColorWB);
                                int belowNextValue =
                                    bayerImagePixels[lastInsertPixel + col + 1];
                                belowNextValue =
                                    CalculateWhiteBalancedValue(belowNextValue, secondColorWB);
                                measuredRedValue =
                                    CalculateAveragedValue(aboveNextValue, belowNextValue);
                            }

                            secondColorPlane[row * rgbiRowUpdate + col] =
                                (byte)CalculateAveragedValue(greenPlaceRedValue, measuredRedValue);
                            greenPixel = colorValue;
                        }

                        int grayscale = (secondColorPlane[row * rgbiRowUpdate + col] * secondColorWeight) +
                            (greenPixels[row * rgbiRowUpdate + col] * greenW) + (firstColorPlane[row * rgbiRowUpdate + col] * firstColorWeight);
                        greyscalePixels[row * rgbiRowUpdate + col] = (byte)(grayscale >> kWeightShift);
                    }
                }
                else
                {
                    // Red/Blue at left
                    int firstLeftPixel = bayerImagePixels[bayerRowBufferEnd + 1];
                    firstLeftPixel = CalculateWhiteBalancedValue(firstLeftPixel, greenWB);
                    int secondLeftPixel = bayerImagePixels[lastGreenPlaceLeftPixel + 1];
                    secondLeftPixel = CalculateWhiteBalancedValue(secondLeftPixel, secondColorWB);
                    int measuredRedValue =
                       CalculateAveragedValue(secondLeftPixel,
                       CalculateWhiteBalancedValue(bayerImagePixels[lastInsertPixel + 1],
                       secondColorWB));

                    for (int col = 0; col < bayerWidth; ++col)
                    {
                        int averagedGreenBlue = firstLeftPixel;
                        int previousRedValue = measuredRedValue;
                        if ((col & 1) == 0)
                        {
                            if (col < bayerWidth - 1)
                            {
                                int nextGreenPixel =
                                    bayerImagePixels[bayerRowBufferEnd + col + 1];
                                nextGreenPixel =
                                    CalculateWhiteBalancedValue(nextGreenPixel, greenWB);
                                averagedGreenBlue =
                                    CalculateAveragedValue(firstLeftPixel, nextGreenPixel);
                            }

                            // Now compute normal green
                            int aboveGreen =
                                bayerImagePixels[lastGreenPlaceLeftPixel + col];
                            aboveGreen =
                                CalculateWhiteBalancedValue(aboveGreen, greenWB);
                            int belowGreen =
                                bayerImagePixels[lastInsertPixel + col];
                            belowGreen =
                                CalculateWhiteBalancedValue(belowGreen, greenWB);
                            measuredRedValue =
                                CalculateAveragedValue(aboveGreen, belowGreen);
                            greenPixels[row * rgbiRowUpdate + col] =
                                (byte)CalculateAveragedValue(measuredRedValue, averagedGreenBlue);

                            // The color value measured at this cell
                            int colorValue =
                                bayerImagePixels[bayerRowBufferEnd + col];
                            colorValue =
                                CalculateWhiteBalancedValue(colorValue, firstColorWB);
                            firstColorPlane[row * rgbiRowUpdate + col] = (byte)colorValue;

                            averagedGreenBlue = previousRedValue;
                            if (col < bayerWidth - 1)
                            {
                                secondLeftPixel =
                                    bayerImagePixels[lastGreenPlaceLeftPixel + col + 1];
                                secondLeftPixel =
                                    CalculateWhiteBalancedValue(secondLeftPixel, secondColorWB);
                                int belowNext =
                                    bayerImagePixels[lastInsertPixel + col + 1];
                                belowNext =
                                    CalculateWhiteBalancedValue(belowNext, secondColorWB);
                                averagedGreenBlue =
                                    CalculateAveragedValue(secondLeftPixel, belowNext);
                            }

                            secondColorPlane[row * rgbiRowUpdate + col] =
                                (byte)CalculateAveragedValue(previousRedValue, averagedGreenBlue);
                            firstLeftPixel = colorValue;
                        }
                        else
                        {
                            if (col < bayerWidth - 1)
                            {
                                int nextColorPixel =
                                    bayerImagePixels[bayerRowBufferEnd + col + 1];
                                nextColorPixel =
                                    CalculateWhiteBalancedValue(nextColorPixel, firstColorWB);
                                averagedGreenBlue =
                                    CalculateAveragedValue(firstLeftPixel, nextColorPixel);
                            }

                            secondLeftPixel =
                                bayerImagePixels[lastGreenPlaceLeftPixel + col];
                            secondLeftPixel =
                                CalculateWhiteBalancedValue(secondLeftPixel, secondColorWB);
                            int belowValue =
                                bayerImagePixels[lastInsertPixel + col];
                            belowValue =
                                CalculateWhiteBalancedValue(belowValue, secondColorWB);
                            measuredRedValue =
                                CalculateAveragedValue(secondLeftPixel, belowValue);

                            firstColorPlane[row * rgbiRowUpdate + col] = (byte)averagedGreenBlue;

                            // The green value measured at this cell
                            int greenValue =
                                bayerImagePixels[bayerRowBufferEnd + col];
                            greenValue =
                                CalculateWhiteBalancedValue(greenValue, greenWB);
                            greenPixels[row * rgbiRowUpdate + col] = (byte)greenValue;
                            secondColorPlane[row * rgbiRowUpdate + col] = (byte)measuredRedValue;
                            firstLeftPixel = greenValue;
                        }

                        int grayscale = (secondColorPlane[row * rgbiRowUpdate + col] * secondColorWeight) +
                            (greenPixels[row * rgbiRowUpdate + col] * greenW) + (firstColorPlane[row * rgbiRowUpdate + col] * firstColorWeight);
                        greyscalePixels[row * rgbiRowUpdate + col] = (byte)(grayscale >> kWeightShift);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the ThreePlaneImage to a System.Drawing.Bitmap.  If ToBitmap is called
        /// 3 or more times then the Bitmap is cached. 
        /// Warning: If you are casting ThreePlaneImage to Bitmap your peformance will be
        /// poor on the caching of the bitmap, it would be far better to call ToBitmap() once
        /// and then store that bitmap, rather than storing the ThreePlaneImage and casting
        /// to Bitmap each draw.
        /// </summary>
        /// <returns>The ThreePlaneImage represented as a System.Drawing.Bitmap</returns>
        public Bitmap ToBitmap()
        {
            if (cachedBitmap_ != null &&
                (cachedBitmap_.PixelFormat != PixelFormat.Undefined))
            {
                return cachedBitmap_;
            }

            Bitmap bm = ToBitmapNoCache();

            if (countToBitmap_++ > 1)
            {
                cachedBitmap_ = bm;
            }
            else
            {
                cachedBitmap_ = null;
            }

            return bm;
        }                 

        /// <summary>
        /// Creates a new ThreePlaneImage using the same underlying planes of an
        /// existing image which shares the memory.  Like creating a camera focus on a portion
        /// of an image without creating a new image.
        /// </summary>
        /// <param name="x">The x coordinate in the planes of the new origin(*)</param>
        /// <param name="y">The y coordinate in the planes of the new origin(*)</param>
        /// <param name="width">The width of the new image</param>
        /// <param name="height">The height of the new image</param>
        /// <returns>The new ThreePlaneImage using the same underlying planes but with
        /// a different Size, Offset, and Stride.</returns>
        public ThreePlaneImage Window(int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || x + width > size_.Width || y + height > size_.Height)
            {
                throw new InvalidOperationException();
            }

            return new ThreePlaneImage(new Size(width, height), redPixels_, greenPixels_,
                bluePixels_, offset_ + y * stride_ + x, stride_);
        }

        /// <summary>
        /// Draws the underlying ThreePlaneImage to a graphics object of a specified
        /// width and height, so that it appears to have been inserted into an area starting
        /// at x, y (in graphics context coordinates) and of width and height.
        /// </summary>
        /// <param name="graphics">The Graphics context to draw into</param>
        /// <param name="x">The x coordinate in the graphics context to start drawing into</param>
        /// <param name="y">The y coordinate in the graphics context to start drawing into</param>
        /// <param name="width">The width of the image to draw in the context</param>
        /// <param name="height">The height of the image to draw in the context</param>
        public void Draw(Graphics graphics, int x, int y, int width, int height)
        {
            Bitmap bm = ToBitmap();
            graphics.DrawImage(bm, x, y, width, height);
        }

        #region IXmlSerializable Members

        /// <summary>
        /// No schema is provided for this class.
        /// </summary>
        /// <returns>null</returns>
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();

            reader.ReadStartElement("size");
            int x = int.Parse(reader.ReadElementString("x"), System.Globalization.CultureInfo.InvariantCulture);
            int y = int.Parse(reader.ReadElementString("y"), System.Globalization.CultureInfo.InvariantCulture);
            reader.ReadEndElement();

            size_ = new Size(x, y);
            offset_ = 0;
            stride_ = size_.Width;
            redPixels_ = Convert.FromBase64String(reader.ReadElementString("redPixels"));
            greenPixels_ = Convert.FromBase64String(reader.ReadElementString("greenPixels"));
            bluePixels_ = Convert.FromBase64String(reader.ReadElementString("bluePixels"));

            if (!PlanesMatchSize(size_, redPixels_, greenPixels_, bluePixels_))
            {
                throw new XmlException("The pixel data does not match the image size.");
            }

            reader.ReadEndElement();
        }

        private static bool PlanesMatchSize(Size size, byte[] red, byte[] green, byte[] blue)
        {
            if (size.Width < 0 || size.Height < 0)
            {
                return false;
            }
            long required = (long)size.Width * size.Height;
            return red != null && green != null && blue != null &&
                red.Length >= required && green.Length >= required && blue.Length >= required;
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("size");
            writer.WriteElementString("x", size_.Width.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteElementString("y", size_.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            if (stride_ == size_.Width)
            {
                writer.WriteElementString("redPixels",
                    Convert.ToBase64String(RedPixels, Offset, size_.Width * size_.Height));
                writer.WriteElementString("greenPixels",
                    Convert.ToBase64String(GreenPixels, Offset, size_.Width * size_.Height));
                writer.WriteElementString("bluePixels",
                    Convert.ToBase64String(BluePixels, Offset, size_.Width * size_.Height));
            }
            else
            {
                byte[] redPixelsWindow = new byte[size_.Width * size_.Height];
                byte[] greenPixelsWindow = new byte[size_.Width * size_.Height];
                byte[] bluePixelsWindow = new byte[size_.Width * size_.Height];

                int redPixelsWindowIndex = 0;
                // Copy windowed pixels for each color into new buffers
                for (int y = 0; y < size_.Height; ++y)
                {
                    Array.Copy(redPixels_, offset_ + y * stride_, redPixelsWindow,
                        redPixelsWindowIndex, size_.Width);
                    Array.Copy(greenPixels_, offset_ + y * stride_, greenPixelsWindow,
                        redPixelsWindowIndex, size_.Width);
                    Array.Copy(bluePixels_, offset_ + y * stride_, bluePixelsWindow,
                        redPixelsWindowIndex, size_.Width);
                    redPixelsWindowIndex += size_.Width;
                }
                writer.WriteElementString("redPixels",
                    Convert.ToBase64String(redPixelsWindow, 0, size_.Width * size_.Height));
                writer.WriteElementString("greenPixels",
                    Convert.ToBase64String(greenPixelsWindow, 0, size_.Width * size_.Height));
                writer.WriteElementString("bluePixels",
                    Convert.ToBase64String(bluePixelsWindow, 0, size_.Width * size_.Height));

            }
        }

        #endregion

        #region non-IXmlSerializable XML representation

        public bool SetupFromXmlNode(XmlNode node)
        {
            if (node == null) return false;

            XmlNode xmlWidth = node.SelectSingleNode("size/x");
            if (xmlWidth == null) return false;

            XmlNode xmlHeight = node.SelectSingleNode("size/y");
            if (xmlHeight == null) return false;

            int width = int.Parse(xmlWidth.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            int height = int.Parse(xmlHeight.InnerText, System.Globalization.CultureInfo.InvariantCulture);

            size_ = new Size(width, height);
            offset_ = 0;
            stride_ = size_.Width;

            XmlNode redP = node.SelectSingleNode("redPixels");
            if (redP == null) return false;
            redPixels_ = Convert.FromBase64String(redP.InnerText);

            XmlNode greenP = node.SelectSingleNode("greenPixels");
            if (greenP == null) return false;
            greenPixels_ = Convert.FromBase64String(greenP.InnerText);

            XmlNode blueP = node.SelectSingleNode("bluePixels");
            if (blueP == null) return false;
            bluePixels_ = Convert.FromBase64String(blueP.InnerText);

            if (!PlanesMatchSize(size_, redPixels_, greenPixels_, bluePixels_)) return false;

            return true;
        }

        #endregion

        #region ISerialization Members

        private ThreePlaneImage(SerializationInfo info, StreamingContext context)
        {
            byte[] bmData = info.GetValue("data", typeof(byte[])) as byte[];
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(bmData))
            {
                using (Bitmap bm = new Bitmap(ms))
                {
                    InitFromBitmap(bm);
                }
            }
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand,
            Flags = SecurityPermissionFlag.SerializationFormatter)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (Bitmap bm = ToBitmap())
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    bm.Save(ms, ImageFormat.Bmp);
                    info.AddValue("data", ms.ToArray());
                }
            }

        }

        #endregion
    }
}
