/*
 * Maps each remote checker procedure to a typed C# method. Every call forwards the method's own
 * name to the RPC sender that was passed to the constructor. Values are returned in one of three
 * ways. Getters use Invoke<T> to get a typed value, nullable getters use InvokeNullable<T> to get
 * a value that may be null, and most setters use InvokeSetter to get an RPCCallResult. Arguments
 * travel as alternating name and value pairs. The methods are all virtual, so a subclass can
 * change single calls while still using the shared sender.
 */
using System;

namespace Cognex.Checker.SDK.Core.RPC
{
    /// <summary>
    /// The methods every checker answers, each one call through the RPC sender.
    /// </summary>
    internal class CheckerRPCFunctions : ICheckerRPC
    {
        /// <summary>
        /// The field is protected so that subclasses can make further calls through the same
        /// sender.
        /// </summary>
        protected IRPCSender rpcSender_;

        public CheckerRPCFunctions(IRPCSender rpcSender)
        {
            // The sender is stored without a null check. A null sender fails only when the first
            // call is made.
            rpcSender_ = rpcSender;
        }

        public virtual string GetFirmwareName() { return rpcSender_.Invoke<string>("GetFirmwareName"); }
        public virtual Version GetFirmwareVersion() { return rpcSender_.Invoke<Version>("GetFirmwareVersion"); }
        public virtual NetworkConfiguration GetNetworkConfiguration() { return rpcSender_.Invoke<NetworkConfiguration>("GetNetworkConfiguration"); }
        public virtual SessionInfo GetSessionInfo() { return rpcSender_.Invoke<SessionInfo>("GetSessionInfo"); }
        /// <summary>
        /// The string "info" names the argument for the remote side, and the value follows it.
        /// Every setter below uses this same pattern.
        /// </summary>
        public virtual RPCCallResult StartSession(SessionInfo info) { return rpcSender_.InvokeSetter("StartSession", "info", info); }
        public virtual RPCCallResult EndSession() { return rpcSender_.InvokeSetter("EndSession"); }
        public virtual RPCCallResult SetPeerType(int type) { return rpcSender_.InvokeSetter("SetPeerType", "type", type); }
        public virtual string GetCheckerName() { return rpcSender_.Invoke<string>("GetCheckerName"); }
        public virtual RPCCallResult StreamImagesMode(int framesPerSecond) { return rpcSender_.InvokeSetter("StreamImagesMode", "framesPerSecond", framesPerSecond); }
        public virtual RPCCallResult SetChatterEnable(bool value) { return rpcSender_.InvokeSetter("SetChatterEnable", "value", value); }
        /// <summary>
        /// Nullable getters return bool? or RunTimeRecordMode? instead of a plain value, so callers
        /// must handle null.
        /// </summary>
        public virtual bool? GetChatterEnable() { return rpcSender_.InvokeNullable<bool>("GetChatterEnable"); }
        public virtual bool? GetSDKSupported() { return rpcSender_.InvokeNullable<bool>("GetSDKSupported"); }
        public virtual RPCCallResult Reboot() { return rpcSender_.InvokeSetter("Reboot"); }
        /// <summary>
        /// Two arguments are sent as two name and value pairs, in the order the remote side
        /// receives them.
        /// </summary>
        public virtual RPCCallResult SetChatterStateByType(ChatterType typ, bool value) { return rpcSender_.InvokeSetter("SetChatterStateByType", "typ", typ, "value", value); }
        public virtual bool? GetChatterStateByType(ChatterType typ) { return rpcSender_.InvokeNullable<bool>("GetChatterStateByType", "typ", typ); }
        public virtual RPCCallResult SetRunTimeImageInterval(int value) { return rpcSender_.InvokeSetter("SetRunTimeImageInterval", "value", value); }
        public virtual RPCCallResult StandByModeEx(int priority) { return rpcSender_.InvokeSetter("StandByModeEx", "priority", priority); }
        public virtual SystemConfiguration GetSystemConfiguration() { return rpcSender_.Invoke<SystemConfiguration>("GetSystemConfiguration"); }
        public virtual string[] GetJobs() { return rpcSender_.Invoke<string[]>("GetJobs"); }
        public virtual ApplicationState GetApplicationState() { return rpcSender_.Invoke<ApplicationState>("GetApplicationState"); }
        public virtual GadgetConfig GetGadgetConfig(string fileName) { return rpcSender_.Invoke<GadgetConfig>("GetGadgetConfig", "fileName", fileName); }
        public virtual WhiteBalance GetWhiteBalance() { return rpcSender_.Invoke<WhiteBalance>("GetWhiteBalance"); }
        public virtual OutputCoil GetJobRunTimeDisplayCoil() { return rpcSender_.Invoke<OutputCoil>("GetJobRunTimeDisplayCoil"); }
        public virtual RPCCallResult SetJobRunTimeDisplayCoil(OutputCoil value) { return rpcSender_.InvokeSetter("SetJobRunTimeDisplayCoil", "value", value); }
        public virtual OutputCoil GetJobRunTimeRecordCoil() { return rpcSender_.Invoke<OutputCoil>("GetJobRunTimeRecordCoil"); }
        public virtual RPCCallResult SetJobRunTimeRecordCoil(OutputCoil value) { return rpcSender_.InvokeSetter("SetJobRunTimeRecordCoil", "value", value); }
        public virtual RunTimeRecordMode? GetJobRunTimeRecordMode() { return rpcSender_.InvokeNullable<RunTimeRecordMode>("GetJobRunTimeRecordMode"); }
        public virtual RPCCallResult SetJobRunTimeRecordMode(RunTimeRecordMode value) { return rpcSender_.InvokeSetter("SetJobRunTimeRecordMode", "value", value); }
        public virtual OutputCoil GetJobRunTimeFreezeOnCoil() { return rpcSender_.Invoke<OutputCoil>("GetJobRunTimeFreezeOnCoil"); }
        public virtual RPCCallResult SetJobRunTimeFreezeOnCoil(OutputCoil value) { return rpcSender_.InvokeSetter("SetJobRunTimeFreezeOnCoil", "value", value); }
        public virtual OutputCoil GetLiveRunTimeDisplayCoil() { return rpcSender_.Invoke<OutputCoil>("GetLiveRunTimeDisplayCoil"); }
        /// <summary>
        /// Unlike the other setters, this one returns bool? through InvokeNullable instead of an
        /// RPCCallResult. It also sends the job change count together with the coil value.
        /// </summary>
        public virtual bool? SetLiveRunTimeDisplayCoil(OutputCoil value, int jobChangeCount) { return rpcSender_.InvokeNullable<bool>("SetLiveRunTimeDisplayCoil", "value", value, "jobChangeCount", jobChangeCount); }
    }
}
