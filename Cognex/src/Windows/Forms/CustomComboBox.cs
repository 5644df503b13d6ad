/*
 * Shows a tooltip with the full text of a drop-down item whose text is wider than the list.
 * WndProc takes the list box handle from WM_CTLCOLORLISTBOX and hands it to a nested NativeWindow.
 * That window reports the list's mouse moves and mouse leaves back to the combo box. Each move
 * turns the cursor into an item index, and the tooltip is then shown, kept or hidden. A mouse
 * leave or a change of selection clears the remembered index.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using Cognex.Utilities.Properties;
using Cognex.Utilities;

namespace Cognex.Windows.Forms
{
    public class CustomComboBox : AutoSizeComboBox
    {
        public CustomComboBox()
        {
            // Reading Handle creates the window now; the Control that FromHandle returns is the
            // owner passed to ToolTip.Show and Hide.
            iWin32Window_ = FromHandle(Handle);
            listBoxMessageHandler_ = new ListBoxMessageHandler(this);
            SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
            InitToolTip();
        }

        #region Cognex.Windows.Forms.CustomComboBox.ListBoxMessageHandler

        /// <summary>
        /// Subclasses the drop-down list window; base.WndProc passes every message on, so the list
        /// keeps its normal behavior.
        /// </summary>
        internal class ListBoxMessageHandler : NativeWindow
        {
            private CustomComboBox comboBox_;

            internal ListBoxMessageHandler(CustomComboBox comboBox)
            {
                comboBox_ = comboBox;
            }

            protected override void WndProc(ref Message m)
            {
                switch (m.Msg)
                {
                    case UnsafeNativeMethods.WM_MOUSEMOVE:
                        comboBox_.RefreshToolTip();
                        break;

                    case UnsafeNativeMethods.WM_MOUSELEAVE:
                        // Forgetting the index lets the same item show its tooltip again on the
                        // next hover, since ShowToolTip skips an index it already shows.
                        comboBox_.ResetIndexShownByToolTip();
                        break;
                }
                base.WndProc(ref m);
            }
        }

        #endregion //Cognex.Windows.Forms.CustomComboBox.ListBoxMessageHandler
        private IntPtr listBoxHandle_ = IntPtr.Zero;
        private ToolTip toolTip_ = new ToolTip();
        private System.Drawing.Point toolTipTriggerPosition_;
        private IWin32Window iWin32Window_;
        private ListBoxMessageHandler listBoxMessageHandler_;
        private int indexShownByToolTip_ = -1;

        private void InitToolTip()
        {
            toolTip_.InitialDelay = 500;   // one-half second
            toolTip_.AutoPopDelay = 1000;  // 1 second
            toolTip_.Active = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            { toolTip_.Dispose(); }

            base.Dispose(disposing);
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // The list box handle arrives in LParam of WM_CTLCOLORLISTBOX; only the first such
            // message is used, so the list is subclassed once.
            if (listBoxHandle_ == IntPtr.Zero)
            {
                if (m.Msg == UnsafeNativeMethods.WM_CTLCOLORLISTBOX)
                {
                    listBoxHandle_ = m.LParam;
                    listBoxMessageHandler_.AssignHandle(listBoxHandle_);
                }
            }
            base.WndProc(ref m);
        }

        protected static ScrollBars GetVisibleScrollbars(IntPtr handle)
        {
            int style = SafeNativeMethods.GetWindowLong(handle,UnsafeNativeMethods.GWL_STYLE);
            bool hasHorizontal = (style & UnsafeNativeMethods.WS_HSCROLL) != 0;
            bool hasVertical = (style & UnsafeNativeMethods.WS_VSCROLL) != 0;
            if(hasHorizontal)
                return hasVertical?ScrollBars.Both : ScrollBars.Horizontal;
            else
                return hasVertical?ScrollBars.Vertical : ScrollBars.None;
        }

        internal void RefreshToolTip()
        {
            int index = ConvertPointToIndex();
            ShowToolTip(index);
        }

        internal void ResetIndexShownByToolTip()
        {
            indexShownByToolTip_ = -1;
        }

        private void HideToolTip()
        {
            indexShownByToolTip_ = -1;
            if(IsHandleCreated)
                toolTip_.Hide(iWin32Window_);
        }

        /// <summary>
        /// The list lies below the combo's Height plus one pixel, so that offset is removed, the
        /// row found by ItemHeight and the vertical scroll position added. Example: Height 21,
        /// ItemHeight 15, cursor Y 60, scroll position 3 give (60 - 22) / 15 = 2, then 5.
        /// </summary>
        private int ConvertPointToIndex()
        {
            System.Drawing.Point point = PointToClient(MousePosition);
            if (point.X < 0 || DropDownWidth < point.X || point.Y < 0)
                return -1;

            toolTipTriggerPosition_ = point;
            point.Y -= Height + 1;
            int index = point.Y / ItemHeight;
            index += SafeNativeMethods.GetScrollPos(listBoxHandle_, UnsafeNativeMethods.SB_VERT);
            return (index < 0 || Items.Count <= index) ? -1 : index;
        }

        private void ShowToolTip(int index)
        {
            if (index < 0 || Items.Count <= index)
            {
                HideToolTip();
                return;
            }

            System.Drawing.Graphics g = CreateGraphics();
            string text = Items[index].ToString();
            double width = g.MeasureString(text, Font).Width;
            g.Dispose();
            int clientWidth = DropDownWidth;

            // The scroll bar width is removed only when exactly the vertical bar is visible.
            if (ScrollBars.Vertical == GetVisibleScrollbars(listBoxHandle_))
                clientWidth -= SystemInformation.VerticalScrollBarWidth;

            if (width <= clientWidth)
            {
                HideToolTip();
                return;
            }

            // Returning here keeps mouse moves within one item from showing the tooltip again.
            if (indexShownByToolTip_ == index)
                return;
            indexShownByToolTip_ = index;

            // Centered on the drop-down width, at the Y kept by ConvertPointToIndex.
            toolTip_.Show(text, iWin32Window_,
                new System.Drawing.Point(DropDownWidth / 2, toolTipTriggerPosition_.Y));
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            HideToolTip();
        }
    }
}
