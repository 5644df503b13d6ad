/*
 * A tab control built on the stacked container: it draws a strip of named tabs through
 * TabPageBackground and switches panels when a tab is clicked. Each child's tab label is kept in
 * tabNames_ and defaults to the child's Name. The designer edits labels as an extended TabName
 * property on direct children, through GetTabName and SetTabName. background_ keeps its own list
 * of labels, which is added to as children arrive and rebuilt from tabNames_ when one is removed,
 * so the two collections hold the same labels. The constructor needs a component container and
 * adds the control to it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;

namespace Cognex.Windows.Forms
{
    /// <summary>
    ///   A stacked container control consisting of multiple stacked panels,
    ///   with tabs that allow for switching between those panels.
    /// </summary>
    [ProvideProperty("TabName", typeof(Control))]
    [Designer(typeof(CustomTabControlDesigner))]
    public sealed class CustomTabControl : StackedControlContainer, IExtenderProvider
    {
        /// <summary>
        /// Holds tab layout, the selected tab and the padding. It is replaced outright in
        /// OnControlRemoved.
        /// </summary>
        TabPageBackground background_ = new TabPageBackground();
        /// <summary>
        /// Keyed by child control; a control with no entry falls back to its Name in GetTabName.
        /// </summary>
        Dictionary<Control, string> tabNames_ = new Dictionary<Control, string>();

        /// <summary>
        ///   Constructor
        /// </summary>
        /// <param name="container"></param>
        public CustomTabControl(IContainer container)
        {
            // Registers the control with the given container so it has a site. OnControlAdded
            // later relies on that container.
            container.Add(this);

            // Opaque: the whole surface is painted here, with the parent's look drawn first in
            // FixBackground.
            SetStyle(ControlStyles.Opaque
                        | ControlStyles.ResizeRedraw
                        | ControlStyles.AllPaintingInWmPaint,
                    true);

            background_.Font = Font;
        }

        /// <summary>
        ///   Background is fixed for this container
        /// </summary>
        [Browsable(false)]
        [DefaultValue(typeof(Color), "150, 153, 155")]
        public override Color BackColor
        {
          get
          {
            // Always a fixed color; assignments are ignored, so the designer cannot change it.
            return CustomColor.BackgroundColor;
          }
          set
          {
            // no-op
          }
        }

        /// <summary>
        /// Whether this control is laid onto the diamond plate background.
        /// </summary>
        [Category("Custom"), Description("Set to true if this control is laid onto the diamond plate background.")]
        [DefaultValue(typeof(bool), "false")]
        public bool OnDiamondPlate
        {
            get { return background_.OnDiamondPlate; }
            set
            {
                // Passed straight to the background renderer, then repainted.
                background_.OnDiamondPlate = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Padding.
        /// </summary>
        protected override Padding DefaultPadding
        { get { return background_.Padding; } }

        /// <summary>
        /// Fix the back ground so that no matter what backcolor the parent control
        /// is using the background color of the user control is always the same.
        /// </summary>
        /// <param name="g">Graphics context that is holding the image drawn.</param>
        void FixBackground(Graphics g)
        {
            GraphicsState graphicState = g.Save();

            // Same technique as in the sensitivity bar: the parent paints into this control's
            // graphics, shifted by the control's location and then restored.
            Rectangle area = new Rectangle(this.Location, this.Size);
            PaintEventArgs eventArgs = new PaintEventArgs(g, area);

            g.TranslateTransform(-this.Location.X, -this.Location.Y);

            this.InvokePaintBackground(this.Parent, eventArgs);
            this.InvokePaint(this.Parent, eventArgs);

            g.Restore(graphicState);
        }

        /// <summary>
        ///   On a paint event draw the background in a uniform color even
        ///   if the parent reference is changed.
        /// </summary>
        /// <param name="e">Paint event arguments</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Always draw the back ground even if the user did not
            // specify that it should be transparent.
            //
            if (SelectedControl != null)
            { background_.Selected = GetTabName(SelectedControl); }
            // The selected label is updated before drawing, so the highlighted tab matches
            // SelectedControl.
            FixBackground(e.Graphics);

            background_.DrawingRect = ClientRectangle;
            background_.Draw(e.Graphics, e.ClipRectangle);
        }

        // Select the control associated with a tab, or call base class
        //
        protected override void OnMouseDown(MouseEventArgs e)
        {
          // The pre and post delegates wrap the whole click handling. Each is called only when it
          // is set.
          if (LiveImagePauser.PreEventDelegate != null)
          {
            LiveImagePauser.PreEventDelegate();
          }

            // The base handler runs only when the click was not on a tab.
            if (!DoMouseDown(new Point(e.X, e.Y), true))
            { base.OnMouseDown(e); }

          if (LiveImagePauser.PostEventDelegate != null)
          {
            LiveImagePauser.PostEventDelegate();
          }
        }

        // Used to hit test, and set, drawing region
        //
        internal bool DoMouseDown(Point pt, bool doit)
        {
            // Mouse must be in enough area to be on the band, otherwise,
            // returns false
            if (pt.X >= Padding.Left && pt.Y < Padding.Top)
            {
                // Only clicks right of the left padding and above the top padding, that is on the
                // tab strip, are tested. Children are tried in Controls order. A null region for
                // any child ends the search with false. With doit false it only reports a hit, as
                // the designer needs.
                foreach (Control child in Controls)
                {
                    Region reg = background_.GetVisibleRegion(GetTabName(child));
                    if (reg == null)
                    { return false; }

                    if (reg.IsVisible(pt))
                    {
                        if (doit)
                        { SelectedControl = child; }

                        return true; // Mouse message processed.
                    }
                }
            }

            return false;
        }

        // Keep track of tabs related to added controls
        //
        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Make sure this added control follows other added
            // ones in the designer.
            //
            Container.Add(e.Control);

            // Add the tab's name to our dictionary.
            //
            tabNames_.Add(e.Control, e.Control.Name);
            background_.AddTabPage(e.Control.Name);

            base.OnControlAdded(e);
            Invalidate();
        }

        // Argh! no Dictionary.RemoveRange method
        //
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            // TabPageBackground is given no way to drop one tab, so a new one is built with the
            // current font and refilled from the remaining labels.
            tabNames_.Remove(e.Control);

            bool onDiamondPlate = background_.OnDiamondPlate;
            background_.Dispose();
            background_ = new TabPageBackground();
            background_.Font = Font;
            background_.OnDiamondPlate = onDiamondPlate;
            foreach (string name in tabNames_.Values)
            { background_.AddTabPage(name);}

            Invalidate();
        }

        // New font means measuring string sizes again.
        //
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            background_.Font = Font;
            Invalidate();
        }

        /// <summary>
        /// A null selection leaves the last highlighted tab in background_ unchanged.
        /// </summary>
        protected override void OnSelectedControlChanged()
        {
            base.OnSelectedControlChanged();

            if (SelectedControl != null)
            {
                background_.Selected = GetTabName(SelectedControl);
                Invalidate();
            }
        }

        // interface IExtenderProvider methods:
        //
        bool IExtenderProvider.CanExtend(object extendee)
        {
            // Only direct children get the TabName property.
            Control control = extendee as Control;
            return control != null && control.Parent == this;
        }

        /// <summary>
        ///   Changes tab name
        /// </summary>
        /// <param name="control">Control associated with the tab</param>
        /// <param name="value">Tab name associated with the control.</param>
        public void SetTabName(Control control, string value)
        {
            // Let background update itself first.
            //
            string origName = GetTabName(control);
            // The old label is read before the dictionary changes, so the renderer can find the
            // tab to rename.
            background_.ChangeName(origName, value);

            // Now, update the tabNames_ dictionary
            //
            tabNames_[control] = value;
            Invalidate();
        }

        /// <summary>
        ///   Gets the tab name associated with a control.
        /// </summary>
        /// <param name="control">A control related to a tab</param>
        /// <returns>Name of the tab for this control, or
        ///   the control's name if there was no tab
        ///   name provided.</returns>
        [Localizable(true)]
        public string GetTabName(Control control)
        {
            string name;
            // Returns the stored label, otherwise the control's Name.
            if (tabNames_.TryGetValue(control, out name))
            { return name; }

            return control.Name;
        }
    }
}
