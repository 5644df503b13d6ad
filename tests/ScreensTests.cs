/*
 * Checks IPAddressUtilities.ValidIPConfig with one fixed address and mask: valid settings return
 * without throwing, and each bad setting throws ArgumentOutOfRangeException whose ParamName names
 * the field at fault.
 */
using System;
using System.Net;
using Cognex.Utilities;
using Xunit;

public class ScreensTests
{
    // A fixed address needs a contiguous mask, a host address, and a gateway (if any) in its subnet.
    [Fact]
    public void ValidIPConfigRefusesGatewayOutsideSubnetAndBadMask()
    {
        var ip = IPAddress.Parse("192.168.1.20");
        var mask = IPAddress.Parse("255.255.255.0");
        IPAddressUtilities.ValidIPConfig(ip, mask, IPAddress.Parse("192.168.1.1"));
        // IPAddress.Any as the gateway is accepted, meaning no gateway.
        IPAddressUtilities.ValidIPConfig(ip, mask, IPAddress.Any);
        Assert.Equal("Gateway", Assert.Throws<ArgumentOutOfRangeException>(
            () => IPAddressUtilities.ValidIPConfig(ip, mask, IPAddress.Parse("192.168.2.1"))).ParamName);
        Assert.Equal(IPAddressUtilities.SubnetMask, Assert.Throws<ArgumentOutOfRangeException>(
            () => IPAddressUtilities.ValidIPConfig(ip, IPAddress.Parse("255.0.255.0"), IPAddress.Any)).ParamName);
        // Under this mask the host bits of .255 are all ones.
        Assert.Equal("IP address", Assert.Throws<ArgumentOutOfRangeException>(
            () => IPAddressUtilities.ValidIPConfig(IPAddress.Parse("192.168.1.255"), mask, IPAddress.Any)).ParamName);
    }
}
