using System;
using System.Drawing;
using Cognex.Mathematics;
using Cognex.VS03Shared;
using Cognex.Utilities;
using Cognex.VS03;
using AuthenticationResult = Cognex.Checker.SDK.Core.RPC.AuthenticationResult;
using ChatterType = Cognex.Checker.SDK.Core.RPC.ChatterType;
using NetworkConfiguration = Cognex.Checker.SDK.Core.RPC.NetworkConfiguration;


namespace Cognex.VS03
{
    public interface ISensorRpc
    {
        CompatibleVersions GetAppCompatibleVersions(string appName);

        /// <summary>
        /// Returns the system configuration of the sensor.
        /// </summary>
        /// <returns></returns>
        SystemConfiguration GetSystemConfiguration();

        /// <summary>
        /// Return an array of capability values for a given personality.  Sort of reverse of GetValidPersonalities
        /// </summary>
        /// <param name="personality"></param>
        /// <returns></returns>
        int[] GetCapabilitiesForPersonality(string personality);

        /// <summary>
        /// Return an array of personalities which support all of a list of capabilities.
        /// </summary>
        /// <returns></returns>
        string[] GetValidPersonalities(CapabilityEnum[] requiredCaps);

        /// <summary>
        /// Returns the product personality of the sensor as an integer.
        /// </summary>
        /// <returns></returns>
        int GetProductIdentity();

        /// <summary>
        /// Get the name of the sensor.
        /// </summary>
        /// <returns></returns>
        string GetCheckerName();

        /// <summary>
        /// Give the name for the sensor.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        bool SetCheckerName(string value);

        /// <summary>
        /// Returns the sensor assignment as a human readable string.
        /// </summary>
        /// <returns></returns>
        string GetPersonality();

        /// <summary>
        /// Set the sensor assignment based on a human readable string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        int SetPersonality(string value);

        /// <summary>
        /// Get all valid sensor assignments based on current options.
        /// </summary>
        /// <returns></returns>
        string[] GetPersonalities();

        /// <summary>
        /// Retrieve the number of job slots the sensor supports.
        /// </summary>
        int GetNumJobSlots();

        /// <summary>
        /// Returns the number of physical output lines found in the
        /// I/O board.
        /// </summary>
        /// <returns> number of physical ouput lines.</returns>
        int GetNumOutputLines();

        /// <summary>
        /// Returns the number of each type of output (as a two element integer array
        /// where the zeroth element is the number of high-speed capable outputs and the
        /// first element is the number of standard speed outputs.</summary>
        /// <returns> two element int array containing number of each output type</returns>
        int[] GetDetailedNumOutputLines();

        /// <summary>
        /// Returns a list of jobs resident on the sensor, by name.
        /// </summary>
        /// <returns></returns>
        string[] GetJobs();

        /// <summary>
        /// Sets the set of valid job names.  This should always match
        /// the actual job names on the sensor.
        /// </summary>
        /// <param name="value"></param>
        bool SetJobs(string[] value);

        /// <summary>
        /// returns the explicit boot job enable from persistent memory
        /// </summary>
        bool GetExplicitBootJobEnable();

        /// <summary>
        /// set the explicit boot job enable in persistent memory
        /// </summary>
        bool SetExplicitBootJobEnable(bool value);

        /// <summary>
        /// Gets the name of the job to run on bootup.
        /// </summary>
        /// <returns></returns>
        string GetExplicitBootJobName();

        /// <summary>
        /// Sets the name of the job to run on bootup.
        /// </summary>
        /// <param name="value"></param>
        bool SetExplicitBootJobName(string value);


        string GetLastRunJobName();

        ApplicationState GetApplicationState();
        ApplicationStateAndJob GetApplicationStateAndJob();


        //  Mode Controls
        void StandByMode();
        bool StandByMode(int priority);
        bool StandByModeEx(int priority);
        void StreamImagesMode(int framesPerSecond);
        bool ProcessMode(Boolean production, string jobName, int priority);

        // Execution
        Statistics GetGadgetTimeStatistics(string gadgetName);
        Statistics GetTotalGadgetTimeStatistics();

        void SetChatterEnable(bool value);

        void SetImageChatterEnable(bool value);

        bool GetChatterEnable();

        void SetChatterStateByType(ChatterType typ, bool value);

        bool GetChatterStateByType(ChatterType typ);


        void CreateDocument();


        void SetGadgetName(string name, string value);

        int GetGadgetThreshold(string name);

        void SetGadgetThreshold(string name, int value);

        ShapeType GetDetectorShapeType(string name);

        void SetDetectorShapeType(string name, ShapeType value);

        Vector2D GetDetectorCenter(string name);

        void SetDetectorCenter(string name, Vector2D value);

        double GetDetectorAngle(string name);

        void SetDetectorAngle(string name, double value);

        double GetDetectorNominalAngle(string name);

        void SetDetectorNominalAngle(string name, double value);

        bool GetGadgetIsInvertOutput(string name);

        void SetGadgetIsInvertOutput(string name, bool value);

        bool GetDetectorIsFixtured(string name);

        void SetDetectorIsFixtured(string name, bool value);

        Vector2D GetDetectorNominalCenter(string name);

        void SetDetectorNominalCenter(string name, Vector2D value);

        Vector2D GetDetectorSize(string name);

        void SetDetectorSize(string name, Vector2D value);

        void DeleteDetector(string name);
        void DeleteDetectors();

        void SetPositionInSensorMeterTable(PositionOfSensorMeter posData);

        PositionOfSensorMeter GetPositionInSensorMeterTable(string name);

        void DelGadgetFromSensorMeterTable(int position);

        int GetBrightnessDetectorMinGray(string name);

        void SetBrightnessDetectorMinGray(string name, int value);

        int GetBrightnessDetectorMaxGray(string name);

        void SetBrightnessDetectorMaxGray(string name, int value);

        int GetContrastDetectorSensitivity(string name);

        void SetContrastDetectorSensitivity(string name, int value);

        bool GetTemplateDetectorIsRetrainable(string name);

        void SetTemplateDetectorIsRetrainable(string name, bool value);

        ImageWrapper GetTemplateDetectorImage(string name);

        void SetTemplateDetectorImage(string name, ImageWrapper value, Vector2D modelSize, double trainingAngle);

        Vector2D GetTemplateDetectorModelSize(string name);

        double GetTemplateDetectorTrainedAngle(string name);

        void SetTemplateDetectorRotationRange(string name, DofRange value);

        void SetTemplateDetectorScaleRange(string name, DofRange value);

        DofRange GetTemplateDetectorRotationRange(string name);

        DofRange GetTemplateDetectorScaleRange(string name);

        void SetTemplateDetectorXRange(string name, DofRange value);

        void SetTemplateDetectorYRange(string name, DofRange value);

        DofRange GetTemplateDetectorXRange(string name);
        DofRange GetTemplateDetectorYRange(string name);

        void SetTemplateDetectorMatchThreshold(string name, int matchThreshold);

        int GetTemplateDetectorMatchThreshold(string name);

        void SetTemplateDetectorUseLegacyPattern(string name, bool legacy);

        bool GetTemplateDetectorUseLegacyPattern(string name);

        bool GetTemplateDetectorIsPatternSubsampled(string name);

        void SetTemplateDetectorIsPatternSubsampled(string name, bool isSubSampled);

        void SetAutoSubsampling(string name, bool autoSubsampling);

        void SetPatternSubsampleThreshold(int val);

        void SetTemplateDetectorScoreUsingX(string name, bool useX);

        bool GetTemplateDetectorScoreUsingX(string name);

        void SetTemplateDetectorScoreUsingY(string name, bool useY);

        bool GetTemplateDetectorScoreUsingY(string name);

        void SetTemplateDetectorScoreUsingRotation(string name, bool useRotation);

        bool GetTemplateDetectorScoreUsingRotation(string name);

        PositionMeterReport GetTemplateDetectorPositionMeterValues(string name);

        bool GetPfContourDetectorIsTrained(string name);

        void SetPfContourDetectorRotationRange(string name, RangeD value);
        
        RangeD GetPfContourDetectorRotationRange(string name);

        void SetPfContourDetectorXRange(string name, RangeD value);

        RangeD GetPfContourDetectorXRange(string name);

        void SetPfContourDetectorYRange(string name, RangeD value);

        RangeD GetPfContourDetectorYRange(string name);

        void SetPfContourDetectorMatchThreshold(string name, int matchThreshold);

        int GetPfContourDetectorMatchThreshold(string name);

        void SetPfContourDetectorScoreUsingX(string name, bool useX);

        bool GetPfContourDetectorScoreUsingX(string name);

        void SetPfContourDetectorScoreUsingY(string name, bool useY);

        bool GetPfContourDetectorScoreUsingY(string name);

        void SetPfContourDetectorScoreUsingRotation(string name, bool useRotation);

        bool GetPfContourDetectorScoreUsingRotation(string name);

        PositionMeterReport GetPfDetectorPositionMeterValues(string name);

        void SetPfContourDetectorCoarseness(string name, double coarseness);

        double GetPfContourDetectorCoarseness(string name);

        void SetPfContourDetectorAccuracy(string name, double accuracy);

        double GetPfContourDetectorAccuracy(string name);

        void SetPfContourDetectorNResults(string name, int value);

        int GetPfContourDetectorNResults(string name);

        EdgeSelectionModeEnum GetCircleDetectorEdgeSelectionMode(string name);

        void SetCircleDetectorEdgeSelectionMode(string name,EdgeSelectionModeEnum value);

        double GetCircleDetectorExpectedPosition1(string name);

        void SetCircleDetectorExpectedPosition1(string name, double value);

        double GetCircleDetectorExpectedPosition2(string name);

        void SetCircleDetectorExpectedPosition2(string name, double value);

        bool GetCircleDetectorIsLightCircle(string name);

        void SetCircleDetectorIsLightCircle(string name, bool value);

        double GetCircleDetectorInnerDiameter(string name);

        void SetCircleDetectorInnerDiameter(string name, double value);

        double GetCircleDetectorOuterDiameter(string name);

        void SetCircleDetectorOuterDiameter(string name, double value);

        int GetCircleDetectorSensitivity(string name);

        void SetCircleDetectorSensitivity(string name, int value);

        ColorModel GetColorDetectorColorModel(string name);

        void SetColorDetectorColorModel(string name, ColorModel value);

        int GetColorDetectorCountNormalizationMode(string name);

        void SetColorDetectorCountNormalizationMode(string name, int value);

        Size3D GetColorDetectorDefaultColorRangeSize(string name);

        void SetColorDetectorDefaultColorRangeSize(string name, Size3D value);

        void UpdateColorDetectorColorModel(string name, ImageWrapper image, ColorModelTrainingAction trainingAction);

        void RetrainColorDetectorColorModel(string name, ImageWrapper image);

        int GetMeasurementDetectorThresholdHigh(string name);

        void SetMeasurementDetectorThresholdHigh(string name, int value);

        void SetLengthDetectorCaliperWindow(string name, Box value);

        Box GetLengthDetectorCaliperWindow(string name);

        void SetLengthDetectorEdgeSelectionMode(string name, EdgeSelectionModeEnum value);

        EdgeSelectionModeEnum GetLengthDetectorEdgeSelectionMode(string name);

        void SetLengthDetectorIsLightToDark1(string name, bool value);

        bool GetLengthDetectorIsLightToDark1(string name);

        void SetLengthDetectorIsLightToDark2(string name, bool value);

        bool GetLengthDetectorIsLightToDark2(string name);

        void SetLengthDetectorExpectedPosition1(string name, double value);

        double GetLengthDetectorExpectedPosition1(string name);

        void SetLengthDetectorExpectedPosition2(string name, double value);

        double GetLengthDetectorExpectedPosition2(string name);

        int GetLengthDetectorSensitivity(string name);

        void SetLengthDetectorSensitivity(string name, int value);

        Vector2D GetEdgePositionDetectorEdgeCenter(string name);

        void SetEdgePositionDetectorEdgeCenter(string name, Vector2D value);

        Box GetEdgePositionDetectorPositionRegion(string name);

        void SetEdgePositionDetectorPositionRegion(string name, Box value);

        Box GetEdgeDetectorSearchRegion(string name);

        void SetEdgeDetectorSearchRegion(string name, Box value);

        bool GetEdgeDetectorAllowRotation(string name);

        void SetEdgeDetectorAllowRotation(string name, bool value);

        int GetEdgePresenceDetectorAngleRangeLow(string name);

        int GetEdgePresenceDetectorAngleRangeHigh(string name);

        void SetEdgePresenceDetectorAngleRangeLow(string name, int value);

        void SetEdgePresenceDetectorAngleRangeHigh(string name, int value);

        int GetEdgePositionDetectorPositionThresholdLow(string name);

        int GetEdgePositionDetectorPositionThresholdHigh(string name);

        int GetEdgePositionDetectorAngleThresholdLow(string name);

        void SetEdgePositionDetectorAngleThresholdLow(string name, int value);

        int GetEdgePositionDetectorAngleThresholdHigh(string name);

        void SetEdgePositionDetectorAngleThresholdHigh(string name, int value);

        SingleEdgeSelectionModeEnum GetEdgePositionDetectorEdgeSelectionMode(string name);

        void SetEdgePositionDetectorEdgeSelectionMode(string name, SingleEdgeSelectionModeEnum value);

        EdgePolarity GetEdgeDetectorPolarity(string name);

        void SetEdgeDetectorPolarity(string name, EdgePolarity value);

        int GetEdgeDetectorSensitivity(string name);

        void SetEdgeDetectorSensitivity(string name, int value);

        void SetEdgeDetectorImageSize(string name, Vector2D value);

        int GetEdgePresenceDetectorThresholdHigh(string name);

        void SetEdgePresenceDetectorThresholdHigh(string name, int value);

        bool GetEdgePositionDetectorUsePosition(string name);

        void SetEdgePositionDetectorUsePosition(string name, bool value);

        bool GetEdgePositionDetectorUseAngle(string name);

        void SetEdgePositionDetectorUseAngle(string name, bool value);

        void AreaPositionDetectorReplace(string name, ImageWrapper image);

        double GetAreaPositionDetectorMinMatchScore(string name);

        void SetAreaPositionDetectorMinMatchScore(string name, double value);

        void SetAreaPositionDetectorMatchArea(string name, double value);

        double GetAreaPositionDetectorMatchArea(string name);

        void SetAreaPositionDetectorMatchElongation(string name, double value);

        double GetAreaPositionDetectorMatchElongation(string name);

        bool GetAreaPositionDetectorAutoSegment(string name);

        void SetAreaPositionDetectorAutoSegment(string name, bool value);

        bool GetAreaPositionDetectorCheckH(string name);

        void SetAreaPositionDetectorCheckH(string name, bool value);

        bool GetAreaPositionDetectorCheckV(string name);

        void SetAreaPositionDetectorCheckV(string name, bool value);

        double GetAreaPositionDetectorObjectThreshold(string name);

        void SetAreaPositionDetectorObjectThreshold(string name, double value);

        Vector2D GetAreaPositionDetectorPassFailSize(string name);

        void SetAreaPositionDetectorPassFailSize(string name, Vector2D value);

        Vector2D GetAreaPositionDetectorFeatureSize(string name);

        void SetAreaPositionDetectorFeatureSize(string name, Vector2D value);

        BlobObjectColour GetAreaPositionDetectorObjectColor(string name);

        void SetAreaPositionDetectorObjectColor(string name, BlobObjectColour value);

        // PartFinder methods
        void CreatePartFinder(string name, string typeName);

        void DeletePartFinder();

        void SetPfPartFinderRotationRange(RangeD value);

        RangeD GetPfPartFinderRotationRange();

        void SetPfPartFinderCoarseness(double coarseness);

        double GetPfPartFinderCoarseness();

        void SetPfPartFinderAccuracy(double accuracy);

        double GetPfPartFinderAccuracy();

        bool GetPartFinderIsTrained();

        PartFinderModelData GetNCModelData(System.Drawing.Rectangle region, ImageWrapper image);

        ImageWrapper GetPartFinderModelImage();

        void SetPartFinderModelImage(ImageWrapper value);

        Vector2D GetPartFinderNominalCenter();

        void SetPartFinderNominalCenter(Vector2D value);

        System.Drawing.Point GetPartFinderOrigin();
        void SetPartFinderOrigin(System.Drawing.Point value);

        System.Drawing.Rectangle GetPartFinderSearchRegion();
        void SetPartFinderSearchRegion(System.Drawing.Rectangle value);

        void ComputeSearchRegion(Vector2D desiredCenter, bool compCrossDirSize);

        bool GetPartFinderIsRetrainable();

        void SetPartFinderIsRetrainable(bool value);

        bool GetPartFinderDirectionalInfoX();

        bool GetPartFinderDirectionalInfoY();

        Vector2D GetPartFinderRetrainWindowOffset();
        void SetPartFinderRetrainWindowOffset(Vector2D value);

        void AutoPlacePartFinder(Vector2D location, GrayImage image);

        void ManualPlacePartFinder(System.Drawing.Rectangle modelImage, GrayImage image);

        void SetPfPartFinderNResults(int value);

        int GetPfPartFinderNResults();

        void AutoPlaceDetector(string name, Vector2D location, ImageWrapper image);

        void AutoPlaceLengthDetector(string name, Vector2D location, ImageWrapper image, double angleInRadians);

        DetectorDescription[] ListDetectors();

        DetectorDescription[] ListPartFinders();

        GadgetConfigTriggerMode GetTriggerMode();

        void SetTriggerMode(GadgetConfigTriggerMode value);

        int GetMaximumFramesPerPartExternal();

        void SetMaximumFramesPerPartExternal(int value);

        /// <summary>
        /// Gets the machine direction as horizontal or vertical.  
        /// </summary>
        /// <returns>True for horizontal, false for vertical</returns>
        bool GetMachineDirectionHorizontal();

        void SetMachineDirectionHorizontal(bool value);

        /// <summary>
        /// Gets the current brightness slider position for the sensor.
        /// </summary>
        /// <returns></returns>
        double GetBrightnessSliderPosition();

        /// <summary>
        /// Sets the brightness slider position for the sensor.
        /// </summary>
        /// <param name="value"></param>
        void SetBrightnessSliderPosition(double value);

        /// <summary>
        /// Gets the value of the field of view.
        /// </summary>
        /// <returns></returns>
        double GetFieldOfView();

        /// <summary>
        /// Sets the value of the field of view.
        /// </summary>
        /// <param name="value"></param>
        void SetFieldOfView(double value);

        /// <summary>
        /// Gets the units in which the field of view is measured.
        /// </summary>
        /// <returns>"in" or "mm"</returns>
        string GetFieldOfViewUnits();

        /// <summary>
        /// Sets the units in which the field of view is measured.
        /// </summary>
        /// <param name="value">"in" or "mm"</param>
        void SetFieldOfViewUnits(string value);

        /// <summary>
        /// Gets the lighting setup associated with the current mode and FOV settings.
        /// </summary>
        /// <returns></returns>
        IlluminationConfig GetIllumination();

        /// <summary>
        /// Set the FOV and lighting setting.
        /// </summary>
        /// <param name="value"></param>
        void SetIllumination(IlluminationConfig value);

        /// <summary>
        /// Get the configured frame rate. 
        /// </summary>
        /// <returns></returns>
        double GetFrameRate();

        /// <summary>
        /// Get the configured line speed.  Encoder input and trigger periodic modes are based on this value.
        /// </summary>
        /// <returns></returns>
        double GetLineSpeed();

        /// <summary>
        /// Set a new line speed.  This causes the retraining operation to occur.
        /// </summary>
        /// <param name="value"></param>
        void SetLineSpeed(double value);

        string GetLineSpeedUnits();

        void SetLineSpeedUnits(string value);

        /// <summary>
        /// re-train the gadgets in the document based on the current image
        /// If image is non-null, the gadgets that use the orientation gadget will be 
        /// retrained using that image instead of doing a RunOnce()
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        RetrainResult Retrain(ImageWrapper image);

        //On-sensor Retraining
        RetrainResult RetrainFromBox();

        void CreateDetector(string name, string typeName);

        FreezeOnInfo GetFreezeOnImage();

        void ClearFreezeOnImage();

        int GetEncoderCount();

        // Control
        /// <summary>
        /// Clears the averages and currents gathered so far for production statistics
        /// </summary>
        void ResetProductionModeStatistics();

        /// <summary>
        /// Sets the gain and offset settings based on the current image.
        /// </summary>
        /// <returns></returns>
        double AutoSetGainOffset();

        string GetFirmwareName();

        int GetFilmstripSize();

        int[] GetFilmstripJobs();

        bool FlashFormat();

        LoadInfo FlashLoad(string name);

        int FlashStore(string name, int attributes, long modificationTime, string fileContents);

        void FlashDelete(string name);

        bool FlashRename(string oldName, int attributes, long modificationTime, string newName);

        /// <summary>
        /// Gets the directory of non-volatile jobs and images from the sensor, using the
        /// specified filtering options.  An entry will be returned for all files that meet the
        /// given filtering options.  In cases where(<i>openable</i>=true) and
        /// (<paramref name="minTranslatableVersion"/> != null), entries are returned for each
        /// version of each translatable job based on the specified filtering options and are
        /// sorted by job name.The maximum number of entries returned will be the lesser of 256 or
        /// the specified filesToReturn value (if (<i>openable</i>=true) and
        /// (<paramref name="minTranslatableVersion"/> == null).
        /// </summary>
        /// <param name="filtered">If true, perform filtering as described below.  If false, return
        /// all files regardless of type or version.</param>
        /// <param name="openable">If true, open existing images and non-VPP jobs. Additionally, for
        /// VPP jobs, only include ones where IsConvertableToVolatileJob()==true.  If false,
        /// include all files.</param>
        /// <param name="minTranslatableVersion">Specifies the minimum version from which translations 
        /// are permitted. If the parameter is set to <code>null</code>, only current version loading 
        /// is performed.</param>
        /// <returns>Returns a list of <code>FlashDirectoryEntry</code>.</returns>
        /// <seealso cref="FlashDirectoryEntry"/>
        FlashDirectoryEntry[] FlashDirectory(bool filtered, bool openable, System.Version minTranslatableVersion);

        /// <summary>Gets ALL the directory entries of non-volatile jobs and images from the sensor.</summary>
        /// <returns>ALL the directory entries of non-volatile jobs and images from the sensor.</returns>
        /// <seealso cref="FlashDirectory(bool, bool, System.Version)"/>
        FlashDirectoryEntry[] FlashDirectoryAll();

        /// <summary>
        /// Returns a collection of CompatibilityStatus objects which provide the compatibility of the
        /// specified job on the sensor against the specified target.  This funciton returns a collection
        /// since a job and all of its predecessors are returned in the directory, each with its own
        /// compatibility status.</summary>
        /// <param name="personality">The target personality to which the job will be checked for compatibility.</param>
        /// <param name="ioMode">The IO mode of the target personality.  This is a string which is retrieved either with
        /// GetIOMode() or from the SensorConfig.vpp xml file.  An invalid ioMode against a particular personality will
        /// result in a CompatibilityError.</param>
        /// <param name="ffpEnabled">Specifies whether FFP is enabled on the target personality.</param>
        /// <param name="minTranslatableVersion">Specifies the minimum version from which translations are
        /// permitted.  If the parameter is set to <code>null</code>, only current version loading 
        /// is performed.</param>
        /// <returns>Array of CompatibilityStatus objects, one for each entry in the directory of the sensor.</returns>
        CompatibilityStatus[] GetAllJobsCompatibility(string personality, string ioMode, bool ffpEnabled,
            System.Version minTranslatableVersion);

        FlashFileSystemCapacity FlashCapacity();

        /// <summary>Returns a JobCompatibilityInfo object for the specified job on the sensor.
        ///</summary>
        /// <param name="filename">The filename of the job on the sensor to check for compatibility.</param>
        /// <returns> A JobCompatibilityInfo summarizing the compatibility of the specified job on the sensor.</returns>
        /// <seealso cref="JobCompatibilityInfo"/>
        JobCompatibilityInfo GetJobCompatibilityInfo(string filename);

        long GetTickCount();

        int Save(int attributes, long modificationTime);

        string GetLastRunJob();

        int GetRunTimeImageInterval();

        void SetRunTimeImageInterval(int value);

        void ResetEncoderCount();

        void SetUndoState(string jobName, bool dirty);

        int SaveAs(string newName, int attributes, long modificationTime);

        void DownloadJob(string fileContents);
        CompatibilityStatus GetJobCompatibility(string fileContents, System.Version minTranslatableVersion);

        Size GetResolution();

        /// <summary>
        /// true for window mode (1280 x 800), false for sensor mode (1280 x 1024)
        /// </summary>
        /// <returns></returns>
        bool GetWindowMode();

        /// <param name="mode">true for window mode, 1280x800, false for sensor mode, 1280x1024;</param>
        /// NOTES:
        /// Please assume this API can't be used to set resolutio for QuadHD Sensor, at all.
        /// If you have to add a method for QuadHD sensor, largely enough to deal with the
        /// case of Area, ROI, window mode... besides you need to take model image into the 
        /// account, and also new devices...
        bool SetResolution(Size xyRes, bool mode);

        WhiteBalance GetWhiteBalance();

        void SetWhiteBalance(WhiteBalance whiteBalance);

        void ResetWhiteBalanceToMfg(bool save);

        void SetHDREnabled(bool enabled);

        bool GetHDREnabled();

        /// <summary>
        /// May be called on a standby sensor to determine the image size that would be used
        /// if an image were sent to this sensor.
        /// </summary>
        /// <returns></returns>
        Size GetAcqFormatSize();

        /// <summary>
        /// May be called in standby or Run mode to return the size of the full sensor-mode image.
        /// </summary>
        /// <returns></returns>
        Size GetJobImageSize();

        JobChangeResult JobChange(int index);

        void ClearEvents();

        void ClearSysConfigFiles();

        string DumpEvents();

        string GetExternalIOBoxStatus(bool disableTimeout, bool reportDiags, bool clearDiagnostics);

        void SetWatchdogKickBlocking(bool value);

        void WDog(bool block, int timeout);

        /// <summary>
        /// Erases the flash boot loader sector (sector 0), kernel sector (sector 1) or 
        /// files system sector  (sector 2).
        /// </summary>
        /// <param name="sector"></param>
        bool EraseFlash(int sector);

        string ReadFlash(int offset, int length);

        bool WriteFlash(int offset, int length, string data);

        void Reboot();

        void PulseTrigger(int frequency, int duration);

        string GetIOMode();

        bool SetIOMode(string value);

        string[] GetSupportedIOModes();

        bool GetChangeBetweenIOModeAndEncoder();

        int GetAvailableInputLines();

        int GetNumberOfHighSpeedOutputs();

        AcqParams GetAcqParams();

        void SetAcqParams(AcqParams value);

        void SetStatusLED(int ledID, bool enable);

        bool TestIOSimpleLoopback(int input, int output);

        bool TestIOJobLoopback(int jobChangeOutput, int jobSelectOutput);

        void SetSteadyIllum(bool enable);

        void SetMicronTestMode(bool enable, int fieldValue);

        int[] GetAvailableOutputLines();

        int GetNumberOfStatisticsOutput();

        int[] GetAvailableStatisticsOutputs();

        void TestEncoderInterrupt(int ticks);

        bool GetEncoderInterruptResults();

        FtpStatus GetFtpStatus(int ftpID);

        int GetMaxFtpConnections();

        NetworkConfiguration GetNetworkConfiguration();

        void SetNetworkConfiguration(NetworkConfiguration networkConfig);

        bool Authenticate(string username, string password);

        /// <summary>
        /// Before calling GetSDKSupported(), we have to make sure the sensor is in debugging mode.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        AuthenticationResult AuthenticateEx(string username, string password);

        bool AuthenticationRequired();

        /// <summary>Clears the password; the sensor accepts this only just after power-up.</summary>
        bool ResetPassword();

        IPConfig GetIPConfig();

        bool SetIPConfig(IPConfig value);

        SessionInfo GetSessionInfo();

        void StartSession(SessionInfo info);

        void EndSession();

        int[] GetExposureAndGain(double lineSpeed, double fov, bool machDirHoriz, double sliderPos, IlluminationConfig config);

        GadgetConfig GetGadgetConfig(string fileName);

        Version GetFirmwareVersion();

        // Frame Streaming
        void SetPeerType(int type);

        void EnableResultStream(bool enable);

        int[] GetGadgetConstants();

        bool GetSDKSupported();

        void SetFactoryDefaults();

        void StartBackup();

        void FinishBackup();

        string[] NextBackupFile();

        void StartRestore();

        void FinishRestore();

        void SaveNextRestoreFile(string[] restoreFileData);

        void MicronWriteRegister(int regAddress, int value);

        int MicronReadRegister(int regAddress);

        void SetMicronHDRRatios(int T2Ratio, int T3Ratio);

        int GetHeapPeak();

        int GetHeapCurrent();

        void SendExternalTrigger();

        // Color Attributes methods
        void SetColorRangeSizeConstant(int size);

        void SetMatteHighlightParams(string name, double matteLineLow, double matteLineHigh, bool enableHighlightLine, double highlightLineLimit);
    }
}
