  using System;
  using System.Collections.Generic;
  using System.Threading;
  using System.Windows.Forms;
  
  namespace Cognex.CheckMate
  {
      /// <summary>
      /// Provides deferred event handling. It is sometimes easier to process the actual
      /// event at a later time, especially in tricky Paint/Resize events.
      /// </summary>
      public class DeferredEvent
      {
          #region private members
          
          // Defines the type to use for deferred event handlers. This pattern
          // allows us to still have a custom delegate defined, without conflicting
          // with any .NET names.
          public delegate void DeferredEventDelegate(object sender, EventArgs e);
          private DeferredEventDelegate eventDeferred;
          private object eventSender;
          private EventArgs eventArgs;
          private static int DoEventCounter = 0;
  
          private DeferredEvent()
          {
          }
  
          private static List<DeferredEvent> deferredEventList = new List<DeferredEvent>();
          #endregion
  
          /// <summary>
          /// Creates a deferred simple event.
          /// </summary>
          public DeferredEvent(DeferredEventDelegate DeferredEvent, object Sender, EventArgs Args)
          {
              eventDeferred = DeferredEvent;
              eventSender = Sender;
              eventArgs = Args;
              lock (deferredEventList)
              {
                  deferredEventList.Add(this);
              }
          }
  
          /// <summary>
          /// Replacement for the normal Application.DoEvents method.
          /// Invokes the normal DoEvents, but also sets DoEventsCalledMe.
          /// Be sure to use this, as it can cause re-entrancy problems in
          /// certain situations.
          /// </summary>
          public static void DoEvents()
          {
              Interlocked.Increment(ref DoEventCounter);
              Application.DoEvents();
              Interlocked.Decrement(ref DoEventCounter);
          }
  
          /// <summary>
          /// Helper to let us know Application.DoEvents was invoked 
          /// on us.
          /// </summary>
          public static bool DoEventsCalledMe
          {
              get
              {
                  return DoEventCounter != 0;
              }
          }
  
  
          /// <summary>
          /// Scans for pending deferred events and processes them. This should get
          /// called as soon as possible in idletime-critical processes, such as after
          /// returning from a per-pixel render. Waiting until idletime is too late.
          /// </summary>
          public static void DoDeferredEvents()
          {
              DeferredEvent item = null;
  
              while (true)
              {
                  lock (deferredEventList)
                  {
                      if (deferredEventList.Count == 0)
                      {
                          break;
                      }
                      item = deferredEventList[0];
                      deferredEventList.RemoveAt(0);
                  }
                  item.eventDeferred(item.eventSender, item.eventArgs);
              }
          }
      }
  }
