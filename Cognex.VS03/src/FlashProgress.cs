/*
 * Decodes one packed integer of flash progress: mask 0x04000000 flags that the download finished,
 * and the low 24 bits carry the count of bytes written.
 */
namespace Cognex.VS03
{
    /// <summary>
    /// Class to instantiate to return to the caller the progress
    /// information for the flash of the sensor.
    /// </summary>
    public class FlashProgress
    {
        public FlashProgress( int value )
        {
            this.val_ = value;
        }

        /// <summary>
        /// Query whether the process has been downloaded to the sensor.
        /// </summary>
        public bool Downloaded
        {
            get
            {
                // check for DOWNLOADED bit
                return ( ( ( int )this.val_ & 0x04000000 ) != 0 );
            }
        }

        /// <summary>
        /// Query the number of bytes written to flash.
        /// </summary>
        public int BytesWritten
        {
            // For a value of 0x04000010 the mask keeps 0x10, so 16 bytes are reported while
            // Downloaded is true; bits above the low 24 never affect the count.
            get
            {
                // pull out byte count in lower 3 bytes
                return ( int )( ( int )this.val_ & 0x00ffffff );
            }
        }

        /// <summary>
        /// The raw packed value, assigned only by the constructor; both properties decode it on
        /// every read.
        /// </summary>
        private int val_;
    }
}
