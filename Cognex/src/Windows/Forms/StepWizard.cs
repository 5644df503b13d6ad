/*
 * Hosts wizard pages in a stacked container under a title and info box, paints a bevelled
 * background, and gives each page PageNext, PagePrevious and StepButton properties as an extender
 * provider. Those values live in one Info link record per page; setting one end of a link also
 * rewrites the other end, and every change refreshes Back and Next. At run time Back and Next
 * follow the links and skip pages whose step button is disabled, while under Utility.DesignMode
 * they step through the container by index. A parent-control designer exposes the inner container
 * for editing and passes clicks on Back and Next to the control.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Drawing;
using Cognex.Utilities;

namespace Cognex.Windows.Forms
{
	/// <summary>
	/// Each ProvideProperty name is served by the Get/Set method pair of the same name further
	/// down, such as GetPageNext and SetPageNext.
	/// </summary>
	[ProvideProperty("PageNext", typeof(Panel))]
	[ProvideProperty("PagePrevious", typeof(Panel))]
	[ProvideProperty("StepButton", typeof(Panel))]
  [Designer(typeof(CustomWizardDesigner))]
	public class CustomWizard : UserControl, IExtenderProvider
	{
		internal CustomButton cmdBack_;
		internal CustomButton cmdNext_;
		private CustomMultilineLcd txtInfo_;
    private ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
    private StackedControlContainer wizard_;
		private TableLayoutPanel tblTitle_;
    private Label lblTitle_;

    private WizardPanelBackground background_ = new WizardPanelBackground();
    /// <summary>
    /// Filled lazily by InfoOf and pruned by OnWizardControlRemoved, so a page has at most one
    /// record.
    /// </summary>
    private Dictionary<Panel,Info> mappings_ = new Dictionary<Panel, Info>();

    #region Methods
    
    public CustomWizard()
		{
      // With Opaque and AllPaintingInWmPaint the background is never erased, so OnPaint must cover
      // the whole client area; ResizeRedraw repaints everything after a resize.
      SetStyle( ControlStyles.Opaque 
        | ControlStyles.ResizeRedraw
        | ControlStyles.AllPaintingInWmPaint
        , true );
      UpdateStyles();

      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // Must follow InitializeComponent, because the handlers hooked below and the paint code use
      // the child controls it creates.
      InitializeBackground();

      Wizard.SelectedControlChanged += new EventHandler( OnWizardSelectedPageChanged );
      wizard_.ControlRemoved += new ControlEventHandler( OnWizardControlRemoved );
    }


		public CustomWizard(IContainer container) : this()
		{
			// Required for Windows.Forms Class Composition Designer support
			if (container != null)
				container.Add(this);
		}

    private void InitializeBackground()
    {
      background_.SpecularAngle = 55f;
      background_.BezelDepth = 5f;

      SetSurfaceColor( this.BackColor );
    }

    private void SetSurfaceColor( Color color )
    {
      // The surface gradient ends on the base color itself, while both bezel colors are HSL
      // variants of it.
      background_.SurfaceStartColor = ColorSpaceConversion.ModifyHsl( color, 1, 1.25, 1.25 );
      background_.SurfaceEndColor = color;
      background_.BezelStartColor = ColorSpaceConversion.ModifyHsl( color, 1, 1.5, 1.5 );
      background_.BezelEndColor = ColorSpaceConversion.ModifyHsl( color, 1, 1, 0.4f );
    }

    #endregion
    #region Properties

    /// <summary>
    /// The getter always returns CustomColor.BackgroundColor and the setter does nothing, so the
    /// background can't be recolored from outside.
    /// </summary>
    [Browsable( false)]
    [DefaultValue(typeof(Color), "150, 153, 155" )]
    public override Color BackColor
    {
      get
      {
        return CustomColor.BackgroundColor;
      }
      set
      {
      }
    }

    protected override Padding DefaultPadding
    {
      get
      {
        return new Padding( 0);
      }
    }
    
		[Description( "Sets the bezel size in pixels.")]
    [DefaultValue( 5f)]
    [Category("Custom")]
    public float BezelDepth
    {
      get
      {
        return background_.BezelDepth;
      }
      set 
        {
          background_.BezelDepth = value;
          // Repaints so the new bezel depth shows at once; SpecularAngle does the same.
          Invalidate();
        }
    }
    
		[Category("Custom")]
    [DefaultValue( 55f)]
    [Description( " Determines the location of the specular spot in degrees CCW to vertical.")]
    public float SpecularAngle
    {
      get
      {
        return background_.SpecularAngle;
      }
      set 
        {
          background_.SpecularAngle = value;
          Invalidate();
        }
    }

    #endregion

    protected override void OnPaint(PaintEventArgs e)
    {
      // Places the cutout at the info box's top right corner, raised by one bezel depth; with the
      // box at (10,200), width 300 and depth 5 it lands at (310,195).
      background_.Cutout = new PointF( txtInfo_.Location.X + txtInfo_.Width
        , txtInfo_.Location.Y - background_.BezelDepth);

      // Taken on every paint, so a resize uses the new rectangle.
      background_.DrawingRect = this.ClientRectangle;

      background_.Draw( e.Graphics, e.ClipRectangle );
    }

		private void SetButtons()
		{
			Panel page = Wizard.SelectedControl as Panel;

			// In design mode the buttons are enabled by position: Back is disabled on the first
			// page and Next on the last.
			if (Utility.DesignMode)
			{
				cmdBack_.Enabled = Wizard.Controls.IndexOf(page) > 0;
				cmdNext_.Enabled = Wizard.Controls.IndexOf(page) < (Wizard.Controls.Count - 1);
			}
			else
			{
				// The null check matters because InfoOf with a null panel would throw from the
				// dictionary lookup.
				cmdBack_.Visible = page != null && InfoOf(page).pagePrevious != null;
				cmdNext_.Visible = page != null && InfoOf(page).pageNext != null;
			}
		}

		private void OnWizardSelectedPageChanged(object sender, EventArgs e)
        {
			SetButtons();
		}

		#region Control Properties
		[DefaultValue( true)]
		public bool ButtonsEnabled
		{
			// Reports only Back's state, although the setter changes both buttons.
			get { return cmdBack_.Enabled; }
			set
			{
				cmdBack_.Enabled = cmdNext_.Enabled = value;
			}
		}

    [DefaultValue( "")]
    public string Title
    {
      get
      {
        return lblTitle_.Text;
      }
      set
      {
        lblTitle_.Text = value;
      }
    }

    [DefaultValue( "")]
		public string InfoText
		{
			get { return txtInfo_.Text; }
			set { txtInfo_.Text = value; }
    }

    /// <summary>
    /// Content serialization makes the designer save the container's pages along with the wizard.
    /// </summary>
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content)]
    public StackedControlContainer Wizard 
    { 
      get
      {
        return wizard_;
      }
		}
		#endregion

		#region Handlers

		#region Control Event Handlers
		private void OnBackClick(object sender, EventArgs e)
		{
      if ( Utility.DesignMode)
			{
				// Relies on SetButtons having disabled Back on the first page, so the index never
				// drops below zero.
				Wizard.SelectedControl = Wizard.Controls[Wizard.Controls.IndexOf(Wizard.SelectedControl as Panel) - 1];
				return;
      }

			// Walks back while the previous page's step button is disabled, then selects that
			// page's predecessor; for A-B-C-D at D with C disabled and B enabled, the walk stops
			// at C and selects B. Every page reached needs a step button.
			Info info = InfoOf( Wizard.SelectedControl as Panel);
			Info prevInfo = InfoOf( info.pagePrevious);
			while (prevInfo != null && !prevInfo.stepButton.Enabled)
			{
				info = prevInfo;
				prevInfo = InfoOf( info.pagePrevious);
				
			}
			if (info.pagePrevious != null)
				Wizard.SelectedControl = info.pagePrevious;
    }

    private void OnForwardClick(object sender, EventArgs e)
		{
      if ( Utility.DesignMode)
      {
				Wizard.SelectedControl = Wizard.Controls[Wizard.Controls.IndexOf(Wizard.SelectedControl as Panel) + 1];
				return;
      }

			// Mirrors the Back walk: pages with a disabled step button are passed over until an
			// enabled one or the end of the chain.
			Info info = InfoOf( Wizard.SelectedControl as Panel);
			Info nextInfo = InfoOf( info.pageNext);
			while (nextInfo != null && !nextInfo.stepButton.Enabled)
			{
				info = nextInfo;
				nextInfo = InfoOf( info.pageNext);
			}
			if (info.pageNext != null)
				Wizard.SelectedControl = info.pageNext;
		}

		/// <summary>
		/// Creates and stores an empty record on first use, so the getters return null links
		/// instead of failing, at the cost of adding an entry. No panel has no record.
		/// </summary>
		private Info InfoOf(Panel panel)
		{
			if (panel == null)
				return null;
			Info info;
			mappings_.TryGetValue(panel, out info);
			if (info == null)
			{
				info = new Info();
				mappings_[panel] = info;
			}

			return info;
		}

		#endregion
		#region Provided Properties
		/// <summary>
		/// Keeps the links two-way: with A.next = B, SetPageNext(A, C) clears B.previous, sets
		/// A.next = C and sets C.previous = A, then refreshes the buttons.
		/// </summary>
		public void SetPageNext(Panel panel, Panel next)
		{
			Info info = InfoOf(panel);
			if (info.pageNext != null)
				InfoOf(info.pageNext).pagePrevious = null;

			if (next != null && InfoOf(next).pagePrevious != null)
				InfoOf(InfoOf(next).pagePrevious).pageNext = null;

			info.pageNext = next;
			if (next != null)
				InfoOf(next).pagePrevious = panel;

			SetButtons();
		}

		public Panel GetPageNext(Panel panel)
		{
			return InfoOf(panel).pageNext;
		}

		/// <summary>
		/// The same two-way update as SetPageNext, done from the other end of the link.
		/// </summary>
		public void SetPagePrevious(Panel panel, Panel previous)
		{
			Info info = InfoOf(panel);
			if (info.pagePrevious != null)
				InfoOf(info.pagePrevious).pageNext = null;

			if (previous != null && InfoOf(previous).pageNext != null)
				InfoOf(InfoOf(previous).pageNext).pagePrevious = null;

			info.pagePrevious = previous;
			if (previous != null)
				InfoOf(previous).pageNext = panel;

			SetButtons();
		}

		public Panel GetPagePrevious(Panel panel)
		{
			return InfoOf(panel).pagePrevious;
		}

		public CustomRadioButton GetStepButton(Panel panel)
		{
			return InfoOf(panel).stepButton;
		}

		public void SetStepButton(Panel panel, CustomRadioButton btn)
		{
			Info info = InfoOf(panel);
			info.stepButton = btn;
			SetButtons();
		}

		#endregion

		/// <summary>
		/// Splices the removed page out of its chain, so removing B from A-B-C leaves A.next = C
		/// and C.previous = A; TryGetValue is used so that no new records are created.
		/// </summary>
		private void OnWizardControlRemoved(object sender, System.Windows.Forms.ControlEventArgs e)
		{
			if (!(e.Control is Panel))
				return;

			Info info;
			mappings_.TryGetValue(e.Control as Panel, out info);

			if (info == null)
				return;

			if (info.pagePrevious != null)
			{
				Info prevInfo;
				mappings_.TryGetValue(info.pagePrevious, out prevInfo);
				if (prevInfo != null)
					prevInfo.pageNext = info.pageNext;
			}

			if (info.pageNext != null)
			{
				Info nextInfo;
				mappings_.TryGetValue(info.pageNext, out nextInfo);
				if (nextInfo != null)
					nextInfo.pagePrevious = info.pagePrevious;
			}

			mappings_.Remove(e.Control as Panel);
		}

		#endregion

		/// <summary>
		/// Only direct children of the inner container, the pages, get the provided properties.
		/// </summary>
		public bool CanExtend( object extendee )
		{
			Control control = extendee as Control;
			return control != null && control.Parent == this.wizard_;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomWizard));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.cmdBack_ = new CustomButton();
			this.cmdNext_ = new CustomButton();
			this.tblTitle_ = new System.Windows.Forms.TableLayoutPanel();
			this.lblTitle_ = new System.Windows.Forms.Label();
			this.wizard_ = new StackedControlContainer();
			this.txtInfo_ = new CustomMultilineLcd();
			this.tblTitle_.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmdBack_
			// 
			resources.ApplyResources(this.cmdBack_, "cmdBack_");
			this.cmdBack_.Name = "cmdBack_";
			this.toolTip1.SetToolTip(this.cmdBack_, resources.GetString("cmdBack_.ToolTip"));
			this.cmdBack_.UseVisualStyleBackColor = true;
			this.cmdBack_.Click += new System.EventHandler(this.OnBackClick);
			// 
			// cmdNext_
			// 
			resources.ApplyResources(this.cmdNext_, "cmdNext_");
			this.cmdNext_.Name = "cmdNext_";
			this.toolTip1.SetToolTip(this.cmdNext_, resources.GetString("cmdNext_.ToolTip"));
			this.cmdNext_.UseVisualStyleBackColor = true;
			this.cmdNext_.Click += new System.EventHandler(this.OnForwardClick);
			// 
			// tblTitle_
			// 
			resources.ApplyResources(this.tblTitle_, "tblTitle_");
			this.tblTitle_.Controls.Add(this.lblTitle_, 0, 0);
			this.tblTitle_.Name = "tblTitle_";
			// 
			// lblTitle_
			// 
			resources.ApplyResources(this.lblTitle_, "lblTitle_");
			this.lblTitle_.Name = "lblTitle_";
			// 
			// wizard_
			// 
			resources.ApplyResources(this.wizard_, "wizard_");
			this.wizard_.Name = "wizard_";
			// 
			// txtInfo_
			// 
			resources.ApplyResources(this.txtInfo_, "txtInfo_");
			this.txtInfo_.Name = "txtInfo_";
			// 
			// CustomWizard
			// 
			this.Controls.Add(this.tblTitle_);
			this.Controls.Add(this.cmdBack_);
			this.Controls.Add(this.cmdNext_);
			this.Controls.Add(this.wizard_);
			this.Controls.Add(this.txtInfo_);
			resources.ApplyResources(this, "$this");
			this.Name = "CustomWizard";
			this.tblTitle_.ResumeLayout(false);
			this.tblTitle_.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
  }

	#region Is-A classes

	/// <summary>
	/// One page's link record: its neighbours in the chain and the step button whose Enabled state
	/// decides whether navigation skips the page.
	/// </summary>
	internal class Info
	{
		public Panel pageNext;
		public Panel pagePrevious;
		public CustomRadioButton stepButton;
	}

	#endregion

	#region Wizard Designer
	internal class CustomWizardDesigner : ParentControlDesigner
	{
    private System.ComponentModel.Design.IDesignerHost designerHost_;

		public override void Initialize( System.ComponentModel.IComponent component )
		{
      if (component == null)
        throw new ArgumentNullException("component");

      base.Initialize( component );

      CustomWizard wizard = component as CustomWizard;
      // Kept so that InternalControlDesigner can look up the inner container's designer.
      designerHost_ = (IDesignerHost)component.Site.GetService( typeof( IDesignerHost));

      // Lets the inner container be selected and edited in the designer under the name "Wizard".
      EnableDesignMode( wizard.Wizard, "Wizard" );
		}

		public override int NumberOfInternalControlDesigners()
		{
			return 1;
		}
		#region Control creation

		/// <summary>
		/// Nothing is dropped onto the wizard surface itself; GetParentForComponent sends new
		/// components into the inner container.
		/// </summary>
		public override bool CanParent(Control control)
		{
			return false;
		}

		public override ControlDesigner InternalControlDesigner(int internalControlIndex)
		{
      if (internalControlIndex == 0)
        return designerHost_.GetDesigner( Wizard) as ControlDesigner;

      return null;
		}

		protected override Control GetParentForComponent(IComponent component)
		{
			return Wizard;
		}
		#endregion

		public override ICollection AssociatedComponents
		{
			get
			{
				return new ArrayList()
					{
					Wizard
					};
			}
		}

		#region Hit-Test

		/// <summary>
		/// Returning true passes the click to the control at design time, only over Back and Next,
		/// so pages can be flipped in the designer.
		/// </summary>
		protected override bool GetHitTest(Point point)
		{
			CustomWizard questions = Control as CustomWizard;
			Point ptHit = Control.PointToClient(point);

			Rectangle rect = GetChildRectangle(questions, questions.cmdBack_);
			if (rect.Contains(ptHit))
				return true;

			rect = GetChildRectangle(questions, questions.cmdNext_);
			if (rect.Contains(ptHit))
				return true;
			return false;
		}

		/// <summary>
		/// Adds up each Location on the way to parent; a button at (5,5) inside a panel at (10,20)
		/// gives its client rectangle shifted by (15,25). The child must be nested inside parent.
		/// </summary>
		private static Rectangle GetChildRectangle(Control parent, Control child)
		{
			Rectangle rect = child.ClientRectangle;
			do
			{
				rect.Offset(child.Location);
				child = child.Parent;
			}
			while (child != parent);

			return rect;
		}

		#endregion

		private StackedControlContainer Wizard { get { return (Control as CustomWizard).Wizard; } }



	}

	#endregion


	/// <summary>
	/// Carries a field index and its text for an event.
	/// </summary>
	public class FieldChangedEventArgs : System.EventArgs
	{
		private int _fieldIndex;
		private string _text;

		public int FieldIndex
		{
			get { return _fieldIndex; }
			set { _fieldIndex = value; }
		}
		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}
	}
}
