/*
 * Draws a rotary switch with four selectable positions, each shown with an image and each able to
 * be disabled. Most public properties forward to the RotarySwitch field and repaint. A mouse down
 * hit-tests the switch; if the selection changed, ValueChanged is raised. Mouse moves set a
 * tooltip naming the position under the cursor. Painting first copies the parent's background and
 * content into this control, then sets the rotor's pressed state from Enabled and the mouse
 * button, and draws the switch.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

using Cognex.Utilities.Properties;
using Cognex.Utilities;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// A control with four selectable rectangular pieces. Each piece can be individually disabled.
    /// </summary>
    public class CustomFilmstripSelector : Control
    {
        /// <summary>
        /// Creates a control that shows four selectable buttons around a rotary switch.
        /// </summary>
        public CustomFilmstripSelector()
        {
            // ResizeRedraw repaints the whole control on resize, and double buffering keeps the
            // layered drawing from flickering.
            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw|
                     ControlStyles.AllPaintingInWmPaint|
                     ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();

            float buttonAngle = 40.0f;
            // With a 40 degree button angle the switch starts at 180 - 20 - 10 = 150 degrees and
            // ends at 150 + 160 = 310.
            rotarySwitch_.StartingAngle = 180 - buttonAngle / 2.0f - 10; // 10 is several pixels; to remove rounding error
            rotarySwitch_.EndingAngle = rotarySwitch_.StartingAngle + 4 * buttonAngle; // to compensate for the ArrowCap
            // The tooltips in OnMouseMove name positions 1 to 4 in this same order: video,
            // snapshot, external trigger, playback.
            rotarySwitch_.AddSelection(Resources.mod_vid, new Point(1, -1));
            rotarySwitch_.AddSelection(Resources.mod_snpsht, new Point(1, 1));
            rotarySwitch_.AddSelection(Resources.mod_exttrg, new Point(1, 0));
            rotarySwitch_.AddSelection(Resources.mod_plybk, new Point(-1, -1));
            // All four positions start enabled, matching the true defaults of the ButtonNEnabled
            // properties.
            rotarySwitch_.Enable(1,true);
            rotarySwitch_.Enable(2,true);
            rotarySwitch_.Enable(3,true);
            rotarySwitch_.Enable(4,true);
            // ShowAlways lets the tooltip appear even when the form is not active.
            toolTip1.ShowAlways = true;

        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // The center scales per axis and the radii by the mean factor. Example: factor (1.5,
            // 1.0) moves a 45,45 center to 67.5,45 and makes a radius of 17 into 21.25.
            SwitchCenter = new SizeF(SwitchCenter.Width * factor.Width, SwitchCenter.Height * factor.Height);
            ButtonRadius *= (factor.Width + factor.Height) / 2;
            SwitchRadius *= (factor.Width + factor.Height) / 2;
        }
        /// <summary>
        /// Raised when the selected position changes.
        /// </summary>
        public event EventHandler ValueChanged;

        protected virtual void OnValueChanged()
        {
            if(ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        [Category("Custom")]
        [DefaultValue(typeof(int), "0")]
        [Description("The currently selected position. 0 means none,1-4")]
        public int Value
        {
            get { return rotarySwitch_.Selected;}
            set
            {
                // Nothing happens when the value is unchanged; otherwise the switch is repainted
                // and ValueChanged raised.
                if(value != Value)
                {
                    rotarySwitch_.Selected = value;
                    Invalidate();
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// If true, this button is enabled and can be selected by this widget.
        /// </summary>
        [DefaultValue(typeof(bool),"true")]
        [Category("Custom")]
        [Description("If true, this position is enabled")]
        public bool Button1Enabled
        {
            get
            {
                // Positions are numbered from 1, as in Value.
                return rotarySwitch_.isEnabled(1);
            }
            set
            {
                rotarySwitch_.Enable(1, value);
                Invalidate();
            }
        }
        /// <summary>
        /// If true, this button is enabled and can be selected by this widget.
        /// </summary>
        [Category("Custom")]
        [DefaultValue(typeof(bool), "true")]
        [Description("If true, this position is enabled")]
        public bool Button2Enabled
        {
            get
            {
                return rotarySwitch_.isEnabled(2);
            }
            set
            {
                rotarySwitch_.Enable(2, value);
                Invalidate();
            }
        }
        
        /// <summary>
        /// If true, this button is enabled and can be selected by this widget.
        /// </summary>
        [DefaultValue(typeof(bool), "true")]
        [Category("Custom")]
        [Description("If true, this position is enabled")]
        public bool Button3Enabled
        {
            get
            {
                return rotarySwitch_.isEnabled(3);
            }
            set
            {
                rotarySwitch_.Enable(3, value);
                Invalidate();
            }
        }
        
        /// <summary>
        /// If true, this button is enabled and can be selected by this widget.
        /// </summary>
        [DefaultValue(typeof(bool), "true")]
        [Description("If true, this position is enabled")]
        [Category("Custom")]
        public bool Button4Enabled
        {
            get
            {
                return rotarySwitch_.isEnabled(4);
            }
            set
            {
                rotarySwitch_.Enable(4, value);
                Invalidate();
            }
        }

        [DefaultValue(typeof(float), "45")]
        [Category("Custom")]
        [Description("Radius of the rotary switch")]
        public float SwitchRadius
        {
            get
            {
                return rotarySwitch_.SwitchRadius;
            }
            set
            {
                rotarySwitch_.SwitchRadius = value;
                Invalidate();
            }
        }
        [DefaultValue(typeof(SizeF), "45,45")]
        [Description("Offset of the switch center relative to the client rectangle ulh.")]
        [Category("Custom")]
        public SizeF SwitchCenter
        {
            get
            {
                // The switch stores its center as a PointF; it is exposed as an offset from the
                // client rectangle's upper left.
                PointF point = rotarySwitch_.SwitchCenter;
                return new SizeF(point.X, rotarySwitch_.SwitchCenter.Y);
            }
            set
            {
                rotarySwitch_.SwitchCenter = new PointF(value.Width, value.Height);
                // ArcCenter is kept equal to SwitchCenter whenever the center is set.
                rotarySwitch_.ArcCenter = rotarySwitch_.SwitchCenter;
                Invalidate();
            }
        }

        [DefaultValue(typeof(float), "17")]
        [Category("Custom")]
        [Description("Radius of the rotary switch")]
        public float ButtonRadius
        {
            get
            {
                return rotarySwitch_.ButtonRadius;
            }
            set
            {
                rotarySwitch_.ButtonRadius = value;
                Invalidate();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            String currentToolTip = null;
            // HoverPosition values other than 1 to 4 leave the text null, which removes the
            // tooltip.
            switch (rotarySwitch_.HoverPosition(PointToClient(Cursor.Position)))
            {
                case 1:
                    currentToolTip = Resources.Video;
                    break;
                case 2:
                    currentToolTip = Resources.Snapshot;
                    break;
                case 3:
                    currentToolTip = Resources.ExternalTrigger;
                    break;
                case 4:
                    currentToolTip = Resources.Playback;
                    break;
            }
            // The tooltip is set only when its text changes, so moves within one position do not
            // set it again.
            if (toolTip1.GetToolTip(this) != currentToolTip)
                toolTip1.SetToolTip(this, currentToolTip);
            base.OnMouseMove(e);
        }

        // A mouse down selects the button under the cursor.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            int initialValue = rotarySwitch_.Selected;
            // IsHit may change Selected; that change is detected by comparing with initialValue
            // below.
            rotarySwitch_.IsHit(new Point(e.X, e.Y));
            // OnPaint draws the rotor pressed while this flag is set, until OnMouseUp clears it.
            mouseDown_ = true;
            Invalidate();
            base.OnMouseDown(e);
            // ValueChanged is raised only for a real change, and after the MouseDown handlers have
            // run.
            if(initialValue != rotarySwitch_.Selected)
            {
                Invalidate();
                OnValueChanged();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            mouseDown_ = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            // The highlight lasts until a paint finds the cursor outside the client area.
            rotarySwitch_.HiliteCursor = true;
            base.OnMouseHover(e);
            Invalidate();
        }
        #region Optional Parent Image

		/// <summary>
		/// Fix the background of this control
		/// </summary>
        private void FixBackground(Graphics g)
        {
            GraphicsState gstate = g.Save();
            Rectangle bounds = new Rectangle(this.Location, this.Size);
            PaintEventArgs e = new PaintEventArgs(g, bounds);
            // Shifting by -Location makes the parent paint in its own coordinates; for a control
            // at (100,40), parent point (100,40) lands at (0,0). Restore undoes the shift.
            g.TranslateTransform(-this.Location.X, -this.Location.Y);
            InvokePaintBackground(this.Parent, e);
            InvokePaint(this.Parent, e);
            g.Restore(gstate);
        }

	#endregion // Optional Parent Image

        protected override void OnPaint(PaintEventArgs e)
        {
            FixBackground(e.Graphics);
            rotarySwitch_.HiliteCursor = rotarySwitch_.HiliteCursor && ClientRectangle.Contains(PointToClient(Cursor.Position));
            RotorKnob rotor = rotarySwitch_.Rotor;
            // A disabled control never draws the rotor pressed; otherwise it follows the mouse
            // button.
            if (!this.Enabled)
            {
                rotor.PressedState = false;
            }
            else if (mouseDown_ == true)
            {
                rotor.PressedState = true;
            }
            else
            {
                rotor.PressedState = false;
            }
            // The drawing area follows the current client rectangle, so resizing needs no other
            // update.
            rotarySwitch_.DrawingRect = ClientRectangle;
            rotarySwitch_.Draw(e.Graphics, e.ClipRectangle);
        }
        private RotarySwitch rotarySwitch_ = new RotarySwitch();
        private ToolTip toolTip1 = new ToolTip();
        private bool mouseDown_;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip1.Dispose();
            base.Dispose(disposing);
        }
    }
}
