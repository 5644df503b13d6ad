using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Debug = System.Diagnostics.Debug;
using Conditional = System.Diagnostics.ConditionalAttribute;
using Cognex.Utilities;


namespace Cognex.Windows.Forms
{
  /// <summary>
  /// This class is responsible for implementing 2 way bindings between src and target objects.
  /// The flow contains: add bindings, remove bindings, generate events when properties are bound
  /// </summary>
  public sealed class BindingController : IDisposable
  {
    #region Members
    const UInt16 maxBindingDepth_ = 7; //default is 7
    UInt16 currentBindingDepth_;

    // basically - (i) for each source object, we will have a dictionary of the name of the source property specified
    //	and the list of objects that need to be updated if the property changes.
    // (ii) Each time the property gets changed, we've got to go and update all the target objects to conform
    //	with the property.

    Dictionary<object, Dictionary<string, SourceInfo>> bindings_;
    BindingHelperClass bindingsHelper_;
    bool debugToOutputWindow_;
    StringBuilder currentOutputMessage_;

    //if one cultures fails skip it
    public static bool SkipOnCultureChange = true;
    #endregion

    #region public methods
    public BindingController()
    {
      this.currentBindingDepth_ = 0;
      this.debugToOutputWindow_ = false;
      this.bindings_ = new Dictionary<object, Dictionary<string, SourceInfo>>();
      this.bindingsHelper_ = new BindingHelperClass();
      this.currentOutputMessage_ = new StringBuilder();
      CultureUtility.CultureChanged += OnCultureChanged;
    }

    public void Dispose()
    {
      foreach (KeyValuePair<object, Dictionary<string, SourceInfo>> kvp in bindings_)
      {
        foreach (SourceInfo si in kvp.Value.Values)
        {
          si.sourceProperty_.RemoveValueChanged(kvp.Key, si.valueChangedHandler_);
        }
      }
      CultureUtility.CultureChanged -= OnCultureChanged;
    }

    public void EnableDebugging()
    {
      this.debugToOutputWindow_ = true;
    }

    // public methods
    public void BindOneWay(object target, string targetPropName, object src, string srcPropName)
    {
      SetupBinding(target, targetPropName, src, srcPropName, null, false);
    }

    public void BindOneWayWithSourceOverride(object target, string targetPropName, object src, string srcPropName, Evaluator srcValOverrider)
    {
      SetupBinding(target, targetPropName, src, srcPropName, srcValOverrider, false);
    }

    public void BindOneWayWithSourceOverride(object target, string targetPropName, ObjectPropertyPairs srcObjectPropertyPairs, Evaluator srcValOverrider)
    {
      foreach (Pair<object, string> oneSrcPair in srcObjectPropertyPairs.Pairs)
      {
        SetupBinding(target, targetPropName, oneSrcPair.X, oneSrcPair.Y, srcValOverrider, false);
      }
    }

    public void BindTwoWay(object target, string targetPropName, object src, string srcPropName)
    {
      SetupBinding(target, targetPropName, src, srcPropName, null, false);
      SetupBinding(src, srcPropName, target, targetPropName, null, false);
    }

    public void BindTwoWayWithSourceOverride(object target, string targetPropName, object src, string srcPropName, Evaluator srcValOverrider)
    {
      SetupBinding(target, targetPropName, src, srcPropName, srcValOverrider, false);
      SetupBinding(src, srcPropName, target, targetPropName, null, false);
    }

    public void BindTwoWayWithTargetOverride(object target, string targetPropName, Evaluator targetValOverrider, object src, string srcPropName)
    {
      SetupBinding(target, targetPropName, src, srcPropName, null, false);
      SetupBinding(src, srcPropName, target, targetPropName, targetValOverrider, false);
    }

    public void BindTwoWayWithBothOverride(object target, string targetPropName, Evaluator targetValOverrider, object src, string srcPropName, Evaluator srcValOverrider)
    {
      SetupBinding(target, targetPropName, src, srcPropName, srcValOverrider, false);
      SetupBinding(src, srcPropName, target, targetPropName, targetValOverrider, false);
    }

    public void BindDelegateCall(object src, string srcPropName, Evaluator eval)
    {
      SetupBinding(null, null, src, srcPropName, eval, false);
    }

    public void BindDelegateCall(object src, string srcPropName, Evaluator eval, bool skipBindingOnCultureChange)
    {
      SetupBinding(null, null, src, srcPropName, eval, skipBindingOnCultureChange);
    }

    public void BindDelegateCall(ObjectPropertyPairs srcObjectPropertyPairs, Evaluator eval)
    {
      foreach (Pair<object, string> oneSrcPair in srcObjectPropertyPairs.Pairs)
      {
        SetupBinding(null, null, oneSrcPair.X, oneSrcPair.Y, eval, false);
      }
    }

    public void BindDelegateCall(ObjectPropertyPairs srcObjectPropertyPairs, Evaluator eval, bool skipBindingOnCultureChange)
    {
      foreach (Pair<object, string> oneSrcPair in srcObjectPropertyPairs.Pairs)
      {
        SetupBinding(null, null, oneSrcPair.X, oneSrcPair.Y, eval, skipBindingOnCultureChange);
      }
    }

    public void BindDelegateCallOneTime(object target, string targetPropName, Evaluator valueGenerator)
    {
      SetupBinding(target, targetPropName, bindingsHelper_, "OneTime", valueGenerator, false);
    }

    public void RemoveOneWay(object target, string targetPropName, object src, string srcPropName)
    {
      if (src == null)
      {
        return;
      }
      Dictionary<string, SourceInfo> sourcePropToTargetInfo;
      if (bindings_.TryGetValue(src, out sourcePropToTargetInfo) == false)
      {
        return; //not found in the dictionary
      }
      SourceInfo info;
      if (sourcePropToTargetInfo.TryGetValue(srcPropName, out info) == false)
      {
        return; //not found in the dictionary
      }

      List<TargetInfo> targetInfo = info.targetInfos_;
      for (int i = 0; i < targetInfo.Count; i++)
      {
        if (targetInfo[i].target_ == target && targetInfo[i].targetProperty_.Name == targetPropName)
        {
          targetInfo.RemoveAt(i);
          if (targetInfo.Count == 0)
          {
            info.sourceProperty_.RemoveValueChanged(src, info.valueChangedHandler_);
            sourcePropToTargetInfo.Remove(srcPropName);
          }
          if (sourcePropToTargetInfo.Count == 0)
          {
            bindings_.Remove(src);
          }
          break;
        }
      }
    }

    public void RemoveTwoWay(object target, string targetPropName, object src, string srcPropName)
    {
      RemoveOneWay(target, targetPropName, src, srcPropName);
      RemoveOneWay(src, srcPropName, target, targetPropName);
    }
    #endregion

    #region private methods

    void SetupBinding(object target, string targetPropName, object src, string srcPropName, Evaluator srcValueOverrider, bool skipBindingOnCultureChange)
    {
      if (src == null)
      {
        return;
      }

      PropertyDescriptor srcDescriptor = TypeDescriptor.GetProperties(src).Find(srcPropName, false);
      if (srcDescriptor == null)
      {
        return;
      }

      if (target == null && srcValueOverrider == null)
      {
        // we don't know what we have to do in this situation
        return;
      }

      Dictionary<string, SourceInfo> sourcePropToTargetInfo;
      if (bindings_.TryGetValue(src, out sourcePropToTargetInfo) == false)
      {
        //this is the first time that we are binding stuff to the source
        sourcePropToTargetInfo = new Dictionary<string, SourceInfo>();
        bindings_[src] = sourcePropToTargetInfo;
      }

      SourceInfo info;
      if (sourcePropToTargetInfo.TryGetValue(srcPropName, out info) == false)
      {
        //this is the first time that we are binding to the source property
        info = new SourceInfo();
        info.sourceProperty_ = srcDescriptor;

        EventHandler eventHandler = delegate(object param0, EventArgs param1) { OnObservedPropertyChanged(src, srcPropName); };

        info.sourceProperty_.AddValueChanged(src, (EventHandler)eventHandler);
        info.valueChangedHandler_ = eventHandler;
        info.targetInfos_ = new List<TargetInfo>();
        sourcePropToTargetInfo[srcPropName] = info;
      }
      // we've created the necessary links between source object, objects to update and source property

      // now, we are left with (i): setting up the target objects that need to be populated,
      // (ii) updating the target objects newly added to match the source object's value

      TargetInfo targetInfo = new TargetInfo();
      targetInfo.skipTargetOnCultureChange = skipBindingOnCultureChange;
      targetInfo.target_ = target;
      targetInfo.sourceValueOverrider_ = srcValueOverrider;

      if (target != null)
      {
        targetInfo.targetProperty_ = TypeDescriptor.GetProperties(target).Find(targetPropName, false);
        if (targetInfo.targetProperty_ == null)
        {
          if (info.targetInfos_.Count == 0)
          {
            info.sourceProperty_.RemoveValueChanged(src, info.valueChangedHandler_);
            sourcePropToTargetInfo.Remove(srcPropName);
            if (sourcePropToTargetInfo.Count == 0)
            {
              bindings_.Remove(src);
            }
          }
          return;
        }

        //empty bindings are alway allowed
        foreach (TargetInfo ti in info.targetInfos_)
        {
          if (ti.targetProperty_ != null && ti.target_ == target && ti.targetProperty_.Name == targetPropName)
          {
            return; //no two bindings to the same target are allowed, unless there are the empty ones
          }
        }
      }
      info.targetInfos_.Add(targetInfo);
      UpdateBinding(src, info.sourceProperty_, targetInfo);
    }

    void UpdateBinding(object src, PropertyDescriptor srcDescriptor, TargetInfo targetInfo)
    {
      UInt16 depthOnEntry = currentBindingDepth_;
      currentBindingDepth_++;
      try
      {
      // Check for infinite recursion
      if ((currentBindingDepth_) > maxBindingDepth_)
      {
        currentBindingDepth_--;
        return;
      }

      // get the value from our source object... but first allow override from the source side...
      object srcValue;
      if (targetInfo.sourceValueOverrider_ == null)
      {
        srcValue = srcDescriptor.GetValue(src);
      }
      else
      {
        srcValue = targetInfo.sourceValueOverrider_();
      }

      if (targetInfo.target_ == null)
      {
        currentBindingDepth_--;
        return;
      }

      Control targetControl = targetInfo.target_ as Control;
      if (targetInfo.targetProperty_.Name == "Visible")
      {
        if (targetControl != null)
        {
          targetControl.Visible = (bool)srcValue;
        }
        else
        {
          targetInfo.targetProperty_.SetValue(targetInfo.target_, srcValue);
        }
        currentBindingDepth_--;
        return;
      }

      if (targetInfo.targetProperty_.Name == "Enabled" && targetControl != null)
      {
        targetControl.Enabled = (bool)srcValue;
        currentBindingDepth_--;
        return;
      }
      //First we check if the new value is different (we don't set the target property if it is already the same) and
      //then just to be on the safe side we also make sure that the target class really has the property we just checked.
      //The second case could happen when we first create the contorl in the Designer then we notice that we don't need it,
      //so we just switch off the PropertyAssignment and the Designer-generated code is the same)
      object oldTargetValue = targetInfo.targetProperty_.GetValue(targetInfo.target_);
      if (!Object.Equals(srcValue, oldTargetValue) )
      {
        try
        {
          if (srcValue != null && (!targetInfo.targetProperty_.PropertyType.IsAssignableFrom(srcValue.GetType())))
          {
            // Object types do not match, so try to convert src value to target value type
            srcValue = Convert.ChangeType(srcValue, targetInfo.targetProperty_.PropertyType,
                                           CultureInfo.CurrentCulture);
            // Check to see if they are equal
            if (Object.Equals(srcValue, oldTargetValue))
            {
              currentBindingDepth_--;
              return;
            }
          }
          targetInfo.targetProperty_.SetValue(targetInfo.target_, srcValue);
        }
        catch (InvalidCastException)
        {
          // Delegate call handler may throw an InvalidCastException for a variety of reasons
          // E.g. At cultre change, m_numberFormatComboBox SelectedItem could be null
          // src value could not be set
        }
        catch (Exception)
        {
          // Delegate call handler may throw any exception
          // E.g. At cultre change, m_numberFormatComboBox SelectedItem could be null
          // src value could not be set
        }
      }
      currentBindingDepth_--;
      }
      finally
      {
        currentBindingDepth_ = depthOnEntry;
      }
    }

    void OnObservedPropertyChanged(object obj, string propertyName)
    {
      if (String.IsNullOrEmpty(propertyName))
      {
        foreach (SourceInfo si in bindings_[obj].Values)
        {
          foreach (TargetInfo ti in si.targetInfos_)
          {
            UpdateBinding(obj, si.sourceProperty_, ti);
          }
        }
      }
      else
      {
        SourceInfo srcInfo = bindings_[obj][propertyName];
        foreach (TargetInfo targetInfo in srcInfo.targetInfos_)
        {
          UpdateBinding(obj, srcInfo.sourceProperty_, targetInfo);
        }
      }
    }

    /// <summary>
    /// We need update only at culture changes
    /// </summary>
    void OnCultureChanged(object sender, EventArgs e)
    {
      foreach (KeyValuePair<object, Dictionary<string, SourceInfo>> kvp in bindings_)
      {
        foreach (SourceInfo si in kvp.Value.Values)
        {
          foreach (TargetInfo ti in si.targetInfos_)
          {
            //- this is to update all our empty bindings
            //- this is to update only string properties with sourceValueOverrider
            //- this is to update all delegates
            if ((ti.targetProperty_ != null && (ti.targetProperty_.PropertyType == typeof(string)) && ti.sourceValueOverrider_ != null) ||
                (ti.target_ == null && (ti.skipTargetOnCultureChange == false) || si.sourceProperty_.Name == "OneTime"))
            {
              UpdateBinding(kvp.Key, si.sourceProperty_, ti);
            }
          }
        }
      }
    }
    #endregion

    #region for debugging only
    [Conditional("DEBUG")]
    void SaveDebugInfo(TargetInfo targetInfo)
    {
    }

    [Conditional("DEBUG")]
    void DebugBindingActionStart(TargetInfo targetInfo, string propertyName)
    {
    }

    [Conditional("DEBUG")]
    void DebugValueChange(object from, object to)
    {
      if (!debugToOutputWindow_)
      {
        return;
      }

      string fromStr = from != null ? from.ToString() : "null";
      string toStr = to != null ? to.ToString() : "null";

      currentOutputMessage_.AppendLine("		Value of the target changed from '" + fromStr + "' to '" + toStr + "'");
    }

    [Conditional("DEBUG")]
    void DebugValueNotChanged()
    {
      if (!debugToOutputWindow_)
      {
        return;
      }
      currentOutputMessage_.AppendLine("		Value of the target is not changed, because is is the same as the value of the source!");
    }

    [Conditional("DEBUG")]
    void DebugDelegateWillBeFired()
    {
      if (!debugToOutputWindow_)
      {
        return;
      }

      currentOutputMessage_.AppendLine("		Delegate will be fired!");
    }

    [Conditional("DEBUG")]
    void WriteDebug()
    {
      if (!debugToOutputWindow_)
      {
        return;
      }

      currentOutputMessage_.Remove(0, currentOutputMessage_.Length);
    }

    [Conditional("DEBUG")]
    void AssertInvalidCast(TargetInfo targetInfo)
    {
      if (targetInfo.targetProperty_.Name == "Name" || targetInfo.targetProperty_.Name == "Visible")
      { // backward compatibility
        Debug.Assert(true);
      }
      else if (targetInfo.targetProperty_.PropertyType.UnderlyingSystemType.ToString() == "System.Drawing.Font")
      {
        Debug.Assert(true);
      }
      else if (targetInfo.targetProperty_.PropertyType.UnderlyingSystemType.ToString() == "System.Drawing.Point")
      {
        Debug.Assert(true);
      }
      else if (targetInfo.targetProperty_.PropertyType.UnderlyingSystemType.ToString() == "System.Drawing.Size")
      {
        Debug.Assert(true);
      }
      else if (targetInfo.targetProperty_.PropertyType.UnderlyingSystemType.ToString() == "System.Boolean")
      {
        Debug.Assert(true);
      }
      else
      {
        Debug.Assert(targetInfo.targetProperty_.PropertyType.UnderlyingSystemType.ToString() == "System.Double");
      }
    }
    #endregion
  }

  public sealed class ObjectPropertyPairs
  {
    // member variables
    Pair<object, string>[] pairs_;

    // methods
    public ObjectPropertyPairs(params object[] objAndProp)
    {
      pairs_ = new Pair<object, string>[objAndProp.Length / 2];
      for (int i = 0; i < objAndProp.Length; i += 2)
      {
        pairs_.SetValue(new Pair<object, string>(objAndProp[i], (string)objAndProp[i + 1]), i / 2);
      }
    }
    public Pair<object, string>[] Pairs
    {
      get { return pairs_; }
    }
  }

  #region Nested types
  sealed class TargetInfo
  {
    public object target_;
    public PropertyDescriptor targetProperty_;
    public Evaluator sourceValueOverrider_;
    public bool skipTargetOnCultureChange;
  }

  sealed class SourceInfo
  {
    public PropertyDescriptor sourceProperty_;
    public List<TargetInfo> targetInfos_;
    public EventHandler valueChangedHandler_;
  }

  sealed class BindingHelperClass
  {

    public int OneTime
    {
      get
      {
        return 0;
      }
    }
  }
  #endregion
}
