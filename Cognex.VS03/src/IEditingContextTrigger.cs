using System;

namespace Cognex.VS03
{
    /// <summary>
    /// The triggerable-context can be started by clicking a button on a toolstrip, in addition 
    /// to double-clicking the gadget.
    /// </summary>
    public interface IEditingContextTrigger
    {
        event EventHandler<StartEditingContextArgs> StartEditingContext;
    }
}
