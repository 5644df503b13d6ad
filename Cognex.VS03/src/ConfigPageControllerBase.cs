/*
 * Gives each settings page controller a common lifecycle: SetupControllerOnce wires event handlers
 * and then fills controls, only on the first call. Validation runs through ValidateControls and a
 * shared validity flag. Derived controllers report bad input with ShowErrorMessage, which clears
 * that flag, shows a modal error box and moves focus to the offending control.
 */
using System.Windows.Forms;

namespace Cognex.VS03
{
    public abstract class ConfigPageControllerBase
    {
        /// <summary>
        /// Starts true. ShowErrorMessage sets it to false, and the base ValidateControls sets it
        /// back to true.
        /// </summary>
        protected bool areControlsDataValid_ = true;
        protected ConfigPageControllerBase() { }

        /// <summary>
        /// Controller must insert controls
        /// </summary>
        protected abstract void SetupControls();

        /// <summary>
        /// Controller must insert event handlers
        /// </summary>
        protected abstract void SetupEventHandlers();

        /// <summary>
        /// Controller must remove event handlers
        /// </summary>
        public abstract void UnsubscribeEventHandlers();

        /// <summary>
        /// Controller must enable or disable its controls
        /// </summary>
        /// <param name="enable"></param>
        protected abstract void EnableControls(bool enable);

        /// <summary>
        /// Whether the page's controls hold valid data
        /// </summary>
        protected internal bool AreControlsDataValid
        {
            get { return this.areControlsDataValid_; }
            set { this.areControlsDataValid_ = value;}
        }

        /// <summary>
        /// Full initialization of controller (event handlers and controls)
        /// This method should happen only once
        /// </summary>
        public void SetupControllerOnce()
        {
            if (true == PageVisited)
            {
                return;
            }
            // The flag is set before the setup calls, so a nested call during setup returns early.
            // If setup throws, the page still counts as visited and is not set up again.
            this.PageVisited = true;
            // Handlers are subscribed before SetupControls runs, so they are already attached
            // while the controls are being filled.
            SetupEventHandlers();
            SetupControls();
        }

        /// <summary>
        /// Whether the page has already been set up
        /// </summary>
        public bool PageVisited
        {
            get;
            set;
        }

        /// <summary>
        /// Override to check that page's controls have valid values
        /// </summary>
        public virtual bool ValidateControls()
        {
            // An override that calls this first and then ShowErrorMessage leaves the flag false.
            this.AreControlsDataValid = true;
            return true;
        }

        /// <summary>
        /// Override to revert changes (such as when Cancel buttin is pressed)
        /// </summary>
        public virtual void RevertChanges()
        { }

        /// <summary>
        /// This can be called by any derived controller that wants to report input errors in a consistent fashion
        /// </summary>
        protected void ShowErrorMessage(Control ctrl, string message)
        {
            this.AreControlsDataValid = false;
            // The box is modal, so focus moves to the control only after the user dismisses it.
            MessageBox.Show(message, Properties.Resources.InputError
                , MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
            ctrl.Focus();
        }
    }
}
