// Replacement for the maker's third-party shell folder tree: a TreeView over this machine's folders
// (System.IO) under a "Computer" node that is no file-system folder, with the members the program
// calls. A path that does not exist here, or a network path, is passed over and never opened.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SkySoftware.FileViewControl;

namespace SkySoftware.FolderViewControl
{
    public enum SpecialFolders { Drives }
    [Flags] public enum NodeAttributes { FileSystem = 1 }

    public class PopupContextMenuEventArgs : CancelEventArgs
    {
    }

    public delegate void PopupContextMenuEventHandler(object sender, PopupContextMenuEventArgs e);

    public class FOVTreeNode : TreeNode
    {
        /// <summary>A folder node (path null: the top level) with a placeholder child until it is filled.</summary>
        public FOVTreeNode(string text, string path) : base(text)
        {
            Path = path;
            Nodes.Add(new TreeNode());
        }

        public string Path { get; private set; }

        public NodeAttributes GetAttributes(NodeAttributes mask)
        {
            return (Path != null ? NodeAttributes.FileSystem : 0) & mask;
        }
    }

    public class FolderView : TreeView
    {
        private FileView fileView_;

        public FolderView()
        {
            HideSelection = false;
            SetSpecialFolderAsRoot(SpecialFolders.Drives);
        }

        public bool AllowDragDrop { get; set; }
        public bool QueryHasSubFolders { get; set; }
        public bool ShowHiddenObjects { get; set; }
        public bool ShowSpecialFolders { get; set; }

        /// <summary>The root's folder as the file list names it ("" for the drives).</summary>
        public string RootFolder { get { return ""; } }

        public event PopupContextMenuEventHandler PopupContextMenu;

        public new FOVTreeNode SelectedNode
        {
            get { return (FOVTreeNode)base.SelectedNode; }
            set { base.SelectedNode = value; }
        }

        /// <summary>The file list that shows the selected folder and whose folder changes select the node.</summary>
        public FileView FileView
        {
            get { return fileView_; }
            set
            {
                fileView_ = value;
                fileView_.CurrentFolderChanged += (s, e) =>
                {
                    if (fileView_.CurrentFolder == "")
                        SelectedNode = (FOVTreeNode)Nodes[0];
                    else
                        SelectNode(fileView_.CurrentFolder, null, false);
                };
                fileView_.CurrentFolder = SelectedNode.Path ?? "";
            }
        }

        public void SetSpecialFolderAsRoot(SpecialFolders folder)
        {
            Nodes.Clear();
            FOVTreeNode root = new FOVTreeNode("Computer", null);
            root.Nodes.Clear();
            root.Nodes.AddRange(FileView.Roots.Select(r => new FOVTreeNode(r, r)).ToArray());
            Nodes.Add(root);
            root.Expand();
            SelectedNode = root;
        }

        /// <summary>Selects the node of a folder of this machine, filling the nodes on the way; false when there is none.</summary>
        public bool SelectNode(string path, object parent, bool expand)
        {
            if (!FileView.IsLocalFolder(path))
                return false;
            string full = System.IO.Path.GetFullPath(path).TrimEnd('\\', '/');
            FOVTreeNode found = null;
            for (TreeNodeCollection nodes = Nodes[0].Nodes; nodes != null; )
            {
                FOVTreeNode n = nodes.OfType<FOVTreeNode>().FirstOrDefault(c => Under(full, c.Path.TrimEnd('\\', '/')));
                nodes = null;
                if (n != null)
                {
                    found = n;
                    Fill(n);
                    if (!string.Equals(full, n.Path.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase))
                        nodes = n.Nodes;
                }
            }
            if (found == null)
                return false;
            SelectedNode = found;
            found.EnsureVisible();
            if (expand)
                found.Expand();
            return true;
        }

        private static bool Under(string full, string folder)
        {
            return string.Equals(full, folder, StringComparison.OrdinalIgnoreCase)
                || full.StartsWith(folder + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        private void Fill(FOVTreeNode node)
        {
            if (node.Path == null || node.Nodes.Count != 1 || node.Nodes[0] is FOVTreeNode)
                return;
            node.Nodes.Clear();
            try
            {
                foreach (DirectoryInfo d in new DirectoryInfo(node.Path).GetDirectories())
                    if (ShowHiddenObjects || (d.Attributes & FileAttributes.Hidden) == 0)
                        node.Nodes.Add(new FOVTreeNode(d.Name, d.FullName));
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            Fill((FOVTreeNode)e.Node);
            base.OnBeforeExpand(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (fileView_ != null)
                fileView_.CurrentFolder = SelectedNode.Path ?? "";
        }

        /// <summary>Right click: a menu that reads the clicked folder again, unless PopupContextMenu cancels it.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            FOVTreeNode node = GetNodeAt(e.Location) as FOVTreeNode;
            if (e.Button != MouseButtons.Right || node == null || node.Path == null)
                return;
            PopupContextMenuEventArgs p = new PopupContextMenuEventArgs();
            if (PopupContextMenu != null)
                PopupContextMenu(this, p);
            if (!p.Cancel)
                new ContextMenuStrip { Items = { new ToolStripMenuItem("Refresh", null, (s, a) =>
                {
                    node.Collapse();
                    node.Nodes.Clear();
                    node.Nodes.Add(new TreeNode());
                    node.Expand();
                }) } }.Show(this, e.Location);
        }
    }
}
