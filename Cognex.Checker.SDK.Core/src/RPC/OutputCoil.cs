/*
 * A serializable output coil with a type and a name. The four constants are the display names of
 * the built-in coils, which AcquisitionEvent also uses. When the name is empty, Name derives it
 * from the type and stores it, so later reads return the cached value.
 */
using System;
using System.Xml.Serialization;

namespace Cognex.Checker.SDK.Core.RPC
{
    internal class OutputCoil : XmlSerializable
    {
        public const string PARTDETECT = "Part Detect";
        public const string ALLPASS = "All Pass";
        public const string ANYFAIL = "Any Fail";
        public const string NULLCOIL = "None";

        public OutputCoilType type;
        protected string name;

        public OutputCoil() { }

        public OutputCoil(string name, OutputCoilType type)
        {
            this.name = name;
            this.type = type;
        }

        public string Name
        {
            get
            {
                // Only an exactly empty string triggers the lookup; a null name, as left by the
                // parameterless constructor, is returned as null. An empty name with an unlisted
                // type stays empty.
                if (name == String.Empty)
                {    
                    switch (type)
                    {
                        case (OutputCoilType.OutputCoilPartDetect):
                            this.name = PARTDETECT;
                            break;
                        case (OutputCoilType.OutputCoilAllPass):
                            this.name = ALLPASS;
                            break;
                        case (OutputCoilType.OutputCoilNotAllPass):
                            this.name = ANYFAIL;
                            break;
                        case (OutputCoilType.OutputCoilNull):
                            this.name = NULLCOIL;
                            break;
                        default:
                            break;
                    }
                }

                return name;
            }
        }
    }
}
