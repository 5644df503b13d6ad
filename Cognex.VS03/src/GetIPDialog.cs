/*
 * Modal dialog that asks for a sensor's IP address. The caller shows it and then reads IPAddress,
 * which holds the address typed in if OK was pressed. After Cancel, or any close without OK, it
 * stays IPAddress.None.
 */
namespace Cognex.VS03
{
  using System;
  using System.Windows.Forms;
  using System.Net;
  using System.ComponentModel;
  using Cognex.Windows.Forms;


  /// <summary>
  /// A dialog for requesting an IP address from the user.
  /// </summary>
  public class GetIPDialog : FormBase
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    GetIPDialog()
    {
      InitializeComponent();
      // Start from IPAddress.None so that a caller reading IPAddress after Cancel, or after
      // closing the window, never gets an address the user did not confirm.
      ipa_ = System.Net.IPAddress.None;
    }

    /// <summary>
    /// The requested IP address.
    /// </summary>
    public IPAddress IPAddress { get {return ipa_;} }


    private void 
    cmdOK__Click(
      object    sender,
      EventArgs e
    )
    {
      // Setting DialogResult before Close is what makes ShowDialog report OK to the caller; the
      // value comes from the button's own setting.
      DialogResult = cmdOK_.DialogResult;
      // The address is read from the control at click time and built into a new IPAddress, so
      // later edits to the control cannot change it.
      ipa_ = new IPAddress(ipaAddress_.GetAddressBytes());

      Close();
    }

    private void 
    cmdCancel__Click(
      object    sender,
      EventArgs e
    )
    {
      // Only the result is set here; ipa_ keeps its IPAddress.None value from the constructor.
      DialogResult = cmdCancel_.DialogResult;

      Close();
    }


    #region Windows Form Designer generated code

    /// <summary>
    /// Clean up any resources being used, in this case calls itself recursively over
    /// all components in order to make sure they are all disposed of.
    /// </summary>
    protected 
    override 
    void 
    Dispose(
      bool disposing
    )
    {
      if (disposing)
        if (components != null) 
          components.Dispose();

      base.Dispose(disposing);
    }


    // Component designer

    /// <summary>
    /// Fills the dialog with operator interface widgets, and sets their initial values.
    /// </summary>
    private 
    void 
    InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GetIPDialog));
      this.panMain_ = new Cognex.Windows.Forms.CustomPanel();
      this.tlpMain_ = new System.Windows.Forms.TableLayoutPanel();
      this.tlpTopRow_ = new System.Windows.Forms.TableLayoutPanel();
      this.ipaAddress_ = new Cognex.Windows.Forms.IPAddressControl();
      this.lblSensorIP_ = new Cognex.Windows.Forms.CustomLabel();
      this.tlpButtons_ = new System.Windows.Forms.TableLayoutPanel();
      this.cmdCancel_ = new Cognex.Windows.Forms.CustomButton();
      this.cmdOK_ = new Cognex.Windows.Forms.CustomButton();
      this.panMain_.SuspendLayout();
      this.tlpMain_.SuspendLayout();
      this.tlpTopRow_.SuspendLayout();
      this.tlpButtons_.SuspendLayout();
      this.SuspendLayout();
      // 
      // panMain_
      // 
      resources.ApplyResources(this.panMain_, "panMain_");
      this.panMain_.Controls.Add(this.tlpMain_);
      this.panMain_.InsetDepth = 0F;
      this.panMain_.Name = "panMain_";
      // 
      // tlpMain_
      // 
      resources.ApplyResources(this.tlpMain_, "tlpMain_");
      this.tlpMain_.Controls.Add(this.tlpTopRow_, 0, 0);
      this.tlpMain_.Controls.Add(this.tlpButtons_, 0, 1);
      this.tlpMain_.Name = "tlpMain_";
      // 
      // tlpTopRow_
      // 
      resources.ApplyResources(this.tlpTopRow_, "tlpTopRow_");
      this.tlpTopRow_.Controls.Add(this.ipaAddress_, 1, 0);
      this.tlpTopRow_.Controls.Add(this.lblSensorIP_, 0, 0);
      this.tlpTopRow_.Name = "tlpTopRow_";
      // 
      // ipaAddress_
      // 
      this.ipaAddress_.AllowInternalTab = false;
      resources.ApplyResources(this.ipaAddress_, "ipaAddress_");
      this.ipaAddress_.AutoHeight = true;
      this.ipaAddress_.BackColor = System.Drawing.SystemColors.Window;
      this.ipaAddress_.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.ipaAddress_.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.ipaAddress_.MinimumSize = new System.Drawing.Size(90, 21);
      this.ipaAddress_.Name = "ipaAddress_";
      this.ipaAddress_.ReadOnly = false;
      // 
      // lblSensorIP_
      // 
      resources.ApplyResources(this.lblSensorIP_, "lblSensorIP_");
      this.lblSensorIP_.Name = "lblSensorIP_";
      // 
      // tlpButtons_
      // 
      resources.ApplyResources(this.tlpButtons_, "tlpButtons_");
      this.tlpButtons_.Controls.Add(this.cmdCancel_, 1, 0);
      this.tlpButtons_.Controls.Add(this.cmdOK_, 0, 0);
      this.tlpButtons_.Name = "tlpButtons_";
      // 
      // cmdCancel_
      // 
      resources.ApplyResources(this.cmdCancel_, "cmdCancel_");
      this.cmdCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cmdCancel_.Name = "cmdCancel_";
      this.cmdCancel_.UseVisualStyleBackColor = true;
      this.cmdCancel_.Click += new System.EventHandler(this.cmdCancel__Click);
      // 
      // cmdOK_
      // 
      resources.ApplyResources(this.cmdOK_, "cmdOK_");
      this.cmdOK_.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.cmdOK_.Name = "cmdOK_";
      this.cmdOK_.UseVisualStyleBackColor = true;
      this.cmdOK_.Click += new System.EventHandler(this.cmdOK__Click);
      // 
      // GetIPDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackgroundImage = global::Cognex.VS03.Properties.Resources.DiamondPlate;
      this.Controls.Add(this.panMain_);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "GetIPDialog";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.panMain_.ResumeLayout(false);
      this.panMain_.PerformLayout();
      this.tlpMain_.ResumeLayout(false);
      this.tlpMain_.PerformLayout();
      this.tlpTopRow_.ResumeLayout(false);
      this.tlpTopRow_.PerformLayout();
      this.tlpButtons_.ResumeLayout(false);
      this.tlpButtons_.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    private Cognex.Windows.Forms.CustomButton cmdCancel_;
    private Cognex.Windows.Forms.CustomButton cmdOK_;
    private Cognex.Windows.Forms.CustomPanel panMain_;
    private Cognex.Windows.Forms.IPAddressControl ipaAddress_;
    private Cognex.Windows.Forms.CustomLabel lblSensorIP_;
    private System.Windows.Forms.TableLayoutPanel tlpButtons_;
    private System.Windows.Forms.TableLayoutPanel tlpMain_;
    private System.Windows.Forms.TableLayoutPanel tlpTopRow_;

    /// <summary>
    /// Written only by the OK handler, and read by the IPAddress property.
    /// </summary>
    private System.Net.IPAddress ipa_; // requested IP address (None if unsuccessful)
    private System.ComponentModel.IContainer components;
  }
}
