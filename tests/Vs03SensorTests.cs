/*
 * Checks how Sensor turns Rpc calls into XML requests and replies into values, using Link, an
 * ISensor that records the last request and answers with whatever Reply holds. Constructing a
 * Sensor already sends GetJobImageSize with message ID 3, and the default reply makes ImageSize
 * 800 × 480. Names and scalars go out as child elements, arrays as a list of element entries, and
 * ranges as min and max pairs. A Fault reply is thrown as an XmlRpcException carrying its number.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using Cognex.Checker.SDK.Core.RPC;
using Cognex.Utilities;
using Cognex.VS03;
using Xunit;
using XmlSerializable = Cognex.Utilities.XmlSerializable;

public class Vs03SensorTests
{
    // Stands for the sensor link: keeps the request, answers with the reply set for it.
    class Link : ISensor
    {
        public int MessageID;
        /// <summary>
        /// This default reply answers the GetJobImageSize request that the Sensor constructor
        /// sends.
        /// </summary>
        public string Sent, Reply = "<r><x>800</x><y>480</y></r>";
        public event EventHandler<SensorEventArgs> SensorEvent;
        public byte[] SendAndReceive(int messageID, byte[] bytes)
        {
            MessageID = messageID;
            Sent = Encoding.UTF8.GetString(bytes);
            return Encoding.UTF8.GetBytes(Reply);
        }
        public void Reset() { }
    }

    [Fact]
    public void RpcCallsGoOutAsXmlAndRepliesComeBack()
    {
        var link = new Link();
        var sensor = new Sensor(link);
        Assert.Equal(3, link.MessageID);
        Assert.Equal("<GetJobImageSize />", link.Sent);
        Assert.Equal(new Size(800, 480), sensor.ImageSize);

        // Reply is set before each call, because Link returns it for any request whatever was
        // sent.
        link.Reply = "<r />";
        sensor.Rpc.SetDetectorAngle("Edge1", 1.5);
        Assert.Equal("<SetDetectorAngle><name>Edge1</name><value>1.5</value></SetDetectorAngle>", link.Sent);
        link.Reply = "<r>true</r>";
        Assert.True(sensor.Rpc.SetJobs(new[] { "a", "b" }));
        Assert.Equal("<SetJobs><value><element>a</element><element>b</element></value></SetJobs>", link.Sent);
        sensor.Rpc.SetPfContourDetectorXRange("Pf1", new RangeD(-2, 3));
        Assert.Equal("<SetPfContourDetectorXRange><name>Pf1</name><value><min>-2</min><max>3</max></value></SetPfContourDetectorXRange>", link.Sent);

        link.Reply = "<r>5</r>";
        Assert.Equal(5, sensor.GetNumJobSlots());
        link.Reply = "<r><min>-1</min><max>4</max></r>";
        RangeD range = sensor.Rpc.GetPfContourDetectorYRange("Pf1");
        Assert.Equal(-1, range.min);
        Assert.Equal(4, range.max);
        // A personality list that includes 4G7C makes SupportsColor return true.
        link.Reply = "<r><element>4G7</element><element>4G7C</element></r>";
        Assert.True(sensor.SupportsColor());
    }

    [Fact]
    public void FaultReplyIsThrown()
    {
        var link = new Link();
        var sensor = new Sensor(link);
        // The number inside Fault, 12, comes back as the exception's ErrorCode.
        link.Reply = "<Fault>12</Fault>";
        var ex = Assert.Throws<XmlRpcException>(() => sensor.Rpc.GetNumJobSlots());
        Assert.Equal(12, ex.ErrorCode);
    }
}
