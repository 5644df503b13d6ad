/*
 * Binds a page of password controls to a NetworkConfiguration. SetupControls copies the stored
 * enable flag and both passwords into the check box and text boxes, and ValidateControls writes
 * the passwords back once they pass its checks. The enable check box turns the four text boxes on
 * or off and updates the configuration at once, while leaving the table layout runs validation.
 * SetupEventHandlers and UnsubscribeEventHandlers attach and detach the same two handlers, so they
 * are meant to be called in pairs.
 */
using System;

using System.Windows.Forms;
using NetworkConfiguration = Cognex.Checker.SDK.Core.RPC.NetworkConfiguration;

namespace Cognex.VS03
{
  class PasswordPageController : ConfigPageControllerBase
  {
    private NetworkConfiguration networkConfig_;
    private Windows.Forms.CustomCheckBox cbEnablePasswordUsage_;
    private TableLayoutPanel passwordLayout_;
    private TextBox txtPassword_;
    private TextBox txtPasswordAgain_;
    private TextBox txtUserPassword_;
    private TextBox txtUserPasswordAgain_;
    private Windows.Forms.CustomButton btnCancel_;

    public PasswordPageController(NetworkConfiguration networkConfig,
                                  TableLayoutPanel passwordLayout,
                                  Windows.Forms.CustomCheckBox cbEnablePasswordUsage,
                                  TextBox txtPassword,
                                  TextBox txtPasswordAgain,
                                  TextBox txtUserPassword,
                                  TextBox txtUserPasswordAgain,
                                  Windows.Forms.CustomButton btnCancel )
    {
      networkConfig_ = networkConfig;
      cbEnablePasswordUsage_ = cbEnablePasswordUsage;
      passwordLayout_ = passwordLayout;
      txtPassword_ = txtPassword;
      txtPasswordAgain_ = txtPasswordAgain;
      txtUserPassword_ = txtUserPassword;
      txtUserPasswordAgain_ = txtUserPasswordAgain;
      btnCancel_ = btnCancel;
    }

    /// <summary>
    /// Validation goes in stages, and each stage stores a value only after it passes. The first
    /// pair must be non-empty and equal before Password is set. The user pair is then checked the
    /// same way, and the two passwords must differ before UserPassword is set. For example, if both
    /// pairs are "abc"/"abc", the last check fails after Password has already been stored as "abc".
    /// </summary>
    public override bool ValidateControls()
    {
      AreControlsDataValid = true;

      // It is valid to Cancel with invalid password data
      if ( !cbEnablePasswordUsage_.Checked || btnCancel_.Focused )
        return true;

      if ( string.IsNullOrEmpty( txtPassword_.Text ) || string.IsNullOrEmpty( txtPasswordAgain_.Text ) ||
          txtPassword_.Text != txtPasswordAgain_.Text )
      {
        ShowErrorMessage( txtPasswordAgain_, Properties.Resources.FTPErrorPasswords );
        return false;
      }
      networkConfig_.Password = txtPassword_.Text;

      if ( string.IsNullOrEmpty( txtUserPassword_.Text ) || string.IsNullOrEmpty( txtUserPasswordAgain_.Text ) ||
          txtUserPassword_.Text != txtUserPasswordAgain_.Text )
      {
        ShowErrorMessage( txtUserPasswordAgain_, Properties.Resources.FTPErrorPasswords );
        return false;
      }

      if ( txtPassword_.Text == txtUserPassword_.Text )
      {
        ShowErrorMessage( txtUserPasswordAgain_, Properties.Resources.FTPPasswordsMustDiffer );
        return false;
      }
      networkConfig_.UserPassword = txtUserPassword_.Text;

      return true;
    }

    protected override void SetupControls()
    {
      cbEnablePasswordUsage_.Checked = networkConfig_.PasswordUsageEnabled;
      EnableControls( networkConfig_.PasswordUsageEnabled );

      txtPassword_.Text = networkConfig_.Password;
      txtPasswordAgain_.Text = networkConfig_.Password;
      txtUserPassword_.Text = networkConfig_.UserPassword;
      txtUserPasswordAgain_.Text = networkConfig_.UserPassword;
    }

    protected override void SetupEventHandlers()
    {
      cbEnablePasswordUsage_.CheckedChanged += OnPasswordEnabledChanged;
      passwordLayout_.Leave += OnTableLayoutLeaved;
    }

    public override void UnsubscribeEventHandlers()
    {
      cbEnablePasswordUsage_.CheckedChanged -= OnPasswordEnabledChanged;
      passwordLayout_.Leave -= OnTableLayoutLeaved;
    }

    protected override void EnableControls( bool enable )
    {
      txtPassword_.Enabled = enable;
      txtPasswordAgain_.Enabled = enable;
      txtUserPassword_.Enabled = enable;
      txtUserPasswordAgain_.Enabled = enable;
    }

    private void OnPasswordEnabledChanged( object sender, EventArgs e )
    {
      // Stored immediately, unlike the passwords, which only ValidateControls stores.
      networkConfig_.PasswordUsageEnabled = cbEnablePasswordUsage_.Checked;
      EnableControls( networkConfig_.PasswordUsageEnabled );
    }

    private void OnTableLayoutLeaved( object sender, EventArgs e )
    {
      // Runs when focus leaves the layout; the result is discarded here.
      ValidateControls();
    }
  }
}
