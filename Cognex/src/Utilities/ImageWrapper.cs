/*
 * Wraps one camera image held as 8-bit gray, an 8-bit BGGR Bayer mosaic or planar RGB, and derives
 * the other views on demand. The constructors record the raw type, and Gray and Planar convert
 * lazily and cache their results. A Bayer image is demosaiced once into both gray and color
 * planes, using per-channel gains that are static. UpdateWhiteBalance and ResetWhiteBalance set
 * those gains, and SaveValues, RestoreSavedValues and AreValuesSaved snapshot and compare the
 * current balance. Persistence is either XML, with the type written before the image, or binary
 * ISerializable.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using System.Xml.Serialization;
using Cognex.UtilitiesCpp;

namespace Cognex.Utilities
{
    #region ImageWrapper class
    /// <summary>
    /// Both XML and binary serialization are written by hand below, so a new instance field must be
    /// added to both paths to survive a round trip.
    /// </summary>
    [Serializable()]
    public class ImageWrapper : IXmlSerializable, ISerializable
    {
        /// <summary>
        /// The gains are static, so a change affects every wrapper converted afterwards but not the
        /// images a wrapper has already cached.
        /// </summary>
        private static double redGain_ = redGainDefault_;
        private static double greenGain_ = greenGainDefault_;
        private static double blueGain_ = blueGainDefault_;
        /// <summary>
        /// Starts as all-zero sums even though the gains start at the defaults; ResetWhiteBalance
        /// replaces it with the default balance.
        /// </summary>
        private static WhiteBalance whiteBalance_ = new WhiteBalance(0, 0, 0, 0);

        public const double redGainDefault_ = 1.0;
        public const double greenGainDefault_ = 1.079;
        public const double blueGainDefault_ = 2.047;

        private ImageWrapperType imageType_; 
        /// <summary>
        /// Only the Gray8 constructors and XML reading point this at rawImage_; for Bayer and
        /// planar input it stays null until Gray fills it.
        /// </summary>
        private GrayImage grayImage_;
        /// <summary>
        /// Holds the sensor data for Gray8 and Bayer input; it stays null for planar input, so Raw
        /// returns null there.
        /// </summary>
        private GrayImage rawImage_;
        private ThreePlaneImage planarImage_;
        private bool rawIsBayer_;

        private static WhiteBalance origWhiteBalance_;

        public ImageWrapper()
        {
            // This needs to be initialized for the xml serialization code.
            imageType_ = ImageWrapperType.Unknown;
        }

        public ImageWrapper(GrayImage image, bool isBayerPattern)
        {
            rawImage_ = image;
            rawIsBayer_ = isBayerPattern;
            // A Bayer mosaic leaves grayImage_ null so the first Gray or Planar access demosaics
            // it; a non-Bayer image is already gray and is shared as both raw and gray.
            if (isBayerPattern)
            {
                imageType_ = ImageWrapperType.ImageType_Bayer8_BGGR;
            }
            else
            {
                grayImage_ = image;
                imageType_ = ImageWrapperType.ImageType_Gray8;
            }
        }

        public ImageWrapper(GrayImage image)
        {
			imageType_ = ImageWrapperType.ImageType_Gray8;
            rawImage_ = image;
            grayImage_ = image;
        }

        public ImageWrapper(ThreePlaneImage image)
        {
            imageType_ = ImageWrapperType.ImageType_PlanarRGB8;
            planarImage_ = image;
        }

        public ImageWrapperType RawImageType
        {
            get { return imageType_; }
        }

        public Size Size
        {
            get
            {
                // Unknown and any unlisted type report an empty 0x0 size, so Width and Height read
                // 0 rather than throwing.
                switch (RawImageType)
                {
                    case ImageWrapperType.Unknown:
                        return new Size();

                    case ImageWrapperType.ImageType_Gray8:
                        return rawImage_.Size;
                    case ImageWrapperType.ImageType_Bayer8_BGGR:
                        return rawImage_.Size;
                    case ImageWrapperType.ImageType_PlanarRGB8:
                        return planarImage_.Size;
                    default:
                        return new Size();
                }
            }
        }

        public int Width
        {
            get { return Size.Width; }
        }

        public int Height
        {
            get { return Size.Height; }
        }

        public static WhiteBalance WhiteBalance
        {
            get { return whiteBalance_; }
        }

        private void BayerToGrayAndThreePlane()
        {
            byte[] grayBytes;
            byte[] redBytes;
            byte[] greenBytes;
            byte[] blueBytes;

            // Demosaics the raw mosaic, starting at its pixel offset, into red, green, blue and
            // gray buffers in one call, applying the gains in effect at that moment; both results
            // are cached, so later white-balance changes do not reach this wrapper.
            CvtHelpers.BayerToThreePlaneAndGrayWithWhiteBalance(rawImage_.Pixels, rawImage_.Offset, rawImage_.Size, out redBytes, out greenBytes, out blueBytes, out grayBytes, redGain_, greenGain_, blueGain_);
            grayImage_ = new GrayImage(rawImage_.Size, grayBytes);
            planarImage_ = new ThreePlaneImage(rawImage_.Size, redBytes, greenBytes, blueBytes);
        }

        public static void UpdateWhiteBalance(WhiteBalance wb)
        {
            whiteBalance_ = wb;
            // A zero first sum is the divisor for the blue gain, so the defaults are restored
            // instead; ResetWhiteBalance then overwrites the whiteBalance_ just assigned.
            if (wb.sum1 == 0)
            {
                ResetWhiteBalance();
                return;
            }

            // Each gain scales its channel up to the largest channel mean, so the strongest
            // channel gets 1.0. Example: sums (100, 200, 200, 50) give a green mean of 200 by
            // integer division and scaleMax 200, so red is 200/50 = 4.0, green 1.0 and blue
            // 200/100 = 2.0.
            int scaleMax = Math.Max(Math.Max(wb.sum1, wb.sum4),
                                         (wb.sum2 + wb.sum3) / 2);

            redGain_ = (double)scaleMax / wb.sum4;
            greenGain_ = (double)scaleMax / ((wb.sum2 + wb.sum3) / 2);
            blueGain_ = (double)scaleMax / wb.sum1;

        }

        public static void ResetWhiteBalance()
        {
            whiteBalance_ = WhiteBalance.GetDefaultWhiteBalance();
            redGain_ = redGainDefault_;
            greenGain_ = greenGainDefault_;
            blueGain_ = blueGainDefault_;
        }

        public GrayImage Gray
        {
            get
            {
                // Returns the cached image first; the later branches fill the cache, so each
                // conversion runs at most once per wrapper.
                if (grayImage_ != null) return grayImage_;

                // Reached after binary deserialization, which does not store grayImage_; the raw
                // image is already gray.
                if (RawImageType == ImageWrapperType.ImageType_Gray8)
                {
                    return rawImage_;
                }
                if (RawImageType == ImageWrapperType.ImageType_Bayer8_BGGR)
                {
                    BayerToGrayAndThreePlane();
                    return grayImage_;
                }
                if (RawImageType == ImageWrapperType.ImageType_PlanarRGB8)
                {
                    grayImage_ = planarImage_.ToGray();
                    return grayImage_;
                }

                return null;
            }
        }

        public GrayImage Raw
        {
            get { return rawImage_; }
        }

        public ThreePlaneImage Planar
        {
            get
            {
                // Only Bayer input is converted here; Gray8 input has no color planes and returns
                // null, and planar input returns the stored image.
                if (planarImage_ == null && RawImageType == ImageWrapperType.ImageType_Bayer8_BGGR)
                {
                    BayerToGrayAndThreePlane();
                }
                return planarImage_;
            }
        }

        public bool RawIsBayer
        {
            get { return rawIsBayer_; }
        }

        public Bitmap ToBitmap()
        {
            // Gray8 renders in gray; Bayer and planar render in color, which for Bayer triggers
            // demosaicing on first use; Unknown gives null.
            switch (RawImageType)
            {
                case ImageWrapperType.ImageType_Gray8:
                    return Gray.ToBitmap();

                case ImageWrapperType.ImageType_Bayer8_BGGR:
                case ImageWrapperType.ImageType_PlanarRGB8:
                    return Planar.ToBitmap();
                case ImageWrapperType.Unknown:
                default:
                    return null;
            }
        }

        public Bitmap ToBitmapRaw()
        {
            switch (RawImageType)
            {
                case ImageWrapperType.ImageType_Bayer8_BGGR:
                    // Renders the undemosaiced mosaic as a gray bitmap, before any white balance;
                    // every other type falls back to ToBitmap.
                    return rawImage_.ToBitmap();
                default:
                    return ToBitmap();
            }
        }

        public void Draw(Graphics graphics, int x, int y, int width, int height)
        {
            switch (RawImageType)
            {
                case ImageWrapperType.ImageType_Gray8:
                    Gray.Draw(graphics, x, y, width, height);
                    return;
                case ImageWrapperType.ImageType_Bayer8_BGGR:
                case ImageWrapperType.ImageType_PlanarRGB8:
                    Planar.Draw(graphics, x, y, width, height);
                    return;
                case ImageWrapperType.Unknown:
                default:
                    return;
            }
        }

        /// <summary>
        /// This stores values currently on the ImageWrapper.  This
        /// basically saves the white balance.
        /// </summary>
        public static void SaveValues()
        {
            origWhiteBalance_ = whiteBalance_;
        }

        /// <summary>
        /// This is the opposite of the SaveVaules method and resets the
        /// current variables back to their respective original values
        /// that were saved using the SaveValues method.
        /// </summary>
        public static void RestoreSavedValues()
        {
            // Goes through UpdateWhiteBalance so the gains are recomputed from the saved sums; a
            // saved balance whose sum1 is 0 restores the defaults.
            UpdateWhiteBalance(origWhiteBalance_);
        }

        public static bool AreValuesSaved()
        {
            // Compares the four sums field by field rather than references and ignores
            // valuesAreCustom; SaveValues must have run first, since origWhiteBalance_ starts
            // null.
            return (whiteBalance_.sum1 == origWhiteBalance_.sum1
                            && whiteBalance_.sum2 == origWhiteBalance_.sum2
                            && whiteBalance_.sum3 == origWhiteBalance_.sum3
                            && whiteBalance_.sum4 == origWhiteBalance_.sum4);
        }

        public static implicit operator GrayImage(ImageWrapper image)
        {
            // Lets a wrapper be passed wherever a GrayImage is expected; for Bayer or planar input
            // this runs the Gray conversion.
            return image.Gray;
        }


        #region IXmlSerializable Members
        
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            // Legacy XML has no type element, and its first child is the gray image's size
            // element, so such data is read as Gray8.
            bool legacyVersion = (reader.LocalName.CompareTo("size") == 0);
            if (legacyVersion)
            {
                imageType_ = ImageWrapperType.ImageType_Gray8;
            }
            else
            {
                imageType_ =
                        (ImageWrapperType)XmlSerializable.DeserializeObject(reader,
                                                typeof(ImageWrapperType));
            }
                
            // The nested image's ReadXml reads from the current position, the image_ element
            // written by WriteXml; Gray8 points grayImage_ at the raw image to match the
            // constructors.
            switch (imageType_)
            {
                case ImageWrapperType.ImageType_Bayer8_BGGR:
                    rawIsBayer_ = true;
                    rawImage_ = new GrayImage();
                    ((IXmlSerializable)rawImage_).ReadXml(reader);
                    break;

                case ImageWrapperType.ImageType_Gray8:
                    rawIsBayer_ = false;
                    rawImage_ = new GrayImage();
                    ((IXmlSerializable)rawImage_).ReadXml(reader);
                    grayImage_ = rawImage_;
                    break;
                case ImageWrapperType.ImageType_PlanarRGB8:
                    rawIsBayer_ = false;
                    planarImage_ = new ThreePlaneImage();
                    ((IXmlSerializable)planarImage_).ReadXml(reader);
                    break;
                default:
                    // Unknown types skip the empty image_ element that WriteXml emits for them, so
                    // ReadEndElement still finds the wrapper's end tag.
                    reader.Skip();
                    break;
            }
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            XmlSerializer typeToStringSerializer = new XmlSerializer(imageType_.GetType());
            // The type goes first so that ReadXml can choose its branch before it reaches the
            // image.
            typeToStringSerializer.Serialize(writer, imageType_);

            IXmlSerializable imageToWrite;
            switch (imageType_)
            {
                case ImageWrapperType.ImageType_Bayer8_BGGR:
                    imageToWrite = rawImage_;
                    break;
                case ImageWrapperType.ImageType_Gray8:
                    imageToWrite = grayImage_;
                    break;
                case ImageWrapperType.ImageType_PlanarRGB8:
                    imageToWrite = planarImage_;
                    break;
                default:
                    imageToWrite = null;
                    break;
            }
            if (imageToWrite != null)
            {
                writer.WriteStartElement("image_");
                imageToWrite.WriteXml(writer);
                writer.WriteEndElement();
            }
            else
            {
                // An empty element keeps the layout the same for every type, which matches the
                // Skip in ReadXml.
                writer.WriteElementString("image_", "");
            }
        }

        #endregion

        #region ISerializable Members
        private ImageWrapper(SerializationInfo info, StreamingContext context)
        {
            // grayImage_ is not stored, so after this it is null and Gray recomputes it from the
            // raw or planar data on first access.
            imageType_ = 
                    (ImageWrapperType)info.GetValue("imageType", typeof(ImageWrapperType));
            rawIsBayer_ = info.GetBoolean("rawIsBayer");
            rawImage_ = (GrayImage)info.GetValue("rawImage", typeof(GrayImage));
            planarImage_ = (ThreePlaneImage)info.GetValue("planarImage", typeof(ThreePlaneImage));
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand,
                                        Flags = SecurityPermissionFlag.SerializationFormatter)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("imageType", imageType_);
            info.AddValue("rawIsBayer", rawIsBayer_);
            info.AddValue("rawImage", rawImage_);
            info.AddValue("planarImage", planarImage_);
        }

        #endregion
    }

    #endregion
}
