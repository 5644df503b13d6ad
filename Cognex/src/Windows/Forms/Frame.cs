/*
 * Filmstrip frames: an image with its metadata, and the collection that Filmstrip shows, where
 * a frame that starts a part episode starts a new object.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Cognex.Utilities;

namespace Cognex.Windows.Forms
{
    public enum WindowModeType { Part, World }

    public interface IFrameMetadata
    {
        /// <summary>
        /// In FrameCollection, a frame with this set starts a new object.
        /// </summary>
        bool IsPartEpisodeStart { get; }
        WhiteBalance WhiteBalance { get; }
        WindowModeType WindowMode { get; set; }
    }

    public interface IFrameMetadata<TAcquiredImageType, RecordModeType> : IFrameMetadata
    {
        TAcquiredImageType AcquiredImageType { get; }
        RecordModeType RecordMode { get; }
    }

    /// <summary>
    /// Pairs an image with its metadata; both are fixed after construction.
    /// </summary>
    public class Frame
    {
        public Frame(ImageWrapper image, IFrameMetadata metadata)
        {
            Image = image;
            Metadata = metadata;
        }

        public ImageWrapper Image { get; private set; }
        public IFrameMetadata Metadata { get; private set; }

        public bool ContainsWhiteBalanceInfo()
        {
            // A null white balance, or one whose sum1 is zero, counts as having no white-balance
            // data.
            return Metadata.WhiteBalance != null && Metadata.WhiteBalance.sum1 != 0;
        }
    }

    public class FrameCollection : IEnumerable<Frame>
    {
        private List<Frame> frames_ = new List<Frame>();

        public event CollectionChangeEventHandler CollectionChanged;

        public int Count { get { return frames_.Count; } }

        public Frame this[int index] { get { return frames_[index]; } }

        public void Add(Frame frame)
        {
            // CollectionChanged fires after the frame is stored, with the frame as the changed
            // element.
            frames_.Add(frame);
            if (CollectionChanged != null)
                CollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, frame));
        }

        /// <summary>
        /// The object that frame frameIndex belongs to; without episode starts each frame is one.
        /// </summary>
        public int ObjectIndexOf(int frameIndex)
        {
            // When the first frame is not an episode start, the frame index is returned unchanged,
            // even past Count.
            if (frames_.Count == 0 || !frames_[0].Metadata.IsPartEpisodeStart)
                return frameIndex;
            // Starting at −1 makes the first start object 0: with starts at frames 0 and 3, frame
            // 4 gives 1. Indexes past Count count only the starts that exist.
            int objectIndex = -1;
            for (int i = 0; i <= frameIndex && i < frames_.Count; i++)
                if (frames_[i].Metadata.IsPartEpisodeStart)
                    objectIndex++;
            return objectIndex;
        }

        /// <summary>
        /// The first frame of object objectIndex, or -1.
        /// </summary>
        public int FrameIndexOf(int objectIndex)
        {
            // Frames are scanned in order, so the first frame whose object index matches is
            // returned.
            for (int i = 0; i < frames_.Count; i++)
                if (ObjectIndexOf(i) == objectIndex)
                    return i;
            return -1;
        }

        public IEnumerator<Frame> GetEnumerator() { return frames_.GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
