/*
 * Declares enumerations for sensor transport, personality, firmware compatibility, and search box
 * sides and corners.
 */
namespace Cognex.VS03 {
    public enum Transport { EthernetTransport, UsbTransport };

    public enum PersonalityEnum { Presence, Measurement, Position };

    /// <summary>
    /// Error is -1, so NoFirmware starts at 0.
    /// </summary>
    public enum ModelAndAppCompatibility { Error = -1, NoFirmware, Compatible, Upgrade, Downgrade};

    public enum SearchBoxSide {Top, Bottom, Left, Right};

    /// <summary>
    /// UpperLeft and LowerRight alias TopLeft (0) and BottomRight (3).
    /// </summary>
    public enum SearchBoxCorner {TopLeft, TopRight, BottomLeft, BottomRight, UpperLeft = TopLeft, LowerRight = BottomRight};
}
