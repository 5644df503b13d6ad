/*
 * An editing context that starts on a display and reports a manual end through a callback.
 */
using System;
using Cognex.Windows.Forms;

namespace Cognex.VS03
{
    public interface ITriggerableEditingContext: IEditingContext
    {
        void Start(Display mainDisplay, Action<bool> ManualEndCallback);
    }
}
