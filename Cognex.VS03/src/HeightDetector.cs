using System;
using System.Windows.Forms;

using Cognex.Mathematics;
using Cognex.Windows.Forms;
using Cognex.Utilities;
using Cognex.VS03;

namespace Cognex.VS03
{
    /// <summary>
    /// Measures vertical height
    /// </summary>
    [Serializable]
    public class HeightDetector : LengthDetector
    {
        public override string NameRoot
        {
            get { return Properties.Resources.HeightName; }
        }

        public override Control CreateEditor(Display display, UndoBuffer<Document> undoBuffer)
        {
            return new LengthEditor(this, display, undoBuffer, new CultureString(() => Properties.Resources.HeightEditorTitle), new CultureString(() => Properties.Resources.HeightMeterTitle));
        }
		
        /// <summary>
        /// the name to use when sending this detector to the box in.
        /// </summary>
        public override string RemoteTypeName
        {
            get { return "HeightDetector"; }
        }

        /// <summary>
        /// All Height detectors point up (since the search starts there).
        /// </summary>
        public override Angle StartingAngle
        {
            get { return Angle.FromDegrees(90.0); }
        }
        /// <summary>Creates a Height detector</summary>
        public HeightDetector()
            : base()
        {
        }

        private static Cursor placementCursor_;

        public override string PlacementStart(Display display)
        {
            display.Cursor = PlacementCursor;
            return Properties.Resources.CreateLengthDetectorInstructions;
        }

        private static Cursor PlacementCursor
        {
            get
            {
                if (placementCursor_ == null)
                {
                    placementCursor_ = Utility.LoadColorCursor(Properties.Resources.HeightCursor);
                }
                return placementCursor_;
            }
        }
    }
}
