using System;
using Cognex.Utilities;
using Cognex.VS03;
using Cognex.VS03Shared;

namespace Cognex.VS03
{
    public class EncoderCountChangedEventArgs : EventArgs
    {
        private int encoderCount_;
        private int encoderDelta_;
        internal EncoderCountChangedEventArgs(int encoderCount, int encoderDelta) {
            encoderCount_ = encoderCount;
            encoderDelta_ = encoderDelta;
        }
        public int EncoderCount { get { return encoderCount_; } }
        public int EncoderDelta { get { return encoderDelta_; } }
    }
    public class OutputFiredEventArgs : EventArgs
    {
        private int outputNumber_;
        internal OutputFiredEventArgs(SensorEventArgs sea) {
            outputNumber_ = System.BitConverter.ToInt32(sea.Data, 0);
        }
        public int OutputNumber { get { return outputNumber_; } }
    }
    public class OutputFallingEdgeEventArgs : EventArgs
    {
        private int outputNumber_;
        internal OutputFallingEdgeEventArgs(SensorEventArgs sea) {
            outputNumber_ = System.BitConverter.ToInt32(sea.Data, 0);
        }
        public int OutputNumber { get { return outputNumber_; } }
    }
    public class InputStatesEventArgs : EventArgs
    {
        private int state_;
        internal InputStatesEventArgs(SensorEventArgs sea) {
            state_ = System.BitConverter.ToInt32(sea.Data, 0);
        }
        public int States { get { return state_; } }
    }
    public class OutputStatesEventArgs : EventArgs
    {
        private int state_;
        internal OutputStatesEventArgs(SensorEventArgs sea) {
            state_ = System.BitConverter.ToInt32(sea.Data, 0);
        }
        public int States { get { return state_; } }
    }
    public class ContinuousStatsEventArgs : EventArgs
    {
        ContinuousModeEvent ev_;
        byte[] data_;
        internal ContinuousStatsEventArgs(SensorEventArgs sea) {
            ev_ = Utility.BytesToStruct<ContinuousModeEvent>(sea.Data);
            data_ = sea.Data;
        }
        public ContinuousModeEvent Stats { get { return ev_; } }
        public long GetSamples(int rungIndex) {
            return System.BitConverter.ToInt64(data_, System.Runtime.InteropServices.Marshal.SizeOf(typeof(ContinuousModeEvent)) + rungIndex*8);
        }
        public long GetTransitions(int rungIndex) {
            return System.BitConverter.ToInt64(data_, System.Runtime.InteropServices.Marshal.SizeOf(typeof(ContinuousModeEvent)) + ev_.numCustomCoils*8 + rungIndex*8);
        }
    }
    public class ProductionStatsEventArgs : EventArgs
    {
        ProductionEvent pe_;
        byte[] data_;
        internal ProductionStatsEventArgs(SensorEventArgs sea) {
            pe_ = Utility.BytesToStruct<ProductionEvent>(sea.Data);
            data_ = sea.Data;
        }
        public ProductionEvent Stats { get { return pe_; } }
        public long GetRungValue(int rungIndex) {
            if (data_.Length <= System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProductionEvent)) + rungIndex*8)
                return 0;
            return System.BitConverter.ToInt64(data_, System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProductionEvent)) + rungIndex*8);
        }
    }
    public class FtpStatesEventArgs : EventArgs
    {
        int conn_;
        FtpStatus status_;
        internal FtpStatesEventArgs(SensorEventArgs sea) {
            FtpChangedEvent ce = Utility.BytesToStruct<FtpChangedEvent>(sea.Data);
            conn_ = ce.connection;
            status_ = ce.status;
        }
        public int Connection { get { return conn_; } }
        public VS03Shared.FtpStatus Status { get { return status_; } }
    }
    public class Resolution
    {
        private Sensor sensor_;
        private ResolutionEnum imageResolution_;
        public delegate void ResolutionChangedHandler(object sender, System.ComponentModel.CancelEventArgs e);
        public event ResolutionChangedHandler ResolutionChanged;
        public Resolution(Sensor sensor)
        {
            sensor_ = sensor;
        }
        public ResolutionEnum ImageResolution
        {
            get { return imageResolution_; }
            set
            {
                if (imageResolution_ == value) return;
                if (null == ResolutionChanged) return;
                System.ComponentModel.CancelEventArgs a = new System.ComponentModel.CancelEventArgs();
                if (a.Cancel) return;
                imageResolution_ = value;
            }
        }
        public virtual void OnResolutionChanged(object sender, System.ComponentModel.CancelEventArgs e)
        {
            sensor_.UpdateGadgetConstants();
        }
    }
}
