/*
 * Value types for a colour model that is trained by a sequence of add or remove actions and kept
 * as XML-serializable objects. ColorRGB, Point3D and Size3D each hold three components, RangeRGB
 * pairs two ColorRGB bounds, and ColorModelTrainingAction combines an operation, a colour and a
 * range. ColorModel keeps the action history together with a run-length encoded mask, its offset
 * and two pixel counts. Every type has value equality through == and Equals, and a static
 * Copy(destination, source) that writes the source's state into an existing destination object.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.Xml.Schema;

using Cognex.Utilities;
using System.ComponentModel;

namespace Cognex.VS03 
{
    /// <summary>
    /// A colour with one byte per channel, so each channel is in 0..255.
    /// </summary>
    [Serializable()]
    public sealed class ColorRGB : Cognex.Utilities.XmlSerializable
    {
        #region Private Fields and Methods

        byte r_;
        byte g_;
        byte b_;

        #endregion

        #region Constructors and Destructors

        public ColorRGB()
        {
        }

        #endregion

        #region Public Fields and Methods

        public byte R
        {
            get 
            {
                return r_;
            }
            set
            {
                r_ = value;
            }
        }

        public byte G
        {
            get 
            {
                return g_;
            }
            set
            {
                g_ = value;
            }
        }

        public byte B
        {
            get 
            {
                return b_;
            }
            set
            {
                b_ = value;
            }
        }

        public static bool operator ==(ColorRGB lhs, ColorRGB rhs)
        {
            // Reference equality comes first, so two nulls compare equal and the null checks below
            // only ever see a single null.
            if (object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(rhs, null))
            {
                return false;
            }

            // Both sides are non-null here, so equality is decided channel by channel.
            return lhs.r_ == rhs.r_ && lhs.g_ == rhs.g_ && lhs.b_ == rhs.b_;
        }

        public static bool operator !=(ColorRGB lhs, ColorRGB rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object o)
        {
            // as yields null for any other type; because this is never null, such an argument
            // compares unequal.
            return this == o as ColorRGB;
        }

        public override int GetHashCode()
        {
            // Packs R into bits 16-23, G into bits 8-15 and B into bits 0-7, so every colour gets
            // a distinct hash. For example, (1,2,3) gives 0x010203 = 66051.
            return r_ << 16 | g_ << 8 | b_;
        }

        /// <summary>
        /// The first argument is the destination and is overwritten with the second's channels;
        /// both must be non-null.
        /// </summary>
        public static void Copy(ColorRGB lhs, ColorRGB rhs)
        {
            lhs.r_ = rhs.r_;
            lhs.g_ = rhs.g_;
            lhs.b_ = rhs.b_;
        }

        #endregion
    }

    /// <summary>
    /// Integer point with three coordinates, compared by value in the same way as ColorRGB.
    /// </summary>
    [Serializable()]
    public sealed class Point3D : Cognex.Utilities.XmlSerializable
    {
        #region Private Fields and Methods

        int x_;
        int y_;
        int z_;

        #endregion

        #region Constructors and Destructors

        public Point3D()
        {
        }

        #endregion
        #region Public Fields and Methods

        public int X
        {
            get
            {
                return x_;
            }
            set
            {
                x_ = value;
            }
        }

        public int Y
        {
            get
            {
                return y_;
            }
            set
            {
                y_ = value;
            }
        }

        public int Z
        {
            get
            {
                return z_;
            }
            set
            {
                z_ = value;
            }
        }

        public static bool operator ==(Point3D lhs, Point3D rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(rhs, null))
            {
                return false;
            }

            return lhs.x_ == rhs.x_ && lhs.y_ == rhs.y_ && lhs.z_ == rhs.z_;
        }

        public static bool operator !=(Point3D lhs, Point3D rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object o)
        {
            return this == o as Point3D;
        }

        public override int GetHashCode()
        {
            // XOR of the coordinates, so permutations share a hash. For example, (1,2,3) gives
            // 1^2^3 = 0, the same as (0,0,0).
            return x_ ^ y_ ^ z_;
        }

        /// <summary>
        /// Overwrites lhs with rhs's coordinates; lhs is the destination.
        /// </summary>
        public static void Copy(Point3D lhs, Point3D rhs)
        {
            lhs.x_ = rhs.x_;
            lhs.y_ = rhs.y_;
            lhs.z_ = rhs.z_;
        }

        #endregion
    }

    /// <summary>
    /// Integer extent in three dimensions with the same value-equality and copy rules as Point3D.
    /// </summary>
    [Serializable()]
    public sealed class Size3D : Cognex.Utilities.XmlSerializable
    {
        #region Private Fields and Methods

        int width_;
        int height_;
        int depth_;

        #endregion

        #region Constructors and Destructors

        public Size3D()
        {
        }

        #endregion

        #region Public Fields and Methods

        public int Width
        {
            get
            {
                return width_;
            }
            set
            {
                width_ = value;
            }
        }

        public int Height
        {
            get
            {
                return height_;
            }
            set
            {
                height_ = value;
            }
        }

        public int Depth
        {
            get
            {
                return depth_;
            }
            set
            {
                depth_ = value;
            }
        }

        public static bool operator ==(Size3D lhs, Size3D rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(rhs, null))
            {
                return false;
            }

            return lhs.width_ == rhs.width_ && lhs.height_ == rhs.height_ && lhs.depth_ == rhs.depth_;
        }

        public static bool operator !=(Size3D lhs, Size3D rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object o)
        {
            return this == o as Size3D;
        }

        public override int GetHashCode()
        {
            // XOR of the three extents; for example, 2x2x5 hashes to 5, the same as 0x0x5.
            return width_ ^ height_ ^ depth_;
        }

        public static void Copy(Size3D lhs, Size3D rhs)
        {
            lhs.width_ = rhs.width_;
            lhs.height_ = rhs.height_;
            lhs.depth_ = rhs.depth_;
        }

        #endregion
    }

    /// <summary>
    /// A colour range given by a Min and a Max ColorRGB.
    /// </summary>
    [Serializable()]
    public sealed class RangeRGB : Cognex.Utilities.XmlSerializable
    {
        #region Private Fields and Methods

        ColorRGB min_;
        ColorRGB max_;

        #endregion

        #region Constructors and Destructors

        public RangeRGB()
        {
            // Both bounds are allocated up front because Copy writes into the destination's
            // existing ColorRGB objects.
            min_ = new ColorRGB();
            max_ = new ColorRGB();
        }

        #endregion
        #region Public Fields and Methods

        public ColorRGB Min
        {
            get
            {
                return min_;
            }
            // Accepts any reference, including null; Copy dereferences both bounds.
            set
            {
                min_ = value;
            }
        }

        public ColorRGB Max
        {
            get
            {
                return max_;
            }
            set
            {
                max_ = value;
            }
        }

        public static bool operator ==(RangeRGB lhs, RangeRGB rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(rhs, null))
            {
                return false;
            }

            // Uses ColorRGB's ==, so bounds are compared by channel values rather than by
            // identity.
            return lhs.min_ == rhs.min_ && lhs.max_ == rhs.max_;
        }

        public static bool operator !=(RangeRGB lhs, RangeRGB rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object o)
        {
            return this == o as RangeRGB;
        }

        public override int GetHashCode()
        {
            return (!object.ReferenceEquals(min_, null) ? min_.GetHashCode() : 0)
                ^  (!object.ReferenceEquals(max_, null) ? max_.GetHashCode() : 0);
        }

        /// <summary>
        /// Copies channel values into lhs's own Min and Max objects, so afterwards lhs shares no
        /// ColorRGB instance with rhs.
        /// </summary>
        public static void Copy(RangeRGB lhs, RangeRGB rhs)
        {
            ColorRGB.Copy(lhs.min_, rhs.min_);
            ColorRGB.Copy(lhs.max_, rhs.max_);
        }

        #endregion
    }

    /// <summary>
    /// One training step: an operation together with the colour and range it applies to.
    /// </summary>
    [Serializable()]
    public sealed class ColorModelTrainingAction : Cognex.Utilities.XmlSerializable
    {
        #region Private Fields and Methods

        ColorModelTrainingActionType operationType_;
        ColorRGB trainingColor_;
        RangeRGB colorRange_;

        /// <summary>
        /// Leaves TrainingColor and ColorRange null until they are assigned.
        /// </summary>
        public ColorModelTrainingAction()
        {
        }

        #endregion

        #region Overrides

        public static bool operator ==(ColorModelTrainingAction lhs, ColorModelTrainingAction rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(rhs, null))
            {
                return false;
            }

            // TrainingColor and ColorRange are compared with their own value equality, which also
            // treats two nulls as equal.
            return lhs.Op == rhs.Op
                && lhs.TrainingColor == rhs.TrainingColor
                && lhs.ColorRange == rhs.ColorRange;
        }

        public static bool operator !=(ColorModelTrainingAction lhs, ColorModelTrainingAction rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object o)
        {
            return this == o as ColorModelTrainingAction;
        }

        public override int GetHashCode()
        {
            // Calls GetHashCode on TrainingColor and ColorRange, using 0 for either when it is
            // null.
            return Op.GetHashCode()
                ^  (!object.ReferenceEquals(TrainingColor, null) ? TrainingColor.GetHashCode() : 0)
                ^  (!object.ReferenceEquals(ColorRange, null) ? ColorRange.GetHashCode() : 0);
        }

        /// <summary>
        /// Assigns references, so lhs ends up sharing rhs's TrainingColor and ColorRange objects;
        /// later changes to their channels show through both actions.
        /// </summary>
        public static void Copy(ColorModelTrainingAction lhs, ColorModelTrainingAction rhs)
        {
            lhs.Op = rhs.Op;
            lhs.TrainingColor = rhs.TrainingColor;
            lhs.ColorRange = rhs.ColorRange;
        }

        #endregion

        #region Public Fields

        public ColorModelTrainingActionType Op
        {
            get
            {
                return operationType_;
            }
            set
            {
                operationType_ = value;
            }
        }

        public ColorRGB TrainingColor
        {
            get
            {
                return trainingColor_;
            }
            set
            {
                trainingColor_ = value;
            }
        }

        public RangeRGB ColorRange
        {
            get
            {
                return colorRange_;
            }
            set
            {
                colorRange_ = value;
            }
        }   
        #endregion
    } // ColorModelTrainingAction

    [Serializable()]
    public sealed class ColorModel : Cognex.Utilities.XmlSerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty array, so TrainingHistory reads and the length checks in == work
        /// before any history is set.
        /// </summary>
        ColorModelTrainingAction[] trainingHistory_ = new ColorModelTrainingAction[0];
        Size trainingMaskOffset_;
        RleImage trainingMaskRle_;
        /// <summary>
        /// Both pixel counts start at zero and have no setters; Copy is the only code here that
        /// changes them.
        /// </summary>
        int nominalPixelCount_ = 0;
        int regionPixelCount_ = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        #region Constructors

        public ColorModel()
        {
        }

        #endregion

        #region Public Fields and Methods

        /// <summary>
        /// Each read wraps the current offset and RLE image in a new Mask object.
        /// </summary>
        public IMask TrainingMask
        {
            get
            {
                return new Mask<RleImage>(trainingMaskOffset_, trainingMaskRle_);
            }
        }

        /// <summary>
        /// Each read builds a new array with new action objects. Because
        /// ColorModelTrainingAction.Copy shares the colour and range objects, replacing array
        /// entries leaves the model untouched, but editing a returned action's TrainingColor
        /// channels does not.
        /// </summary>
        public ColorModelTrainingAction[] TrainingHistory
        {
            get
            {
                ColorModelTrainingAction[] local = trainingHistory_;

                ColorModelTrainingAction[] result = new ColorModelTrainingAction[local.Length];

                for (int i = 0; i < result.Length; ++i)
                {
                    result[i] = new ColorModelTrainingAction();

                    ColorModelTrainingAction.Copy(result[i], local[i]);
                }

                return result;
            }
            // Stores a copy made in the same way as the getter, so later changes to the caller's
            // array do not reach the model. value must be non-null.
            set
            {
                ColorModelTrainingAction[] local = value;

                ColorModelTrainingAction[] result = new ColorModelTrainingAction[local.Length];

                for (int i = 0; i < result.Length; ++i)
                {
                    result[i] = new ColorModelTrainingAction();

                    ColorModelTrainingAction.Copy(result[i], local[i]);
                }

                trainingHistory_ = result;

                // The sender passed to listeners is this model.
                if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("TrainingHistory")); }
            }
        }

        public int NominalPixelCount
        {
            get
            {
                return nominalPixelCount_;
            }
        }

        public int RegionPixelCount
        {
            get
            {
                return regionPixelCount_;
            }
        }

        public static bool operator ==(ColorModel lhs, ColorModel rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(rhs, null))
            {
                return false;
            }

            // Offsets are compared first, so a mismatch returns before the RLE images or the
            // history are examined.
            if (lhs.TrainingMask.Offset != rhs.TrainingMask.Offset)
            {
                return false;
            }

            if (lhs.TrainingMask.Rle() != rhs.TrainingMask.Rle())
            {
                return false;
            }

            // Every read of TrainingHistory builds a fresh copy, so this check and the loop below
            // copy the history each time they read it.
            if (lhs.TrainingHistory.Length != rhs.TrainingHistory.Length)
            {
                return false;
            }

            for (int i = 0; i < lhs.TrainingHistory.Length; ++i)
            {
                // Actions are compared by value through ColorModelTrainingAction's != operator.
                if (lhs.TrainingHistory[i] != rhs.TrainingHistory[i])
                {
                    return false;
                }
            }

            if (lhs.NominalPixelCount != rhs.NominalPixelCount)
            {
                return false;
            }

            if (lhs.RegionPixelCount != rhs.RegionPixelCount)
            {
                return false;
            }

            return true;
        }

        public static bool operator !=(ColorModel lhs, ColorModel rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object o)
        {
            return this == o as ColorModel;
        }

        public override int GetHashCode()
        {
            // Combines the offset hash, the RLE hash (or 0 when no mask is set) and the length of
            // the history array; the pixel counts are not included.
            return trainingMaskOffset_.GetHashCode()
                ^  (trainingMaskRle_ != null ? trainingMaskRle_.GetHashCode() : 0)
                ^  trainingHistory_.Length;

        }

        /// <summary>
        /// Makes lhs a copy of rhs: the offset is copied and the RLE image is cloned, so lhs owns
        /// its own mask. rhs must have a mask, since Rle() is cloned unconditionally.
        /// </summary>
        public static void Copy(ColorModel lhs, ColorModel rhs)
        {
            lhs.trainingMaskOffset_ = rhs.TrainingMask.Offset;
            lhs.trainingMaskRle_ = (RleImage)((ICloneable)rhs.TrainingMask.Rle()).Clone();

            // Goes through the TrainingHistory setter, which copies the actions and already raises
            // one TrainingHistory notification with lhs as sender.
            lhs.TrainingHistory = rhs.TrainingHistory;

            lhs.nominalPixelCount_ = rhs.NominalPixelCount;
            lhs.regionPixelCount_ = rhs.RegionPixelCount;

            // Four notifications follow in a fixed order with lhs as sender; together with the
            // setter's, listeners see TrainingHistory reported twice.
            if (lhs.PropertyChanged != null) { lhs.PropertyChanged(lhs, new PropertyChangedEventArgs("TrainingMask")); }
            if (lhs.PropertyChanged != null) { lhs.PropertyChanged(lhs, new PropertyChangedEventArgs("TrainingHistory")); }
            if (lhs.PropertyChanged != null) { lhs.PropertyChanged(lhs, new PropertyChangedEventArgs("NominalPixelCount")); }
            if (lhs.PropertyChanged != null) { lhs.PropertyChanged(lhs, new PropertyChangedEventArgs("RegionPixelCount")); }
        }
        #endregion
    }
}
