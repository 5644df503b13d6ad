/*
 * Checks that XmlSerializable maps enum aliases to one value: LowerRight, once written and read
 * back, becomes BottomRight, and the element text Setup reads as Snap while Edit reads as Run.
 * Read moves the XmlReader onto the root element with MoveToContent before passing it to
 * DeserializeObject.
 */
using System.IO;
using System.Xml;
using Cognex.Utilities;
using Cognex.VS03;
using Xunit;

public class Vs03EnumTests
{
    [Fact]
    public void EnumAliasesAreWrittenAndReadBack()
    {
        var sw = new StringWriter();
        using (var w = XmlWriter.Create(sw, new XmlWriterSettings { OmitXmlDeclaration = true }))
            XmlSerializable.SerializeObject(SearchBoxCorner.LowerRight, "corner", w);
        Assert.Equal(SearchBoxCorner.BottomRight, Read<SearchBoxCorner>(sw.ToString()));
        Assert.Equal(DocumentRunMode.Snap, Read<DocumentRunMode>("<m>Setup</m>"));
        Assert.Equal(DocumentRunMode.Run, Read<DocumentRunMode>("<m>Edit</m>"));
    }

    static T Read<T>(string xml)
    {
        var r = XmlReader.Create(new StringReader(xml));
        r.MoveToContent();
        return (T)XmlSerializable.DeserializeObject(r, typeof(T));
    }
}
