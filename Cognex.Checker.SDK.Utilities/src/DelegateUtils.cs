/*
 * Calls every handler in a delegate's invocation list. A handler whose target is a Windows Forms
 * control is queued to that control's thread through BeginInvoke, and every other handler is
 * called directly on the caller's thread. A null delegate does nothing.
 */
using System;
using System.Windows.Forms;

namespace Cognex.Checker.SDK.Utilities
{
	/// <summary>
	/// Provides static utilities for performing common tasks with delegates.
	/// </summary>
	public static class DelegateUtils
	{
        /// <summary>
        /// Call a delegate by expanding the invocation list
        /// and using the delegate's Control.BeginInvoke() method,
        /// when necessary, to invoke.
        /// </summary>
        /// <param name="del">the delegate to invoke</param>
        /// <param name="p">the variable length list of parameters</param>
        public static void InvokeDelegate(Delegate del, params object[] p)
        {
            if (del == null)
            {
                return;
            }

            // get the delegate's invocation list
            Delegate[] invocationList = del.GetInvocationList();
            // Each handler is dispatched on its own because one multicast delegate may mix control
            // and non-control targets. Static handlers have a null Target and take the direct
            // path.
            foreach (Delegate d in invocationList)
            {
                // check the target of the delegate to see if a Control is
                // needed
                if (d.Target is Control)
                {
                    // and if so, do a BeginInvoke()
                    ((Control)d.Target).BeginInvoke(d, p);
                }
                else
                {
                    // else, do a regular DynamicInvoke()
                    d.DynamicInvoke(p);
                }
            }
        }
	}
}
