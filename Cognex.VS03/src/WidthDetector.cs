/*
 * A length detector specialised for horizontal width: it supplies width-specific resource text, a
 * remote type name and a placement cursor, and leaves StartingAngle to the base class. Editing
 * goes through the shared LengthEditor, and placement only sets the display cursor and returns
 * instructions.
 */
using System;
using System.Windows.Forms;

using Cognex.Mathematics;
using Cognex.Windows.Forms;
using Cognex.Utilities;
using Cognex.VS03;

namespace Cognex.VS03
{
    /// <summary>
    /// Measures horizontal width
    /// </summary>
    [Serializable]
    public class WidthDetector : LengthDetector
    {
        public override string NameRoot
        {
            get { return Properties.Resources.WidthName; }
        }

        public override Control CreateEditor(Display display, UndoBuffer<Document> undoBuffer)
        {
            // Titles are passed as lambdas, so the resource strings are read when the
            // CultureString invokes them, not when the editor is built.
            return new LengthEditor(this, display, undoBuffer, new CultureString(() => Properties.Resources.WidthEditorTitle), new CultureString(() => Properties.Resources.WidthMeterTitle));
        }
		
        /// <summary>Creates a width detector</summary>
        public WidthDetector() : base()
        {
        }

        /// <summary>
        /// the name to use when sending this detector to the box in.
        /// </summary>
        public override string RemoteTypeName
        {
            // A fixed literal, unlike NameRoot, so it does not vary with the loaded resources.
            get { return "WidthDetector"; }
        }

        /// <summary>
        /// Static, so every WidthDetector shares one cursor, created on first use.
        /// </summary>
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
                // The cursor is loaded only once; later placements reuse the cached instance.
                if (placementCursor_ == null)
                {
                    placementCursor_ = Utility.LoadColorCursor(Properties.Resources.LengthCursor);
                }
                return placementCursor_;
            }
        }
    }
}
