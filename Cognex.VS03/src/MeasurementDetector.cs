namespace Cognex.VS03 {
    using System;
    using Cognex.VS03Shared;

    /// <summary>
    /// Measurement detectors measures positions or distances between two
    /// detected objects, on one or more edges.
    /// 
    /// @sa CircleMeasurementDetector
    /// @sa LinearMeasurementDetector
    /// @sa SensorX::GetMeasurementStatus
    /// </summary>

    [Serializable]
    public abstract class MeasurementDetector : Detector {
        /// <summary>
        /// Property for the high threshold value used when making this measurement.
        /// The value ranges from 0 to 100. The value can be negative when the
        /// product surroundings are brighter than the product being gauged.
        /// </summary>

        public int ThresholdHigh {
            get { return thresholdHigh_; }
            set {
                if (value != thresholdHigh_) {
                    thresholdHigh_ = value;
                    SensorX.Rpc.SetMeasurementDetectorThresholdHigh(Id, thresholdHigh_);
                    if (LocalSensor != SensorX) {
                        LocalSensor.Rpc.SetMeasurementDetectorThresholdHigh(Id, thresholdHigh_);
                    }
                    OnPropertyChanged("ThresholdHigh", DocumentRunMode.Inspection, true);
                }
            }
        }
        private int thresholdHigh_ = 70;


        /// <summary>
        /// The base detector class has a virtual NeedRedraw method and this override
        /// causes the line endpoints to be redrawn when the blade cursor
        /// moves, which would otherwise not cause a redraw.
        /// </summary>

        protected override bool NeedRedraw(object hitInfo) {
            CaliperHitKind hitKind = (CaliperHitKind)hitInfo;
            return hitKind == CaliperHitKind.LeftBlade
                || hitKind == CaliperHitKind.RightBlade;
        }


        /// <summary>
        /// Installs this class into the specified sensor's defintion.
        /// </summary>

        internal override void Download(Sensor sensor) {
            base.Download(sensor);
            sensor.Rpc.SetMeasurementDetectorThresholdHigh(Id, thresholdHigh_);
        }


        /// <summary>
        /// Refreshes this class with settings from a sensor's current definition.
        /// </summary>

        internal override void Upload(Sensor sensor) {
            base.Upload(sensor);
            // Do not propagate, because (in offline mode, at least) this method
            // is called for all sensors with the same setup.
            RefreshThresholdHighFrom(sensor, false);
        }


        /// <summary>
        /// Refresh just the threshold property.
        /// </summary>

        protected void RefreshThresholdHighFrom(Sensor sensor, bool propagate) {
            int oldThresholdHigh = thresholdHigh_;
            thresholdHigh_ = sensor.Rpc.GetMeasurementDetectorThresholdHigh(Id);

            if (propagate && thresholdHigh_ != oldThresholdHigh) {
                if (Document != null) {  // != null if link to document
                    if (sensor != SensorX) {
                        SensorX.Rpc.SetMeasurementDetectorThresholdHigh(Id, thresholdHigh_);
                    }

                    if (sensor != LocalSensor) {
                        LocalSensor.Rpc.SetMeasurementDetectorThresholdHigh(Id, thresholdHigh_);
                    }
                }
                OnPropertyChanged("ThresholdHigh", DocumentRunMode.Inspection, true);
            }
        }
    }
}
