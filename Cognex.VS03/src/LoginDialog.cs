/*
 * Modal password prompt for a sensor, opened either with a connected Sensor or with only a
 * CnxCogNamerDevice. After it closes, the caller reads Password and LoginAsViewer. The Login
 * button copies the text box into Password and closes with OK. The view button closes with OK and
 * sets LoginAsViewer without reading the text box, and Cancel closes with Cancel. Pressing
 * Alt+Shift+C on the form or in the password box starts a password reset against the sensor's
 * address under a progress dialog, and the dialog closes with OK if the reset succeeds.
 */
namespace Cognex.VS03
{
  using System;
  using System.ComponentModel;
  using System.Net;
  using System.Windows.Forms;
  using Cognex.Cnx.Net.Implementation;
  using Cognex.Windows.Forms;


  /// <summary>
  /// A dialog for requesting a password from the user.
  /// </summary>
  public class LoginDialog : FormBase
  {
    /// <summary>
    /// Default constructor.
    /// </summary>
    public 
    LoginDialog()
    {
    }


    /// <summary>
    /// Constructor.
    /// </summary>
    public
    LoginDialog(
      Sensor sensor
    )
    {
      // Keeping sensor_ set and device_ null makes the reset shortcut use the Sensor path.
      InitializeComponent();

      password_ = "";
      sensor_ = sensor;
      device_ = null;
      loginAsViewer_ = false;
    }


    /// <summary>
    /// Constructor.  This constructor is here to support the ability to lock a sensor.  It allows
    /// us to bring up this dialog without having to connect to the device and results in a dialog
    /// which has similar functionality as the case where we connect.
    /// </summary>
    public
    LoginDialog(
      CnxCogNamerDevice device
    )
    {
      // Only device_ is set, so the reset shortcut takes the device path and passes no Sensor
      // object.
      InitializeComponent();

      password_ = "";
      sensor_ = null;
      device_ = device;
      loginAsViewer_ = false; 
    }


    /// <summary>
    /// The current contents of the password text box.
    /// </summary>
    public string Password { get { return password_; } }

    /// <summary>
    /// True if the user selected the "Login as Viewer" option.
    /// </summary>
    public bool LoginAsViewer { get { return loginAsViewer_; } }


    /// <summary>
    /// The password is read only here, so Password is empty unless the dialog was closed through
    /// this button, which is also the AcceptButton triggered by Enter.
    /// </summary>
    private void cmdLogin_Click(object sender, EventArgs e)
    {
      password_ = txtPassword.Text;
      DialogResult = System.Windows.Forms.DialogResult.OK;
      Close();
    }

    private void cmdCancel_Click(object sender, EventArgs e)
    {
      DialogResult = System.Windows.Forms.DialogResult.Cancel;
      Close();
    }

    protected
    override
    void 
    OnKeyDown(
      KeyEventArgs e
    )
    {
      // The reset fires only for C with exactly Alt and Shift held; any extra modifier, such as
      // Ctrl, makes the comparison fail.
      if (e.KeyCode == Keys.C && 
        ModifierKeys == (Keys.Alt | Keys.Shift))
      {
        // With neither a sensor nor a device there is no address to reset, so the shortcut does
        // nothing.
        if (sensor_ == null && device_ == null)
          return;

        // The progress dialog shows the power-cycle message while the reset runs, and its cancel
        // action is Sensor.CancelResetPassword. Disposal by the using block closes it whichever
        // way the reset ends.
        using (IndeterminateProgressDialog dlg =
          IndeterminateProgressDialog.Create(
          this,
          Properties.Resources.PleasePowerCycle,
          Sensor.CancelResetPassword
        ))
        {
          if (sensor_ != null)
          {
            // The dialog closes only if the reset reports success; otherwise it stays open for
            // another attempt. On success the result is OK while Password is still empty, so
            // callers cannot tell a reset from a login with an empty password by DialogResult
            // alone.
            if (Sensor.ResetPassword(sensor_, sensor_.CogNamerDevice.IPAddress.ToString()))
            {
              DialogResult = System.Windows.Forms.DialogResult.OK;
              Close();
            }
          }
          else if (device_ != null)
          {
            // Same as the sensor path, but the address comes from the device and no Sensor is
            // passed.
            if (Sensor.ResetPassword(null, device_.IPAddress.ToString()))
            {
              DialogResult = System.Windows.Forms.DialogResult.OK;
              Close();
            }
          }
        }
      }
    }

    /// <summary>
    /// Attached to the password box's KeyDown in InitializeComponent, so the shortcut also works
    /// while typing a password.
    /// </summary>
    private
    void
    OnKeyDown(
      object sender, 
      KeyEventArgs e
    )
    {
      OnKeyDown(e);
    }

    /// <summary>
    /// Closes with OK like Login, but without reading the text box; callers must check
    /// LoginAsViewer to tell the two apart.
    /// </summary>
    private void OnViewClicked(object sender, EventArgs e)
    {
      loginAsViewer_ = true;
      DialogResult = System.Windows.Forms.DialogResult.OK;
      Close();
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Clean up any resources being used, in this case calls itself recursively over
    /// all components in order to make sure they are all disposed of.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
        if (components != null) 
          components.Dispose();

      base.Dispose( disposing );
    }


    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginDialog));
      this.customTableLayoutPanel1 = new Cognex.Windows.Forms.CustomTableLayoutPanel();
      this.txtPassword = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.customTableLayoutPanel2 = new Cognex.Windows.Forms.CustomTableLayoutPanel();
      this.cmdCancel = new Cognex.Windows.Forms.CustomButton();
      this.cmdLogin = new Cognex.Windows.Forms.CustomButton();
      this.customPanel1 = new Cognex.Windows.Forms.CustomPanel();
      this.cmdView_ = new Cognex.Windows.Forms.CustomButton();
      this.customTableLayoutPanel1.SuspendLayout();
      this.customTableLayoutPanel2.SuspendLayout();
      this.customPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // customTableLayoutPanel1
      // 
      resources.ApplyResources(this.customTableLayoutPanel1, "customTableLayoutPanel1");
      this.customTableLayoutPanel1.Controls.Add(this.txtPassword, 2, 2);
      this.customTableLayoutPanel1.Controls.Add(this.label2, 1, 2);
      this.customTableLayoutPanel1.Controls.Add(this.customTableLayoutPanel2, 3, 3);
      this.customTableLayoutPanel1.Name = "customTableLayoutPanel1";
      // 
      // txtPassword
      // 
      resources.ApplyResources(this.txtPassword, "txtPassword");
      this.txtPassword.Name = "txtPassword";
      this.txtPassword.UseSystemPasswordChar = true;
      this.txtPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // customTableLayoutPanel2
      // 
      resources.ApplyResources(this.customTableLayoutPanel2, "customTableLayoutPanel2");
      this.customTableLayoutPanel2.Controls.Add(this.cmdCancel, 1, 0);
      this.customTableLayoutPanel2.Controls.Add(this.cmdLogin, 0, 0);
      this.customTableLayoutPanel2.Controls.Add(this.cmdView_, 2, 0);
      this.customTableLayoutPanel2.Name = "customTableLayoutPanel2";
      // 
      // cmdCancel
      // 
      resources.ApplyResources(this.cmdCancel, "cmdCancel");
      this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cmdCancel.Name = "cmdCancel";
      this.cmdCancel.UseVisualStyleBackColor = true;
      this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
      // 
      // cmdLogin
      // 
      resources.ApplyResources(this.cmdLogin, "cmdLogin");
      this.cmdLogin.Name = "cmdLogin";
      this.cmdLogin.UseVisualStyleBackColor = true;
      this.cmdLogin.Click += new System.EventHandler(this.cmdLogin_Click);
      // 
      // customPanel1
      // 
      resources.ApplyResources(this.customPanel1, "customPanel1");
      this.customPanel1.Controls.Add(this.customTableLayoutPanel1);
      this.customPanel1.InsetDepth = 0F;
      this.customPanel1.Name = "customPanel1";
      // 
      // cmdView_
      // 
      resources.ApplyResources(this.cmdView_, "cmdView_");
      this.cmdView_.Name = "cmdView_";
      this.cmdView_.UseVisualStyleBackColor = true;
      this.cmdView_.Click += new System.EventHandler(this.OnViewClicked);
      // 
      // LoginDialog
      // 
      this.AcceptButton = this.cmdLogin;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackgroundImage = global::Cognex.VS03.Properties.Resources.DiamondPlate;
      this.CancelButton = this.cmdCancel;
      this.ControlBox = false;
      this.Controls.Add(this.customPanel1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
      this.MaximizeBox = false;
      this.Name = "LoginDialog";
      this.ShowInTaskbar = false;
      this.TopMost = true;
      this.customTableLayoutPanel1.ResumeLayout(false);
      this.customTableLayoutPanel1.PerformLayout();
      this.customTableLayoutPanel2.ResumeLayout(false);
      this.customTableLayoutPanel2.PerformLayout();
      this.customPanel1.ResumeLayout(false);
      this.customPanel1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private string password_;
    private Cognex.Windows.Forms.CustomButton cmdLogin;
    private Cognex.Windows.Forms.CustomButton cmdCancel;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox txtPassword;
    private Sensor sensor_;
    private CnxCogNamerDevice device_;
    /// <summary>
    /// Set only by the view button; it stays false for Login, Cancel and a password reset.
    /// </summary>
    private bool loginAsViewer_;
    private Cognex.Windows.Forms.CustomTableLayoutPanel customTableLayoutPanel1;
    private System.ComponentModel.IContainer components;
    private Cognex.Windows.Forms.CustomPanel customPanel1;
    private Cognex.Windows.Forms.CustomTableLayoutPanel customTableLayoutPanel2;
    private Cognex.Windows.Forms.CustomButton cmdView_;
  }
}
