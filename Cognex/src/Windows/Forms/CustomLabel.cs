/*
 * Makes a Windows Forms label that draws its own text through TextEffects.DrawEffects, passing one
 * shared effects_ settings object. The constructor fills effects_ before anything reads it, then
 * sets the text colour. FuzzFactor, ShadowOffset, Alpha and TextEffect write straight into
 * effects_ and call Invalidate, so the next OnPaint uses the new values.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Cognex.Windows.Forms
{
	/// <summary>
	/// Custom IFS label control.
	/// </summary>
	public class CustomLabel : System.Windows.Forms.Label
	{
		#region Private Data
		///<summary>text rendering with effects engine.</summary>
		private TextEffects.EffectsProperties effects_;

		///<summary>text rendering with effects engine.</summary>
		private bool textEffect_ = true;
		#endregion

		#region Constructors
		///<summary>Constructor.</summary>
		public CustomLabel()
		{
			// Must run before anything else, because every property getter and OnPaint read
			// effects_ and would fail on a null reference without it.
			InitializeEffects();
            ForeColor =  CustomColor.LabelTextYellow;
		}
		#endregion

		#region Public Methods
		///<summary>
		/// Overriden.  The color is changed to a custom color.
		///</summary>
		[DefaultValue(typeof(Color), "253, 249, 156")]
		public override Color ForeColor
		{
			get{return base.ForeColor;}
			set{base.ForeColor = value;}
		}
		#endregion

		#region Custom Properties
		/// <summary>
		/// Increasing this value increases the "fuzziness" of the shadow. Values are >= 1.
		/// </summary>
		[DefaultValue(1.5f)]
		[Category("Custom")]
		[Description("Increasing this value increases the fuzziness of the shadow. Must be >=  1.")]
		public float FuzzFactor
		{
			get{return effects_.FuzzFactor;}
			set
			{
				// Equal values and values below 1 are ignored without a repaint. Setting 0.5, for
				// example, leaves the current value in place.
				if ((effects_.FuzzFactor != value) && (value >= 1.0f))
				{
					effects_.FuzzFactor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Used as a PointF, it moves the shadow relative to the normal text. Values must be > 0.
		/// </summary>
		[DefaultValue(typeof(SizeF), ".5,.5")]
		[Category("Custom")]
		[Description("Used as a PointF, it moves the shadow relative to the normal text. Values must be greater than 0.")]
		public SizeF ShadowOffset
		{
			get{return effects_.ShadowOffset;}
			set
			{
				if (effects_.ShadowOffset.Width != value.Width || effects_.ShadowOffset.Height != value.Height )
				{
					// Both components must be positive, and a rejected size changes nothing. (2,
					// 0) keeps the old offset rather than taking only its width.
					if ((value.Width > 0) && (value.Height > 0))
					{
						effects_.ShadowOffset = value;
						Invalidate();
					}
				}
			}
		}
		/// <summary>
		/// Determines the blending of the shadow into the background. Values are 0-255.
		/// </summary>
		[DefaultValue(240)]
		[Category("Custom")]
		[Description("Determines the blending of the shadow into the background. Values are 0-255")]
		public int Alpha
		{
			get{return effects_.Alpha;}
			set
			{
				// Values such as 300 or -1 are dropped silently and keep the previous alpha.
				if ((effects_.Alpha != value) && ((value >= 0) && (value <= 255)))
				{
					effects_.Alpha = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Optional custom text effects.
		/// </summary>
		[DefaultValue(true)]
		[Category("Custom")]
		[Description("Enables the custom text rendering effect.")]
		public bool TextEffect
		{
			get{return textEffect_;}
			set
			{
				if (textEffect_ != value)
				{
					textEffect_ = value;
					// Turning the effect off clears every flag. Turning it back on restores only
					// DropShadow.
					if (textEffect_)
						effects_.Effects = TextEffects.EffectsProperties.EffectsFlags.DropShadow;
					else
						effects_.Effects = 0;
					Invalidate();
				}
			}
		}

		#endregion

		#region Implementation
		private void InitializeEffects()
		{
			effects_ = new TextEffects.EffectsProperties();
			// These values match the DefaultValue attributes, so the designer treats them as
			// defaults.
			effects_.Alpha = 240;
			effects_.FuzzFactor = 1.5f;
			effects_.ShadowOffset = new SizeF(.5f,.5f);
			// Matches textEffect_ starting as true. Change the two together.
			effects_.Effects = TextEffects.EffectsProperties.EffectsFlags.DropShadow;
		}
		#endregion

		#region Protected Methods
		protected override void OnPaint(PaintEventArgs e)
		{
			// When Text is set, base.OnPaint is never called, so even with TextEffect off (flags
			// 0) the text is drawn by DrawEffects.
			if (this.Text != null)
				TextEffects.DrawEffects(e.Graphics,this.ClientRectangle,this.Text,this.Font,ForeColor,effects_);
			else
				base.OnPaint(e);        
		}    


		#endregion
    }
}
