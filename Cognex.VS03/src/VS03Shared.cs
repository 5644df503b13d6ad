/*
 * Enums and marshalled event structs that host and sensor both use, with a few small helpers. Many
 * enums give one value several names: GadgetConfigTriggerMode.OnCamera, Freerun and Internal all
 * equal FreeRun, so comparisons treat them as one value. A switch cannot list two such names as
 * separate cases. Enum.ToString on an aliased value may return any of its names.
 */
using System;
using System.Runtime.InteropServices;

// Types shared by host and sensor. Aliases follow the real members: one value, several names.
namespace Cognex.VS03Shared
{
    public enum ShapeType { Circle, Rectangle, eCircular = Circle, CircularAnnulus = Circle, eRectangular = Rectangle, Square = Rectangle }
    public enum EdgeSelectionModeEnum { FirstEdge, LastEdge, StrongestEdge, BestEdge }
    public enum SingleEdgeSelectionModeEnum { First, Last, Best, WithGreatestContrast, FirstEdge = First }
    public enum EdgePolarity { White2Black, Black2White, Either, LightToDark = White2Black, DarkToLight = Black2White }
    public enum BlobObjectColour { Bright, Dark, BrightAndDark, White = Bright }
    public enum GadgetConfigTriggerMode
    {
        External, FreeRun,
        Freerun = FreeRun, Free = FreeRun, Continuous = FreeRun, Internal = FreeRun, Locate = FreeRun, PartFinder = FreeRun,
        NotTriggered = FreeRun, Software = FreeRun, None = FreeRun, OnCamera = FreeRun
    }
    public enum RetrainResult { Success, NoImage, Failed }
    public enum ResolutionEnum { Default, VGA, VGAWide }
    public enum CompatibilityFailureCause
    {
        kDescriptionRequired, TooOld, TooNew, Internal, SensorCount, IOMode, FactoryFloorProtocols, OldPersonality,
        SENSOR_TOO_SLOW, PERSONALITY_DIFFERENCES, FLAGS
    }
    public enum CapabilityEnum { CapabilityEnumKaraoke = 1 }
    public enum JobChangeResult { Success, Failed }
    public enum FtpStatus { Disconnected, Connected, Failed }
    public enum ImageType { Simple, Rle }

    /// <summary>
    /// Sequential layout with Pack = 4 places each long at a 4-byte boundary, so ProductionEvent is
    /// 4 + 8 + 8 + 8 = 28 bytes and ContinuousModeEvent is 12. Field order and packing fix the
    /// bytes that are marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct ProductionEvent { public int numCustomCoils; public long inspections; public long passed; public long failed; }
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct ContinuousModeEvent { public int numCustomCoils; public long inspections; }
    /// <summary>
    /// The enum field marshals as its underlying int, so this struct is 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct FtpChangedEvent { public int connection; public FtpStatus status; }
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct JobChangedEvent { public int JobNumber; public int jobChangeCount; public JobChangeResult Error; }
}

namespace Cognex.AcquireShared
{
    public enum IllumMode { Off, On }
}

namespace Cognex.Utilities
{
    public enum ImageStyle
    {
        Normal, Highlighted, Disabled, Sheer,
        normal = Normal, active = Highlighted, Dragged = Highlighted, Feedback = Highlighted, Blue = Highlighted,
        Selected = Disabled, Edit = Disabled, BlueGreenDash = Disabled,
        grayed = Sheer, Hidden = Sheer, Frozen = Sheer, Green = Sheer
    }
}

namespace Cognex.VS03
{
    /// <summary>What an edit needs: nothing, a run, or a snap (which runs too).</summary>
    [Flags]
    public enum DocumentRunMode
    {
        /// <summary>
        /// Snap (3) includes the Run bit (1), so Snap &amp; Run == Run and a test for Run also
        /// matches Snap, while None (0) matches neither.
        /// </summary>
        None = 0, Run = 1, Snap = 3,
        /// <summary>
        /// These names are 0, and HasFlag with a zero argument returns true for every mode.
        /// </summary>
        Any = None, Doesnt = None,
        Edit = Run, Running = Run, Editing = Run, EditMode = Run, Stopped = Run, Configuration = Run, Inspection = Run,
        LiveHardware = Run, SoftwareTest = Run, Async = Run,
        Setup = Snap, Raw = Snap, MustbeOnline = Snap, Retraining = Snap, NeedsTraining = Snap, Input = Snap, Both = Snap,
        Design = Snap, OnlyCurrent = Snap
    }

    public enum UserLevel { User, Developer }

    /// <summary>A range of a degree of freedom as a combo box item.</summary>
    internal class DofItem { public double range; }

    /// <summary>Record types of the hex flash images (type byte of each record).</summary>
    internal static class SRecordTypes
    {
        /// <summary>
        /// Only these three record types have a constant here.
        /// </summary>
        public const byte Data = 0;
        public const byte EndOfFile = 1;
        public const byte ExtendedAddress = 4;
    }

    /// <summary>Sensor models by product identity: the models of this family count from 1024.</summary>
    internal static class CheckerModels
    {
        /// <summary>
        /// True only for an identity of at least 1024 with a non-null version; the version's value
        /// is not compared. For example, 1023 gives false, 1024 with any version gives true, and a
        /// null version gives false.
        /// </summary>
        public static bool DoesSupportFirmware(int productIdentity, Version firmwareVersion)
        {
            return productIdentity >= 1024 && firmwareVersion != null;
        }

        public static string ConvertIDToString(int productIdentity)
        {
            // Invariant culture keeps the digits independent of the user's locale: 1024 becomes
            // "1024".
            return productIdentity.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
