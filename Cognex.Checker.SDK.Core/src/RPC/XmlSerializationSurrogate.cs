/*
 * Surrogates that read and write System.Drawing Point, Size and Rectangle values and
 * System.Version values as XML, formatting numbers with the invariant culture. Point and Size each
 * write x and y child elements. Rectangle nests a Point under origin and a Size under size by
 * reusing those two surrogates. Each ReadXml steps into the element it is positioned on, while
 * each WriteXml writes only the contents, so the caller writes the outer element.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Globalization;

namespace Cognex.Checker.SDK.Core.RPC
{
    public class PointXmlSerializationSurrogate : IXmlSerializationSurrogate
    {
        public object ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            // ReadElementString checks the element name, so x must come before y, or reading
            // throws.
            int x = int.Parse(reader.ReadElementString("x"), CultureInfo.InvariantCulture);
            int y = int.Parse(reader.ReadElementString("y"), CultureInfo.InvariantCulture);
            reader.ReadEndElement();
            return new Point(x, y);
        }
        public void WriteXml(object obj, XmlWriter writer)
        {
            Point p = (Point)obj;
            writer.WriteElementString("x", p.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("y", p.Y.ToString(CultureInfo.InvariantCulture));
        }
    }

    public class SizeXmlSerializationSurrogate : IXmlSerializationSurrogate
    {
        public object ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            // Size reuses the x and y names for Width and Height; for example, Size(640, 480) is
            // written as x=640 and y=480.
            int x = int.Parse(reader.ReadElementString("x"), CultureInfo.InvariantCulture);
            int y = int.Parse(reader.ReadElementString("y"), CultureInfo.InvariantCulture);
            reader.ReadEndElement();
            return new Size(x, y);
        }
        public void WriteXml(object obj, XmlWriter writer)
        {
            Size s = (Size)obj;
            writer.WriteElementString("x", s.Width.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("y", s.Height.ToString(CultureInfo.InvariantCulture));
        }
    }

    public class RectangleXmlSerializationSurrogate : IXmlSerializationSurrogate
    {
        public object ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            // Each inner surrogate consumes its own wrapper, origin and then size, with a
            // parameterless ReadStartElement, so those names are not checked but their order is.
            Point p = (Point)new PointXmlSerializationSurrogate().ReadXml(reader);
            Size s = (Size)new SizeXmlSerializationSurrogate().ReadXml(reader);
            reader.ReadEndElement();
            return new Rectangle(p, s);
        }
        public void WriteXml(object obj, XmlWriter writer)
        {
            Rectangle r = (Rectangle)obj;
            writer.WriteStartElement("origin");
            new PointXmlSerializationSurrogate().WriteXml(r.Location, writer);
            writer.WriteEndElement();
            writer.WriteStartElement("size");
            new SizeXmlSerializationSurrogate().WriteXml(r.Size, writer);
            writer.WriteEndElement();
        }
    }

    public class VersionXmlSerializationSurrogate : IXmlSerializationSurrogate
    {
        public object ReadXml(XmlReader reader)
        {
            string versionString = reader.ReadElementContentAsString();
            // An empty element gives new Version(), which is 0.0; "1.2.3" parses to a three-part
            // Version, and malformed text throws.
            if (!string.IsNullOrEmpty(versionString))
                return new Version(versionString);
            else
                return new Version();
        }
        public void WriteXml(object obj, XmlWriter writer)
        {
            Version v = (Version)obj;
            // Version.ToString writes only the components that are defined, so a three-part
            // version comes back as three parts.
            writer.WriteString(v.ToString());
        }
    }
}
