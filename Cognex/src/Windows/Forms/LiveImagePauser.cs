/*
 * Holds one process-wide display flag and two optional callbacks, all static; the Stop methods
 * clear the flag, the Start method sets it, and instances carry no state.
 */
using System.Windows.Forms;

namespace Cognex.Windows.Forms
{
    public sealed class LiveImagePauser
    {
        public delegate void EventDelegate();

        private static bool displayEnabled_ = true;
        public static bool DisplayEnabled
        {
            get
            {
                return displayEnabled_;
            }
        }

        public static EventDelegate PreEventDelegate { get; set; }
        public static EventDelegate PostEventDelegate { get; set; }

        public static void StopLiveImageDisplay()
        {
            displayEnabled_ = false;
        }

        public static void StopLiveImageDisplayWithRenderSpeedUp()
        {
            displayEnabled_ = false;
            // Pending window messages are pumped after the flag is cleared, so queued repaints
            // already see it false.
            Application.DoEvents();
        }

        /// <summary>
        /// Intended to be used in a completely asynchronous manner when paired with a 
        /// CustomToolStripMenuItem
        /// </summary>
        public static void StartLiveImageDisplayWithRenderSpeedUp()
        {
            // Pumping before setting the flag lets queued messages still see it false.
            Application.DoEvents();
            displayEnabled_ = true;
        }

        public LiveImagePauser()
        {
        }
    }
}
