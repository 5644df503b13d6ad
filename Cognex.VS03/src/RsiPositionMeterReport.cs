/*
 * Holds encoder position-meter output as plain public fields: X and Y minimum and maximum as
 * doubles and a rotation as an integer. It is meant to be filled from XML through its
 * XmlSerializable base.
 */
namespace Cognex.VS03
{
    using System;
    using Cognex.Utilities;

    /// <summary>
    /// Class to receive the output xml from the encoder position meter.
    /// Note that the name of the report class is the name of the file that is
    /// returned so do not change it.
    /// It is a requirement that all fields of this class be public.
    /// </summary>
    [Serializable]
    public sealed class RsiPositionMeterReport : XmlSerializable
    {
        public double xMin;
        public double xMax;
        public double yMin;
        public double yMax;
        public int rotation;
    }
}
