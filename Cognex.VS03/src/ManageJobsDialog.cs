/*
 * Pairs a shell folder tree and file list for the local machine with a sensor file list, and
 * routes copy, cut, paste, rename and delete between them. Any write on the local side is allowed
 * only when the list's current folder matches the platform's write-drive regex. The shared state
 * is the paste queue held by the sensor control: local cut or copy fills it with selected shell
 * items, sensor cut or copy fills it with sensor items, and a shell paste or the copy button
 * writes sensor items to disk through temp files and one shell move. Focus events enable one
 * side's button table and clear the other side's selection. enablePaste_ decides whether the shell
 * background menu offers paste.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Cognex.Utilities;
using SkySoftware.FileViewControl;
using SkySoftware.FolderViewControl;
using Cognex.Cnx.Common;
using Cognex.Windows.Forms;
using Cognex;

namespace Cognex.VS03
{
	/// <summary>
	/// The dialog is closed by cmdDone_, which returns DialogResult.OK. Both constructors run
	/// Initialize before any handler can fire.
	/// </summary>
	public class ManageJobsDialog : FormBase
	{
		/// <summary>
		/// Sensor whose Rpc loads and deletes flash files and whose PauseChatter scope wraps
		/// transfers to the PC. Only the four-argument constructor sets it, so it is null after the
		/// one-argument constructor.
		/// </summary>
		private Sensor sensor_;
		/// <summary>
		/// Running count of folders selected in fileView1. It changes by one per selection-change
		/// event and is reset to zero on a folder change or when the list gains focus. Copy to the
		/// sensor is enabled only while it is zero.
		/// </summary>
		private int folderCount_;
		/// <summary>
		/// True after a cut or copy on either side. It gates the paste item of the shell background
		/// menu and is cleared by disableAllPastes.
		/// </summary>
		private bool enablePaste_;
		/// <summary>
		/// Set just before a shell delete or rename runs, so that the next selection change checks
		/// whether the affected item is queued for paste.
		/// </summary>
		private bool checkPasteState_;
		/// <summary>
		/// UI culture the thread had before construction. It is restored when the full constructor
		/// finishes.
		/// </summary>
		private CultureInfo applicationUICulture_;
		/// <summary>
		/// User default UI culture. It is used to build the dialog and to format the copy button
		/// text.
		/// </summary>
		private CultureInfo actualCulture_;
		private Platform platform_;
		private System.Windows.Forms.Panel panelForAllFiles_;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Panel panel5;
		private SkySoftware.FolderViewControl.FolderView folderView1;
		private SkySoftware.FileViewControl.FileView fileView1;
		private SensorFiles checkerFilesControl1;
		private System.Windows.Forms.Label label2;
		private CustomButton cmdDone_;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton btnDelete;
		private System.Windows.Forms.ToolBarButton btnView;
		private System.Windows.Forms.ContextMenu contextMenuView;
		private System.Windows.Forms.ImageList imageListToolbar;
		private System.Windows.Forms.MenuItem mnuThumbnails;
		private System.Windows.Forms.MenuItem mnuTiles;
		private System.Windows.Forms.MenuItem mnuIcons;
		private System.Windows.Forms.MenuItem mnuList;
		private System.Windows.Forms.MenuItem mnuDetails;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ToolBarButton btnUp;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolBarButton btnNewFolder;
		private System.Windows.Forms.ToolBarButton btnSeparator1;
		private System.Windows.Forms.ToolBarButton btnSeparator2;
		private CustomButton cmdRenameOnPC_;
		private CustomButton cmdDeleteFromPC_;
		private CustomButton cmdCopyToChecker_;
		private CustomButton cmdDeleteFromChecker_;
		private CustomButton cmdRenameOnChecker_;
		private CustomButton cmdCopyToPC_;
		private System.Windows.Forms.Panel themedPanel1;
		private System.Windows.Forms.Label label1;
		private CustomPanel customPanel1;
		private System.Windows.Forms.TableLayoutPanel tblAll_;
		private CustomGroupBox grpPCOps_;
		private System.Windows.Forms.TableLayoutPanel tblPCOps_;
		private CustomGroupBox grpCheckerOps_;
		private System.Windows.Forms.TableLayoutPanel tblSensorOps_;

		/// <summary>
		/// Shared by both constructors. It builds the designer controls, points both shell views at
		/// their start folders and fills the placeholder in several resource texts with the host
		/// name.
		/// </summary>
		private void Initialize(Platform platform)
		{
			InitializeComponent();

			// KeyPreview lets OnKeyDown see Delete before the focused child does, so the form can
			// route that key to the guarded local delete.
			KeyPreview = true;

			platform_ = platform;
			const String intranetPath =
				@"\\192.168.1.1\IntraNet\";
			const String offCameraPath =
				intranetPath +
				"O@?>ADLsZ13ieB@Ab2Htb2HedFjsbhnAb1brZWedQ17vcF7vYWPmb12nc2PidlT0QFLsZ13ieB3gb1.>El-/wEMbYKXoTd4fsx1.G4RCMxB@Znd5HuKR+EA^HyD>aB7Q90b1SLFtrGmbfrKi";
			const String uSBDrivePath =
				intranetPath +
				"O@?>ADLsZ13ieB@Ab2Htb2HedFjsbhnAb1brZWedQ17vcF7vYWPmb12nc2PidlT0QFLsZ13ieB3gb1.>/@`ruTumk6Pa6YiOk`n.g/mPWHA52gT0uDwc3FgAUG.VNe/sF@k(UMK@eW_t+piI";

			// The tree and the list start at different paths under the same share root. The list
			// is linked to the tree only later, in the full constructor.
			folderView1.SelectNode(offCameraPath, null, false);
			fileView1.CurrentFolder = uSBDrivePath;

			// Each of these resource texts has one placeholder, which receives "PC" on a Windows
			// runner and "SensorView" on any other runner.
			cmdDeleteFromPC_.Text = String.Format(
				cmdDeleteFromPC_.Text,
				platform_.RunnerPlatform == RunnerPlatform.Windows ? "PC" : "SensorView",
				CultureInfo.CurrentUICulture);
			cmdRenameOnPC_.Text = String.Format(
				cmdRenameOnPC_.Text,
				platform_.RunnerPlatform == RunnerPlatform.Windows ? "PC" : "SensorView",
				CultureInfo.CurrentUICulture);
			grpPCOps_.Text = String.Format(
				grpPCOps_.Text,
				(platform_.RunnerPlatform == RunnerPlatform.Windows ? "PC" : "SensorView"),
				CultureInfo.CurrentUICulture);

			label1.Text = String.Format(
				label1.Text,
				platform_.RunnerPlatform == RunnerPlatform.Windows ? "PC" : "SensorView",
				CultureInfo.CurrentUICulture);

			label2.Text = String.Format(
				label2.Text,
				platform_.RunnerPlatform == RunnerPlatform.Windows ? "PC" : "SensorView",
				CultureInfo.CurrentUICulture);

			label4.Text = String.Format(
				label4.Text,
				platform_.RunnerPlatform == RunnerPlatform.Windows ? "PC" : "SensorView",
				CultureInfo.CurrentUICulture);

			// On the WindowsPhone runner both views are rooted at the drives list and the tree's
			// context menu is suppressed, so shell commands cannot be started from the tree.
			if (platform.RunnerPlatform == RunnerPlatform.WindowsPhone)
			{
				folderView1.SetSpecialFolderAsRoot(SkySoftware.FolderViewControl.SpecialFolders.Drives);
				fileView1.SetToSpecialFolder(SkySoftware.FileViewControl.SpecialFolders.Drives);
				folderView1.PopupContextMenu +=
					new SkySoftware.FolderViewControl.PopupContextMenuEventHandler(folderView1_PopupContextMenu);
			}
		}

		/// <summary>
		/// Cancelling every popup hides the tree's shell context menu. This handler is attached
		/// only on the WindowsPhone runner.
		/// </summary>
		private void folderView1_PopupContextMenu(
			object sender, SkySoftware.FolderViewControl.PopupContextMenuEventArgs e)
		{
			e.Cancel = true;
		}

		/// <summary>
		/// The thread UI culture is switched so that designer resources load in the user default
		/// culture. In finally, both the UI culture and the formatting culture are set back to the
		/// saved application UI culture, even if initialization throws.
		/// </summary>
		public ManageJobsDialog(Platform platform, Sensor sensor, String sensorTypeName, String fileExtension)
		{
			Cursor.Current = Cursors.WaitCursor;

			// Set the culture in case we are off line...
			actualCulture_ = CultureUtility.UserDefaultUICulture;
			applicationUICulture_ = Thread.CurrentThread.CurrentUICulture;
			
			try
			{
				// Set the culture so the dialog gets created correctly...
				Thread.CurrentThread.CurrentUICulture = actualCulture_;

				Initialize(platform);

				checkerFilesControl1.CurrentCulture = actualCulture_;
				// The sensor goes to the file control for listing and is also kept here for RPC
				// transfers.
				checkerFilesControl1.Sensor = sensor_ = sensor;
				checkerFilesControl1.SetSensorTypeName(sensorTypeName, fileExtension);

				// Linking the list to the tree makes the tree's selection set the list's current
				// folder.
				folderView1.FileView = fileView1;

				UpdateCheckerLinkStrings();
				// Sensor buttons start disabled until a sensor item is selected and the sensor
				// control gains focus.
				CheckerOpsEnable(false);
			}
			finally
			{
				// Restore the current culture so that we do not get confused later...
				Thread.CurrentThread.CurrentUICulture =
					Thread.CurrentThread.CurrentCulture = applicationUICulture_;
			}

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Lighter constructor with no sensor, no culture switch and no link between list and tree.
		/// sensor_ stays null, so code paths that use it need the other constructor.
		/// </summary>
		public ManageJobsDialog(
			Platform platform)
		{
			Initialize(platform);
		}

		/// <summary>
		/// Reads the display name of the list's current folder and inserts it, with the host name,
		/// into the localized "CopySelected" text. A name of 20 or more characters becomes its
		/// first 16 plus "...": a 25-character name shows as 19 characters, while a 19-character
		/// name stays whole.
		/// </summary>
		private void UpdateCheckerLinkStrings()
		{
			String fileName;
			fileName = fileView1.Utilities.GetDisplayNameFromPIDL(
				fileView1.CurrentPIDL, SkySoftware.FileViewControl.DisplayNameFlags.Normal);
			if (fileName.Length >= 20)
			{
				fileName = fileName.Substring(0, 16) + "...";
			}
			cmdCopyToPC_.Text = string.Format(this.actualCulture_, Cognex.VS03.Properties.Resources.ResourceManager.GetString("CopySelected", this.actualCulture_), new object[] { fileName, this.platform_.RunnerPlatform == RunnerPlatform.Windows ? "PC" : "SensorView" });
		}

		/// <summary>
		/// Every toolbar button, Up included, is refused with an error box when the current folder
		/// fails the write-drive regex. Delete acts on whichever side holds focus: the shell list
		/// if it contains focus, otherwise the sensor control.
		/// </summary>
		private void toolBarCommands_ButtonClick(
			System.Object sender,
			System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (!Regex.IsMatch(fileView1.CurrentFolder, platform_.WriteDriveFilter))
			{
				MessageBox.Show(Cognex.VS03.Properties.Resources.Disabled,
					"", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (e.Button == btnUp)
			{
				fileView1.GoUp();
				// Navigation and a new folder both change the selection, so delete stays off until
				// a new selection enables it again.
				btnDelete.Enabled = false;
				return;
			}
			if (e.Button == btnNewFolder)
			{
				fileView1.CreateNewFolder(true);
				btnDelete.Enabled = false;
				return;
			}
			if (e.Button == btnDelete)
			{
				if (fileView1.ContainsFocus)
				{
					fileView1.ExecuteCmdForAllSelected(ShellCommands.Delete);
					if (fileView1.FirstSelectedItem == null)
					{
						btnDelete.Enabled = false;
					}
				}
				else
				{
					if (checkerFilesControl1.DeleteSelectedItems())
					{
						btnDelete.Enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// All five view handlers keep the menu items as a radio group with exactly one checked,
		/// and give both file panes the same style so they stay in step. Clicking the item that is
		/// already checked does nothing.
		/// </summary>
		private void mnuTiles_Click(object sender, System.EventArgs e)
		{
			if (!mnuTiles.Checked)
			{
				mnuTiles.Checked = true;
				mnuIcons.Checked = false;
				mnuList.Checked = false;
				mnuDetails.Checked = false;
				mnuThumbnails.Checked = false;
				checkerFilesControl1.ViewStyle = SensorFiles.ViewStyles.Tiles;
				fileView1.ViewStyle = SkySoftware.FileViewControl.ViewStyles.Tiles;
			}
		}

		private void mnuIcons_Click(object sender, System.EventArgs e)
		{
			if (!mnuIcons.Checked)
			{
				mnuTiles.Checked = false;
				mnuIcons.Checked = true;
				mnuList.Checked = false;
				mnuDetails.Checked = false;
				mnuThumbnails.Checked = false;
				checkerFilesControl1.ViewStyle = SensorFiles.ViewStyles.Icons;
				fileView1.ViewStyle = SkySoftware.FileViewControl.ViewStyles.Icons;
			}
		}

		private void mnuList_Click(object sender, System.EventArgs e)
		{
			if (!mnuList.Checked)
			{
				mnuTiles.Checked = false;
				mnuIcons.Checked = false;
				mnuList.Checked = true;
				mnuDetails.Checked = false;
				mnuThumbnails.Checked = false;
				checkerFilesControl1.ViewStyle = SensorFiles.ViewStyles.List;
				fileView1.ViewStyle = SkySoftware.FileViewControl.ViewStyles.List;
			}
		}

		private void mnuDetails_Click(object sender, System.EventArgs e)
		{
			if (!mnuDetails.Checked)
			{
				mnuTiles.Checked = false;
				mnuIcons.Checked = false;
				mnuList.Checked = false;
				mnuDetails.Checked = true;
				mnuThumbnails.Checked = false;
				checkerFilesControl1.ViewStyle = SensorFiles.ViewStyles.Details;
				fileView1.ViewStyle = SkySoftware.FileViewControl.ViewStyles.Details;
			}
		}

		private void mnuThumbnails_Click(object sender, System.EventArgs e)
		{
			if (!mnuThumbnails.Checked)
			{
				mnuTiles.Checked = false;
				mnuIcons.Checked = false;
				mnuList.Checked = false;
				mnuDetails.Checked = false;
				mnuThumbnails.Checked = true;
				checkerFilesControl1.ViewStyle = SensorFiles.ViewStyles.Thumbnails;
				fileView1.ViewStyle = SkySoftware.FileViewControl.ViewStyles.Thumbnails;
			}
		}

		private void fileView1_BeforeColumnAdd(object sender, SkySoftware.FileViewControl.ColumnAddEventArgs e)
		{
			// Only the Type column of the shell list is refused; all other columns are added.
			if (e.ColumnName == "Type")
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Called once per changed item, so folderCount_ is kept up to date step by step: a folder
		/// becoming selected adds one and a folder becoming unselected subtracts one. Example:
		/// select two folders (count 2), then unselect one (count 1); copy to sensor stays off
		/// until the count is back at 0. Rename and both deletes need a selection and a changed
		/// item that is a file. A null item turns all four buttons off and leaves the count as it
		/// was.
		/// </summary>
		private void PCOpsEnable(ListItem item)
		{
			if (item != null)
			{
				ItemAttributes attributes =
					item.GetAttributes(ItemAttributes.IsFile | ItemAttributes.IsFolder);
				bool folderItem = ((attributes & ItemAttributes.IsFolder) ==
					ItemAttributes.IsFolder);

				if (folderItem && item.Selected)
				{
					++folderCount_;
				}
				else if (folderItem)
				{
					--folderCount_;
				}

				bool validFile = ((attributes & ItemAttributes.IsFile) ==
					ItemAttributes.IsFile);
				cmdCopyToChecker_.Enabled = fileView1.SelectedCount > 0 && folderCount_ == 0;
				cmdRenameOnPC_.Enabled = fileView1.SelectedCount > 0 && validFile;
				cmdDeleteFromPC_.Enabled = fileView1.SelectedCount > 0 && validFile;
				btnDelete.Enabled = fileView1.SelectedCount > 0 && validFile;
			}
			else
			{
				cmdCopyToChecker_.Enabled = false;
				cmdRenameOnPC_.Enabled = false;
				cmdDeleteFromPC_.Enabled = false;
				btnDelete.Enabled = false;
			}
		}

		private void fileView1_AfterSelectionChange(
			object sender, SkySoftware.FileViewControl.FileViewEventArgs e)
		{
			// After the buttons are updated, if a shell delete or rename just ran and a paste is
			// pending, the changed item's path is compared with each queued item. A match empties
			// the queue, so a later paste cannot name a file that was removed or renamed.
			// checkPasteState_ is cleared afterwards, so this check runs once per command.
			PCOpsEnable(e.Item);

			// We are checking to see if the Current Folder and the File that we right Clicked on are the same
			// File.  If they are the Same (because FIleView does not send a FIleviewitem), we shouldn't 
			// disable paste.  Otherwise we will get unpredictable results.  
			if (checkPasteState_ && enablePaste_)
			{
				SensorFiles.PasteQueue pq = checkerFilesControl1.PasteItems;
				IEnumerator enumerator = pq.GetEnumerator();
				while (enumerator.MoveNext())
				{
					if (enumerator.Current is ListItem)
					{
						ListItem checkerItem = enumerator.Current as ListItem;
						if (e.Item != null && checkerItem.Path == e.Item.Path)
						{
							disableAllPastes();
							break;
						}
					}
				}
				checkPasteState_ = false;
			}
	
		}

		private void fileView1_CurrentFolderChanged(
			object sender, System.EventArgs e)
		{
			// A new folder makes the old selection count meaningless, so it is zeroed before the
			// buttons are rebuilt from the current selection.
			folderCount_ = 0;

			// Up is enabled everywhere except at the tree's root folder.
			btnUp.Enabled = (fileView1.CurrentFolder != folderView1.RootFolder);
			btnDelete.Enabled = false;
			PCOpsEnable(
				fileView1.SelectedCount == 0  ?  null  :  fileView1.FirstSelectedItem);
			// The copy button's text names the current folder, so it is rebuilt here.
			UpdateCheckerLinkStrings();
		}

		/// <summary>
		/// Entering the list makes the local side the active one. Its table is enabled and the
		/// sensor selection is cleared, so only one side holds a selection at a time.
		/// </summary>
		private void fileView1_Enter(
			object sender, System.EventArgs e)
		{
			folderCount_ = 0;
			btnNewFolder.Enabled = true;
			tblPCOps_.Enabled = true;
			checkerFilesControl1.SelectedItems.Clear();
			PCOpsEnable(
				fileView1.SelectedCount == 0  ?  null  :  fileView1.FirstSelectedItem);
		}

		private void fileView1_Leave(
			object sender, System.EventArgs e)
		{
			// The table stays enabled when focus moves from the list into the table itself, so its
			// buttons remain clickable. Under Mono, Leave runs before the clicked button has the
			// focus, but the button is already the active control.
			if (!tblPCOps_.ContainsFocus && !tblPCOps_.Contains(ActiveControl))
			{
				tblPCOps_.Enabled = false;
			}
		}

		/// <summary>
		/// Walks the list's selection with its first and next accessors and deselects each item.
		/// </summary>
		private void clearFileViewSelection()
		{
			ListItem item = fileView1.FirstSelectedItem;
			while (item != null)
			{
				item.Selected = false;
				item = fileView1.NextSelectedItem;
			}
		}

		/// <summary>
		/// Entering the tree clears the selections on both sides.
		/// </summary>
		private void folderView1_Enter(
			object sender, System.EventArgs e)
		{
			checkerFilesControl1.SelectedItems.Clear();
			clearFileViewSelection();
			btnNewFolder.Enabled = true;
		}

		/// <summary>
		/// Enables the local table but passes null, so its buttons stay off until a list item is
		/// selected.
		/// </summary>
		private void groupBoxPC_Enter(
			object sender, System.EventArgs e)
		{
			btnNewFolder.Enabled = true;
			tblPCOps_.Enabled = true;
			checkerFilesControl1.SelectedItems.Clear();
			PCOpsEnable(null);
		}

		private void groupBoxPC_Leave(
			object sender, System.EventArgs e)
		{
			if (!fileView1.ContainsFocus)
			{
				tblPCOps_.Enabled = false;
			}
		}

		/// <summary>
		/// True only when the tree's selected node is a file-system folder and at least one sensor
		/// item is selected. Copying to the PC needs a real destination folder.
		/// </summary>
		private bool OnlyCheckerCheckerFilesSelected()
		{
			return (IsFileSystem && checkerFilesControl1.SelectedItems.Count > 0);
		}

		/// <summary>
		/// When enabled is true, each button still depends on the current sensor selection, and
		/// copy to PC also needs a file-system destination. When it is false, all buttons are
		/// turned off, including the toolbar delete shared with the local side.
		/// </summary>
		private void CheckerOpsEnable(bool enabled)
		{
			if (enabled)
			{
				bool onlyCheckerCheckerFilesSelected = OnlyCheckerCheckerFilesSelected();
				cmdCopyToPC_.Enabled =
					onlyCheckerCheckerFilesSelected && (checkerFilesControl1.SelectedItems.Count > 0);
				cmdRenameOnChecker_.Enabled =
					(checkerFilesControl1.SelectedItems.Count > 0);
				cmdDeleteFromChecker_.Enabled =
					(checkerFilesControl1.SelectedItems.Count > 0);
				btnDelete.Enabled =
					(checkerFilesControl1.SelectedItems.Count > 0);
			}
			else
			{
				cmdCopyToPC_.Enabled = false;
				cmdRenameOnChecker_.Enabled = false;
				cmdDeleteFromChecker_.Enabled = false;
				btnDelete.Enabled = false;
			}
		}

		private void checkerFilesControl1_SelectedIndexChanged(
			object sender, System.EventArgs e)
		{
			if (checkerFilesControl1.SelectedItems.Count > 0)
			{
				CheckerOpsEnable(true);
			}
			else
			{
				CheckerOpsEnable(false);
			}
		}

		/// <summary>
		/// The flat sensor list has no folders, so new folder and up are turned off, and the local
		/// selection is cleared.
		/// </summary>
		private void checkerFilesControl1_Enter(object sender, System.EventArgs e)
		{
			btnNewFolder.Enabled = false;
			btnUp.Enabled = false;
			tblSensorOps_.Enabled = true;
			clearFileViewSelection();
			CheckerOpsEnable(true);
		}

		private void checkerFilesControl1_Leave(object sender, System.EventArgs e)
		{
			// The sensor table stays enabled when focus moves into the table itself (or its button
			// is the active control, as for the list).
			if (!tblSensorOps_.ContainsFocus && !tblSensorOps_.Contains(ActiveControl))
			{
				tblSensorOps_.Enabled = false;
			}
		}

		private void groupBoxChecker_Enter(object sender, System.EventArgs e)
		{
			tblSensorOps_.Enabled = true;
			clearFileViewSelection();
			CheckerOpsEnable(true);
		}

		private void groupBoxChecker_Leave(object sender, System.EventArgs e)
		{
			if (!checkerFilesControl1.ContainsFocus)
			{
				tblSensorOps_.Enabled = false;
			}
		}

		/// <summary>
		/// Replaces the control's queue with an empty CopyFromPC queue, which drops any pending
		/// items from either side. Later checks test PasteItems.Type, so an empty queue never
		/// counts as a pending sensor-to-PC paste.
		/// </summary>
		private void disableAllPastes()
		{
			enablePaste_ = false;
			checkerFilesControl1.AddPasteItems(new SensorFiles.PasteQueue(SensorFiles.PasteQueue.QueueType.CopyFromPC));
		}

		/// <summary>
		/// Collects every selected shell item, in selection order, into a new queue of the given
		/// type and hands it to the sensor control, replacing whatever was queued. With nothing
		/// selected the queue is empty.
		/// </summary>
		private void CutOrCopy(SensorFiles.PasteQueue.QueueType type)
		{
			SensorFiles.PasteQueue pasteItems = new SensorFiles.PasteQueue(type);

			ListItem fileViewItem = fileView1.FirstSelectedItem;
			while (fileViewItem != null)
			{
				pasteItems.Enqueue(fileViewItem);
				fileViewItem = fileView1.NextSelectedItem;
			}

			checkerFilesControl1.AddPasteItems(pasteItems);
		}

		/// <summary>
		/// The local files are not deleted here. For a CutFromPC queue,
		/// checkerFilesControl1_PasteComplete removes them after the paste finishes.
		/// </summary>
		private void OnMoveToCheckerClick(object sender, System.EventArgs e)
		{
			CutOrCopy(SensorFiles.PasteQueue.QueueType.CutFromPC);
			checkerFilesControl1.DoPaste();
			fileView1.RefreshView();			
		}

		/// <summary>
		/// Queues the local selection and pastes it onto the sensor at once; the originals stay on
		/// disk.
		/// </summary>
		private void OnCopyToCheckerClick(object sender, System.EventArgs e)
		{
			CutOrCopy(SensorFiles.PasteQueue.QueueType.CopyFromPC);
			try
			{
				Cursor = Cursors.WaitCursor;
				checkerFilesControl1.DoPaste();
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void OnRenameOnPCClick(object sender, System.EventArgs e)
		{
			if (!Regex.IsMatch(fileView1.CurrentFolder, platform_.WriteDriveFilter))
			{
				MessageBox.Show(Cognex.VS03.Properties.Resources.Disabled,
					"", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// Pending pastes are cleared before the rename because a queued path may be the one
			// being renamed.
			disableAllPastes();
			fileView1.ExecuteCmdForAllSelected(ShellCommands.Rename);
		}

		/// <summary>
		/// Delete pressed while the shell list is the active control goes through the same guarded
		/// path as the delete button. Other keys, and Delete pressed elsewhere, fall through to the
		/// base handling.
		/// </summary>
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			Keys keyData = e.KeyCode;
			switch (keyData)
			{
				case Keys.Delete:
					if (ActiveControl == fileView1)
					{
						OnDelecteFromPCClick(new Object(), new System.EventArgs());
						e.Handled = true;
					}
					else
					{
						base.OnKeyDown(e);
					}
					break;

				default:
					base.OnKeyDown(e);
					break;
			}
		}

		private void OnDelecteFromPCClick(object sender, System.EventArgs e)
		{
			// The shell delete runs only inside a writable drive, and the queue is cleared first
			// because a queued item may be among those deleted. The list is refreshed in both
			// branches.
			if (Regex.IsMatch(fileView1.CurrentFolder, platform_.WriteDriveFilter))
			{
				disableAllPastes();
				fileView1.ExecuteCmdForAllSelected(ShellCommands.Delete);
			}
			else
			{
				MessageBox.Show(Cognex.VS03.Properties.Resources.Disabled,
					"", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			fileView1.RefreshView();
		}

		/// <summary>
		/// Moves queued sensor items to disk in three stages. Each item is read from sensor flash
		/// over RPC, written as UTF-8 to a file of the same name in the temp folder, and its path
		/// is added to a list. One shell move then takes the whole list to the destination. Sensor
		/// originals are deleted only when delete is true and the move reports success. The method
		/// returns early when the tree node is not a file-system folder or the current folder fails
		/// the write filter.
		/// </summary>
		private void CopyOrMoveToPC(bool delete)
		{
			if (!IsFileSystem)
			{
				return;
			}

			if (!Regex.IsMatch(fileView1.CurrentFolder, platform_.WriteDriveFilter))
			{
				MessageBox.Show(Cognex.VS03.Properties.Resources.Disabled,
					"", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// PauseChatter is a disposable scope that covers the whole transfer, so it is released
			// even if a load or write throws.
			using(sensor_.PauseChatter)
			{
				// NOTE:  backup files are created in temp folder.  Then they are moved
				// to their final destination.  The temporary backup file are leaked in this operation.
				// We don't want to do a decent clean up operation.  It would add complexity
				// to the code because we have to pass down the file names of the backup files
				// then Have a call back that would delete the backupfiels when we're finished with 
				// the move or copy operation.  It was decided that we should not do the clean up.
				StringBuilder reverseBackupFileCopyFromList = new StringBuilder();
				IEnumerator enumerator = checkerFilesControl1.PasteItems.GetEnumerator();
				while (enumerator.MoveNext())
				{
					// Step 1: backup file in temp folder.
					ListViewItem viewItem = enumerator.Current as ListViewItem;
					FileNode fileNode = viewItem.Tag as FileNode;
					LoadInfo loadInfo = sensor_.Rpc.FlashLoad(fileNode.FileName);
					String backupFileName = GetBackupFileName(fileNode.FileName);
					// An item whose load returns null, or whose name gives no usable temp path, is
					// not added to the move list.
					if(loadInfo != null && backupFileName != null)
					{
						FileStream fs = new FileStream(backupFileName, FileMode.Create, FileAccess.Write);
						try
						{
							Byte[] builds = new System.Text.UTF8Encoding().GetBytes(loadInfo.FileContents);
							fs.Write(builds, 0, builds.Length);
						}
						finally
						{
							if (fs != null)
								fs.Close();
						}
						FileInfo fb = new System.IO.FileInfo(backupFileName);
						// The sensor's modification time is set after the stream is closed, so
						// that writing to the stream cannot change it again.
						fb.LastWriteTime = fileNode.ModificationTime;
						// step 2:  generate list of files as a nul terminated string list
						reverseBackupFileCopyFromList.Append(backupFileName);
						// Each path ends in a NUL, which is the separator form the shell file
						// operation takes for multiple source files.
						reverseBackupFileCopyFromList.Append('\0');
					}

				}
				// Step 2 : (moving files) from temp folder to the destination folder
				InteropSHFileOperation fof = new InteropSHFileOperation(this);
				fof.wFunc = NativeMethods.FO_Func.FO_MOVE;
				fof.pFrom = reverseBackupFileCopyFromList.ToString();
				// With nothing selected, files land in the current folder; otherwise the first
				// selected item's path is the destination.
				if (fileView1.SelectedCount == 0)
				{
					fof.pTo = fileView1.CurrentFolder;
				}
				else
				{
					fof.pTo = fileView1.FirstSelectedItem.Path;
				}
				// Step 3: Move the files into place.
				// Note: the move will move the file for us from the temp folder
				if (fof.Execute())
				{
					// Sensor copies are removed only after the local move reported success, so a
					// failed or cancelled move leaves them on the sensor.
					if (delete)
					{
						Cursor = Cursors.WaitCursor;

						// Step 4: delete the files from the checker
						IEnumerator fileViewEnum = checkerFilesControl1.PasteItems.GetEnumerator();
						while (fileViewEnum.MoveNext())
						{
							ListViewItem viewItem = fileViewEnum.Current as ListViewItem;
							FileNode fileNode = viewItem.Tag as FileNode;
							sensor_.Rpc.FlashDelete(fileNode.FileName);
						}
						checkerFilesControl1.Refresh();
						Cursor = Cursors.Default;
					}
				}
				else
				{
					// Step 5 : else clean-up temp files.
					foreach (ListViewItem viewItem in checkerFilesControl1.PasteItems)
					{
						FileNode fileNode = viewItem.Tag as FileNode;
						String backupFileName = GetBackupFileName(fileNode.FileName);
						if (backupFileName != null)
						{
							File.Delete(backupFileName);
						}
					}

				}
			}

			fileView1.RefreshView();
		}

		/// <summary>
		/// Appends the sensor file name to the full temp path and normalizes the result. It returns
		/// null unless the result still lies inside the temp folder and is longer than it. Example:
		/// temp folder "C:\T\" with "job.ckr2" gives "C:\T\job.ckr2". A name with ".." segments
		/// that climbs out of the folder, or one that resolves to the folder itself, gives null.
		/// </summary>
		private static String GetBackupFileName(String fileName)
		{
			String tempPath = Path.GetFullPath(Path.GetTempPath());
			String backupFileName = Path.GetFullPath(tempPath + fileName);
			if (!backupFileName.StartsWith(tempPath, StringComparison.OrdinalIgnoreCase) ||
				backupFileName.Length <= tempPath.Length)
			{
				return null;
			}
			return backupFileName;
		}

		private void OnMoveToPCClick(object sender, System.EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				// Cut is called on the sensor control before the transfer reads PasteItems, and
				// the transfer runs with delete set to true.
				checkerFilesControl1.Cut();
				CopyOrMoveToPC(true);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void OnCopyToPCClick(object sender, System.EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				// Copy is the same path as the move but with delete false, so the sensor originals
				// stay.
				checkerFilesControl1.Copy();
				CopyOrMoveToPC(false);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void OnRenameOnCheckerClick(object sender, System.EventArgs e)
		{
			checkerFilesControl1.RenameSelectedItems();
		}

		private void OnDeleteFromCheckerClick(object sender, System.EventArgs e)
		{
			// The wait cursor is restored even if the deletion throws.
			try
			{
				Cursor = Cursors.WaitCursor;
				checkerFilesControl1.DeleteSelectedItems();
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Intercepts shell menu commands by verb text, compared without regard to case. Cut and
		/// copy mirror the shell selection into the sensor control's queue so the sensor side can
		/// paste it. A paste of queued sensor items is carried out here and the shell's own paste
		/// is cancelled. Delete and rename only arm the check done on the next selection change.
		/// </summary>
		private void fileView1_BeforeShellCommandExecute(
			object sender, BeforeShellCommandExecuteEventArgs e)
		{
			if (String.Compare(e.CommandStr, "cut", true) == 0)
			{
				// The handler removes itself after its first run, so each cut refreshes the list
				// once after the next paste, and handlers do not pile up across several cuts.
				EventHandler refreshOnComplete = null;
				refreshOnComplete = delegate
				{
					fileView1.RefreshView();
					checkerFilesControl1.PasteComplete -= refreshOnComplete;
				};
				checkerFilesControl1.PasteComplete += refreshOnComplete;

				CutOrCopy(SensorFiles.PasteQueue.QueueType.CutFromPC);
				enablePaste_ = true;
			}
			else if (String.Compare(e.CommandStr, "copy", true) == 0)
			{
				CutOrCopy(SensorFiles.PasteQueue.QueueType.CopyFromPC);
				enablePaste_ = true;
			}
			else if (String.Compare(e.CommandStr, "paste", true) == 0 ||
				String.Compare(e.CommandStr, "&paste", true) == 0)
			{
				// Only queues filled from the sensor are handled here. Queues filled from the PC
				// fall through to the shell's normal paste.
				if ((checkerFilesControl1.PasteItems.Type ==
					SensorFiles.PasteQueue.QueueType.CutFromChecker) ||
					(checkerFilesControl1.PasteItems.Type ==
					SensorFiles.PasteQueue.QueueType.CopyFromChecker))
				{
					try
					{
						Cursor = Cursors.WaitCursor;
						bool delete =
							(checkerFilesControl1.PasteItems.Type ==
							SensorFiles.PasteQueue.QueueType.CutFromChecker);
						CopyOrMoveToPC(delete);
						// After a move the sensor items are gone, so paste and the sensor buttons
						// are turned off.
						if (delete)
						{
							enablePaste_ = false;
							CheckerOpsEnable(false);
						}
					}
					finally
					{
						Cursor = Cursors.Default;
					}
					e.Cancel = true;
				}
			}
			else if (String.Compare(e.CommandStr, "delete", true) == 0 ||
					String.Compare(e.CommandStr, "rename", true) == 0)
			{
				// This is here to check to see if we should disable paste...
				checkPasteState_ = true;
			}
		}

		private void checkerFilesControl1_CopyCutComplete(object sender, System.EventArgs e)
		{
			// A cut or copy on the sensor side enables paste in the shell background menu.
			enablePaste_ = true;
		}

		/// <summary>
		/// For a local cut, the sources are deleted only after the sensor paste completes. The
		/// delete runs with shell dialogs turned off and turns them back on afterwards. It selects
		/// the queued items in the list, deletes them, and then clears the queue.
		/// </summary>
		private void checkerFilesControl1_PasteComplete(object sender, System.EventArgs e)
		{
			if (checkerFilesControl1.PasteItems.Type == SensorFiles.PasteQueue.QueueType.CutFromPC)
			{
				clearFileViewSelection();
				IEnumerator cutEnum = checkerFilesControl1.PasteItems.GetEnumerator();
				while (cutEnum.MoveNext())
				{
					ListItem cutItem = cutEnum.Current as ListItem;
					if (cutItem != null)
					{
						cutItem.Selected = true;
					}
				}
				fileView1.ShowUIDialogs = false;
				fileView1.ExecuteCmdForAllSelected(ShellCommands.Delete);
				fileView1.ShowUIDialogs = true;
				disableAllPastes();
				btnDelete.Enabled = false;
			}
		}

		private void checkerFilesControl1_PasteCleared(object sender, System.EventArgs e)
		{
			disableAllPastes();
		}

		/// <summary>
		/// Asks the tree's selected node for the FileSystem attribute only. Nodes without it make
		/// transfers to the PC return early and keep paste off in the background menu.
		/// </summary>
		private bool IsFileSystem
		{
			get
			{
				FOVTreeNode node = folderView1.SelectedNode;
				NodeAttributes attributes =
					node.GetAttributes(NodeAttributes.FileSystem);
				return ((attributes & NodeAttributes.FileSystem) ==
					NodeAttributes.FileSystem);
			}
		}

		/// <summary>
		/// The menu is suppressed entirely on WindowsPhone. For the background menu, paste is
		/// enabled only for a file-system folder with something queued, and the radio checks in the
		/// view and Arrange Icons submenus are matched to the list's current style and sort column.
		/// Item menus are left as the shell builds them.
		/// </summary>
		private void fileView1_PopupContextMenu(
			object sender, SkySoftware.FileViewControl.PopupContextMenuEventArgs e)
		{
			if (platform_.RunnerPlatform == RunnerPlatform.WindowsPhone)
			{
				e.Cancel = true;
				return;
			}

			if (e.BackgroundMenu)
			{
				SkySoftware.FileViewControl.ShellMenu shellMenu = e.ShellMenu;
				// Position 7 in the background menu is treated as the paste command.
				shellMenu.GetItem(7).Enabled =
					IsFileSystem  &&  enablePaste_;

				// Switch on the dialog viewer style...
				SkySoftware.FileViewControl.ShellMenuItem arrangeAndView;
				arrangeAndView = shellMenu.GetItem(0); // 0 = index where command lives (should not move)
				int index = 0;
				// Maps view style to submenu position: Thumbnails 2, Tiles 3, Icons 4, List 5, and
				// Details or any other style 6. Example: in List view, item 5 gets the radio
				// check.
				switch (fileView1.ViewStyle)
				{
					case SkySoftware.FileViewControl.ViewStyles.Thumbnails:
						index = 2;
						break;
					case SkySoftware.FileViewControl.ViewStyles.Tiles:
						index = 3;
						break;
					case SkySoftware.FileViewControl.ViewStyles.Icons:
						index = 4;
						break;
					case SkySoftware.FileViewControl.ViewStyles.List:
						index = 5;
						break;
					case SkySoftware.FileViewControl.ViewStyles.Details:
					default:
						index = 6;
						break;
				}
				arrangeAndView.SubMenu.GetItem(index).RadioChecked = true;
				
				arrangeAndView = 
					shellMenu.FindItem("Arrange Icons");
				if (arrangeAndView != null)
				{
					String sortPattern;
					// Sort columns 0, 1 and 2 map to Name, Size and Date Modified; any other
					// column falls back to Name.
					switch (fileView1.GetSortColumnIndex())
					{
						case 0:
							sortPattern = "Name";
							break;
						case 1:
							sortPattern = "Size";
							break;
						case 2:
							sortPattern = "Date Modified";
							break;
						default:
							sortPattern = "Name";
							break;
					}
					arrangeAndView.SubMenu.FindItem(sortPattern).RadioChecked = true;
				}
			}
		}

		/// <summary>
		/// Double-click opens folders only. Opening is cancelled only when both the attribute test
		/// and IsFolder() report that the item is not a folder, so job files are never launched.
		/// </summary>
		private void fileView1_ItemDblClick(
			object sender, SkySoftware.FileViewControl.FileViewCancelEventArgs e)
		{
			ItemAttributes attributes;
			attributes = e.Item.GetAttributes(ItemAttributes.IsFolder);
			if (((attributes & ItemAttributes.IsFolder) == ItemAttributes.IsFolder) == false &&
				e.Item.IsFolder() == false)
			{
				e.Cancel = true;      // Cancel the shell command (don't open file)
			}
		}

		/// <summary>
		/// Designer-owned components are disposed before base disposal, and only when disposing is
		/// true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds the nested layout: tree and list on the left, sensor list with the toolbar on the
		/// right, and two button groups below. The list shows only *.ckr2 files, and both shell
		/// views have drag and drop turned off, so transfers happen only through the dialog's own
		/// commands.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageJobsDialog));
			this.panelForAllFiles_ = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.btnUp = new System.Windows.Forms.ToolBarButton();
			this.btnSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.btnDelete = new System.Windows.Forms.ToolBarButton();
			this.btnNewFolder = new System.Windows.Forms.ToolBarButton();
			this.btnSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.btnView = new System.Windows.Forms.ToolBarButton();
			this.contextMenuView = new System.Windows.Forms.ContextMenu();
			this.mnuThumbnails = new System.Windows.Forms.MenuItem();
			this.mnuTiles = new System.Windows.Forms.MenuItem();
			this.mnuIcons = new System.Windows.Forms.MenuItem();
			this.mnuList = new System.Windows.Forms.MenuItem();
			this.mnuDetails = new System.Windows.Forms.MenuItem();
			this.imageListToolbar = new System.Windows.Forms.ImageList(this.components);
			this.checkerFilesControl1 = new SensorFiles();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panel4 = new System.Windows.Forms.Panel();
			this.fileView1 = new SkySoftware.FileViewControl.FileView(this.components);
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel2 = new System.Windows.Forms.Panel();
			this.folderView1 = new SkySoftware.FolderViewControl.FolderView();
			this.themedPanel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.cmdDone_ = new CustomButton();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.cmdRenameOnPC_ = new CustomButton();
			this.cmdDeleteFromPC_ = new CustomButton();
			this.cmdCopyToChecker_ = new CustomButton();
			this.cmdRenameOnChecker_ = new CustomButton();
			this.cmdDeleteFromChecker_ = new CustomButton();
			this.cmdCopyToPC_ = new CustomButton();
			this.customPanel1 = new CustomPanel();
			this.tblAll_ = new System.Windows.Forms.TableLayoutPanel();
			this.grpPCOps_ = new CustomGroupBox();
			this.tblPCOps_ = new System.Windows.Forms.TableLayoutPanel();
			this.grpCheckerOps_ = new CustomGroupBox();
			this.tblSensorOps_ = new System.Windows.Forms.TableLayoutPanel();
			this.panelForAllFiles_.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel2.SuspendLayout();
			this.themedPanel1.SuspendLayout();
			this.customPanel1.SuspendLayout();
			this.tblAll_.SuspendLayout();
			this.grpPCOps_.SuspendLayout();
			this.tblPCOps_.SuspendLayout();
			this.grpCheckerOps_.SuspendLayout();
			this.tblSensorOps_.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelForAllFiles_
			// 
			this.tblAll_.SetColumnSpan(this.panelForAllFiles_, 2);
			this.panelForAllFiles_.Controls.Add(this.label2);
			this.panelForAllFiles_.Controls.Add(this.panel3);
			this.panelForAllFiles_.Controls.Add(this.splitter1);
			this.panelForAllFiles_.Controls.Add(this.panel2);
			resources.ApplyResources(this.panelForAllFiles_, "panelForAllFiles_");
			this.panelForAllFiles_.Name = "panelForAllFiles_";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.panel5);
			this.panel3.Controls.Add(this.splitter2);
			this.panel3.Controls.Add(this.panel4);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.toolBar1);
			this.panel5.Controls.Add(this.checkerFilesControl1);
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.Name = "panel5";
			// 
			// toolBar1
			// 
			resources.ApplyResources(this.toolBar1, "toolBar1");
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
				this.btnUp,
				this.btnSeparator1,
				this.btnDelete,
				this.btnNewFolder,
				this.btnSeparator2,
				this.btnView});
			this.toolBar1.Divider = false;
			this.toolBar1.ImageList = this.imageListToolbar;
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarCommands_ButtonClick);
			// 
			// btnUp
			// 
			resources.ApplyResources(this.btnUp, "btnUp");
			this.btnUp.Name = "btnUp";
			// 
			// btnSeparator1
			// 
			this.btnSeparator1.Name = "btnSeparator1";
			this.btnSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnDelete
			// 
			resources.ApplyResources(this.btnDelete, "btnDelete");
			this.btnDelete.Name = "btnDelete";
			// 
			// btnNewFolder
			// 
			resources.ApplyResources(this.btnNewFolder, "btnNewFolder");
			this.btnNewFolder.Name = "btnNewFolder";
			// 
			// btnSeparator2
			// 
			this.btnSeparator2.Name = "btnSeparator2";
			this.btnSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnView
			// 
			this.btnView.DropDownMenu = this.contextMenuView;
			resources.ApplyResources(this.btnView, "btnView");
			this.btnView.Name = "btnView";
			this.btnView.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			// 
			// contextMenuView
			// 
			this.contextMenuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuThumbnails,
				this.mnuTiles,
				this.mnuIcons,
				this.mnuList,
				this.mnuDetails});
			// 
			// mnuThumbnails
			// 
			this.mnuThumbnails.Index = 0;
			this.mnuThumbnails.RadioCheck = true;
			resources.ApplyResources(this.mnuThumbnails, "mnuThumbnails");
			this.mnuThumbnails.Click += new System.EventHandler(this.mnuThumbnails_Click);
			// 
			// mnuTiles
			// 
			this.mnuTiles.Index = 1;
			this.mnuTiles.RadioCheck = true;
			resources.ApplyResources(this.mnuTiles, "mnuTiles");
			this.mnuTiles.Click += new System.EventHandler(this.mnuTiles_Click);
			// 
			// mnuIcons
			// 
			this.mnuIcons.Index = 2;
			this.mnuIcons.RadioCheck = true;
			resources.ApplyResources(this.mnuIcons, "mnuIcons");
			this.mnuIcons.Click += new System.EventHandler(this.mnuIcons_Click);
			// 
			// mnuList
			// 
			this.mnuList.Index = 3;
			this.mnuList.RadioCheck = true;
			resources.ApplyResources(this.mnuList, "mnuList");
			this.mnuList.Click += new System.EventHandler(this.mnuList_Click);
			// 
			// mnuDetails
			// 
			this.mnuDetails.Checked = true;
			this.mnuDetails.Index = 4;
			this.mnuDetails.RadioCheck = true;
			resources.ApplyResources(this.mnuDetails, "mnuDetails");
			this.mnuDetails.Click += new System.EventHandler(this.mnuDetails_Click);
			// 
			// imageListToolbar
			// 
			for (int i = 0; i < 5; i++) this.imageListToolbar.Images.Add(new System.Drawing.Bitmap(16, 16)); // blank placeholders: Mono cannot read an ImageListStreamer
			this.imageListToolbar.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListToolbar.Images.SetKeyName(0, "");
			this.imageListToolbar.Images.SetKeyName(1, "");
			this.imageListToolbar.Images.SetKeyName(2, "");
			this.imageListToolbar.Images.SetKeyName(3, "");
			this.imageListToolbar.Images.SetKeyName(4, "");
			// 
			// checkerFilesControl1
			// 
			resources.ApplyResources(this.checkerFilesControl1, "checkerFilesControl1");
			this.checkerFilesControl1.MultiSelect = true;
			this.checkerFilesControl1.Name = "checkerFilesControl1";
			this.checkerFilesControl1.TabStop = false;
			this.checkerFilesControl1.ToolBarVisible = false;
			this.checkerFilesControl1.ViewStyle = SensorFiles.ViewStyles.Details;
			this.checkerFilesControl1.PasteComplete += new System.EventHandler(this.checkerFilesControl1_PasteComplete);
			this.checkerFilesControl1.Leave += new System.EventHandler(this.checkerFilesControl1_Leave);
			this.checkerFilesControl1.Enter += new System.EventHandler(this.checkerFilesControl1_Enter);
			this.checkerFilesControl1.PasteCleared += new System.EventHandler(this.checkerFilesControl1_PasteCleared);
			this.checkerFilesControl1.CopyCutComplete += new System.EventHandler(this.checkerFilesControl1_CopyCutComplete);
			this.checkerFilesControl1.SelectedIndexChanged += new System.EventHandler(this.checkerFilesControl1_SelectedIndexChanged);
			// 
			// splitter2
			// 
			resources.ApplyResources(this.splitter2, "splitter2");
			this.splitter2.Name = "splitter2";
			this.splitter2.TabStop = false;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.fileView1);
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.Name = "panel4";
			// 
			// fileView1
			// 
			this.fileView1.AllowDragDrop = false;
			resources.ApplyResources(this.fileView1, "fileView1");
			this.fileView1.FilePattern = "*.ckr2";
			this.fileView1.HeaderSortArrowImageStyle = default(SkySoftware.FileViewControl.HeaderSortArrowImageStyles);
			this.fileView1.Name = "fileView1";
			this.fileView1.ShowHiddenItems = false;
			this.fileView1.ShowSpecialFolders = false;
			this.fileView1.ViewStyle = SkySoftware.FileViewControl.ViewStyles.Details;
			this.fileView1.CurrentFolderChanged += new SkySoftware.FileViewControl.CurrentFolderChangedEventHandler(this.fileView1_CurrentFolderChanged);
			this.fileView1.AfterSelectionChange += new SkySoftware.FileViewControl.AfterSelectionChangeEventHandler(this.fileView1_AfterSelectionChange);
			this.fileView1.BeforeShellCommandExecute += new SkySoftware.FileViewControl.BeforeShellCommandExecuteHandler(this.fileView1_BeforeShellCommandExecute);
			this.fileView1.Enter += new System.EventHandler(this.fileView1_Enter);
			this.fileView1.PopupContextMenu += new SkySoftware.FileViewControl.PopupContextMenuEventHandler(this.fileView1_PopupContextMenu);
			this.fileView1.Leave += new System.EventHandler(this.fileView1_Leave);
			this.fileView1.ItemDblClick += new SkySoftware.FileViewControl.ItemDblClickEventHandler(this.fileView1_ItemDblClick);
			this.fileView1.BeforeColumnAdd += new SkySoftware.FileViewControl.BeforeColumnAddEventHandler(this.fileView1_BeforeColumnAdd);
			// 
			// splitter1
			// 
			resources.ApplyResources(this.splitter1, "splitter1");
			this.splitter1.Name = "splitter1";
			this.splitter1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.folderView1);
			this.panel2.Controls.Add(this.themedPanel1);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// folderView1
			// 
			this.folderView1.AllowDragDrop = false;
			resources.ApplyResources(this.folderView1, "folderView1");
			this.folderView1.Name = "folderView1";
			this.folderView1.QueryHasSubFolders = false;
			this.folderView1.ShowHiddenObjects = false;
			this.folderView1.ShowSpecialFolders = false;
			this.folderView1.Enter += new System.EventHandler(this.folderView1_Enter);
			// 
			// themedPanel1
			// 
			resources.ApplyResources(this.themedPanel1, "themedPanel1");
			this.themedPanel1.BackColor = System.Drawing.SystemColors.Control;
			this.themedPanel1.Controls.Add(this.label1);
			this.themedPanel1.Name = "themedPanel1";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// cmdDone_
			// 
			resources.ApplyResources(this.cmdDone_, "cmdDone_");
			this.cmdDone_.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdDone_.Name = "cmdDone_";
			// 
			// label3
			// 
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// cmdRenameOnPC_
			// 
			resources.ApplyResources(this.cmdRenameOnPC_, "cmdRenameOnPC_");
			this.cmdRenameOnPC_.Name = "cmdRenameOnPC_";
			this.cmdRenameOnPC_.Click += new System.EventHandler(this.OnRenameOnPCClick);
			// 
			// cmdDeleteFromPC_
			// 
			resources.ApplyResources(this.cmdDeleteFromPC_, "cmdDeleteFromPC_");
			this.cmdDeleteFromPC_.Name = "cmdDeleteFromPC_";
			this.cmdDeleteFromPC_.Click += new System.EventHandler(this.OnDelecteFromPCClick);
			// 
			// cmdCopyToChecker_
			// 
			resources.ApplyResources(this.cmdCopyToChecker_, "cmdCopyToChecker_");
			this.cmdCopyToChecker_.Name = "cmdCopyToChecker_";
			this.cmdCopyToChecker_.Click += new System.EventHandler(this.OnCopyToCheckerClick);
			// 
			// cmdRenameOnChecker_
			// 
			resources.ApplyResources(this.cmdRenameOnChecker_, "cmdRenameOnChecker_");
			this.cmdRenameOnChecker_.Name = "cmdRenameOnChecker_";
			this.cmdRenameOnChecker_.Click += new System.EventHandler(this.OnRenameOnCheckerClick);
			// 
			// cmdDeleteFromChecker_
			// 
			resources.ApplyResources(this.cmdDeleteFromChecker_, "cmdDeleteFromChecker_");
			this.cmdDeleteFromChecker_.Name = "cmdDeleteFromChecker_";
			this.cmdDeleteFromChecker_.Click += new System.EventHandler(this.OnDeleteFromCheckerClick);
			// 
			// cmdCopyToPC_
			// 
			resources.ApplyResources(this.cmdCopyToPC_, "cmdCopyToPC_");
			this.cmdCopyToPC_.Name = "cmdCopyToPC_";
			this.cmdCopyToPC_.Click += new System.EventHandler(this.OnCopyToPCClick);
			// 
			// customPanel1
			// 
			this.customPanel1.Controls.Add(this.tblAll_);
			resources.ApplyResources(this.customPanel1, "customPanel1");
			this.customPanel1.InsetDepth = 0F;
			this.customPanel1.Name = "customPanel1";
			// 
			// tblAll_
			// 
			this.tblAll_.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.tblAll_, "tblAll_");
			this.tblAll_.Controls.Add(this.cmdDone_, 1, 2);
			this.tblAll_.Controls.Add(this.panelForAllFiles_, 0, 0);
			this.tblAll_.Controls.Add(this.grpPCOps_, 0, 1);
			this.tblAll_.Controls.Add(this.grpCheckerOps_, 1, 1);
			this.tblAll_.Name = "tblAll_";
			// 
			// grpPCOps_
			// 
			resources.ApplyResources(this.grpPCOps_, "grpPCOps_");
			this.grpPCOps_.Controls.Add(this.tblPCOps_);
			this.grpPCOps_.Name = "grpPCOps_";
			this.grpPCOps_.TabStop = false;
			// 
			// tblPCOps_
			// 
			resources.ApplyResources(this.tblPCOps_, "tblPCOps_");
			this.tblPCOps_.Controls.Add(this.cmdRenameOnPC_, 1, 2);
			this.tblPCOps_.Controls.Add(this.cmdCopyToChecker_, 1, 0);
			this.tblPCOps_.Controls.Add(this.cmdDeleteFromPC_, 1, 1);
			this.tblPCOps_.Name = "tblPCOps_";
			// 
			// grpCheckerOps_
			// 
			resources.ApplyResources(this.grpCheckerOps_, "grpCheckerOps_");
			this.grpCheckerOps_.Controls.Add(this.tblSensorOps_);
			this.grpCheckerOps_.Name = "grpCheckerOps_";
			this.grpCheckerOps_.TabStop = false;
			// 
			// tblSensorOps_
			// 
			resources.ApplyResources(this.tblSensorOps_, "tblSensorOps_");
			this.tblSensorOps_.Controls.Add(this.cmdRenameOnChecker_, 1, 2);
			this.tblSensorOps_.Controls.Add(this.cmdCopyToPC_, 1, 0);
			this.tblSensorOps_.Controls.Add(this.cmdDeleteFromChecker_, 1, 1);
			this.tblSensorOps_.Name = "tblSensorOps_";
			// 
			// ManageJobsDialog
			// 
			this.AllowDrop = true;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackgroundImage = Cognex.VS03.Properties.Resources.DiamondPlate;
			this.Controls.Add(this.customPanel1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ManageJobsDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.panelForAllFiles_.ResumeLayout(false);
			this.panelForAllFiles_.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel5.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.themedPanel1.ResumeLayout(false);
			this.themedPanel1.PerformLayout();
			this.customPanel1.ResumeLayout(false);
			this.tblAll_.ResumeLayout(false);
			this.tblAll_.PerformLayout();
			this.grpPCOps_.ResumeLayout(false);
			this.grpPCOps_.PerformLayout();
			this.tblPCOps_.ResumeLayout(false);
			this.tblPCOps_.PerformLayout();
			this.grpCheckerOps_.ResumeLayout(false);
			this.tblSensorOps_.ResumeLayout(false);
			this.tblSensorOps_.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
