/*
 * Keeps a panel's radio buttons in step with one group value of type T. Each child RadioButton is
 * mapped to a value in mappings_, and its automatic checking is turned off, so only the Value
 * setter and SetAssociatedValue change which buttons are checked. A mouse click looks up the
 * clicked button's value and raises ClickValueChanging so listeners can cancel. If no listener
 * cancels, the click assigns Value, which raises ValueChanged, and then raises ClickValueChanged.
 */
namespace Cognex.Windows.Forms
{
  using System;
  using System.Windows.Forms;
  using System.ComponentModel;
  using System.Collections.Generic;

  [ProvideProperty("AssociatedValue", typeof(RadioButton))]
  public class RadioButtonList<T> : System.Windows.Forms.TableLayoutPanel
  {
    protected override void OnControlAdded( ControlEventArgs e )
    {
      base.OnControlAdded( e );

      // we only want to do mouse capture and keep track
      // of radio buttons.
      RadioButton r = e.Control as RadioButton;
      // Other child controls are ignored. A button already given a value through
      // SetAssociatedValue before it was added keeps that value instead of default(T).
      if( r != null )
      {
        // turn off radio auto operation
        r.AutoCheck = false;

        // if the user clicks on the button
        r.MouseClick += OnRadioButtonClicked;

        // create a default mapping from button to value
        if( !this.mappings_.ContainsKey( r ) )
        {
          this.mappings_[ r ] = default( T );
        }
      }
    }

    protected override void OnControlRemoved( ControlEventArgs e )
    {
      base.OnControlRemoved( e );

      // only interested in radio button
      RadioButton r = e.Control as RadioButton;
      // Dropping the mapping means Value and CheckedItem no longer consider this button.
      if( r != null )
      {
        // remove from tracking dictionary
        mappings_.Remove( r );

        // stop doing mouse capture
        r.MouseClick -= OnRadioButtonClicked;
      }
    }

    public T GetAssociatedValue( RadioButton radioButton )
    {
      // Throws KeyNotFoundException for a button that was never added or given a value.
      return mappings_[ radioButton ];
    }

    /// <summary>
    /// The button is mapped even if it is not a child of the panel. Its Checked state is set at
    /// once to match the current Value, so values and Value can be set in either order.
    /// </summary>
    public void SetAssociatedValue( RadioButton radioButton, T value )
    {
      // set the value associated with this button
      mappings_[ radioButton ] = value;

      // is the button associated with the overall value of the group?
      if( ( value == null && this.value_ == null ) || // handle both null == null 
          ( value != null && value.Equals( this.value_  ) ) )
      {
        radioButton.Checked = true;
      }
      else
      {
        radioButton.Checked = false;
      }
    }

    public event EventHandler ValueChanged;
    protected virtual void OnValueChanged()
    {
      if( ValueChanged != null )
      {
        ValueChanged( this, EventArgs.Empty );
      }
    }
    /// <summary>
    /// On an accepted click the events fire in this order: ClickValueChanging, then ValueChanged,
    /// then ClickValueChanged.
    /// </summary>
    public event EventHandler ClickValueChanged;
    public event CancelEventHandler ClickValueChanging;
    protected virtual void OnClickValueChanging( CancelEventArgs e )
    {
      if( ClickValueChanging != null )
      {
        ClickValueChanging( this, e );
      }
    }
    protected virtual void OnClickValueChanged()
    {
      if( ClickValueChanged != null )
      {
        ClickValueChanged( this, EventArgs.Empty );
      }
    }

    /// <summary>
    /// Value of the group, shown by the checked radio button
    /// </summary>
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public T Value 
    {
      get
      {
        return this.value_;
      }
      // Assigning a value equal to the current one raises nothing. Otherwise, buttons mapped to
      // the new value are checked and buttons mapped to the old value are cleared, while all other
      // buttons keep their state.
      set
      {
        // only change the state if the new value is different from the current state of
        // the control
        if( ( value == null && this.value_ != null ) || // new value = null, state != null
            ( value != null && !value.Equals( this.value_ ) ) ) // new value != null and state != new value
        {
          // check each radio button to see if it should be selected
          foreach( KeyValuePair<RadioButton,T> mapping in this.mappings_ )
          {
            // if the new set value equals the controls value, select it
            // Note: the value of the mapping can be null, so must
            // check explicitly for that or the equals below will throw a 
            // NullReferenceException
            if( ( mapping.Value == null && value == null ) || ( mapping.Value != null && mapping.Value.Equals( value ) ) )
            {
              mapping.Key.Checked = true;
            }
            else 
            {
              // if the value associated with the button and the control
              // are both null
              if( this.value_ == null && mapping.Value == null ) 
              {
                // clear it
                mapping.Key.Checked = false;
              }
              // or if the value associated with the button equals the current
              // value of the control
              else if( mapping.Value != null && mapping.Value.Equals( this.value_ ) )
              {
                // clear it
                mapping.Key.Checked = false;
              }
            }
          }

          // update state
          this.value_ = value;

          // and let any listeners know about the change
          this.OnValueChanged();
        }
      }
    }

    /// <summary>
    /// Returns the first checked button in dictionary order, or null when none is checked.
    /// </summary>
    public RadioButton CheckedItem
    {
      get
      {
        // find the checked radio button in the group
        foreach( RadioButton r in mappings_.Keys )
        {
          if( r.Checked )
          {
            return r;
          }
        }
        
        return null;
      }
    }

    void OnRadioButtonClicked( object sender, MouseEventArgs e )
    {
      // save the value they're trying to change to
      valueChangingTo_ = mappings_[ sender as RadioButton ];

      // object.Equals accepts null on either side. Clicking the button for the current value
      // raises no events.
      if( !object.Equals( value_, valueChangingTo_ ) )
      {
        // allow them to cancel
        CancelEventArgs args = new CancelEventArgs();

        OnClickValueChanging( args );

        if( !args.Cancel )
        {
          // change
          // do this through the Value property so we
          // get a valueChanged, not just a ClickValueChangeed
          this.Value = valueChangingTo_;

          // and let 'em know we've changed
          OnClickValueChanged();
        }
        else
        {
          // cancel the change
          CustomRadioButton crb = sender as CustomRadioButton;
          // After a cancel, Value stays the same and the clicked button's MouseDownValue is
          // cleared when the sender is a CustomRadioButton.
          if( crb != null )
          {
            crb.MouseDownValue = false;
          }
        }
      }
    }

    /// <summary>
    /// Holds the value of the most recently clicked button. It is set before ClickValueChanging
    /// fires, so handlers can read the proposed value, and it is not reset after a cancel.
    /// </summary>
    public T ValueChangingTo
    {
      get
      {
        return valueChangingTo_;
      }
    }

    /// <summary>
    /// Handle to state
    /// </summary>
    private T value_;
    private T valueChangingTo_;

    /// <summary>
    /// Maps each tracked button to its value. The keys are also the set of buttons the group
    /// manages.
    /// </summary>
    private Dictionary<RadioButton, T> mappings_;

    public RadioButtonList()
    {
       // For an enum, the initial value is one below the default, so 0 becomes -1 and no button
       // left at its default mapping starts checked. The unboxing cast needs an enum backed by
       // int.
       this.value_ =  typeof( T ).IsEnum ? ( T ) ( object ) ( ( ( int ) ( object ) default( T ) ) - 1 ) : default( T );
       mappings_ = new Dictionary<RadioButton, T>();
    }
  }
}
