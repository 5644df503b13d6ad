/*
 * Stand-in for the native vision engine: it answers the sensor's XML calls
 * (<Method><param>value</param></Method>, reply <r>value</r> or <Fault>code</Fault>) by keeping
 * the job's state as the calls set it. Values are kept as the XML text they were sent in; a value
 * never set answers its entry in Defaults.xml. It computes nothing a vision engine would.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace DriverInterface
{
    public class Engine
    {
        public const string FirmwareName = "CheckMate";
        public const string FirmwareVersion = "8.1.271.0";
        /// <summary>Jobs older than this are translated before they are loaded.</summary>
        public const string PartiallyCompatibleVersion = "8.0.0.0";
        /// <summary>Document-level values that travel with the job; the others belong to the sensor.</summary>
        static readonly string[] jobKeys_ = { "BrightnessSliderPosition", "FieldOfView", "FieldOfViewUnits", "LineSpeed",
            "LineSpeedUnits", "TriggerMode", "Resolution", "WindowMode", "JobImageSize", "AcqFormatSize",
            "MaximumFramesPerPartExternal", "MachineDirectionHorizontal", "Illumination", "HDREnabled" };
        static Dictionary<string, string> defaults_;

        class Gadget { public string Name, Type; public bool PartFinder; }

        readonly int productId_;
        readonly List<Gadget> gadgets_ = new List<Gadget>();
        /// <summary>Values by scope (gadget name, "" for the document and sensor) and key.</summary>
        readonly Dictionary<Tuple<string, string>, string> values_ = new Dictionary<Tuple<string, string>, string>();
        /// <summary>The sensor meter table: PositionOfSensorMeter values by gadget name.</summary>
        readonly Dictionary<string, string> meter_ = new Dictionary<string, string>();

        public Engine(int productId)
        {
            productId_ = productId;
            lock (typeof(Engine))
                if (defaults_ == null)
                    defaults_ = XElement.Load(typeof(Engine).Assembly.GetManifestResourceStream("DriverInterface.Defaults.xml"))
                        .Elements().ToDictionary(e => e.Name.LocalName, Inner);
        }

        /// <summary>Message 3 is an XML call; other messages are acknowledged with an empty reply.</summary>
        public byte[] SendAndReceive(int messageID, byte[] body)
        {
            return messageID == 3 ? Encoding.UTF8.GetBytes(Call(Encoding.UTF8.GetString(body))) : new byte[0];
        }

        public string Call(string request)
        {
            lock (this)
            {
                try
                {
                    XElement call = XElement.Parse(request);
                    // Empty values go out as <x></x>: the program's array reader cannot read <x />.
                    return Regex.Replace("<r>" + Answer(call.Name.LocalName, call.Elements().ToArray()) + "</r>", @"<(\w+) ?/>", "<$1></$1>");
                }
                catch (Exception)
                {
                    // A call it cannot read, or one missing its parameters.
                    return "<Fault>1</Fault>";
                }
            }
        }

        static string Inner(XElement e)
        {
            return string.Concat(e.Nodes().Select(n => n.ToString(SaveOptions.DisableFormatting)));
        }

        static string Text(string s) { return SecurityElement.Escape(s); }

        Gadget PartFinder { get { return gadgets_.FirstOrDefault(g => g.PartFinder); } }

        string Get(string scope, string key, string method)
        {
            string v;
            return values_.TryGetValue(Tuple.Create(scope, key), out v) ? v : Default(method);
        }

        static string Default(string method)
        {
            string v;
            return defaults_.TryGetValue(method, out v) ? v : "";
        }

        void Set(string scope, string key, string value)
        {
            // An image sent without pixels is no image: it reads back as its default.
            if (value.Contains("<image_ />") || value.Contains("<image_></image_>"))
                values_.Remove(Tuple.Create(scope, key));
            else
                values_[Tuple.Create(scope, key)] = value;
        }

        void Forget(Func<string, bool> scope)
        {
            foreach (var k in values_.Keys.Where(k => scope(k.Item1)).ToList())
                values_.Remove(k);
        }

        void Remove(Gadget g)
        {
            gadgets_.Remove(g);
            Forget(s => s == g.Name);
            meter_.Remove(g.Name);
        }

        string Answer(string method, XElement[] p)
        {
            string name = p.Length > 0 && p[0].Name == "name" ? p[0].Value : null;
            switch (method)
            {
                case "GetProductIdentity": return productId_.ToString();
                case "GetFirmwareName": return FirmwareName;
                case "GetFirmwareVersion": return FirmwareVersion;
                case "GetAppCompatibleVersions":
                    return "<Partial>" + PartiallyCompatibleVersion + "</Partial><Full>" + FirmwareVersion + "</Full>";
                case "CreateDocument":
                    foreach (var g in gadgets_.ToList()) Remove(g);
                    return "";
                case "CreateDetector":
                case "CreatePartFinder":
                    // Created again under its name, a gadget keeps its values; a sensor holds one part finder.
                    bool pf = method == "CreatePartFinder";
                    foreach (var g in gadgets_.Where(g => pf && g.PartFinder && g.Name != p[0].Value).ToList()) Remove(g);
                    gadgets_.RemoveAll(g => g.Name == p[0].Value);
                    gadgets_.Add(new Gadget { Name = p[0].Value, Type = p[1].Value, PartFinder = pf });
                    return "";
                case "DeleteDetector":
                    foreach (var g in gadgets_.Where(g => g.Name == name && !g.PartFinder).ToList()) Remove(g);
                    return "";
                case "DeleteDetectors":
                case "DeletePartFinder":
                    foreach (var g in gadgets_.Where(g => g.PartFinder == (method == "DeletePartFinder")).ToList()) Remove(g);
                    return "";
                case "ListDetectors":
                case "ListPartFinders":
                    return string.Concat(gadgets_.Where(g => g.PartFinder == (method == "ListPartFinders")).Select(g =>
                        "<element><Name>" + Text(g.Name) + "</Name><TypeName>" + Text(g.Type) + "</TypeName></element>"));
                case "SetGadgetName":
                    // A gadget named before it is created has nothing to take along ("" is the sensor's own scope).
                    if (name == "")
                        return "";
                    string to = p[1].Value;
                    foreach (var g in gadgets_.Where(g => g.Name == name)) g.Name = to;
                    foreach (var k in values_.Keys.Where(k => k.Item1 == name).ToList())
                    {
                        values_[Tuple.Create(to, k.Item2)] = values_[k];
                        values_.Remove(k);
                    }
                    string m;
                    if (meter_.TryGetValue(name, out m))
                    {
                        var e = XElement.Parse("<m>" + m + "</m>");
                        e.SetElementValue("sensorName", to);
                        meter_.Remove(name);
                        meter_[to] = Inner(e);
                    }
                    return "";
                case "SetPositionInSensorMeterTable":
                    meter_[p[0].Element("sensorName").Value] = Inner(p[0]);
                    return "";
                case "GetPositionInSensorMeterTable":
                    return meter_.TryGetValue(name, out m) ? m : Default(method);
                case "DelGadgetFromSensorMeterTable":
                    foreach (var k in meter_.Where(kv => XElement.Parse("<m>" + kv.Value + "</m>").Element("pos").Value == p[0].Value).ToList())
                        meter_.Remove(k.Key);
                    return "";
                case "SetResolution":
                    foreach (var k in new[] { "Resolution", "JobImageSize", "AcqFormatSize" })
                        Set("", k, Inner(p[0]));
                    Set("", "WindowMode", p[1].Value);
                    return "true";
                case "SetTemplateDetectorImage":
                    Set(name, "TemplateDetectorImage", Inner(p[1]));
                    Set(name, "TemplateDetectorModelSize", Inner(p[2]));
                    Set(name, "TemplateDetectorTrainedAngle", Inner(p[3]));
                    return "";
                case "AutoPlacePartFinder":
                case "ManualPlacePartFinder":
                    Set(PartFinder == null ? "" : PartFinder.Name, "PartFinderIsTrained", "true");
                    if (method == "ManualPlacePartFinder")
                    {
                        // The model is the image's part in the rectangle (origin, size), its centre the nominal centre.
                        int[] r = p[0].Descendants().Where(e => !e.HasElements).Select(e => int.Parse(e.Value)).ToArray();
                        int width = int.Parse(p[1].Element("size").Element("x").Value);
                        byte[] pixels = Convert.FromBase64String(p[1].Element("pixels").Value), model = new byte[r[2] * r[3]];
                        for (int y = 0; y < r[3]; y++)
                            Array.Copy(pixels, (r[1] + y) * width + r[0], model, y * r[2], r[2]);
                        Set(PartFinder.Name, "PartFinderModelImage", "<ImageWrapperType>ImageType_Gray8</ImageWrapperType><image_><size><x>" + r[2]
                            + "</x><y>" + r[3] + "</y></size><pixels>" + Convert.ToBase64String(model) + "</pixels></image_>");
                        Set(PartFinder.Name, "PartFinderNominalCenter", "<x>" + (r[0] + r[2] / 2.0).ToString(CultureInfo.InvariantCulture)
                            + "</x><y>" + (r[1] + r[3] / 2.0).ToString(CultureInfo.InvariantCulture) + "</y>");
                    }
                    return "";
                case "ComputeSearchRegion":
                    // Twice the model's size around the centre asked for.
                    var size = XElement.Parse("<m>" + Get(PartFinder.Name, "PartFinderModelImage", "GetPartFinderModelImage") + "</m>").Element("image_").Element("size");
                    int w = int.Parse(size.Element("x").Value) * 2, h = int.Parse(size.Element("y").Value) * 2;
                    Set(PartFinder.Name, "PartFinderSearchRegion", "<origin><x>" + (int)(double.Parse(p[0].Element("x").Value, CultureInfo.InvariantCulture) - w / 2)
                        + "</x><y>" + (int)(double.Parse(p[0].Element("y").Value, CultureInfo.InvariantCulture) - h / 2) + "</y></origin><size><x>" + w + "</x><y>" + h + "</y></size>");
                    return "";
                case "AutoPlaceDetector":
                case "AutoPlaceLengthDetector":
                    // Placed where the user clicked, at a default size when it has none (a length detector's
                    // caliper window 80 by 30, a circle detector's diameters 40 and 80), and trained.
                    Set(name, "DetectorCenter", Inner(p[1]));
                    Set(name, "DetectorNominalCenter", Inner(p[1]));
                    if (Get(name, "DetectorSize", "GetDetectorSize") == Default("GetDetectorSize"))
                        Set(name, "DetectorSize", "<x>80</x><y>60</y>");
                    if (method == "AutoPlaceLengthDetector" && Get(name, "LengthDetectorCaliperWindow", "GetLengthDetectorCaliperWindow") == Default("GetLengthDetectorCaliperWindow"))
                        Set(name, "LengthDetectorCaliperWindow", "<upperLeft><x>-40</x><y>-15</y></upperLeft><lowerRight><x>40</x><y>15</y></lowerRight>");
                    if (gadgets_.Any(g => g.Name == name && g.Type == "CircleDetector") && Get(name, "CircleDetectorOuterDiameter", "GetCircleDetectorOuterDiameter") == Default("GetCircleDetectorOuterDiameter"))
                    {
                        Set(name, "CircleDetectorInnerDiameter", "40");
                        Set(name, "CircleDetectorOuterDiameter", "80");
                    }
                    Set(name, "PfContourDetectorIsTrained", "true");
                    return "";
                case "Retrain":
                case "RetrainFromBox":
                    return "Success";
                case "SetWhiteBalance":
                    // Sums the sensor is given are custom; the reset brings back the factory sums (the default).
                    var wb = new XElement("w", p[0].Nodes());
                    wb.SetElementValue("valuesAreCustom", "true");
                    Set("", "WhiteBalance", Inner(wb));
                    return "";
                case "ResetWhiteBalanceToMfg":
                    values_.Remove(Tuple.Create("", "WhiteBalance"));
                    return "";
                case "UploadJob": return Text(UploadJob());
                case "DownloadJob":
                    DownloadJob(p[0].Value);
                    return "";
                case "GetJobCompatibility": return Compatibility(p[0].Value, p[1].Value);
                case "Run": return Run();
            }
            // Set<X> keeps a value that Get<X> reads back: a gadget's when the first parameter names it,
            // else the part finder's or the sensor's.
            string scope = name ?? (method.Contains("PartFinder") && PartFinder != null ? PartFinder.Name : "");
            if (method.StartsWith("Set", StringComparison.Ordinal) && p.Length > 0)
                Set(scope, method.Substring(3), Inner(p[name == null ? 0 : 1]));
            else if (method.StartsWith("Get", StringComparison.Ordinal))
                return Get(scope, method.Substring(3), method);
            return Default(method);
        }

        /// <summary>
        /// One result per gadget, as an element named after its type: found nothing, failed, and
        /// where the gadget was placed.
        /// </summary>
        string Run()
        {
            var sb = new StringBuilder();
            foreach (var g in gadgets_)
                sb.Append("<" + g.Type + "><Pass>false</Pass><AnalogOut>0</AnalogOut><Time>0</Time>" + (g.PartFinder
                    ? "<Position>" + Get(g.Name, "PartFinderNominalCenter", "GetPartFinderNominalCenter") + "</Position>"
                    : "<Name>" + Text(g.Name) + "</Name><Center>" + Get(g.Name, "DetectorCenter", "GetDetectorCenter")
                      + "</Center><Angle>" + Get(g.Name, "DetectorAngle", "GetDetectorAngle") + "</Angle>") + "</" + g.Type + ">");
            return sb.ToString();
        }

        /// <summary>
        /// The whole job: the version block, image size and window mode that a job check reads
        /// first, then the job's values, gadgets and meter table.
        /// </summary>
        string UploadJob()
        {
            var sb = new StringBuilder("<CheckerJob><fileVersionInfo><Creator><Name>" + FirmwareName + "</Name><Version>" + FirmwareVersion
                + "</Version></Creator><ReadabilityFirmwareVersions><Partial>" + FirmwareVersion + "</Partial><Full>" + FirmwareVersion
                + "</Full></ReadabilityFirmwareVersions></fileVersionInfo>");
            // A job check reads on from each of these blocks to the next one's name, so none follows right after another.
            sb.Append("<personality>" + Text(Get("", "Personality", "GetPersonality")) + "</personality>");
            sb.Append("<imageSize>" + Get("", "JobImageSize", "GetJobImageSize") + "</imageSize>");
            sb.Append("<productIdentity>" + productId_ + "</productIdentity>");
            sb.Append("<windowMode>" + (XmlConvert.ToBoolean(Get("", "WindowMode", "GetWindowMode")) ? 1 : 0) + "</windowMode>");
            foreach (var g in gadgets_)
                sb.Append("<gadget name=\"" + Text(g.Name) + "\" type=\"" + Text(g.Type) + "\" partFinder=\"" + (g.PartFinder ? "true" : "false") + "\" />");
            foreach (var kv in values_.Where(kv => kv.Key.Item1 != "" || jobKeys_.Contains(kv.Key.Item2)))
                sb.Append("<value scope=\"" + Text(kv.Key.Item1) + "\" key=\"" + kv.Key.Item2 + "\">" + kv.Value + "</value>");
            foreach (var m in meter_.Values)
                sb.Append("<meter>" + m + "</meter>");
            return sb.Append("</CheckerJob>").ToString();
        }

        void DownloadJob(string job)
        {
            XElement j = XElement.Parse(job);
            foreach (var g in gadgets_.ToList()) Remove(g);
            Forget(s => s != "");
            foreach (var k in jobKeys_) values_.Remove(Tuple.Create("", k));
            foreach (var g in j.Elements("gadget"))
                gadgets_.Add(new Gadget { Name = (string)g.Attribute("name"), Type = (string)g.Attribute("type"), PartFinder = (bool)g.Attribute("partFinder") });
            foreach (var v in j.Elements("value"))
                Set((string)v.Attribute("scope"), (string)v.Attribute("key"), Inner(v));
            foreach (var m in j.Elements("meter"))
                meter_[m.Element("sensorName").Value] = Inner(m);
        }

        /// <summary>
        /// A job that needs newer firmware than this is too new; one written before the partially
        /// compatible version must be translated first (FLAGS) when it is at least minTranslatableVersion,
        /// else it is too old.
        /// </summary>
        string Compatibility(string job, string minTranslatableVersion)
        {
            XElement j = XElement.Parse(job);
            XElement info = j.DescendantsAndSelf("fileVersionInfo").First();
            Version created = new Version(info.Element("Creator").Element("Version").Value);
            Version readable = new Version(info.Element("ReadabilityFirmwareVersions").Element("Partial").Value);
            string failure = new Version(FirmwareVersion) < readable ? "TooNew"
                : created >= new Version(PartiallyCompatibleVersion) ? null
                : minTranslatableVersion == "" || created < new Version(minTranslatableVersion) ? "TooOld" : "FLAGS";
            return "<filename></filename><compatibilityFailures>" + (failure == null ? "" : "<element>" + failure + "</element>")
                + "</compatibilityFailures><missingCapabilities></missingCapabilities><requiredCapabilities></requiredCapabilities><jobPersonality>"
                + Text((string)j.Element("personality") ?? Get("", "Personality", "GetPersonality")) + "</jobPersonality>";
        }
    }
}
