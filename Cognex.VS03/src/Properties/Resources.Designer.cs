namespace Cognex.VS03.Properties
{
    using System.Drawing;

    /// <summary>Strongly typed access to Resources.resx.</summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Cognex.VS03.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        private static string S(string name) { return ResourceManager.GetString(name, Culture); }
        private static Bitmap B(string name) { return (Bitmap)ResourceManager.GetObject(name, Culture); }
        private static byte[] C(string name) { return (byte[])ResourceManager.GetObject(name, Culture); }

        internal static string ApplicatioDoesNotSupportModel { get { return S("ApplicatioDoesNotSupportModel"); } }
        internal static string ApplicationOld { get { return S("ApplicationOld"); } }
        internal static string ApplicationSlightlyOld { get { return S("ApplicationSlightlyOld"); } }
        internal static string BadCheckSum { get { return S("BadCheckSum"); } }
        internal static string BadDocument { get { return S("BadDocument"); } }
        internal static string BadHex32File { get { return S("BadHex32File"); } }
        internal static string BadLoaderAddress { get { return S("BadLoaderAddress"); } }
        internal static string BadLoaderEOF { get { return S("BadLoaderEOF"); } }
        internal static string BadLoaderFirmwareName { get { return S("BadLoaderFirmwareName"); } }
        internal static string BadLoaderRecord { get { return S("BadLoaderRecord"); } }
        internal static string ContrastName { get { return S("ContrastName"); } }
        internal static string BrightName { get { return S("BrightName"); } }
        internal static string ColorName { get { return S("ColorName"); } }
        internal static string ConnectToPost { get { return S("ConnectToPost"); } }
        internal static string Continue { get { return S("Continue"); } }
        internal static string ContourName { get { return S("ContourName"); } }
        internal static string ContourPositionName { get { return S("ContourPositionName"); } }
        internal static string CreateAreaDetectorInstructions { get { return S("CreateAreaDetectorInstructions"); } }
        internal static string CreateCircleDetectorInstructions { get { return S("CreateCircleDetectorInstructions"); } }
        internal static string CreateColorDetectorInstructions { get { return S("CreateColorDetectorInstructions"); } }
        internal static string CreateEdgeDetectorInstructions { get { return S("CreateEdgeDetectorInstructions"); } }
        internal static string CreateLengthDetectorInstructions { get { return S("CreateLengthDetectorInstructions"); } }
        internal static string CreateSensorInstructions { get { return S("CreateSensorInstructions"); } }
        internal static string DiameterName { get { return S("DiameterName"); } }
        internal static string DirectoryReadOnlyError { get { return S("DirectoryReadOnlyError"); } }
        internal static string Disabled { get { return S("Disabled"); } }
        internal static string DocumentCreatedOnLessCapableSensor { get { return S("DocumentCreatedOnLessCapableSensor"); } }
        internal static string EdgeEditorTitle { get { return S("EdgeEditorTitle"); } }
        internal static string EdgePositionEditorTitle { get { return S("EdgePositionEditorTitle"); } }
        internal static string EdgePositionName { get { return S("EdgePositionName"); } }
        internal static string EdgePresenceName { get { return S("EdgePresenceName"); } }
        internal static string ErrorMsg { get { return S("ErrorMsg"); } }
        internal static string ErrorTranslating { get { return S("ErrorTranslating"); } }
        internal static string FileNewerThanFirmware { get { return S("FileNewerThanFirmware"); } }
        internal static string FileOlderThanFirmware { get { return S("FileOlderThanFirmware"); } }
        internal static string FileSlightlyNewerThanFirmware { get { return S("FileSlightlyNewerThanFirmware"); } }
        internal static string FileSlightlyOlderThanFirmware { get { return S("FileSlightlyOlderThanFirmware"); } }
        internal static string FirmwareOld { get { return S("FirmwareOld"); } }
        internal static string FirmwareOldAndUserCannotRefresh { get { return S("FirmwareOldAndUserCannotRefresh"); } }
        internal static string FlashProgrammingFailed { get { return S("FlashProgrammingFailed"); } }
        internal static string FlashUpdated { get { return S("FlashUpdated"); } }
        internal static string FTPErrorNonAllowedCharactersInUserName { get { return S("FTPErrorNonAllowedCharactersInUserName"); } }
        internal static string FTPErrorPasswords { get { return S("FTPErrorPasswords"); } }
        internal static string FTPErrorRootDir { get { return S("FTPErrorRootDir"); } }
        internal static string FTPPasswordsMustDiffer { get { return S("FTPPasswordsMustDiffer"); } }
        internal static string FTPServerCouldNotStart { get { return S("FTPServerCouldNotStart"); } }
        internal static string FTPServerIsNotRunning { get { return S("FTPServerIsNotRunning"); } }
        internal static string FTPServerIsRunning { get { return S("FTPServerIsRunning"); } }
        internal static string FTPServerSaveThenStart { get { return S("FTPServerSaveThenStart"); } }
        internal static string FTPServerStartup { get { return S("FTPServerStartup"); } }
        internal static string FTPServerStop { get { return S("FTPServerStop"); } }
        internal static string FTPUserMustBeNonEmpty { get { return S("FTPUserMustBeNonEmpty"); } }
        internal static string HeightEditorTitle { get { return S("HeightEditorTitle"); } }
        internal static string HeightMeterTitle { get { return S("HeightMeterTitle"); } }
        internal static string HeightName { get { return S("HeightName"); } }
        internal static string HowToModifyPersonality { get { return S("HowToModifyPersonality"); } }
        internal static string IncompatibleJob_FFP { get { return S("IncompatibleJob_FFP"); } }
        internal static string IncompatibleJob_IOMode { get { return S("IncompatibleJob_IOMode"); } }
        internal static string IncompatibleJob_Personality { get { return S("IncompatibleJob_Personality"); } }
        internal static string IncompatibleJob_SensorCount { get { return S("IncompatibleJob_SensorCount"); } }
        internal static string IncompatibleSensor { get { return S("IncompatibleSensor"); } }
        internal static string InputError { get { return S("InputError"); } }
        internal static string InsufficientFeatures2 { get { return S("InsufficientFeatures2"); } }
        internal static string InvalidName { get { return S("InvalidName"); } }
        internal static string JobControlUpdateFailed { get { return S("JobControlUpdateFailed"); } }
        internal static string JobCreatedWithMoreRecentApplication { get { return S("JobCreatedWithMoreRecentApplication"); } }
        internal static string JobRequiresDifferentCapabilites { get { return S("JobRequiresDifferentCapabilites"); } }
        internal static string NoFreeSpace { get { return S("NoFreeSpace"); } }
        internal static string NoJobSelected { get { return S("NoJobSelected"); } }
        internal static string NotCompatible { get { return S("NotCompatible"); } }
        internal static string ObjectPositionSensorName { get { return S("ObjectPositionSensorName"); } }
        internal static string PartFinderName { get { return S("PartFinderName"); } }
        internal static string PatternName { get { return S("PatternName"); } }
        internal static string PatternPositionName { get { return S("PatternPositionName"); } }
        internal static string PleasePowerCycle { get { return S("PleasePowerCycle"); } }
        internal static string ResponseNotReceived { get { return S("ResponseNotReceived"); } }
        internal static string UnableToLogIn { get { return S("UnableToLogIn"); } }
        internal static string UnableToLogInToChecker { get { return S("UnableToLogInToChecker"); } }
        internal static string UploadingFirmware { get { return S("UploadingFirmware"); } }
        internal static string WidthEditorTitle { get { return S("WidthEditorTitle"); } }
        internal static string WidthMeterTitle { get { return S("WidthMeterTitle"); } }
        internal static string WidthName { get { return S("WidthName"); } }
        internal static Bitmap add { get { return B("add"); } }
        internal static Bitmap AreaDarkImage { get { return B("AreaDarkImage"); } }
        internal static Bitmap AreaEitherImage { get { return B("AreaEitherImage"); } }
        internal static Bitmap AreaLightImage { get { return B("AreaLightImage"); } }
        internal static Bitmap bar1 { get { return B("bar1"); } }
        internal static Bitmap ContrastImage { get { return B("ContrastImage"); } }
        internal static Bitmap EdgePositionImage { get { return B("EdgePositionImage"); } }
        internal static Bitmap BrightnessImage { get { return B("BrightnessImage"); } }
        internal static Bitmap Caution { get { return B("Caution"); } }
        internal static Bitmap circle { get { return B("circle"); } }
        internal static Bitmap CircleImage { get { return B("CircleImage"); } }
        internal static Bitmap color_add { get { return B("color_add"); } }
        internal static Bitmap color_subtract { get { return B("color_subtract"); } }
        internal static Bitmap ColorImage { get { return B("ColorImage"); } }
        internal static Bitmap DarkToLight { get { return B("DarkToLight"); } }
        internal static Bitmap Delete { get { return B("Delete"); } }
        internal static Bitmap DiamondPlate { get { return B("DiamondPlate"); } }
        internal static Bitmap display3 { get { return B("display3"); } }
        internal static Bitmap EdgePresenceImage { get { return B("EdgePresenceImage"); } }
        internal static Bitmap Error { get { return B("Error"); } }
        internal static Bitmap ExternalRetrain { get { return B("ExternalRetrain"); } }
        internal static Bitmap Fixture { get { return B("Fixture"); } }
        internal static Bitmap Invert { get { return B("Invert"); } }
        internal static Bitmap LengthImage { get { return B("LengthImage"); } }
        internal static Bitmap lft_blade0 { get { return B("lft_blade0"); } }
        internal static Bitmap LightToDark { get { return B("LightToDark"); } }
        internal static Bitmap measrot { get { return B("measrot"); } }
        internal static Bitmap measrot1 { get { return B("measrot1"); } }
        internal static Bitmap MiterBarSheer { get { return B("MiterBarSheer"); } }
        internal static Bitmap MiterBarTint { get { return B("MiterBarTint"); } }
        internal static Bitmap MiterCenter { get { return B("MiterCenter"); } }
        internal static Bitmap MiterCircle { get { return B("MiterCircle"); } }
        internal static Bitmap MiterStraightedge { get { return B("MiterStraightedge"); } }
        internal static Bitmap Pattern2Image { get { return B("Pattern2Image"); } }
        internal static Bitmap Pattern2PosImage { get { return B("Pattern2PosImage"); } }
        internal static Bitmap PatternImage { get { return B("PatternImage"); } }
        internal static Bitmap pfPresenceIconSmall { get { return B("pfPresenceIconSmall"); } }
        internal static Bitmap PolarityEither { get { return B("PolarityEither"); } }
        internal static Bitmap rt_blade0 { get { return B("rt_blade0"); } }
        internal static Bitmap square { get { return B("square"); } }
        internal static Bitmap subtract { get { return B("subtract"); } }
        internal static byte[] AreaPositionCursor { get { return C("AreaPositionCursor"); } }
        internal static byte[] Contrast { get { return C("Contrast"); } }
        internal static byte[] Bright { get { return C("Bright"); } }
        internal static byte[] CircleCursor { get { return C("CircleCursor"); } }
        internal static byte[] ColorAddCursor { get { return C("ColorAddCursor"); } }
        internal static byte[] ColorCursor { get { return C("ColorCursor"); } }
        internal static byte[] ColorSubtractCursor { get { return C("ColorSubtractCursor"); } }
        internal static byte[] EdgeCursor { get { return C("EdgeCursor"); } }
        internal static byte[] EdgePosCursor { get { return C("EdgePosCursor"); } }
        internal static byte[] HeightCursor { get { return C("HeightCursor"); } }
        internal static byte[] LengthCursor { get { return C("LengthCursor"); } }
        internal static byte[] Pattern2Cursor { get { return C("Pattern2Cursor"); } }
        internal static byte[] Pattern2PosCursor { get { return C("Pattern2PosCursor"); } }
        internal static byte[] pfPresenceCursor { get { return C("pfPresenceCursor"); } }
        internal static byte[] RotationCursor { get { return C("RotationCursor"); } }
        internal static byte[] YellowCrossCursor { get { return C("YellowCrossCursor"); } }
    }
}
