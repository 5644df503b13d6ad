using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections;
using System.Reflection;
using System.Globalization;
using System.Drawing;

namespace Cognex.Checker.SDK.Core.RPC
{
    /// <summary>
    /// A class implementing IXmlSerializable
    /// </summary>
    /// <remarks>
    /// <para>Serializable classes must derive from this class</para>
    /// An XML element is written for each field, and the fields are read from elements.
    /// </remarks>
    [Serializable]
    public abstract class XmlSerializable : IXmlSerializable
    {
        /// <summary>
        /// Surrogate serializer registry
        /// </summary>
        static Dictionary<Type, Type> surrogates_;

        /// <summary>
        /// Static constructor
        /// </summary>
        static XmlSerializable()
        {
            surrogates_ = new Dictionary<Type,Type>();
            surrogates_.Add(typeof(Point), typeof(PointXmlSerializationSurrogate));
            surrogates_.Add(typeof(Size), typeof(SizeXmlSerializationSurrogate));
            surrogates_.Add(typeof(Rectangle), typeof(RectangleXmlSerializationSurrogate));
            surrogates_.Add(typeof(Version), typeof(VersionXmlSerializationSurrogate));
        }
        /// <summary>
        /// Implements IXmlSerializable
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
        /// is the type a primitive type
        /// </summary>
        /// <param name="type">a type</param>
        /// <returns>true of the type is a primitive</returns>
        static bool isPrimitive(Type type)
        {
            return type.IsPrimitive || type.IsEnum || (type == typeof(String));
        }
        /// <summary>
        /// deserialize a text-only elementinto a primitive object
        /// </summary>
        /// <param name="reader">the XmlReader to read from</param>
        /// <param name="objType">the type of the primitive to deserialize into</param>
        /// <returns>the deserialized primitive</returns>
        public static object DeserializeObject(XmlReader reader, Type objType)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (objType == null)
                throw new ArgumentNullException("objType");

            if (objType.IsEnum)
                return Enum.Parse(objType, reader.ReadElementString());
            if (objType == typeof(DateTime))
                return XmlConvert.ToDateTime(reader.ReadElementString(), XmlDateTimeSerializationMode.Local);
            if (objType == typeof(Boolean))
                return XmlConvert.ToBoolean(reader.ReadElementString());
            if (objType.IsPrimitive)
                return Convert.ChangeType(reader.ReadElementString(), objType, CultureInfo.InvariantCulture);
            if (objType == typeof(String))
                return reader.ReadElementString();
            if (objType.IsArray)
            {
                ArrayList list = new ArrayList();
                Type elementType = objType.GetElementType();
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return list.ToArray(elementType);
                }
                reader.Read();

                while (reader.Name == "element")
                {
                    list.Add(DeserializeObject(reader, elementType));
                }

                reader.ReadEndElement();
                // Array should always be a type defined in the assembly,
                // which means it will have an elementType
                return list.ToArray(elementType);
            }
            if (typeof(IXmlSerializable).IsAssignableFrom(objType))
            {
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return null;
                }
                IXmlSerializable obj = Activator.CreateInstance(objType) as IXmlSerializable;
                obj.ReadXml(reader);
                return obj;
            }

            Type surrogateType;
            surrogates_.TryGetValue(objType, out surrogateType);
            if (surrogateType != null)
            {
                IXmlSerializationSurrogate obj = Activator.CreateInstance(surrogateType) as IXmlSerializationSurrogate;
                return obj.ReadXml(reader);
            }
            return null;
        }
        /// <summary>
        /// serialize an object to an element in the XML stream
        /// </summary>
        /// <param name="obj">the object to serialize</param>
        /// <param name="name">the element name</param>
        /// <param name="writer">the XmlWriter to write with</param>
        public static void SerializeObject(object obj, string name, XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            if (obj == null)
            {
                writer.WriteElementString(name, null);
                return;
            }

            Type objType = obj.GetType();

            if (objType == typeof(Boolean))
                writer.WriteElementString(name, XmlConvert.ToString((bool)obj));
			else if (objType == typeof(Double))
				writer.WriteElementString(name, XmlConvert.ToString((double)obj));
			else if (objType == typeof(DateTime))
                writer.WriteElementString(name, XmlConvert.ToString((DateTime)obj, XmlDateTimeSerializationMode.Utc));
            else if (isPrimitive(objType))
                writer.WriteElementString(name, Convert.ToString(obj, CultureInfo.InvariantCulture));
            else if (objType.IsArray)
            {
                writer.WriteStartElement(name);

                foreach (object item in obj as Array)
                    SerializeObject(item, "element", writer);
                
                writer.WriteEndElement();
            }
            else if (obj is IXmlSerializable)
            {
                writer.WriteStartElement(name);
                (obj as IXmlSerializable).WriteXml(writer);
                writer.WriteEndElement();
            }
            else
            {
                Type surrogateType;
                if (surrogates_.TryGetValue(objType, out surrogateType) && surrogateType != null)
                {
                    IXmlSerializationSurrogate surrogateObj = 
                        Activator.CreateInstance(surrogateType) as IXmlSerializationSurrogate;
                    writer.WriteStartElement(name);
                    surrogateObj.WriteXml(obj, writer);
                    writer.WriteEndElement();
                }
            }
        }
        /// <summary>
        /// implements IXmlSerializable
        /// </summary>
        /// <param name="reader">the XmlReader to read from</param>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            // move into the element content
            reader.ReadStartElement();

            while (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.Name;
                bool found = false;
                // look for a field with given name
                foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    string fixedName = field.Name;
                    if (field.IsPrivate)
                    {
                        // remove underscore on private member variables  
                        if (fixedName.EndsWith("_", StringComparison.Ordinal))
                            fixedName = fixedName.Remove(fixedName.Length - 1);
                    }
                    if (string.Compare(fixedName, name, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        object fieldValue = DeserializeObject(reader, field.FieldType);
                        field.SetValue(this, fieldValue);
                        found = true;
                        break;
                    }
                }
                // skip elements we can't deserialize
                if (!found)
                    reader.Skip();
            }

            reader.ReadEndElement();
        }
        /// <summary>
        /// implements IXmlSerializable
        /// </summary>
        /// <param name="writer">the XmlWriter to write with</param>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // skip multicast delegates
                if (field.FieldType.IsSubclassOf(typeof(MulticastDelegate)))
                    continue;
                
                string name = field.Name;
                // remove underscore on private member variable  
                if (field.IsPrivate && name.EndsWith("_", StringComparison.Ordinal))
                    name = name.Remove(name.Length - 1);
                SerializeObject(field.GetValue(this), name, writer);
            }
        }
    }
}
