/*
 * A container that shows exactly one of its child controls at a time, chosen through
 * SelectedControl. The first child added is selected and later ones are hidden. Removing the
 * selected child selects the first remaining one. Before switching, the setter can refuse the
 * change when a numeric field on the current panel does not validate. After a switch it focuses
 * the control that comes first in tab order on the new panel. SelectedControlChanged is raised
 * after every accepted switch.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Cognex.Windows.Forms
{
    /// <summary>
    ///   A stacked container control consisting of multiple stacked panels,
    ///   intended to be able to switch between those panels.
    /// </summary>
    [Designer(typeof(StackedControlContainerDesigner))]
    public class StackedControlContainer : ContainerControl
    {
        // Selected control. Will not be null unless empty.
        //
        Control selectedControl_ = null;

        // Constructor.  Make back color transparent for visual setup.
        //
        public StackedControlContainer()
        { SetStyle(ControlStyles.SupportsTransparentBackColor, true); }

        /// <summary>
        ///   Which control in the stack is selected and visible.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control SelectedControl
        {
            get{ return selectedControl_; }
            set
            {
                // Do we really have a change?
                if (value != selectedControl_)
                {
                    // See if validation will allow us to unselect this control
                    //
                    if (selectedControl_ != null)
                    {
                        // Only direct children of the current panel are checked. One
                        // CustomNumericUpDown whose ValidateNumber returns false cancels the whole
                        // switch silently, and the old panel stays shown.
                        foreach (Control childControl in selectedControl_.Controls)
                        {
                            CustomNumericUpDown cnud
                                        = childControl as CustomNumericUpDown;
                            if (cnud != null && cnud.ValidateNumber() == false)
                            { return; }
                        }
                    }

                    // Make sure new control is ready for display.
                    //
                    if (value != null)
                    {
                        // Made visible before focusing, because a hidden control cannot take the
                        // focus.
                        value.Visible = true;

                        // If no tab was chosen, or tab was clicked on, we need to
                        // place focus on the first tab control of the panel.
                        //
                        FocusFirstTabIndex(value);
                    }

                    // First hide selected control
                    //
                    if (selectedControl_ != null)
                    { selectedControl_.Visible = false; }

                    // Now we can assign new value
                    //
                    selectedControl_ = value;

                    // Raised only after selectedControl_ holds the new panel, so handlers read the
                    // new value.
                    OnSelectedControlChanged();
                }
            }
        }

        /// <summary>
        ///   Fires every time the SelectedControl changes
        /// </summary>
        public event EventHandler SelectedControlChanged;

        /// <summary>
        ///  Allows derived classes to do some work when the SelectedControl changes
        /// </summary>
        protected virtual void OnSelectedControlChanged()
        {
            if (SelectedControlChanged != null)
            { SelectedControlChanged(this, EventArgs.Empty); }
        }

        // If a control is removed, select another if selected control
        // is the one being removed.
        //
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            // Removing a child that is not selected leaves the selection alone.
            if (SelectedControl == e.Control)
            {
                // The removed child is no longer part of the stack, so it is not validated.
                e.Control.Visible = false;
                selectedControl_ = null;
                if (this.Controls.Count == 0)
                { OnSelectedControlChanged(); }
                else
                { SelectedControl = this.Controls[0]; }
            }
        }

        // If a control is added, select it if there is no selected control
        //
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            Control control = e.Control;
            // Only the first child added becomes visible; every later one starts hidden until
            // selected.
            if (SelectedControl == null)
            { SelectedControl = control; }
            else
            { control.Visible = false; }
        }

        /// <summary>
        /// Depth-first search in Controls order. A nested container whose descendant accepts focus
        /// wins at once, even over a lower TabIndex at this level. Among leaf controls at one level
        /// it picks the lowest TabIndex, never a RadioButton; for example TextBox(2), Button(1) and
        /// RadioButton(0) give Button. It returns the focused control, or null.
        /// </summary>
        static Control FocusFirstTabIndex(Control container)
        {
            Control tabControl = null;

            foreach (Control child in container.Controls)
            {
                // Recursively descend innner containers
                //
                if (child.Controls.Count > 0)
                {
                    Control focused = FocusFirstTabIndex(child);
                    if (focused != null)
                    { return focused; }
                }
                else
                {
                    // If the control can take the focus, see whether it's
                    // the first one in tab order
                    //
                    if (child.CanFocus)
                    {
                        if (tabControl == null || child.TabIndex < tabControl.TabIndex)
                        {
                            // Don't choose radio buttons because we want the first radio
                            // button in the panel not the one that follows in the tab order
                            RadioButton rb = child as RadioButton;
                            if (rb == null)
                            { tabControl = child; }
                        }
                    }
                }
            }

            // Could not focus anything in my children panels, so we need to
            // try to see if we can focus something at my level:
            //
            if (tabControl != null && tabControl.Focus() == true)
            { return tabControl; }

            // Doesn't seem like anyone wanted the focus it seems
            return null;
        }
    }
}
