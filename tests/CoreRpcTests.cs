/*
 * Tests the XML RPC layer with Comm in place of the TCP channel: each request body is kept as
 * UTF-8 text and a fixed reply is returned, so the tests can check both the XML a call writes and
 * how values, arrays, objects, faults and send failures turn into results. A final test checks
 * that device tokens of one MAC address act as one dictionary key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cognex.Checker.SDK.Core;
using Cognex.Checker.SDK.Core.RPC;
using Cognex.Cnx.Net.Implementation;
using Xunit;

public class CoreRpcTests
{
    // Stands for the TCP channel: keeps the request, answers with a fixed reply.
    class Comm : ICheckerCommServices
    {
        public string Sent, Reply;
        public event EventHandler<CheckerEventArgs> CheckerEvent;
        public byte[] send(byte[] data)
        {
            Sent = Encoding.UTF8.GetString(data);
            // A null Reply makes send throw, to test how calls handle a failing channel.
            if (Reply == null)
                throw new CheckerIOException();
            return Encoding.UTF8.GetBytes(Reply);
        }
        public SessionInfo NewSession(string userName) { return null; }
        public IGFFP GFFP { get { return null; } }
        public void Dispose() { }
    }

    [Fact]
    public void CallBodyHoldsValuesArraysAndObjects()
    {
        var comm = new Comm { Reply = "<r>true</r>" };
        var rpc = new Checker4GxRPCFunctions(new XMLRPCSender(comm));

        Assert.True(rpc.SetLiveRunTimeDisplayCoil(new OutputCoil("All Pass", OutputCoilType.OutputCoilAllPass), 3));
        // An object argument is written as a value element holding its type and name, followed by
        // the other arguments by parameter name.
        Assert.Equal("<SetLiveRunTimeDisplayCoil><value><type>OutputCoilAllPass</type><name>All Pass</name></value>"
            + "<jobChangeCount>3</jobChangeCount></SetLiveRunTimeDisplayCoil>", comm.Sent);

        // A string array is written as one element child per entry.
        Assert.Equal(RPCCallResult.Success, rpc.SaveNextRestoreFile(new[] { "a.job", "QUJD" }));
        Assert.Equal("<SaveNextRestoreFile><restoreFileData><element>a.job</element><element>QUJD</element>"
            + "</restoreFileData></SaveNextRestoreFile>", comm.Sent);
    }

    [Fact]
    public void RepliesGiveValuesArraysObjectsAndFaults()
    {
        var comm = new Comm();
        var rpc = new CheckerRPCFunctions(new XMLRPCSender(comm));

        comm.Reply = "<r>true</r>";
        Assert.True(rpc.GetChatterStateByType(ChatterType.ChatterTypeStats));
        comm.Reply = "<r><element>one</element><element>two</element></r>";
        Assert.Equal(new[] { "one", "two" }, rpc.GetJobs());
        // An empty reply array gives an empty result, not null.
        comm.Reply = "<r />";
        Assert.Empty(rpc.GetJobs());
        // An object reply maps child elements onto properties by name, nested objects included.
        comm.Reply = "<r><ActiveJob>one</ActiveJob><JobChangeCount>4</JobChangeCount>"
            + "<OperatingMode><Category>ProcessCategory</Category><Production>true</Production></OperatingMode></r>";
        ApplicationState state = rpc.GetApplicationState();
        Assert.Equal("one", state.ActiveJob);
        Assert.Equal(4, state.JobChangeCount);
        Assert.Equal(OperatingCategory.ProcessCategory, state.OperatingMode.Category);

        // After a Fault reply, calls that return arrays or objects give null and calls that return
        // RPCCallResult give Failed.
        comm.Reply = "<Fault>12</Fault>";
        Assert.Null(rpc.GetJobs());
        Assert.Null(rpc.GetSDKSupported());
        Assert.Equal(RPCCallResult.Failed, rpc.Reboot());
        // An exception from send also turns into Failed instead of reaching the caller.
        comm.Reply = null;
        Assert.Equal(RPCCallResult.Failed, rpc.EndSession());
    }

    /// <summary>
    /// Builds a token from the property dictionary a network lookup would give; only mac and host
    /// change between calls.
    /// </summary>
    static DeviceToken Token(string mac, string host)
    {
        return new DeviceToken(TransportType.Ethernet, new CnxCogNamerDevice(new Dictionary<string, string>
            { { "mac", mac }, { "host", host }, { "model", "Checker 4G7C" }, { "ip", "127.0.0.1" } }));
    }

    // The reconnect path looks the checker up with a token made anew from the device.
    [Fact]
    public void TokensOfOneDeviceAreOneKey()
    {
        var checkers = new Dictionary<DeviceToken, int> { { Token("00:D0:24:01:02:03", "cam"), 1 } };
        // A token made anew matches on the MAC even when the host name has changed, and a
        // different MAC with the same host does not match.
        Assert.True(checkers.ContainsKey(Token("00:D0:24:01:02:03", "renamed")));
        Assert.False(checkers.ContainsKey(Token("00:D0:24:01:02:04", "cam")));
        // The model text "Checker 4G7C" is read into its ModelEnum value.
        Assert.Equal(ModelEnum.Checker4G7C, Token("00:D0:24:01:02:03", "cam").ModelEnum);
    }
}
