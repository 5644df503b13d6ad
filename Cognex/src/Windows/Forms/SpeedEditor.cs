/*
 * Edits a speed as a number in a spinner plus a unit picked from a drop-down list. The list's item
 * order must match the SpeedUnitType values, because the selected index is cast straight to the
 * enum. Value and limits are kept as Speed objects in fields, and the spinner shows them converted
 * to the current unit. Choosing a unit, in the list or through SpeedUnitType, runs
 * OnUnitsSelectedIndexChanged, which reconverts value and limits. Editing the spinner runs
 * OnValueChanged, which rebuilds the stored Speed from the spinner.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cognex.Mathematics;

namespace Cognex.Windows.Forms
{
	/// <summary>
	/// Editor class for editing speeds.
	/// </summary>
	public partial class SpeedEditor : UserControl
	{
		#region Properties
		/// <summary>
		/// Gets or sets the local speed units.
		/// </summary>
		/// <value>The local speed units.</value>
		[DefaultValue(SpeedUnitType.InchesPerSecond)]
		public SpeedUnitType SpeedUnitType
		{
			get
			{
				return speedUnitType_;
			}
			set
			{
				if (value != speedUnitType_)
				{
					speedUnitType_ = value;
					// Setting the index raises SelectedIndexChanged, so the spinner is reconverted
					// and SpeedUnitTypeChanged fires through OnUnitsSelectedIndexChanged.
					comboBox1.SelectedIndex = (int)value;
				}

			}
		}


		/// <summary>
		/// Gets or sets the value, in local speed type.
		/// </summary>
		/// <value>The value, in local speed type.</value>
		public Speed Value
		{
			get
			{
				return this.value_;
			}
			set
			{
				if (value != value_)
				{
					// value_ is not assigned here; the spinner's ValueChanged event runs
					// OnValueChanged, which stores the spinner number back as a Speed in the
					// current unit.
					this.numberUpDown1.Value = value.ToDouble(this.speedUnitType_);
				}
			}
		}
		/// <summary>
		/// Gets or sets the minimum.
		/// </summary>
		/// <value>The minimum.</value>
		[DefaultValue(1)]
		public Speed Minimum
		{
			get
			{
				return minimum_;
			}
			set
			{
				if (value != minimum_)
				{
					minimum_ = value;
					this.numberUpDown1.Minimum = value.ToDouble(this.SpeedUnitType);
				}
			}
		}
		/// <summary>
		/// Gets or sets the maximum.
		/// </summary>
		/// <value>The maximum.</value>
		[DefaultValue(394)]
		public Speed Maximum
		{
			get
			{
				return maximum_;
			}
			set
			{
				if (value != maximum_)
				{
					maximum_ = value;
					this.numberUpDown1.Maximum = value.ToDouble(this.speedUnitType_);
				}
			}
		}
		#endregion

		#region Construction
		/// <summary>
		/// Initializes a new instance of the <see cref="SpeedEditor"/> class.
		/// </summary>
		public SpeedEditor()
		{
			InitializeComponent();
			// After InitializeComponent the list has no selection, so this assignment raises
			// SelectedIndexChanged and loads the spinner's value, range and increment from the
			// field defaults.
			comboBox1.SelectedIndex=(int)SpeedUnitType.InchesPerSecond;
			
		}

		#endregion

		#region Speed Type Selection
		/// <summary>
		/// Occurs when the speed type changed.
		/// </summary>
		public event System.EventHandler SpeedUnitTypeChanged;
		private void OnSpeedUnitTypeChanged()
		{
			if (SpeedUnitTypeChanged != null)
			{
				SpeedUnitTypeChanged(this, EventArgs.Empty);
			}
		}

		private SpeedUnitType speedUnitType_;
		private Speed value_ = new Speed(1.0, SpeedUnitType.InchesPerSecond);
		private Speed minimum_ = new Speed(1.0, SpeedUnitType.InchesPerSecond);
		private Speed maximum_ = new Speed(394.0, SpeedUnitType.InchesPerSecond);

		private void OnUnitsSelectedIndexChanged(object sender, System.EventArgs e)
		{
			speedUnitType_ = (SpeedUnitType)comboBox1.SelectedIndex;

			// change units
			this.numberUpDown1.ValueChanged -= OnValueChanged;
			// set the range wide so the converted value does not cause an exception
			this.numberUpDown1.Minimum = 0.0;
			this.numberUpDown1.Maximum = 99999999.0;
			// ValueChanged is unhooked above so these interim assignments neither rewrite value_
			// with a converted or clamped number nor raise ValueChanged.
			this.numberUpDown1.Value = value_.ToDouble(speedUnitType_);
			// For example, switching to millimeters per second sets a step of 10, and meters per
			// second a step of 0.1.
			this.numberUpDown1.Increment = SpeedSpinnerIncrement(speedUnitType_);

			this.numberUpDown1.Minimum = minimum_.ToDouble(speedUnitType_);
			this.numberUpDown1.Maximum = maximum_.ToDouble(speedUnitType_);
			this.numberUpDown1.ValueChanged += OnValueChanged;
			OnSpeedUnitTypeChanged();
		}

		/// <summary>
		/// Gets the spinner increment for the given speed units.
		/// </summary>
		/// <param name="lineSpeedUnits">The line speed units.</param>
		/// <returns></returns>
		private static double SpeedSpinnerIncrement(SpeedUnitType lineSpeedUnits)
		{
			// Unit values not listed fall through to the default step of 1.
			switch (lineSpeedUnits)
			{
				case SpeedUnitType.InchesPerSecond:
				case SpeedUnitType.FeetPerMinute:
				case SpeedUnitType.MetersPerMinute:
					return 1.0;
				case SpeedUnitType.MetersPerSecond:
					return 0.1;
				case SpeedUnitType.FeetPerSecond:
					return 0.5;
				case SpeedUnitType.MillimetersPerSecond:
					return 10.0;
				default:
					return 1.0;
			}
		}
		#endregion

		#region Value Change
		/// <summary>
		/// Occurs when the value changed.
		/// </summary>
		public event System.EventHandler ValueChanged;

		private void OnValueChanged(object sender, System.EventArgs e)
		{
			// Every spinner change, including one made by the Value setter, replaces value_ with a
			// Speed in the current unit.
			value_ = new Speed(numberUpDown1.Value, speedUnitType_);
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
		}
		#endregion


		bool scaleFirstTime_ = true;
		protected override bool ScaleChildren
		{
			get
			{
				// The local copy keeps the old flag, so this getter returns true on the first read
				// and false on every later read, even though the field is cleared before
				// returning.
				bool scaleFirstTime_ = this.scaleFirstTime_;
				this.scaleFirstTime_ = false; // Children are scaled only the first time.
				return scaleFirstTime_;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
