// Replacement for the maker's third-party shell file list: a ListView over this machine's folders
// (System.IO) with the members the program calls. The folder "" is the top level (the drives); a
// path that does not exist here, or a network path, is passed over and never opened.
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SkySoftware.FileViewControl
{
    /// <summary>
    /// Lists one folder of this machine in a ListView, with "" standing for the roots; folder
    /// changes, most commands and column setup reload it through RefreshView, which rebuilds the
    /// items and fills each cell by its column's header text. The comparer puts folders ahead of
    /// files, then orders by the chosen column. Item commands, Paste and ExecuteCmdForAllSelected
    /// pass through Run, which raises BeforeShellCommandExecute first and keeps cut or copied paths
    /// in static fields shared by every FileView. Try reports I/O, access and argument errors in a
    /// dialog when ShowUIDialogs is set and rethrows any other exception.
    /// </summary>
    public enum ViewStyles { Thumbnails, Tiles, Icons, List, Details }
    public enum SpecialFolders { Drives }
    public enum DisplayNameFlags { Normal }
    public enum ShellCommands { Delete, Rename }
    public enum HeaderSortArrowImageStyles { }
    [Flags] public enum ItemAttributes { IsFile = 1, IsFolder = 2 }

    public class ListItem : ListViewItem
    {
        public ListItem(string path, FileSystemInfo info) : base(info == null ? path : info.Name)
        {
            Path = path;
            Info = info;
        }

        public string Path { get; private set; }
        public FileSystemInfo Info { get; private set; }
        public bool IsFolder() { return !(Info is FileInfo); }

        public ItemAttributes GetAttributes(ItemAttributes mask)
        {
            return (IsFolder() ? ItemAttributes.IsFolder : ItemAttributes.IsFile) & mask;
        }
    }

    public class FileViewEventArgs : EventArgs
    {
        public FileViewEventArgs(ListItem item) { Item = item; }
        public ListItem Item { get; private set; }
    }

    public class FileViewCancelEventArgs : CancelEventArgs
    {
        public FileViewCancelEventArgs(ListItem item) { Item = item; }
        public ListItem Item { get; private set; }
    }

    public class ColumnAddEventArgs : CancelEventArgs
    {
        public ColumnAddEventArgs(string name) { ColumnName = name; }
        public string ColumnName { get; private set; }
    }

    public class BeforeShellCommandExecuteEventArgs : CancelEventArgs
    {
        public BeforeShellCommandExecuteEventArgs(string command) { CommandStr = command; }
        public string CommandStr { get; private set; }
    }

    public class PopupContextMenuEventArgs : CancelEventArgs
    {
        public PopupContextMenuEventArgs(bool background, ShellMenu menu) { BackgroundMenu = background; ShellMenu = menu; }
        public bool BackgroundMenu { get; private set; }
        public ShellMenu ShellMenu { get; private set; }
    }

    public delegate void CurrentFolderChangedEventHandler(object sender, EventArgs e);
    public delegate void AfterSelectionChangeEventHandler(object sender, FileViewEventArgs e);
    public delegate void BeforeShellCommandExecuteHandler(object sender, BeforeShellCommandExecuteEventArgs e);
    public delegate void PopupContextMenuEventHandler(object sender, PopupContextMenuEventArgs e);
    public delegate void ItemDblClickEventHandler(object sender, FileViewCancelEventArgs e);
    public delegate void BeforeColumnAddEventHandler(object sender, ColumnAddEventArgs e);

    public class ShellMenuItem : ToolStripMenuItem
    {
        public ShellMenuItem(string text, EventHandler click, params ToolStripItem[] subItems) : base(text, null, click)
        {
            DropDownItems.AddRange(subItems);
        }

        public bool RadioChecked { get { return Checked; } set { Checked = value; } }
        public ShellMenu SubMenu { get { return new ShellMenu(DropDownItems); } }
    }

    /// <summary>A context menu's items by position or text (separators count as positions).</summary>
    public class ShellMenu
    {
        private readonly ToolStripItemCollection items_;

        public ShellMenu(ToolStripItemCollection items) { items_ = items; }
        public ShellMenuItem GetItem(int index) { return items_[index] as ShellMenuItem; }
        public ShellMenuItem FindItem(string text) { return items_.OfType<ShellMenuItem>().FirstOrDefault(i => i.Text == text); }
    }

    public class ShellUtilities
    {
        /// <summary>The last part of a folder path (the path itself for a drive, "Computer" for the top level).</summary>
        public string GetDisplayNameFromPIDL(string pidl, DisplayNameFlags flags)
        {
            string name = Path.GetFileName(pidl.TrimEnd('\\', '/'));
            return name.Length > 0 ? name : pidl.Length > 0 ? pidl : "Computer";
        }
    }

    public class FileView : ListView, IComparer
    {
        private static string[] clip_ = new string[0];
        private static bool clipCut_;
        private string folder_ = "";
        private ListItem[] selection_ = new ListItem[0];
        private int next_, sortColumn_;
        private ViewStyles style_;

        public FileView()
        {
            FullRowSelect = true;
            HideSelection = false;
            ShowUIDialogs = true;
            FilePattern = "*";
            ViewStyle = ViewStyles.Details;
            ListViewItemSorter = this;
            RefreshView();
        }

        public FileView(IContainer container) : this()
        {
            if (container != null)
                container.Add(this);
        }

        /// <summary>The top-level folders of this machine.</summary>
        public static string[] Roots
        {
            get { return Path.DirectorySeparatorChar == '/' ? new[] { "/" } : Directory.GetLogicalDrives(); }
        }

        /// <summary>A folder of this machine that exists (not a network path).</summary>
        public static bool IsLocalFolder(string path)
        {
            return path != null && !path.StartsWith(@"\\") && !path.StartsWith("//") && Directory.Exists(path);
        }

        public bool AllowDragDrop { get; set; }
        public bool ShowHiddenItems { get; set; }
        public bool ShowSpecialFolders { get; set; }
        public bool ShowUIDialogs { get; set; }
        public string FilePattern { get; set; }
        public HeaderSortArrowImageStyles HeaderSortArrowImageStyle { get; set; }
        public ShellUtilities Utilities { get { return new ShellUtilities(); } }
        public string CurrentPIDL { get { return folder_; } }
        public int SelectedCount { get { return SelectedItems.Count; } }

        public event CurrentFolderChangedEventHandler CurrentFolderChanged;
        public event AfterSelectionChangeEventHandler AfterSelectionChange;
        public event BeforeShellCommandExecuteHandler BeforeShellCommandExecute;
        public event PopupContextMenuEventHandler PopupContextMenu;
        public event ItemDblClickEventHandler ItemDblClick;
        public event BeforeColumnAddEventHandler BeforeColumnAdd;

        public ViewStyles ViewStyle
        {
            get { return style_; }
            set
            {
                style_ = value;
                View = value == ViewStyles.Details ? View.Details : value == ViewStyles.List ? View.List
                    : value == ViewStyles.Tiles ? View.Tile : View.LargeIcon;
            }
        }

        public string CurrentFolder
        {
            get { return folder_; }
            set
            {
                if (value == folder_ || (value != "" && !IsLocalFolder(value)))
                    return;
                folder_ = value;
                RefreshView();
                if (CurrentFolderChanged != null)
                    CurrentFolderChanged(this, EventArgs.Empty);
            }
        }

        public void SetToSpecialFolder(SpecialFolders folder)
        {
            CurrentFolder = "";
        }

        /// <summary>Starts a walk over the selection as it is now; NextSelectedItem goes on with it.</summary>
        public ListItem FirstSelectedItem
        {
            get
            {
                selection_ = SelectedItems.Cast<ListItem>().ToArray();
                next_ = 0;
                return NextSelectedItem;
            }
        }

        public ListItem NextSelectedItem
        {
            get { return next_ < selection_.Length ? selection_[next_++] : null; }
        }

        public int GetSortColumnIndex()
        {
            return sortColumn_;
        }

        public void RefreshView()
        {
            BeginUpdate();
            Items.Clear();
            if (folder_ == "")
                Items.AddRange(Roots.Select(r => new ListItem(r, null)).ToArray());
            else
                Try(() =>
                {
                    DirectoryInfo dir = new DirectoryInfo(folder_);
                    foreach (FileSystemInfo i in dir.GetDirectories().Concat<FileSystemInfo>(dir.GetFiles(FilePattern)))
                        if (ShowHiddenItems || (i.Attributes & FileAttributes.Hidden) == 0)
                            Items.Add(new ListItem(i.FullName, i));
                });
            foreach (ListItem item in Items)
                for (int c = 1; c < Columns.Count; c++)
                    item.SubItems.Add(Cell(item, Columns[c].Text));
            EndUpdate();
        }

        private static string Cell(ListItem item, string column)
        {
            FileInfo f = item.Info as FileInfo;
            if (column == "Size")
                return f == null ? "" : (f.Length + 1023) / 1024 + " KB";
            if (column == "Type")
                return f == null ? "Folder" : f.Extension;
            return item.Info == null ? "" : item.Info.LastWriteTime.ToString("g");
        }

        public void GoUp()
        {
            if (folder_ != "")
            {
                DirectoryInfo parent = new DirectoryInfo(folder_).Parent;
                CurrentFolder = parent == null ? "" : parent.FullName;
            }
        }

        public void CreateNewFolder(bool edit)
        {
            if (folder_ == "")
                return;
            string path = Path.Combine(folder_, "New Folder");
            for (int n = 2; Directory.Exists(path) || File.Exists(path); n++)
                path = Path.Combine(folder_, "New Folder (" + n + ")");
            Try(() => Directory.CreateDirectory(path));
            RefreshView();
            ListItem item = Items.Cast<ListItem>().FirstOrDefault(i => i.Path == path);
            if (edit && item != null)
            {
                LabelEdit = true;
                item.BeginEdit();
            }
        }

        public void ExecuteCmdForAllSelected(ShellCommands command)
        {
            Run(command.ToString().ToLowerInvariant());
        }

        /// <summary>Raises BeforeShellCommandExecute and, unless cancelled, runs the command on the selection.</summary>
        private void Run(string command)
        {
            ListItem[] items = SelectedItems.Cast<ListItem>().ToArray();
            bool none = folder_ == "" || (items.Length == 0 && command != "paste");
            BeforeShellCommandExecuteEventArgs e = new BeforeShellCommandExecuteEventArgs(command);
            if (!none && BeforeShellCommandExecute != null)
                BeforeShellCommandExecute(this, e);
            if (none || e.Cancel)
                return;
            if (command == "open")
                CurrentFolder = items[0].IsFolder() ? items[0].Path : folder_;
            else if (command == "rename")
            {
                LabelEdit = true;
                items[0].BeginEdit();
            }
            else if (command == "cut" || command == "copy")
            {
                clip_ = items.Select(i => i.Path).ToArray();
                clipCut_ = command == "cut";
            }
            else if (command == "paste")
                foreach (string from in clip_)
                {
                    string to = Path.Combine(folder_, Path.GetFileName(from));
                    Try(() =>
                    {
                        if (Directory.Exists(from))
                            Directory.Move(from, to);
                        else if (clipCut_)
                            File.Move(from, to);
                        else
                            File.Copy(from, to);
                    });
                }
            else if (command == "delete" && (!ShowUIDialogs || MessageBox.Show(this, "Delete " + items.Length + " item(s)?", "Delete",
                         MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
                foreach (ListItem i in items)
                    Try(() =>
                    {
                        if (i.IsFolder())
                            Directory.Delete(i.Path, true);
                        else
                            File.Delete(i.Path);
                    });
            if (command != "rename")
                RefreshView();
        }

        private void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception x)
            {
                if (!(x is IOException || x is UnauthorizedAccessException || x is ArgumentException))
                    throw;
                if (ShowUIDialogs)
                    MessageBox.Show(this, x.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (Columns.Count > 0)
                return;
            foreach (string name in new[] { "Name", "Size", "Type", "Date Modified" })
            {
                ColumnAddEventArgs a = new ColumnAddEventArgs(name);
                if (BeforeColumnAdd != null)
                    BeforeColumnAdd(this, a);
                if (!a.Cancel)
                    Columns.Add(name, name == "Name" ? 200 : 110);
            }
            RefreshView();
        }

        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            LabelEdit = false;
            ListItem item = Items[e.Item] as ListItem;
            if (string.IsNullOrEmpty(e.Label) || e.Label == item.Text)
                return;
            string to = Path.Combine(folder_, e.Label);
            Try(() =>
            {
                if (item.IsFolder())
                    Directory.Move(item.Path, to);
                else
                    File.Move(item.Path, to);
            });
            e.CancelEdit = true;
            BeginInvoke((MethodInvoker)RefreshView);
        }

        protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
        {
            base.OnItemSelectionChanged(e);
            if (AfterSelectionChange != null)
                AfterSelectionChange(this, new FileViewEventArgs(e.Item as ListItem));
        }

        protected override void OnItemActivate(EventArgs e)
        {
            base.OnItemActivate(e);
            ListItem item = FocusedItem as ListItem;
            FileViewCancelEventArgs a = new FileViewCancelEventArgs(item);
            if (item != null && ItemDblClick != null)
                ItemDblClick(this, a);
            if (item != null && !a.Cancel && item.IsFolder())
                CurrentFolder = item.Path;
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);
            sortColumn_ = e.Column;
            Sort();
        }

        int IComparer.Compare(object a, object b)
        {
            ListItem x = (ListItem)a, y = (ListItem)b;
            if (x.IsFolder() != y.IsFolder())
                return x.IsFolder() ? -1 : 1;
            string column = sortColumn_ < Columns.Count ? Columns[sortColumn_].Text : "Name";
            FileInfo fx = x.Info as FileInfo, fy = y.Info as FileInfo;
            if (column == "Size" && fx != null && fy != null)
                return fx.Length.CompareTo(fy.Length);
            if (column == "Date Modified" && x.Info != null && y.Info != null)
                return x.Info.LastWriteTime.CompareTo(y.Info.LastWriteTime);
            return string.Compare(x.Text, y.Text, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>Right click: the background menu (view, arrange, refresh, new folder, up, paste at 7) or the item menu.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right)
                return;
            bool background = GetItemAt(e.X, e.Y) == null;
            ContextMenuStrip menu = new ContextMenuStrip();
            if (background)
                menu.Items.AddRange(new ToolStripItem[] {
                    new ShellMenuItem("View", null, new[] { new ShellMenuItem("Refresh", (s, a) => RefreshView()), (ToolStripItem)new ToolStripSeparator() }
                        .Concat(Enum.GetValues(typeof(ViewStyles)).Cast<ViewStyles>().Select(v => new ShellMenuItem(v.ToString(), (s, a) => ViewStyle = v))).ToArray()),
                    new ShellMenuItem("Arrange Icons", null, Columns.Cast<ColumnHeader>().Select(c => new ShellMenuItem(c.Text, (s, a) =>
                        { sortColumn_ = c.Index; Sort(); })).ToArray()),
                    new ShellMenuItem("Refresh", (s, a) => RefreshView()),
                    new ToolStripSeparator(),
                    new ShellMenuItem("New Folder", (s, a) => CreateNewFolder(true)),
                    new ShellMenuItem("Up", (s, a) => GoUp()),
                    new ToolStripSeparator(),
                    new ShellMenuItem("Paste", (s, a) => Run("paste")) });
            else
                menu.Items.AddRange(new[] { "Open", "Cut", "Copy", "Delete", "Rename" }
                    .Select(c => (ToolStripItem)new ShellMenuItem(c, (s, a) => Run(c.ToLowerInvariant()))).ToArray());
            PopupContextMenuEventArgs p = new PopupContextMenuEventArgs(background, new ShellMenu(menu.Items));
            if (PopupContextMenu != null)
                PopupContextMenu(this, p);
            if (!p.Cancel)
                menu.Show(this, e.Location);
        }
    }
}
