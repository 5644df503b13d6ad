/*
 * Wraps a sensor event payload whose bytes start with an AcquiredImageMessageHeader and continue
 * with raw pixels. The constructor checks the length, copies the header into a struct once, and
 * keeps the whole buffer and the pixel start offset. Consumers read Meta for the header and index
 * ImageData from ImageDataOffset.
 */
using System;
using Cognex.VS03Shared;
using Cognex.Mathematics;
using Cognex.Utilities;
using System.Runtime.InteropServices;
using AcquiredImageMessageHeader = Cognex.Checker.SDK.Core.AcquiredImageHeader;

namespace Cognex.VS03
{
    /// <summary>
    /// Arguments for the ImageAcquired event
    /// </summary>
    public class ImageAcquiredEventArgs : EventArgs
    {
        //
        // Note: The underlying ImageData property is an array of bytes which contains
        // an AcquiredImageMessageHeader object at the front, followed by the raw
        // image data.  This class represents getting to those two things in a nice way.
        //
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sea"></param>
        internal ImageAcquiredEventArgs(SensorEventArgs sea)
        {
            // Marshal.SizeOf gives the header's marshaled byte size, which is both the minimum
            // payload length and the offset where pixels begin.
            int headerSize = Marshal.SizeOf(typeof(AcquiredImageMessageHeader));
            // This check runs before the pointer read below, which would otherwise run past the
            // end of a null or short array.
            if (sea.Data == null || sea.Data.Length < headerSize)
                throw new ArgumentException("Image data is shorter than the acquired image message header.", "sea");

            // get the AcquiredImageMessageHeader
            // unsafe: needed to get the header object out of the data
            unsafe
            {
                // fixed pins the array so the garbage collector cannot move it while its first
                // bytes are reinterpreted as the header and copied by value into meta_.
                fixed (byte* p = sea.Data)
                    meta_ = *(AcquiredImageMessageHeader*)p;
            }

            // calculate the offset to the raw pixel data
            offset_ = headerSize;
            // store a reference to the full data
            data_ = sea.Data;
        }

        /// <summary>
        /// The AcquiredImageMetaData object
        /// </summary>
        public AcquiredImageMessageHeader Meta
        {
            get { return meta_; }
        }

        /// <summary>
        /// The image data
        /// </summary>
        public byte[] ImageData
        {
            // Returns the whole buffer, header included, so pixel reads must start at
            // ImageDataOffset.
            get { return data_; }
        }

        /// <summary>
        /// The offset of the image into ImageData
        /// </summary>
        public int ImageDataOffset
        {
            get { return offset_; }
        }

        #region member variables
        // The actual data
        private byte[] data_;
        // The meta data at the front of it
        private AcquiredImageMessageHeader meta_;
        // The offset in bytes where the image begins
        private Int32 offset_;
        #endregion

    }
}
