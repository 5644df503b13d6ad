// Stand-in for the maker's discovery library: the device kinds a discovery answer names.
namespace Cognex.Cnx.Net.Implementation
{
    /// <summary>Device kinds; CheckerBase..CheckerLast is the range of checkers.</summary>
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
    }
}
