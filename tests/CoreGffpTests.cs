/*
 * Exercises the device protocol layer with real sockets and hand-built byte arrays. EnetGFFP sends
 * UDP frames to a local socket that plays the device, and the test answers with status frames
 * whose bits drive its Set and Cleared events. The image and result event arguments are parsed
 * from bodies that Conversion.StructToBytes assembles. Both parsers reject a body with event id 0
 * whose bytes are too few.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Cognex.Checker.SDK.Core;
using Cognex.Checker.SDK.Utilities;
using Xunit;

public class CoreGffpTests
{
    // The test plays the device on 127.0.0.1:7733, the port EnetGFFP sends its frames to.
    [Fact]
    public void FramesDriveTheBitsAndAdminBitsWriteTheSentFrame()
    {
        // The device socket is bound before Start, so the first frame EnetGFFP sends has a
        // receiver.
        using (var device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 7733)))
        using (var gffp = new EnetGFFP(IPAddress.Loopback, "cam"))
        using (var set = new AutoResetEvent(false))
        using (var cleared = new AutoResetEvent(false))
        {
            int sets = 0, clears = 0;
            // The handlers count calls and signal the test thread, because the events are raised
            // as frames arrive on the socket.
            gffp[EnetGFFP.TriggerReady].Set += s => { sets++; set.Set(); };
            gffp[EnetGFFP.TriggerReady].Cleared += s => { clears++; cleared.Set(); };
            // Values set before Start must show in the first frame sent.
            gffp[EnetGFFP.JobNumber].Value = 5;
            gffp[EnetGFFP.Input].Value = 0x010203;
            // Online may not be written from this side; setting it throws.
            Assert.Throws<InvalidOperationException>(() => gffp[EnetGFFP.Online].Value = 1);
            gffp.Start(null);

            // The timeout makes a missing frame fail the test instead of hanging it.
            device.Client.ReceiveTimeout = 5000;
            IPEndPoint host = null;
            byte[] sent = device.Receive(ref host);
            // Two leading bytes 0xAE 0x01, then Input 0x010203 as four big-endian bytes 0, 1, 2,
            // 3, then JobNumber 5.
            Assert.Equal(new byte[] { 0xAE, 0x01, 0, 1, 2, 3, 5 }, sent.Take(7));

            var frame = new byte[436];
            frame[2] = 0x01;                       // TriggerReady: byte 0, bit 0
            // Bytes 0x34 and 0x12 read little-endian give AcquisitionID 0x1234.
            frame[2 + 6] = 0x34; frame[2 + 7] = 0x12; // AcquisitionID: bytes 6-7
            device.Send(frame, frame.Length, host);
            // The same frame twice must raise Set only once: an event fires on a change of the
            // bit, not on every frame.
            device.Send(frame, frame.Length, host);
            Assert.True(set.WaitOne(5000));
            frame[2] = 0;
            device.Send(frame, frame.Length, host);
            Assert.True(cleared.WaitOne(5000));
            Assert.Equal(1, sets);
            Assert.Equal(1, clears);
            Assert.Equal(0u, gffp[EnetGFFP.TriggerReady].Value);
            Assert.Equal(0x1234u, gffp[EnetGFFP.AcquisitionID].Value);
        }
    }

    [Fact]
    public void ImageEventReadsItsHeader()
    {
        // A 3 x 2 header followed by six pixel bytes; the first is 7 and the last 9, so both ends
        // of ImageData after ImageDataOffset can be checked.
        var body = Conversion.StructToBytes(new AcquiredImageHeader { Width = 3, Height = 2, ImageType = AcquiredImageType.RunTimeImage })
            .Concat(new byte[] { 7, 0, 0, 0, 0, 9 }).ToArray();
        var args = new ImageAcquiredEventArgs(new CheckerEventArgs((int)CheckMateEventID.CheckMateAcquiredImageID, body));
        Assert.Equal(new Size(3, 2), args.ImageSize);
        Assert.Equal(AcquiredImageType.RunTimeImage, args.ImageType);
        Assert.Equal(7, args.ImageData[args.ImageDataOffset]);
        Assert.Equal(9, args.ImageData[args.ImageDataOffset + 5]);
        Assert.Throws<ArgumentException>(() => new ImageAcquiredEventArgs(new CheckerEventArgs(0, new byte[4])));
    }

    [Fact]
    public void ResultEventReadsEachSensorRecord()
    {
        var round = new SensorData { Type = GadgetDetectorType.CircleFinder, Flags = SensorDataFlag.Found | SensorDataFlag.Circle, SensorCenterX = 40 };
        var pass = new SensorData { Type = GadgetDetectorType.LocateEdge, Flags = SensorDataFlag.Pass, FeatureAngle = -15 };
        var body = Conversion.StructToBytes(new ResultDataHeader { NumOfSensors = 2 })
            .Concat(Conversion.StructToBytes(round)).Concat(Conversion.StructToBytes(pass)).ToArray();
        var args = new ResultDataEventArgs(new CheckerEventArgs((int)CheckMateEventID.CheckResultDataID, body));
        Assert.Equal(2, args.ResultDataHeader.NumOfSensors);
        // Found with Circle must give a nonzero result under the IsRoundGadget mask, and without
        // Pass a zero result under GadgetResult.Pass.
        Assert.NotEqual((SensorDataFlag)0, args.SensorData[0].Flags & SensorFlags.IsRoundGadget);
        Assert.Equal((SensorDataFlag)0, args.SensorData[0].Flags & GadgetResult.Pass);
        Assert.Equal(40, args.SensorData[0].SensorCenterX);
        Assert.Equal(GadgetDetectorType.LocateEdge, args.SensorData[1].Type);
        Assert.Equal(-15, args.SensorData[1].FeatureAngle);
        // A body one byte short of the header and two records is rejected.
        Assert.Throws<ArgumentException>(() => new ResultDataEventArgs(new CheckerEventArgs(0, body.Take(body.Length - 1).ToArray())));
    }
}
