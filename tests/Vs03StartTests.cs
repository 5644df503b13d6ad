using System;
using System.IO;
using System.Linq;
using Cognex.CheckMate;
using Cognex.Utilities;
using Cognex.VS03;
using Xunit;

// The program's start against the stand-in sensor (stubs/SensorDevice), started on free loopback ports.
public class Vs03StartTests : IDisposable
{
    readonly StandInSensor standIn_ = new StandInSensor("VS1 -firmware 8.0.0.0 -password pw");
    Sensor sensor_ { get { return standIn_.Sensor; } }

    public void Dispose()
    {
        standIn_.Dispose();
    }

    [Fact]
    public void OlderFirmwareIsUpgradedWithTheProgramsFile()
    {
        FirmwareResponsible firmware = new FirmwareResponsible(new Platform(), null);
        Assert.Equal(ModelAndAppCompatibility.Upgrade, firmware.CheckFirmwareCompatibility(UserLevel.Developer, sensor_));
        using (Stream s = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CheckMate.hex")))
            new FlashUploader().ProgramFlash(sensor_, s, true);
        Assert.Equal(new Version(8, 1, 271, 0), sensor_.FirmwareVersion);
    }

    [Fact]
    public void DetectorAddedToTheDocumentIsOnTheSensor()
    {
        CheckerDoc doc = new CheckerDoc(sensor_, false);
        doc.Detectors.Add(new ContrastDetector());
        Assert.Equal(new[] { doc.Detectors[0].Name }, sensor_.Rpc.ListDetectors().Select(d => d.Name));
        Assert.Equal("Contrast1", doc.Detectors[0].Name);
    }
}
