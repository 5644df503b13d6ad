/*
 * Decodes a sensor statistics payload laid out as a run of packed OneToolExecTimeStat records
 * followed by one trailing Int32 acquisition time. The constructor derives the record count from
 * the payload length and unpacks each record into a Statistics object with its times scaled to
 * milliseconds. It then reads the trailing value. GetStatistics and AcquisitionTime only return
 * those stored results.
 */
using System;
using Cognex.Mathematics;
using System.Runtime.InteropServices;
using Cognex.Utilities;
using Cognex.VS03Shared;

namespace Cognex.VS03
{
    /// <summary>
    /// Object to pass information about when a new set of tool execution time 
    /// statistics are available from the sensor
    /// </summary>
    public class ToolExecTimeStatsArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sea"></param>
        public ToolExecTimeStatsArgs(SensorEventArgs sea)
        {
            // n is the number of tool statistics entries in the data
            int n = (sea.data_.Length - sizeof(Int32)) / Marshal.SizeOf(typeof(OneToolExecTimeStat));
            // create stats_
            stats_ = new Statistics[n];
            // With Pack = 4 each record is 28 bytes (five Int32 plus one Int64), so a 60-byte
            // payload gives n = (60 - 4) / 28 = 2. Leftover bytes from the integer division are
            // ignored.
            for (int i = 0; i < n; ++i)
            {
                // Records are read back to back from offset zero, with record i starting at i
                // times the record size, so the trailing Int32 is never read as part of a record.
                OneToolExecTimeStat stat = Utility.BytesToStruct<OneToolExecTimeStat>(sea.Data, i * Marshal.SizeOf(typeof(OneToolExecTimeStat)));
                // convert into stats_
                stats_[i] = new Statistics();
                // Count is copied unchanged; only the time fields below are scaled.
                stats_[i].Count = stat.count_;
                // Dividing by 100.0 turns a raw cur_ of 1234 into 12.34 milliseconds, and rounding
                // to two places keeps exactly that precision.
                stats_[i].Cur = Math.Round(stat.cur_ / 100.0, 2); // convert to milliseconds
                stats_[i].Min = Math.Round(stat.min_ / 100.0, 2); // convert to milliseconds
                stats_[i].Max = Math.Round(stat.max_ / 100.0, 2); // convert to milliseconds
                // sum_ is an Int64, and the division is done in double, so large totals are not
                // narrowed to Int32 on the way.
                stats_[i].Sum = Math.Round(stat.sum_ / 100.0, 2); // convert to milliseconds
                stats_[i].MovingAverage = Math.Round(stat.movingAverage_ / 100.0, 2); // convert to milliseconds
            }
            // acquisition time is stored after the stats_ in the data.
            // convert to milliseconds
            acquisitionTime_ = Utility.BytesToStruct<Int32>(sea.Data, sea.data_.Length - sizeof(Int32)) / 1000.0;
        }

        /// <summary>
        /// Get a statistics_ object for when the tool(s) was executed
        /// </summary>
        /// <returns>statistics_ array</returns>
        public Statistics[] GetStatistics()
        {
            // Returns the internal array itself, so a caller's changes to it are seen by every
            // other holder of these args.
            return stats_;
        }

        /// <summary>
        /// How long the sensor took to acquire the image, in milliseconds
        /// </summary>
        public double AcquisitionTime
        {
            // Set from the trailing Int32 divided by 1000.0, so a raw 25000 becomes 25.0.
            get { return acquisitionTime_; }
        }

        /// <summary>
        /// Number of frames the statistics are calculated over
        /// </summary>
        public Int32 NumberOfFrames
        {
            get { return numberOfFrames_; }
        }

        #region member variables

        /// <summary>
        /// Holds one entry per record, in the order the records appear in the payload.
        /// </summary>
        Statistics[] stats_;
        double acquisitionTime_;
        Int32 numberOfFrames_;
        
        #endregion

        #region internal structures
        /// <summary>
        /// struct to contain an execTimeStats structure
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct OneToolExecTimeStat
        {
            /// <summary>
            /// Number of frames the following stats are calculated over
            /// </summary>
            public Int32 count_;
            /// <summary>
            /// Execution time for last frame
            /// </summary>
            public Int32 cur_;
            /// <summary>
            /// Minimum time over the frames
            /// </summary>
            public Int32 min_;
            /// <summary>
            /// Maximum time over the frames
            /// </summary>
            public Int32 max_;
            /// <summary>
            /// Moving average time over the frames
            /// </summary>
            public Int32 movingAverage_;
            /// <summary>
            /// Summation of times over the frames
            /// </summary>
            public Int64 sum_;
        }
        #endregion

    } // end ToolExecTimeStatsArgs
}
