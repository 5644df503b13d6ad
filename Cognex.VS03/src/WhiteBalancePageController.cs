/*
 * A config page controller that sets a sensor's white balance. On a real sensor with a document's
 * local sensor, the constructor saves the image values, reads the current white balance as the
 * original, and lights the led that matches it. Set measures white balance from the displayed
 * image and writes it to both sensors. Reset returns both to the manufacturer's values.
 * RevertChanges writes the original back to both sensors and restores the saved image values. The
 * two leds show which state holds, one lit at a time.
 */
using System;
using System.Windows.Forms;
using Cognex.Cnx.Exceptions;
using Cognex.Utilities;
using Cognex.Windows.Forms;
using IO = System.IO;

namespace Cognex.VS03
{
    /// <summary>
    /// WhiteBalance Page controller.
    /// </summary>
    class WhiteBalancePageController : ConfigPageControllerBase
    {
        private TableLayoutPanel tableLayout_;
        private CustomButton btnWhiteBalanceSet_;
        private CustomButton btnWhiteBalanceReset_;

        private Sensor sensor_;
        private Sensor localSensor_;

        private Display display_;
        private RealisticLed rledWhiteBalanceCustom_;
        private RealisticLed rledWhiteBalanceReset_;
        private WhiteBalance origWhiteBalance_;

        /// <summary>
        /// Constructor
        /// </summary>
        public WhiteBalancePageController(
          TableLayoutPanel tableLayout,
          Sensor sensor,
          Document document,
          CustomButton btnWhiteBalanceSet,
          CustomButton btnWhiteBalanceReset,
          Display display,
          RealisticLed rledWhiteBalanceCustom,
          RealisticLed rledWhiteBalanceReset)
        {
          tableLayout_ = tableLayout;
          sensor_ = sensor;

          btnWhiteBalanceSet_ = btnWhiteBalanceSet;
          btnWhiteBalanceReset_ = btnWhiteBalanceReset;

          // Past this return, localSensor_, display_, the leds and origWhiteBalance_ stay null;
          // RevertChanges checks localSensor_ for this, but the click handlers use these fields
          // directly.
          if (sensor_.IsSimulator || document == null || document.LocalSensor == null)
          {
            return;
          }

          localSensor_ = document.LocalSensor;
          display_ = display;

          rledWhiteBalanceCustom_ = rledWhiteBalanceCustom;
          rledWhiteBalanceReset_ = rledWhiteBalanceReset;

          // Saved before anything changes so that RestoreSavedValues in RevertChanges can bring
          // the values back.
          ImageWrapper.SaveValues();

          // A snapshot read from the sensor over Rpc; RevertChanges writes it back.
          origWhiteBalance_ = sensor.Rpc.GetWhiteBalance();

          rledWhiteBalanceCustom_.Value = origWhiteBalance_.valuesAreCustom;
          // The reset led is always the inverse of the custom led.
          rledWhiteBalanceReset_.Value = !rledWhiteBalanceCustom_.Value;
        }

        /// <exclude >
        protected override void SetupEventHandlers()
        {
          btnWhiteBalanceSet_.Click        += new EventHandler(OnWhiteBalanceSetClicked);
          btnWhiteBalanceReset_.Click      += new EventHandler(OnWhiteBalanceResetClicked);
        }

        /// <exclude >
        public override void UnsubscribeEventHandlers()
        {
          // Removal with a new delegate works because delegates compare equal by target and
          // method.
          btnWhiteBalanceSet_.Click          -= new EventHandler(OnWhiteBalanceSetClicked);
          btnWhiteBalanceReset_.Click        -= new EventHandler(OnWhiteBalanceResetClicked);
        }

        /// <exclude >
        protected override void SetupControls()
        {
        }

        /// <exclude >
        protected override void EnableControls(bool enable)
        {
        }

        /// <exclude >
        public override void RevertChanges()
        {
            // Nothing was captured when the constructor returned early, so there is nothing to
            // revert.
            if (localSensor_ == null)
            {
                return;
            }

            // A SensorIOException is swallowed and the image values are still restored. If the
            // write to sensor_ throws, localSensor_ is left unchanged.
            try
            {
                sensor_.WhiteBalance = origWhiteBalance_;
                localSensor_.WhiteBalance = origWhiteBalance_;
            }
            catch (SensorIOException)
            {
            }

            Cognex.Utilities.ImageWrapper.RestoreSavedValues();
        }

        /// <summary>
        /// WhiteBalance Set Button Clicked
        /// </summary>
        private void OnWhiteBalanceSetClicked(object sender, EventArgs e)
        {
            int[] values = new int[4];
            // With no image shown, nothing changes and the leds stay as they were.
            if (display_.Image != null)
            {
                // The four measured values go into the WhiteBalance constructor in the order
                // GetWhiteBalanceQuality returns them.
                ColorBalance.GetWhiteBalanceQuality(display_.Image.Raw.ToBitmap(), out values);
                Cognex.Utilities.WhiteBalance wb = new Cognex.Utilities.WhiteBalance(values[0],values[1],values[2],values[3]);
                // sensor_ is written first, so if that write throws, the local sensor and the leds
                // keep their old state.
                sensor_.WhiteBalance = wb;
                localSensor_.WhiteBalance = wb;
                rledWhiteBalanceCustom_.Value = true;
                rledWhiteBalanceReset_.Value = false;
            }
        }

        /// <summary>
        /// WhiteBalance Reset Button Clicked
        /// </summary>
        private void OnWhiteBalanceResetClicked(object sender, EventArgs e)
        {
            // Same order as Set: the device first, then the local copy, then the leds.
            sensor_.ResetWhiteBalanceToMfg();
            localSensor_.ResetWhiteBalanceToMfg();
            rledWhiteBalanceCustom_.Value = false;
            rledWhiteBalanceReset_.Value = true;
        }
    }
}
