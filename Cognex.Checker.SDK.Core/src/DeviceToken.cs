/*
 * Holds the network identity of a discovered checker. The values are copied once from a
 * naming-service device record in the constructor and are then exposed read-only. Equality is
 * based only on the MAC address string, compared without regard to case, so two tokens with
 * different host names or IP addresses but the same MAC are equal.
 */
using System;
using System.Net;
using TelvarenCogNamerDevice = Cognex.Cnx.Net.Implementation.CnxCogNamerDevice;

namespace Cognex.Checker.SDK.Core
{
    /// <summary>
    /// Current network information about a checker
    /// </summary>
    public class DeviceToken
    {
        #region Constructors

        internal DeviceToken(TransportType transportType, TelvarenCogNamerDevice device)
        {
            // The device type is set to Checker no matter what the device record reports.
            this.deviceType_ = DeviceType.Checker;

            this.name_ = device.HostName;
            this.transportType_ = transportType;

            this.serialNumber_ = device.SerialNumber;
            // Spaces are removed so the model string can match a ModelEnum member name; for
            // example "A 1" becomes "A1".
            this.model_ = device.ModelNumber.Replace(" ", "");

            try
            {
                // If no member matches, or the string is empty, Enum.Parse throws
                // ArgumentException, which is swallowed. modelEnum_ then keeps the enum's default
                // value while model_ still holds the raw text.
                this.modelEnum_ = ((ModelEnum)Enum.Parse(typeof(ModelEnum), this.model_));
            }
            catch (ArgumentException)
            {
            }

            this.address_ = device.IPAddress;
            this.macAddress_ = device.MacAddress;
            this.macAddressLong_ = device.MacAddressLong;
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return this.name_;
        }

        /// <summary>Tokens of one device (the same MAC address) are equal.</summary>
        public override bool Equals(object obj)
        {
            DeviceToken other = obj as DeviceToken;
            // A null argument or one of another type fails the as-cast and gives false; two null
            // MAC strings count as equal.
            return other != null && String.Equals(other.macAddress_, this.macAddress_, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Upper-casing matches the case-insensitive Equals, so "aa" and "AA" hash alike; a
            // null MAC hashes as the empty string.
            return (this.macAddress_ ?? "").ToUpperInvariant().GetHashCode();
        }

        #endregion

        #region Properties

        public DeviceType Device
        {
            get { return this.deviceType_; }
        }

        public String Name
        {
            get { return this.name_; }
        }

        public TransportType Transport
        {
            get { return this.transportType_; }
        }

        public string SerialNumber
        {
            get { return this.serialNumber_; }
        }

        public string Model
        {
            get { return this.model_; }
        }

        public IPAddress IPAddress
        {
            get { return this.address_; }
        }

        public string MacAddress
        {
            get { return this.macAddress_; }
        }

        public Int64 MacAddressLong
        {
            get { return this.macAddressLong_; }
        }

        #endregion
        #region Fields

        #region internal to Core
        internal ModelEnum ModelEnum
        {
            get { return this.modelEnum_; }
        }
        #endregion

        private DeviceType deviceType_;
        private string model_;
        private ModelEnum modelEnum_;
        private string name_;
        private string serialNumber_;
        private TransportType transportType_;
        private IPAddress address_;
        private string macAddress_;
        private Int64 macAddressLong_;

        #endregion
    }
}
