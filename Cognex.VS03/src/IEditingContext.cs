using System;
using System.Windows.Forms;
using Cognex.Mathematics;
using Cognex.Utilities;
using Cognex.VS03Shared;
using Cognex.VS03;

namespace Cognex.VS03
{
    public interface IEditingContext
    {
        /// <summary>
        /// The title of this editing context.
        /// </summary>
        string Title { get; }
        /// <summary>
        /// The description of this editing context.
        /// </summary>
        string Description { get; }

        void End(bool cancelEdits);
        void MouseMove(MouseEventArgs e);
        void MouseDown(MouseEventArgs e);
        void MouseUp(MouseEventArgs e);

        bool IsOwnedHWnd(IntPtr hWnd);
    }
}
