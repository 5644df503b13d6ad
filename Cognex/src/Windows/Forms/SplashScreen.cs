//---------------------------------------------------------------
// Description
//   Manages one splash window.  Can be used automatically as
//   a parent form is loading, or with more control by
//   manipulating (location, text, etc.) the splash window
//   after it has been created.
//
// Restrictions
//   Good for one window.  If you have a MDI app you're going to
//   want to do things differently.
//---------------------------------------------------------------

using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;


namespace Cognex.Windows.Forms
{
    /// <summary>
    /// Manages a splash window which has a fixed time span as well as
    /// coordination with a parent form creates.  Useful as a wrapper
    /// around program start-up delays.
    /// </summary>
    /// <remarks>
    /// Uses the following concepts:
    ///		Worker Thread with Message Pump
    ///		Threads clean up their own resources, so we don't call join
    ///		
    /// Preconditions for new splash:
    ///		parent form isn't Visible
    /// </remarks>
    public class SplashScreen
    {
        private TimeSpan timeSpan_;         // how long to stay visible past parent creation

        private Type splashType_;           // type of splash window to construct in message thread
        private System.Windows.Forms.Form parentForm_;  // application parent window, used for location
        private System.Windows.Forms.Form splashForm_;  // window used for location and to inherit culture info
        private System.Globalization.CultureInfo culture_;    // culture to copy into splash message thread

        private bool shown_;            // starting to show parent form
        private bool timerExpired_;     // splash window duration has been expired

        private ManualResetEvent splashHandleCreated_ = new ManualResetEvent(false); // control when to begin opening parent form


        /// <summary>
        /// Private constructor.  Use the public static method Show
        /// to create this object.
        /// </summary>
        private SplashScreen(System.Windows.Forms.Form parentForm, Type splashType, TimeSpan timeSpan)
        {
            // This window doesn't show itself, so it is the best place
            // for us to get and hang onto the culture from.
            parentForm_ = parentForm;
            splashType_ = splashType;
            timeSpan_ = timeSpan;

            // Copy the current culture into the splash screen
            culture_ = System.Globalization.CultureInfo.CurrentCulture;

            // If the window hasn't been started yet, then we
            // need to start the waiting process.  If it hasn't
            // been shown yet, we can't close.  Remember when we
            // get shown.
            parentForm.Shown += new EventHandler(OnParentShown);

            // Create a thread to do this, but don't rely on it
            // being around.  We manage this resource.
            Thread splashThread = new Thread(new ThreadStart(SplashThread));
            splashThread.Start();
        }

        /// <summary>
        /// Run a message pump thread for the splash screen window.
        /// </summary>
        private void SplashThread()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = culture_;

            // Get instance of splash screen type
            splashForm_ = (Form)Activator.CreateInstance(splashType_);

            splashForm_.TopMost = true;
            splashForm_.ShowInTaskbar = false;
            splashForm_.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            splashForm_.StartPosition = FormStartPosition.Manual;
            splashForm_.Location = new Point(
                         parentForm_.Location.X + (parentForm_.Width / 2) - (splashForm_.Width / 2),
                         parentForm_.Location.Y + (parentForm_.Height / 2) - (splashForm_.Height / 2)
                         );

            splashForm_.HandleCreated += delegate { splashHandleCreated_.Set(); };

            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            
            try
            {
                timer.Interval = (int)timeSpan_.TotalMilliseconds;             
                timer.Tick += delegate { timerExpired_ = true; MaybeClose(); };
                timer.Start();

                // Open the splash screen
                Application.Run(splashForm_);
            }
            finally
            {
                if (timer != null)
                {
                    timer.Dispose();
                }
            }
        }

        /// <summary>
        /// Close the window, if we're ready.
        /// </summary>
        private void MaybeClose()
        {
            if (timerExpired_ && shown_)
            {
                try
                {
                    parentForm_.Invoke(new MethodInvoker(delegate { parentForm_.Activate(); }));
                }
                catch (InvalidOperationException)
                {
                    // If we can't active the parent form, it may have already
                    // been shown.  The splash form will just be closed, below.
                }

                // Close down the splash window and it's message pump
                splashForm_.Close();
                splashForm_.Dispose();
                splashHandleCreated_.Close();
            }
        }

        /// <summary>
        /// Callback for parentForm_.Shown which lets us go ahead and close, if we can.
        /// </summary>
        private void OnParentShown()
        {
            shown_ = true;
            MaybeClose();
        }

        /// <summary>
        /// Callback for parentForm_.Shown which lets us go get the splashForm running
        /// on it's own thread and waiting.
        /// </summary>
        private void OnParentShown(object sender, EventArgs e)
        {
            // Parent form is running now, no need to listen anymore
            parentForm_.Shown -= new EventHandler(OnParentShown);

            // Wait for handle to be created on our thread in order to allow grabbing of Invoke on another thread
            splashHandleCreated_.WaitOne();

            // Tell the splash window to close on the GUI thread
            splashForm_.BeginInvoke(new MethodInvoker(OnParentShown));
        }

        /// <summary>
        /// Preferred way to instance a splash screen object. It is up to the
        /// calling thread to keep access to that object.
        /// </summary>
        /// <param name="parentForm">Form we're wrapping with spash window.</param>
        /// <param name="splashType">Splash form.</param>
        /// <param name="time">Time to show splash window, if past time expired.</param>
        public static void Show(System.Windows.Forms.Form parentForm, Type splashType, TimeSpan time)
        {
            new SplashScreen(parentForm, splashType, time);
        }
    }
}
