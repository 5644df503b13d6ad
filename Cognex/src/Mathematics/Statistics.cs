/*
 * Holds summary figures for a run of samples: current value, minimum, maximum, sum, count and a
 * moving average. Every figure is a plain read/write property with no update logic, so whatever
 * feeds samples must keep them consistent with each other. Reset returns every figure except the
 * current sample to its starting state. Mean is derived from Sum and Count on each read.
 */
using System;

namespace Cognex.Mathematics {
    /// <summary>
    /// Statistics - running stats on a portion of a signal
    /// </summary>
    [Serializable]
    public class Statistics : Utilities.XmlSerializable {
        /// <summary>
        /// Reset the statistics to empty, as if just constructed
        /// NB: min is set very high so a new sample is always less than min
        /// </summary>
        public void Reset() {
            // Max starts at the smallest double and Min at the largest, so the first sample
            // compared against them replaces both. Cur is not reset.
            max_ = double.MinValue;
            min_ = double.MaxValue;
            sum_ = 0;
            count_ = 0;
            movingAverage_ = 0;
        }

        /// <summary>
        /// Cur starts at double.MinValue, so before any sample is stored it reads as that value
        /// rather than 0.
        /// </summary>
        private double cur_ = double.MinValue;
        private double max_ = double.MinValue;
        private double min_ = double.MaxValue;
        private double sum_;
        private int count_;
        private double movingAverage_;
        public Statistics() {}

        /// <summary>
        /// Return the number of samples in the stats
        /// </summary>
        public int Count {
            get{return count_;}
            set{count_ = value;}
        }

        /// <summary>
        /// Return the sum of all the samples
        /// </summary>
        public double Sum {
            get{return sum_;}
            set{sum_ = value;}
        }

        /// <summary>
        /// Return the arithmetic mean of all the samples.
        /// </summary>
        public double Mean {
            // With Count 0 this is a floating-point 0/0, which yields NaN rather than throwing.
            get{return Sum/Count;}
        }

        /// <summary>
        /// Return the current sample
        /// </summary>
        public double Cur {
            get{return cur_;}
            set{cur_ = value;}
        }

        /// <summary>
        /// Return the minimum value found so far over all the samples.
        /// </summary>
        public double Min {
            get{return min_;}
            set{min_ = value;}
        }

        /// <summary>
        /// Return the maximimum value found so far over all the samples.
        /// </summary>
        public double Max {
            get{return max_;}
            set{max_ = value;}
        }

        public double MovingAverage {
            get{return movingAverage_;}
            set{movingAverage_ = value;}
        }
    }
}
