// Stand-in for the maker's discovery library: the device kinds a discovery answer names.
namespace Cognex.Cnx.Net.Implementation
{
    /// <summary>Device kinds; CheckerBase..CheckerLast is the range of checkers, 0x600..0x6FF that of sensors
    /// (the two sensor lists of the program name the same five kinds).</summary>
    public enum CnxNetworkDeviceType
    {
        Unknown = 0,
        CheckerBase = 100,
        Checker200,
        Checker3D,
        CheckerFcp,
        CheckerBfcp,
        CheckerFullFcp,
        CheckerLast = CheckerFullFcp,
        Cam = 0x600,
        VisionScan,
        ISS,
        Indigo,
        Dalsa,
        In_Sight3xxx = Cam,
        In_SightD3xxx = VisionScan,
        In_SightVision = ISS,
        In_SightPersonal = Indigo,
        In_SightLE = Dalsa,
    }
}
