using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Cognex.Checker.SDK.Core.RPC;

namespace Cognex.Utilities
{
	[Serializable()]
	public abstract class XmlSerializable : IXmlSerializable
	{
        static XmlSerializable()
        {
            surrogates_ = new Dictionary<Type, Type>();
            surrogates_.Add(typeof(System.Drawing.Point), typeof(PointXmlSerializationSurrogate));
            surrogates_.Add(typeof(System.Drawing.Size), typeof(SizeXmlSerializationSurrogate));
            surrogates_.Add(typeof(System.Drawing.Rectangle), typeof(RectangleXmlSerializationSurrogate));
            surrogates_.Add(typeof(Version), typeof(VersionXmlSerializationSurrogate));
        }

        #region IXmlSerializable Members

        // Maintain a dictionary of surrogate types. We distinguish
        // surrogate types and actual types in this way so when we
        // dynamically create instances of our actual types, we can
        // check against this dictionary and dynamically instantiate
        // a surrogate in its place, reading the value from the stream
        // and returning it to the original type, which type doesn't
        // have to be serializable nor have a default constructor.
		private static Dictionary<Type, Type> surrogates_;

#pragma warning disable 1591
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
#pragma warning restore 1591

        /// <summary>
        /// Returns true if the specified type is a primitive value or
        /// closely relates to such a value (i.e. enum, string).
        /// </summary>
        private static bool isPrimitive(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string);
        }

        /// <summary>
        /// This method is useful for deserializing built-in .Net object
        /// types that don't make use of this base type or
        /// IXmlSerializable but have their own XmlSerializers defined
        /// for them.
        /// </summary>
        /// <param name="reader">Xml stream to read from</param>
        /// <param name="objType">Type of serialized object</param>
        /// <returns>An instance of the read object</returns>
        public static object DeserializeObject(XmlReader reader, Type objType)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (objType == null)
            {
                throw new ArgumentNullException("objType");
            }

            #region C# built-in object types for which we have our own serializers

            if (objType.IsEnum)
            {
                string elem = reader.ReadElementString();
                return Enum.Parse(objType, elem);
            }
            if (objType == typeof(System.DateTime))
            {
                string elem = reader.ReadElementString();
                return XmlConvert.ToDateTime(elem, XmlDateTimeSerializationMode.Local);
            }
            if (objType == typeof(System.Boolean))
            {
                string elem = reader.ReadElementString();
                return XmlConvert.ToBoolean(elem);
            }

            if (objType.IsPrimitive)
            {
                string elem = reader.ReadElementString();
                return Convert.ChangeType(elem, objType, System.Globalization.CultureInfo.InvariantCulture);
            }

            if (objType == typeof(string))
            {
                return reader.ReadElementString();
            }

            #endregion

            if (objType.IsArray)
            {
                System.Collections.ArrayList items =
                    new System.Collections.ArrayList();

                Type elemType = objType.GetElementType();
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return items.ToArray(elemType);
                }
                reader.Read();
                while (reader.Name == "element")
                {
                    items.Add(DeserializeObject(reader, elemType));
                }
                reader.ReadEndElement();
                return items.ToArray(elemType);
            }

            if (typeof(IXmlSerializable).IsAssignableFrom(objType))
            {
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return null;
                }
                IXmlSerializable newObj =
                    Activator.CreateInstance(objType) as IXmlSerializable;

                newObj.ReadXml(reader);
                return newObj;
            }

            Type surrogateType;
            surrogates_.TryGetValue(objType, out surrogateType);
            if (surrogateType != null)
            {
                IXmlSerializationSurrogate surrogate =
                    Activator.CreateInstance(surrogateType) as IXmlSerializationSurrogate;

                return surrogate.ReadXml(reader);
            }

            return null;
        }

        /// <summary>
        /// This method is useful for serializing known built-in .Net
        /// object types that don't make use of this base type or
        /// IXmlSerializable but have their own XmlSerializers defined for them.
        /// </summary>
        /// <param name="obj">Object to serialize</param>
        /// <param name="name">Node name of serialized object</param>
        /// <param name="writer">Xml stream to write to</param>
        public static void SerializeObject(object obj, string name,
            XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (obj == null)
            {
                writer.WriteElementString(name, null);
                return;
            }

            Type objType = obj.GetType();

            if (objType == typeof(System.Boolean))
            {
                writer.WriteElementString(name, XmlConvert.ToString((bool) obj));
                return;
            }

            if (objType == typeof(System.Double))
            {
                writer.WriteElementString(name, XmlConvert.ToString((double) obj));
                return;
            }

            if (objType == typeof(System.DateTime))
            {
                writer.WriteElementString(name, XmlConvert.ToString((System.DateTime)obj, XmlDateTimeSerializationMode.Utc));
                return;
            }

            if (isPrimitive(objType))
            {
                writer.WriteElementString(name, Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture));
                return;
            }

            if (objType.IsArray)
            {
                writer.WriteStartElement(name);
                foreach (object value in (Array) obj)
                {
                    SerializeObject(value, "element", writer);
                }
                writer.WriteEndElement();
                return;
            }

            IXmlSerializable xmlObj = obj as IXmlSerializable;
            if (xmlObj != null)
            {
                writer.WriteStartElement(name);
                xmlObj.WriteXml(writer);
                writer.WriteEndElement();
                return;
            }

            Type surrogateType;
            surrogates_.TryGetValue(objType, out surrogateType);
            if (surrogateType != null)
            {
                IXmlSerializationSurrogate surrogate =
                    Activator.CreateInstance(surrogateType) as IXmlSerializationSurrogate;

                writer.WriteStartElement(name);
                surrogate.WriteXml(obj, writer);
                writer.WriteEndElement();
                return;
            }
        }

        /// <summary>
        /// Deserializes an object of 'this' type from the serialized
        /// representation of an object of that type. This method is
        /// intended to be called by a derived type and not an external
        /// caller.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            reader.ReadStartElement();
            while (reader.NodeType == XmlNodeType.Element)
            {
                string element = reader.Name;
                bool found = false;
                foreach (FieldInfo field in GetType().GetFields(
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    string fieldName = field.Name;
                    if (field.IsPrivate && fieldName.EndsWith("_", StringComparison.Ordinal))
                    {
                        fieldName = fieldName.Remove(fieldName.Length - 1);
                    }
                    if (String.Compare(fieldName, element,
                        StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        object obj = DeserializeObject(reader, field.FieldType);
                        field.SetValue(this, obj);
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// The base implementation of WriteXml that serializes obj of
        /// 'this' type into xml data that is appended to the specified
        /// XmlWriter
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            foreach (FieldInfo field in GetType().GetFields(
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (field.FieldType.IsSubclassOf(typeof(MulticastDelegate)))
                {
                    continue;
                }
                string fieldName = field.Name;
                if (field.IsPrivate && fieldName.EndsWith("_", StringComparison.Ordinal))
                {
                    fieldName = fieldName.Remove(fieldName.Length - 1);
                }
                SerializeObject(field.GetValue(this), fieldName, writer);
            }
        }

        #endregion
    }
}
