using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Cognex.Utilities;

namespace Cognex.VS03
{
    /// <summary>
    /// The list of the job files on the sensor's flash (items tagged with a FileNode), with the
    /// paste queue shared with the PC side: PC items are stored on the sensor by DoPaste, sensor
    /// items are taken to the PC by ManageJobsDialog.
    /// </summary>
    public class SensorFiles : UserControl
    {
        public enum ViewStyles { Thumbnails, Tiles, Icons, List, Details }

        /// <summary>Items queued by a cut or copy, with the side and kind they came from.</summary>
        public class PasteQueue : Queue
        {
            public enum QueueType { CopyFromPC, CutFromPC, CopyFromChecker, CutFromChecker }

            public PasteQueue(QueueType type) { Type = type; }

            public QueueType Type { get; private set; }
        }

        private ListView list_ = new ListView();
        private ToolBar toolBar_ = new ToolBar();
        private PasteQueue pasteItems_ = new PasteQueue(PasteQueue.QueueType.CopyFromPC);
        private string typeName_;
        private string extension_;

        public event EventHandler PasteComplete;
        public event EventHandler PasteCleared;
        public event EventHandler CopyCutComplete;
        public event EventHandler SelectedIndexChanged;

        public SensorFiles()
        {
            list_.Dock = DockStyle.Fill;
            list_.HideSelection = false;
            list_.LabelEdit = true;
            list_.View = View.Details;
            list_.Columns.Add("Name", 160);
            list_.Columns.Add("Size", 70, HorizontalAlignment.Right);
            list_.Columns.Add("Type", 100);
            list_.Columns.Add("Date Modified", 130);
            list_.SelectedIndexChanged += delegate(object s, EventArgs e) { if (SelectedIndexChanged != null) SelectedIndexChanged(this, e); };
            list_.AfterLabelEdit += delegate(object s, LabelEditEventArgs e)
            {
                e.CancelEdit = e.Label == null || !Rename(list_.Items[e.Item], e.Label);
            };
            toolBar_.Visible = false;
            Controls.Add(list_);
            Controls.Add(toolBar_);
        }

        public Sensor Sensor { get; set; }

        public CultureInfo CurrentCulture { get; set; }

        public bool MultiSelect { get { return list_.MultiSelect; } set { list_.MultiSelect = value; } }

        public bool ToolBarVisible { get { return toolBar_.Visible; } set { toolBar_.Visible = value; } }

        public ViewStyles ViewStyle
        {
            get { return (ViewStyles)Array.IndexOf(views_, list_.View); }
            set { list_.View = views_[(int)value]; }
        }

        private static readonly View[] views_ = { View.LargeIcon, View.Tile, View.SmallIcon, View.List, View.Details };

        public ListView.SelectedListViewItemCollection SelectedItems { get { return list_.SelectedItems; } }

        public PasteQueue PasteItems { get { return pasteItems_; } }

        /// <summary>Sets the product name shown as the files' type and the extension of the files listed.</summary>
        public void SetSensorTypeName(string name, string extension)
        {
            typeName_ = name;
            extension_ = extension;
            Refresh();
        }

        public void AddPasteItems(PasteQueue items)
        {
            pasteItems_ = items;
        }

        /// <summary>Reads the sensor's flash directory again into the list.</summary>
        public override void Refresh()
        {
            list_.BeginUpdate();
            list_.Items.Clear();
            foreach (FlashDirectoryEntry entry in Sensor.Rpc.FlashDirectory(false, false, new Version("7.0.18.0")))
            {
                if (String.IsNullOrEmpty(extension_) || entry.Name.EndsWith(extension_, StringComparison.OrdinalIgnoreCase))
                {
                    FileNode node = new FileNode(entry);
                    ListViewItem item = new ListViewItem(new string[] {
                        node.FileName, node.FileLength.ToString(CurrentCulture), typeName_, node.ModificationTime.ToString(CurrentCulture) });
                    item.Tag = node;
                    list_.Items.Add(item);
                }
            }
            list_.EndUpdate();
            base.Refresh();
        }

        /// <summary>Stores the queued PC files on the sensor.</summary>
        public void DoPaste()
        {
            if (pasteItems_.Type != PasteQueue.QueueType.CopyFromPC && pasteItems_.Type != PasteQueue.QueueType.CutFromPC)
            {
                return;
            }
            using (Sensor.PauseChatter)
            {
                foreach (SkySoftware.FileViewControl.ListItem item in pasteItems_)
                {
                    if (!item.IsFolder())
                    {
                        if (Sensor.Rpc.FlashStore(Path.GetFileName(item.Path), 0, File.GetLastWriteTime(item.Path).Ticks, File.ReadAllText(item.Path)) != 0)
                        {
                            // No room: the paste stops there and is not complete, so a cut keeps its PC files.
                            Utility.ShowMessageBox(this, Cognex.VS03.Properties.Resources.NoFreeSpace, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            Refresh();
                            return;
                        }
                    }
                }
            }
            Refresh();
            if (PasteComplete != null)
            {
                PasteComplete(this, EventArgs.Empty);
            }
        }

        public void Cut() { QueueSelected(PasteQueue.QueueType.CutFromChecker); }

        public void Copy() { QueueSelected(PasteQueue.QueueType.CopyFromChecker); }

        private void QueueSelected(PasteQueue.QueueType type)
        {
            pasteItems_ = new PasteQueue(type);
            foreach (ListViewItem item in list_.SelectedItems)
            {
                pasteItems_.Enqueue(item);
            }
            if (CopyCutComplete != null)
            {
                CopyCutComplete(this, EventArgs.Empty);
            }
        }

        /// <summary>Deletes the selected files from the sensor; true when any was deleted.</summary>
        public bool DeleteSelectedItems()
        {
            if (list_.SelectedItems.Count == 0)
            {
                return false;
            }
            foreach (ListViewItem item in list_.SelectedItems)
            {
                Sensor.Rpc.FlashDelete(((FileNode)item.Tag).FileName);
            }
            ClearSensorPaste();
            Refresh();
            return true;
        }

        /// <summary>Starts editing the name of the first selected file; the sensor renames it when the edit ends.</summary>
        public void RenameSelectedItems()
        {
            if (list_.SelectedItems.Count > 0)
            {
                list_.SelectedItems[0].BeginEdit();
            }
        }

        /// <summary>Renames a listed file on the sensor; false for an empty name or when the sensor refuses.</summary>
        public bool Rename(ListViewItem item, string newName)
        {
            FileNode node = (FileNode)item.Tag;
            if (newName.Length == 0 || newName == node.FileName || !Sensor.Rpc.FlashRename(node.FileName, node.FileAttributes, node.ModificationTime.Ticks, newName))
            {
                return false;
            }
            node.FileName = item.Text = newName;
            ClearSensorPaste();
            return true;
        }

        private void ClearSensorPaste()
        {
            if ((pasteItems_.Type == PasteQueue.QueueType.CopyFromChecker || pasteItems_.Type == PasteQueue.QueueType.CutFromChecker) &&
                pasteItems_.Count > 0 && PasteCleared != null)
            {
                PasteCleared(this, EventArgs.Empty);
            }
        }
    }
}
