/*
 * Holds a device's capabilities as an array of CapabilityEnum values plus a NumberOfOutputs, and
 * compares two such sets. The arrays are filled from an int array or from XML. ReadXml passes
 * whatever follows the capabilities element to NumberOfOutputs.ReadXml, so the two must appear in
 * that order. A null array is what the parameterless constructor leaves. IsSubClassOf treats it as
 * the empty set, and HasCapability returns false for it.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using Cognex.VS03Shared;
using System.Windows;

namespace Cognex.VS03
{
    public class CreatorCapabilities
    {
        public const string tagName = "creatorCapabilities";

        public VS03Shared.CapabilityEnum[] capabilities;

        public NumberOfOutputs noOfOutputs;

        public CreatorCapabilities()
        {
            ;
        }

        /// <summary>
        /// Each int is cast to CapabilityEnum without a range check, so values with no named member
        /// are kept as they are. A null caps throws NullReferenceException.
        /// </summary>
        public CreatorCapabilities(int[] caps, NumberOfOutputs numberOfOutputs)
        {
            capabilities = new VS03Shared.CapabilityEnum[caps.Length];

            for (int i = 0; i < caps.Length; ++i )
            {
                capabilities[i] = (VS03Shared.CapabilityEnum)caps[i];
            }

            noOfOutputs = numberOfOutputs;
        }
        public void ReadXml(XmlReader reader)
        {

            // On any other element nothing is read, and both fields keep their previous values.
            if (reader.Name != tagName)
            {
                return;
            }

            string progstring = reader.ReadElementString();

            char[] delimiters = { ' ' };
            // Text such as "3 7  12" yields 3, 7 and 12, because RemoveEmptyEntries drops the
            // empty piece between the two spaces. A non-numeric piece makes Convert.ToInt32 throw
            // FormatException.
            string[] capStrings = progstring.Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries);
            capabilities = new VS03Shared.CapabilityEnum[capStrings.Length];
            int i = 0;
            foreach (string s in capStrings)
            {
                int tmpCap = System.Convert.ToInt32(s);
                capabilities[i] = (VS03Shared.CapabilityEnum)tmpCap;
                i++;
            }

            // read numberOfOutputs
            noOfOutputs = new NumberOfOutputs();
            // ReadElementString has already moved the reader past the capabilities element, so
            // this reads what follows it.
            noOfOutputs.ReadXml(reader);

        }

        public enum SubsetResult
        {
            NotSubset = 0,
            Equals = 1,
            Subset = 2
        }
        /// <summary>
        /// Looks up each of this array's values in the other array with Array.IndexOf, and order is
        /// ignored. For example, {2,1} against {1,2,3} gives Subset, and against {1,2} gives
        /// Equals.
        /// </summary>
        public SubsetResult IsSubClassOf(CreatorCapabilities other)
        {
            // a set with no elements (i.e. null) is a subset of
            // every other set, including the null set
            if (other.capabilities == null)
            {
                if (this.capabilities == null)
                {
                    return SubsetResult.Equals;
                }
                else
                {
                    return SubsetResult.NotSubset;
                }
            }
            if (this.capabilities == null)
            {
                return SubsetResult.Subset;
            }
            // this array contains a set of capabilities and it must be
            // shown that it is contained within the set of capabilities
            // contained within other (i.e. this count <= other count)
            for (int i = 0; i < this.capabilities.Length; i++)
            {
                if (-1 == Array.IndexOf(other.capabilities, this.capabilities[i]))
                {
                    return SubsetResult.NotSubset;
                }
            }

            // Once every element has been found, the lengths alone decide the result, so
            // duplicates count: {1,1} against {1,2} gives Equals.
            return (this.capabilities.Length == other.capabilities.Length) ? SubsetResult.Equals : SubsetResult.Subset;
        }

        public bool HasCapability( CapabilityEnum cap )
        {
            return ( capabilities != null && Array.IndexOf( capabilities, cap) != -1);
        }
    }
}
