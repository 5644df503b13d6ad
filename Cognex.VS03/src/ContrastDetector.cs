/*
 * Defines a placeable contrast detector that adds an integer sensitivity to its base's
 * circle-or-rectangle geometry. On mouse up, placement creates and auto-places the detector on the
 * simulator, reads its settings back and hands it to the display for dragging. Download and Upload
 * extend the base transfer with the sensitivity, and the setter pushes a new value straight to the
 * sensors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cognex.Mathematics;
using Cognex.Utilities;
using Cognex.Windows.Forms;

namespace Cognex.VS03
{
    /// <summary>A circle or rectangle that passes on the contrast inside it (sensor type "ContrastDetector").</summary>
    [Serializable]
    public class ContrastDetector : CircleRectDetector
    {
        public int Sensitivity
        {
            get { return sensitivity_; }
            set
            {
                // An equal value returns without any RPC or notification.
                if (sensitivity_ != value)
                {
                    sensitivity_ = value;
                    LocalSensor.Rpc.SetContrastDetectorSensitivity(Id, sensitivity_);
                    // SensorX gets its own call only when it is a different object from
                    // LocalSensor, so a single sensor is not sent the value twice.
                    if (!Object.ReferenceEquals(SensorX, LocalSensor))
                        SensorX.Rpc.SetContrastDetectorSensitivity(Id, sensitivity_);
                    Document.GadgetChanged(DocumentRunMode.Edit, false);
                    OnPropertyChanged("Sensitivity");
                }
            }
        }

        public override string NameRoot
        {
            get { return Properties.Resources.ContrastName; }
        }

        public override string PlacementStart(Display display)
        {
            if (placementCursor_ == null)
                placementCursor_ = Utility.LoadColorCursor(Properties.Resources.Contrast);
            display.Cursor = placementCursor_;
            return Properties.Resources.CreateSensorInstructions;
        }

        public override bool PlacementMouseUp(Display display, MouseEventArgs e, Sensor simulator)
        {
            // Inverting ImageToDisplay maps the click from display pixels into image coordinates
            // for AutoPlaceDetector.
            Vector2D displayCentre = display.ImageToDisplay.Inverse() * new Vector2D(e.Location.X, e.Location.Y);
            Name = String.Format(System.Globalization.CultureInfo.CurrentUICulture, NameRoot, 1);
            simulator.Rpc.CreateDetector(Name, "ContrastDetector");
            simulator.Rpc.AutoPlaceDetector(Name, displayCentre, display.Image);
            // Upload must follow AutoPlaceDetector so that the geometry and sensitivity read back
            // are the ones the simulator chose; the animated values below copy them.
            Upload(simulator);
            AnimatedSize = Size;
            AnimatedCenter = Centre;
            AnimatedAngle = Angle;
            display.DragShape = this;
            UpdateAnimationString(false, true);
            return true;
        }

        public override Control CreateEditor(Display display, UndoBuffer<Document> undoBuffer)
        {
            return new ContrastEditor(this, undoBuffer);
        }

        public override Image Image
        {
            get { return image_ ?? (image_ = Properties.Resources.ContrastImage); }
        }

        internal override void Download(Sensor sensor)
        {
            base.Download(sensor);
            sensor.Rpc.SetContrastDetectorSensitivity(Id, sensitivity_);
        }

        internal override void Upload(Sensor sensor)
        {
            base.Upload(sensor);
            // Writes the field directly, so reading the value back neither calls the sensors again
            // nor raises PropertyChanged.
            sensitivity_ = sensor.Rpc.GetContrastDetectorSensitivity(Id);
        }

        int sensitivity_;
        private static Cursor placementCursor_;
        private static Image image_;
    }
}
