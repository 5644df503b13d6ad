/*
 * Wraps a sensor or the simulator behind one message channel and turns typed calls into XML
 * requests. Sensor builds a transparent proxy for ISensorRpc whose every call goes through Call,
 * which writes an element named after the method, sends it as message 3 and reads back a value or
 * throws the sensor's fault. Most properties ask the sensor afresh each time; only the image size
 * is cached, and it is refreshed after a resolution change or a job download. The event-argument
 * classes decode the raw bytes of sensor events, and Resolution lets listeners veto a change of
 * resolution.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Cognex.Utilities;
using Cognex.VS03;
using Cognex.VS03Shared;
using NetworkConfiguration = Cognex.Checker.SDK.Core.RPC.NetworkConfiguration;

namespace Cognex.VS03
{
    public class EncoderCountChangedEventArgs : EventArgs
    {
        private int encoderCount_;
        private int encoderDelta_;
        internal EncoderCountChangedEventArgs(int encoderCount, int encoderDelta) {
            encoderCount_ = encoderCount;
            encoderDelta_ = encoderDelta;
        }
        public int EncoderCount { get { return encoderCount_; } }
        public int EncoderDelta { get { return encoderDelta_; } }
    }
    public class OutputFiredEventArgs : EventArgs
    {
        private int outputNumber_;
        internal OutputFiredEventArgs(SensorEventArgs sea) {
            // The output number is the first four bytes of the event's data read as an Int32.
            outputNumber_ = System.BitConverter.ToInt32(sea.Data, 0);
        }
        public int OutputNumber { get { return outputNumber_; } }
    }
    public class OutputFallingEdgeEventArgs : EventArgs
    {
        private int outputNumber_;
        internal OutputFallingEdgeEventArgs(SensorEventArgs sea) {
            outputNumber_ = System.BitConverter.ToInt32(sea.Data, 0);
        }
        public int OutputNumber { get { return outputNumber_; } }
    }
    public class InputStatesEventArgs : EventArgs
    {
        private int state_;
        internal InputStatesEventArgs(SensorEventArgs sea) {
            state_ = System.BitConverter.ToInt32(sea.Data, 0);
        }
        public int States { get { return state_; } }
    }
    public class OutputStatesEventArgs : EventArgs
    {
        private int state_;
        internal OutputStatesEventArgs(SensorEventArgs sea) {
            state_ = System.BitConverter.ToInt32(sea.Data, 0);
        }
        public int States { get { return state_; } }
    }
    public class ContinuousStatsEventArgs : EventArgs
    {
        ContinuousModeEvent ev_;
        byte[] data_;
        internal ContinuousStatsEventArgs(SensorEventArgs sea) {
            // The data holds the fixed ContinuousModeEvent struct followed by Int64 counts, so the
            // struct is copied out and the bytes are kept for the counts behind it.
            ev_ = Utility.BytesToStruct<ContinuousModeEvent>(sea.Data);
            data_ = sea.Data;
        }
        public ContinuousModeEvent Stats { get { return ev_; } }
        public long GetSamples(int rungIndex) {
            // Samples start right after the struct, eight bytes per rung: with a struct of S
            // bytes, rung 2 is read at S + 16.
            return System.BitConverter.ToInt64(data_, System.Runtime.InteropServices.Marshal.SizeOf(typeof(ContinuousModeEvent)) + rungIndex*8);
        }
        public long GetTransitions(int rungIndex) {
            // Transitions follow all the samples, one sample per custom coil: with 4 coils, rung 1
            // is read at S + 32 + 8.
            return System.BitConverter.ToInt64(data_, System.Runtime.InteropServices.Marshal.SizeOf(typeof(ContinuousModeEvent)) + ev_.numCustomCoils*8 + rungIndex*8);
        }
    }
    public class ProductionStatsEventArgs : EventArgs
    {
        ProductionEvent pe_;
        byte[] data_;
        internal ProductionStatsEventArgs(SensorEventArgs sea) {
            pe_ = Utility.BytesToStruct<ProductionEvent>(sea.Data);
            data_ = sea.Data;
        }
        public ProductionEvent Stats { get { return pe_; } }
        public long GetRungValue(int rungIndex) {
            // Returns 0 when the data ends at or before the rung's offset.
            if (data_.Length <= System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProductionEvent)) + rungIndex*8)
                return 0;
            return System.BitConverter.ToInt64(data_, System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProductionEvent)) + rungIndex*8);
        }
    }
    public class FtpStatesEventArgs : EventArgs
    {
        int conn_;
        FtpStatus status_;
        internal FtpStatesEventArgs(SensorEventArgs sea) {
            // The connection number and status are copied out of the FtpChangedEvent struct held
            // in the data.
            FtpChangedEvent ce = Utility.BytesToStruct<FtpChangedEvent>(sea.Data);
            conn_ = ce.connection;
            status_ = ce.status;
        }
        public int Connection { get { return conn_; } }
        public VS03Shared.FtpStatus Status { get { return status_; } }
    }
    public class Resolution
    {
        private Sensor sensor_;
        private ResolutionEnum imageResolution_;
        public delegate void ResolutionChangedHandler(object sender, System.ComponentModel.CancelEventArgs e);
        public event ResolutionChangedHandler ResolutionChanged;
        public Resolution(Sensor sensor)
        {
            sensor_ = sensor;
        }
        public ResolutionEnum ImageResolution
        {
            get { return imageResolution_; }
            set
            {
                // Setting the current value again does nothing and raises no event.
                if (imageResolution_ == value) return;
                // Every listener gets the same CancelEventArgs, so any one of them setting Cancel
                // keeps the old resolution.
                System.ComponentModel.CancelEventArgs a = new System.ComponentModel.CancelEventArgs();
                if (null != ResolutionChanged) ResolutionChanged(this, a);
                if (a.Cancel) return;
                imageResolution_ = value;
            }
        }
        public virtual void OnResolutionChanged(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Matches ResolutionChangedHandler; it refreshes the gadget constants from the sensor
            // and never cancels.
            sensor_.UpdateGadgetConstants();
        }
    }

    /// <summary>The channel to a sensor or to the simulator.</summary>
    public interface ISensor
    {
        /// <summary>
        /// Sends one message under its id and returns the reply's bytes; Call uses id 3.
        /// </summary>
        byte[] SendAndReceive(int messageID, byte[] bytes);
        event EventHandler<SensorEventArgs> SensorEvent;
        void Reset();
    }

    /// <summary>
    /// A sensor or the simulator; Rpc calls go to it as XML (message 3).
    /// </summary>
    public partial class Sensor
    {
        public const string DefaultUsername = "admin";
        private const int RpcMessageID = 3;

        private ISensor sensor_;
        private ISensorRpc rpc_;
        private Size imageSize_;

        public Sensor(ISensor sensor)
        {
            sensor_ = sensor;
            // rpc_ is built before any call goes through it; the image size read here is the cache
            // that SetResolution and DownloadJob later refresh.
            rpc_ = (ISensorRpc)new RpcProxy(this).GetTransparentProxy();
            StartTalk();
            imageSize_ = rpc_.GetJobImageSize();
        }

        /// <summary>A real sensor: session, chatter, reconnection (SensorSession.cs).</summary>
        partial void StartTalk();
        /// <summary>Throws the reply's &lt;Fault&gt; as an exception.</summary>
        private static void ThrowFault(XmlReader fault)
        {
            // The exception reads its own content from the fault element the reader is positioned
            // on.
            var ex = new Cognex.Checker.SDK.Core.RPC.XmlRpcException();
            ((IXmlSerializable)ex).ReadXml(fault);
            throw ex;
        }

        public ISensor ISensor { get { return sensor_; } }
        public ISensorRpc Rpc { get { return rpc_; } }
        public bool IsSimulator { get { return sensor_ is SimulatorSensor; } }
        public Size ImageSize { get { return imageSize_; } }
        public int ProductIdentity { get { return rpc_.GetProductIdentity(); } }
        public string Name { get { return rpc_.GetCheckerName(); } }
        public string PreferredFirmwareName { get { return "CheckMate"; } }
        public string PreferredPostName { get { return "POST"; } }
        public string FirmwareName { get { return rpc_.GetFirmwareName(); } }
        public Version FirmwareVersion { get { return rpc_.GetFirmwareVersion(); } }
        /// <summary>False while the sensor runs only its boot (POST) image.</summary>
        public bool HasFirmware { get { return FirmwareName == PreferredFirmwareName; } }
        /// <summary>
        /// Each of these two properties makes its own call to the sensor.
        /// </summary>
        public Version FullyCompatibleFileVersion { get { return rpc_.GetAppCompatibleVersions(PreferredFirmwareName).Full; } }
        public Version PartiallyCompatibleFileVersion { get { return rpc_.GetAppCompatibleVersions(PreferredFirmwareName).Partial; } }
        public bool InProductionMode { get { return rpc_.GetApplicationStateAndJob().ApplicationState.OperatingMode.Production; } }
        public string Personality { get { return rpc_.GetPersonality(); } }
        public void setPersonality(string value) { rpc_.SetPersonality(value); }
        public string[] Personalities { get { return rpc_.GetPersonalities(); } }
        public string IOMode { get { return rpc_.GetIOMode(); } }
        public void setIOMode(string value) { rpc_.SetIOMode(value); }
        public string[] SupportedIOModes { get { return rpc_.GetSupportedIOModes(); } }
        /// <summary>Sets those given (null leaves one as it is); true when one changed, so the sensor must reboot.</summary>
        public bool SetIOModeAndPersonality(string personality, string ioMode)
        {
            // SetIOMode's result says whether the mode changed, while a personality return of 0
            // counts as a change. The I/O mode is set first, and each value is skipped when null
            // or already current, which costs one read call per value.
            bool changed = false;
            if (ioMode != null && ioMode != IOMode)
                changed = rpc_.SetIOMode(ioMode);
            if (personality != null && personality != Personality)
                changed = rpc_.SetPersonality(personality) == 0 || changed;
            return changed;
        }
        public bool SupportsChangeBetweenIOModeAndEncoder() { return rpc_.GetChangeBetweenIOModeAndEncoder(); }
        public NetworkConfiguration NetworkConfig
        {
            get { return rpc_.GetNetworkConfiguration(); }
            set { rpc_.SetNetworkConfiguration(value); }
        }
        public IlluminationConfig Illumination
        {
            get { return rpc_.GetIllumination(); }
            set { rpc_.SetIllumination(value); }
        }
        public WhiteBalance WhiteBalance
        {
            get { return rpc_.GetWhiteBalance(); }
            set
            {
                rpc_.SetWhiteBalance(value);
                // ImageWrapper's gains take the values just sent, so later images use them without
                // reading the sensor back.
                ImageWrapper.UpdateWhiteBalance(value);
            }
        }
        public void ResetWhiteBalanceToMfg()
        {
            rpc_.ResetWhiteBalanceToMfg(true);
            // After the factory reset the balance is read back from the sensor, since its new
            // values are not known here.
            ImageWrapper.UpdateWhiteBalance(rpc_.GetWhiteBalance());
        }
        /// <summary>The colour personality is 4G7C.</summary>
        public bool SupportsColor() { return Array.IndexOf(Personalities, "4G7C") >= 0; }
        public void SetStandbyMode() { rpc_.StandByMode(); }
        public void SetChatterEnable(bool value) { rpc_.SetChatterEnable(value); }
        /// <summary>Turns chatter off until disposed.</summary>
        public IDisposable PauseChatter
        {
            // Each read of this property turns chatter off at once; dispose the result, as with a
            // using block, to turn it back on.
            get
            {
                rpc_.SetChatterEnable(false);
                return new DisposableAction(() => rpc_.SetChatterEnable(true));
            }
        }
        public int GetNumJobSlots() { return rpc_.GetNumJobSlots(); }
        public int[] GetDetailedNumOutputLines() { return rpc_.GetDetailedNumOutputLines(); }
        public CompatibilityStatus GetCompatibility(string fileContents) { return rpc_.GetJobCompatibility(fileContents, null); }
        /// <summary>Model 1025 and colour sensors take only their own image size.</summary>
        public bool IsSizeSupported(Size size)
        {
            // The current size is always accepted; otherwise a model other than 1025 without
            // colour accepts VGA or VGAWide. With 640 by 480 cached, 800 by 480 is accepted on
            // such a model but refused on 1025.
            return size == imageSize_ || (ProductIdentity != 1025 && !SupportsColor() && ResolutionToEnum(size) != ResolutionEnum.Default);
        }
        public bool IsWindowModeSupported(bool windowMode) { return !windowMode || ProductIdentity != 1025; }
        public void SetResolution(Size xy, bool windowMode)
        {
            rpc_.SetResolution(xy, windowMode);
            // The cached size is read back from the sensor rather than taken from xy.
            imageSize_ = rpc_.GetJobImageSize();
        }
        /// <summary>
        /// Uses Call directly with no parameters, sending an empty UploadJob element and reading
        /// the job text from the reply.
        /// </summary>
        public string UploadJob() { return (string)Call("UploadJob", typeof(string), new string[0], new object[0]); }
        public void DownloadJob(string fileContents)
        {
            rpc_.DownloadJob(fileContents);
            imageSize_ = rpc_.GetJobImageSize();
        }
        public void SetUndoState(string jobName, bool dirty) { rpc_.SetUndoState(jobName, dirty); }
        public void UpdateGadgetConstants()
        {
            int[] c = rpc_.GetGadgetConstants();
            // Only the first two values of the reply are used.
            Gadget.UpdateGadgetConstants(c[0], c[1]);
        }

        public static Size ResolutionToXY(ResolutionEnum resolution)
        {
            // Every value but VGA, Default included, maps to 800 by 480.
            return resolution == ResolutionEnum.VGA ? new Size(640, 480) : new Size(800, 480);
        }
        public static ResolutionEnum ResolutionToEnum(Size xy)
        {
            // Only VGA and VGAWide are tried, so 640 by 480 gives VGA, 800 by 480 gives VGAWide
            // and any other size gives Default.
            foreach (ResolutionEnum r in new ResolutionEnum[] { ResolutionEnum.VGA, ResolutionEnum.VGAWide })
                if (ResolutionToXY(r) == xy)
                    return r;
            return ResolutionEnum.Default;
        }

        /// <summary>
        /// Volatile so that CancelResetPassword, called from another thread, stops the loop at its
        /// next check.
        /// </summary>
        private static volatile bool resetCancelled_;
        /// <summary>
        /// Asks the sensor (none given: the one at ipAddress) each second to reset its password, which it accepts only
        /// just after power-up, until it does or CancelResetPassword is called; true when it then asks for no password.
        /// </summary>
        public static bool ResetPassword(Sensor sensor, string ipAddress)
        {
            Sensor s = sensor;
            using (ENetSensorConnectionManager manager = new ENetSensorConnectionManager())
                try
                {
                    // The flag is cleared on entry, so a cancel made before the call has no
                    // effect; each failed try waits one second.
                    for (resetCancelled_ = false; !resetCancelled_; System.Threading.Thread.Sleep(1000))
                        try
                        {
                            // Once a sensor is found it is reused on later tries; a false return
                            // from ResetPassword just waits for the next second.
                            s = s ?? Program.Connect(manager, ipAddress);
                            if (s != null && s.Rpc.ResetPassword())
                                return !s.Rpc.AuthenticationRequired();
                        }
                        // Off or restarting (its socket closed under a call): its channel reconnects by itself.
                        catch (SensorIOException) { }
                        catch (ObjectDisposedException) { }
                }
                finally
                {
                    // A sensor opened here is disposed on every exit; one passed in is left to its
                    // owner.
                    if (s != sensor)
                        ((IDisposable)s.ISensor).Dispose();
                }
            return false;
        }
        public static void CancelResetPassword() { resetCancelled_ = true; }
        public static void ShowIPConfigError(IWin32Window owner, Exception ex)
        {
            MessageBox.Show(owner, ex.Message, Properties.Resources.ErrorMsg, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Sends &lt;method&gt;&lt;param&gt;..&lt;/param&gt;&lt;/method&gt;; the reply is &lt;r&gt;value&lt;/r&gt; or &lt;Fault&gt;code&lt;/Fault&gt;.
        /// </summary>
        internal object Call(string method, Type returnType, string[] names, object[] args)
        {
            StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
            XmlTextWriter w = new XmlTextWriter(sw);
            // The request is built in memory as one root element named after the method, holding
            // one child per argument named from names, which must be as long as args.
            w.WriteStartElement(method);
            for (int i = 0; i < args.Length; i++)
                XmlSerializable.SerializeObject(args[i], names[i], w);
            w.WriteEndElement();
            w.Flush();
            // The request goes as UTF-8 under message id 3, and the reply's bytes come back from
            // the same call.
            byte[] reply = sensor_.SendAndReceive(RpcMessageID, Encoding.UTF8.GetBytes(sw.ToString()));

            XmlTextReader r = new XmlTextReader(Encoding.UTF8.GetString(reply), XmlNodeType.Element, null);
            // DTDs are refused and whitespace is dropped, so the first Read lands on the root
            // element of the reply.
            r.DtdProcessing = DtdProcessing.Prohibit;
            r.WhitespaceHandling = WhitespaceHandling.None;
            r.Read();
            if (r.Name == "Fault")
                ThrowFault(r);
            // A void method returns null without reading the reply further; otherwise the root
            // element is deserialised as the method's return type.
            return returnType == typeof(void) ? null : XmlSerializable.DeserializeObject(r, returnType);
        }

        /// <summary>Turns each ISensorRpc call into Call, parameters named as declared.</summary>
        private sealed class RpcProxy : RealProxy
        {
            private Sensor sensor_;
            public RpcProxy(Sensor sensor) : base(typeof(ISensorRpc)) { sensor_ = sensor; }
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                MethodInfo method = (MethodInfo)call.MethodBase;
                try
                {
                    // Parameter names come from the interface's declaration, so renaming a
                    // parameter there changes the XML sent to the sensor.
                    string[] names = Array.ConvertAll(method.GetParameters(), p => p.Name);
                    object result = sensor_.Call(method.Name, method.ReturnType, names, call.Args);
                    return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
                }
                catch (Exception ex)
                {
                    // Any failure, a fault from the sensor included, goes back inside the
                    // ReturnMessage, so the proxy throws it to the caller of the ISensorRpc
                    // method.
                    return new ReturnMessage(ex, call);
                }
            }
        }
    }
}
