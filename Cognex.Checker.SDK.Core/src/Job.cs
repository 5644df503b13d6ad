/*
 * Represents a named job stored in a slot and bound to the RPC channel it came from. Its
 * acquisition events are built lazily on first access: the constant events come first, then one
 * custom event for each ladder-logic rung coil reported by the checker's gadget config. The result
 * is cached for the life of the object. Two jobs are equal only when they share a name and the
 * same RPC instance.
 */
using System;
using System.Collections.Generic;
using Cognex.Checker.SDK.Core.RPC;

namespace Cognex.Checker.SDK.Core
{
  public sealed class Job
  {
    private String name;
    private Int32 slot;
    private ICheckerRPC rpc;
    private List<AcquisitionEvent> acquisitionEvents;

    internal Job(String name, Int32 slot, ICheckerRPC rpc) {
      this.name = name;
      this.slot = slot;
      this.rpc = rpc;
    }

    internal Int32 Slot {
      get {
        return this.slot;
      }
    }

    public String Name {
      get {
        return this.name;
      }
    }

    /// <summary>
    /// Only the first call makes the GetGadgetConfig round trip; later calls return at once because
    /// the list is already non-null.
    /// </summary>
    private void readAcqusitionEvents()
    {
      if (null == this.acquisitionEvents)
      {
        this.acquisitionEvents = new List<AcquisitionEvent>();

        foreach (AcquisitionEvent ev in AcquisitionEvent.constantAcqEvents)
          this.acquisitionEvents.Add(ev);

        GadgetConfig config = rpc.GetGadgetConfig(this.name);
        foreach (Rung rung in config.ladderLogic.rungs)
        {
          AcquisitionEvent acqEvent = new AcquisitionEvent(rung.coilName, true, OutputCoilType.OutputCoilCustom);
          // Uses AcquisitionEvent's own equality, so a coil equal to a constant event, or to one
          // seen earlier in the rungs, is added once.
          if (!this.acquisitionEvents.Contains(acqEvent))
            this.acquisitionEvents.Add(acqEvent);
        }
      }
    }

    public System.Collections.ObjectModel.ReadOnlyCollection<AcquisitionEvent> AcquisitionEvents
    {
      get {
        readAcqusitionEvents(); 
        // AsReadOnly wraps the cached list without copying it, whereas AcquisitionEventArray
        // returns a new array on each call.
        return this.acquisitionEvents.AsReadOnly();
      }
    }

    public AcquisitionEvent[] AcquisitionEventArray
    {
      get {
        readAcqusitionEvents(); 
        return this.acquisitionEvents.ToArray(); 
      }
    }

    /// <summary>
    /// Loads the events if needed, then does a case-sensitive linear search and returns the first
    /// match, or null when none matches.
    /// </summary>
    public AcquisitionEvent AcquisitionEventByName(String name)
    {
      foreach (AcquisitionEvent ae in this.AcquisitionEvents)
        if (ae.Name == name)
          return ae;

      return null;
    }

    public override string ToString()
    {
      return name;
    }

    #region object overrides 
    public override bool Equals(object obj)
    {
      if (Object.ReferenceEquals(obj, null))
        return false;

      // Jobs with the same name from different RPC instances are unequal; hashing by name alone
      // still agrees with this.
      return (obj is Job) &&
              ((Job)obj).Name.Equals(this.Name) &&
              (Object.ReferenceEquals(((Job)obj).rpc, this.rpc));
    }

    public override int GetHashCode()
    {
      return name.GetHashCode();
    }

    static public bool operator ==(Job x, Job y)
    {
      // Handles a null left operand: two nulls compare equal, and null against a job is false.
      if (Object.ReferenceEquals(x, null))
        return Object.ReferenceEquals(y, null);
      return x.Equals(y);
    }

    static public bool operator !=(Job x, Job y)
    {
      return !(x == y);
    }
    #endregion
  }
}
