/*
 * Represents the fixed set of four acquisition trigger events, each pairing an output coil name
 * with its coil type. Instances come only from the internal constructor. The static factory
 * methods return shared entries of one static array, so repeated calls give back the same object.
 * Equality and hashing go by Name alone, so two events with the same name compare equal whatever
 * their type.
 */
using System;
using Cognex.Checker.SDK.Core;
using Cognex.Checker.SDK.Core.RPC;

namespace Cognex.Checker.SDK.Core
{
    /// <summary>
    /// Trigger mechanism that tells when to image the part (acquisition)
    /// </summary>
    public sealed class AcquisitionEvent
    {
        #region Private Members

        /// <summary>
        /// Trigger Mechanism Name
        /// </summary>
        private string name;

        /// <summary>
        /// Output coil type of the event
        /// </summary>
        private OutputCoilType type;

        /// <summary>
        /// True if the event is a coil
        /// </summary>
        private bool isCoil;

        #endregion

        #region Internal Methods

        internal AcquisitionEvent(string name, bool isCoil, OutputCoilType type)
        {
            this.name = name;
            this.isCoil = isCoil;
            this.type = type;
        }

        #endregion

        #region Public Properties

        public string Name
        {
            get { return name; }
        }

        public OutputCoilType Type
        {
            get { return type; }
        }


        #endregion

        #region overrides

        public override string ToString()
        {
            return name;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // The names are compared with string.Equals, so the match is ordinal and
            // case-sensitive, and Type is ignored.
            return (obj is AcquisitionEvent && ((AcquisitionEvent)obj).Name.Equals(this.Name));
        }

        public override int GetHashCode()
        {
            // Hashes the same field that Equals compares, so equal events always share a hash
            // code.
            return name.GetHashCode();
        }

        public static bool operator ==(AcquisitionEvent x, AcquisitionEvent y)
        {
            // Checks a null left operand by reference so Equals is never called on null; null ==
            // null gives true.
            if (Object.ReferenceEquals(x, null))
            {
                return Object.ReferenceEquals(y, null);
            }
            // Equals returns false for a null right operand, so x == null with x non-null is
            // false.
            return x.Equals(y);
        }

        public static bool operator !=(AcquisitionEvent x, AcquisitionEvent y)
        {
            return !(x == y);
        }

        #endregion


        #region AcquisitionEvents

        /// <summary>
        /// Each factory reads a fixed index of constantAcqEvents, so reordering that array changes
        /// what these methods return.
        /// </summary>
        public static AcquisitionEvent NULL()
        {
            return constantAcqEvents[0];
        }

        public static AcquisitionEvent PartDetect()
        {
            return constantAcqEvents[1];
        }

        public static AcquisitionEvent AllPass()
        {
            return constantAcqEvents[2];
        }

        public static AcquisitionEvent AnyFail()
        {
            return constantAcqEvents[3];
        }

        /// <summary>
        /// Index 0 is None, 1 is Part Detect, 2 is All Pass and 3 is Any Fail, whose coil type is
        /// OutputCoilNotAllPass; every entry passes false for isCoil.
        /// </summary>
        internal static readonly AcquisitionEvent[] constantAcqEvents = new AcquisitionEvent[4]
                        {
                             new AcquisitionEvent(OutputCoil.NULLCOIL, false, OutputCoilType.OutputCoilNull),
                             new AcquisitionEvent(OutputCoil.PARTDETECT, false, OutputCoilType.OutputCoilPartDetect),
                             new AcquisitionEvent(OutputCoil.ALLPASS, false, OutputCoilType.OutputCoilAllPass),
                             new AcquisitionEvent(OutputCoil.ANYFAIL, false, OutputCoilType.OutputCoilNotAllPass)
                        };
        #endregion
    }
}
