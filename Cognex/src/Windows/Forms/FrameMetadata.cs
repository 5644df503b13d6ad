using System;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;

using Cognex.Utilities;

namespace Cognex.Windows.Forms
{
    /// <summary types="image_wrapper">
    /// Stores the information about a Frame's metadata.
    /// </summary>
    /// <typeparam name="TAcquiredImageType">The type of the AcquireImageType.</typeparam>
    /// <typeparam name="RecordModeType">The type of the RecordMode.</typeparam>
    [CLSCompliant(false)]
    public abstract class FrameMetadata<TAcquiredImageType, RecordModeType> : IFrameMetadata<TAcquiredImageType, RecordModeType>, IFrameMetadata, IXmlSerializable
    {
        #region Defaults
        static FrameMetadata()
        {
            xmlSerializedFields_ = new Dictionary<string, FieldInfo>();

            Type frameMetadataType = typeof(FrameMetadata<TAcquiredImageType, RecordModeType>);
            xmlSerializedFields_["timeStamp"] = frameMetadataType.GetField("timeStamp_", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            xmlSerializedFields_["encoderCount"] = frameMetadataType.GetField("encoderCount_", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            xmlSerializedFields_["frameNum"] = frameMetadataType.GetField("frameNum_", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            xmlSerializedFields_["userInputState"] = frameMetadataType.GetField("userInputState_", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            xmlSerializedFields_["type"] = frameMetadataType.GetField("type_", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            xmlSerializedFields_["isPartEpisodeStart"] = frameMetadataType.GetField("isPartEpisodeStart_", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            xmlSerializedFields_["jobSlotNumber"] = frameMetadataType.GetField("jobSlotNumber_", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            xmlSerializedFields_["rungIndex"] = frameMetadataType.GetField("rungIndex_", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            xmlSerializedFields_["recordMode"] = frameMetadataType.GetField("recordMode_", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            xmlSerializedFields_["whiteBalance"] = frameMetadataType.GetField("whiteBalance_", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            xmlSerializedFields_["windowMode"] = frameMetadataType.GetField("windowMode_", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        }

        // These will be -1 unless set by the field-specific constructor.
        private int encoderCount_ = -1;
        private int userInputState_ = -1;
        private ulong timeStamp_;
        private uint frameNum_;
        private int isPartEpisodeStart_ = -1;
        private int jobSlotNumber_ = -1;
        private int rungIndex_ = -1;
        private int recordMode_ = -1;
        private TAcquiredImageType type_;
        private Cognex.Utilities.WhiteBalance whiteBalance_ = new Cognex.Utilities.WhiteBalance(0, 0, 0, 0);
        private WindowModeType windowMode_;
        #endregion

        #region ToString

        /// <summary>
        /// Appends additional frame metadata info into the provided string builder
        /// </summary>
        /// <param name="sb"></param>
        protected abstract void OnAddCustomTooltipInfo(StringBuilder sb);

        /// <summary>
        /// Overridden to return tooltip strings including Frame Metadata
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            OnAddCustomTooltipInfo(sb);

            return sb.ToString();
        }
        #endregion

        #region Public

        /// <summary>
        /// Gets a value indicating whether or not "UniversalTimestamp" is present in the xml file.
        /// </summary>
        public virtual bool HasUniversalTimestamp
        {
            get { return false; }
        }

        
        /// <summary>
        /// Gets the universal date and time that the data was aquired
        /// </summary>
        [XmlElement("universalTimestamp")]
        public virtual System.DateTime UniversalTimestamp { get { return new DateTime(); } }

        
        /// <summary>
        /// Gets the timestamp from the frame.
        /// </summary>
        [XmlElement("timeStamp")]
        public ulong Timestamp
        { 
            get { return timeStamp_; } 
        }
        
        /// <summary>
        /// Gets the encoder count from the frame.
        /// </summary>
        [XmlElement("encoderCount")]
        public int EncoderCount
        {
            get { return encoderCount_; }
        }

        /// <summary>
        /// Gets the frame number from the frame.
        /// </summary>
        [XmlElement("frameNum")]
        public uint FrameNum
        {
            get { return frameNum_; }
        }

        /// <summary>
        /// Gets the user input state from the frame.
        /// </summary>
        [XmlElement("userInputState")]
        public int UserInputState
        {
            get { return userInputState_; }
        }

        /// <summary>
        /// Gets the acquired image type from the frame.
        /// </summary>
        [XmlElement("type")]
        public TAcquiredImageType AcquiredImageType
        {
            get { return type_; }
        }

        /// <summary>
        /// If true the frame is an Image Part Episode Start (also called Slot Start) 
        /// </summary>
        [XmlElement("isPartEpisodeStart")]
        public bool IsPartEpisodeStart
        {
            get { return isPartEpisodeStart_ != 0; }
        }

        /// <summary>
        /// Gets the job slot number from the frame.
        /// </summary>
        [XmlElement("jobSlotNumber")]
        public int JobSlotNumber
        {
            get { return jobSlotNumber_; }
        }

        /// <summary>
        /// Gets the rung index from the frame.
        /// </summary>
        [XmlElement("rungIndex")]
        public int RungIndex
        {
            get { return rungIndex_; }
        }

        /// <summary>
        /// Gets the record mode from the frame.
        /// </summary>
        [XmlElement("recordMode")]
        public RecordModeType RecordMode
        {
            get { return RecordModeFromInt(recordMode_); }
        } 


        /// <summary>
        /// Gets the whiteBalance info from the frame.
        /// </summary>
        [XmlElement("whiteBalance")]
        public Cognex.Utilities.WhiteBalance WhiteBalance
        {
            get { return whiteBalance_; }
        }

        /// <summary>
        /// Gets the window mode from the frame.
        /// </summary>
        [XmlElement("windowMode")]
        public WindowModeType WindowMode
        {
            get { return windowMode_; }
            set { windowMode_ = value; }
        }
        #endregion
                
        #region XMLSerialization

        /// <summary>
        /// Deserializes information about the FrameMetadata from a StreamReader.
        /// </summary>
        /// <param name="reader">The XmlReader to deserialize the information from.</param>
        private void ReadXmlContent(XmlReader reader)
        {
            // we can potentially have earlier versions of the frame metadata which did not include all of the supported fields normally present in the xml file.
            // we want to gracefully handle this where possible, so we will process any fields present in the xml and skip over the rest.
            while (reader.NodeType == XmlNodeType.Element)
            {
                string fieldName = reader.Name;

                if (xmlSerializedFields_.ContainsKey(fieldName))
                {
                    FieldInfo fieldInfo = xmlSerializedFields_[fieldName];
                    fieldInfo.SetValue(this, XmlSerializable.DeserializeObject(reader, fieldInfo.FieldType));
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        /// <summary>
        /// Serializes information about the FrameMetadata to a StreamWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter to write the information to.</param>
        private void WriteXmlContent(XmlWriter writer)
        {
            foreach (string fieldName in xmlSerializedFields_.Keys)
            {
                object fieldValue = xmlSerializedFields_[fieldName].GetValue(this);
                
                if (fieldValue != null)
                {
                    XmlSerializable.SerializeObject(fieldValue, fieldName, writer);
                }
            }
        }


        /// <summary>
        /// This method is reserved and should not be used. When implementing the IXmlSerializable interface, you should 
        /// return null from this method, and instead, if specifying a custom schema is required, apply the 
        /// System.Xml.Serialization.XmlSchemaProviderAttribute to the class.
        /// </summary>
        /// <returns>Returns null</returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Deserializes the object using the supplied reader.
        /// </summary>
        /// <param name="reader">The XmlReader stream from which the object is deserialized.</param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            reader.ReadStartElement();
            ReadXmlContent(reader);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Serializes the object using the supplied writer.
        /// </summary>
        /// <param name="writer">The XmlWriter stream to which the object is serialized.</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            WriteXmlContent(writer);
        }

        System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
        {
            return this.GetSchema();
        }  

        void System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            this.ReadXml(reader);
        }

        void System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            this.WriteXml(writer);
        }

        #endregion

        #region Protected 

        /// <summary>
        /// Construct a new FrameMetadata from the specified fields
        /// </summary>
        protected FrameMetadata()
        {
        }

        /// <summary>
        /// Construct a new FrameMetadata from the specified fields
        /// </summary>
        /// <param name="timestamp">Time stamp</param>
        /// <param name="encoderCount">Encoder count</param>
        /// <param name="frameNum">Frame number</param>
        /// <param name="userInputState">User input state</param>
        /// <param name="acquiredImageType">Acquired image type</param>
        /// <param name="isPartEpisodeStart">True if this frame is an image part episode start</param>
        /// <param name="jobSlotNumber">Job slot number</param>
        /// <param name="rungIndex">Rung index</param>
        /// <param name="recordMode">Record mode</param>
        /// <param name="whiteBalance">White balance info</param>
        /// <param name="windowMode">Window mode</param>
        protected FrameMetadata(ulong timestamp,
            int encoderCount,
            uint frameNum,
            int userInputState,
            TAcquiredImageType acquiredImageType,
            bool isPartEpisodeStart,
            int jobSlotNumber,
            int rungIndex,
            int recordMode,
            Cognex.Utilities.WhiteBalance whiteBalance,
            WindowModeType windowMode)
        {
            timeStamp_ = timestamp;
            encoderCount_ = encoderCount;
            frameNum_ = frameNum;
            userInputState_ = userInputState;
            type_ = acquiredImageType;
            isPartEpisodeStart_ = isPartEpisodeStart ? 1 : 0;
            jobSlotNumber_ = jobSlotNumber;
            rungIndex_ = rungIndex;
            recordMode_ = recordMode;
            whiteBalance_ = whiteBalance;
            windowMode_ = windowMode;
        }

        /// <summary>
        /// Converts from an int to a record mode.
        /// </summary>
        /// <param name="recordModeValue">An int representing a record mode.</param>
        /// <returns>The converted record mode.</returns>
        protected abstract RecordModeType RecordModeFromInt(int recordModeValue);
        #endregion

        #region Private
        // These fields are used by the XmlSerialization routines.
        protected static Dictionary<string, FieldInfo> xmlSerializedFields_;
        #endregion
    }
}
