// Replacement for the maker's shell file operation wrapper: moves files (a NUL-separated list)
// into a folder with managed file calls, asking the owner window before it replaces a file.
using System;
using System.IO;
using System.Windows.Forms;

namespace Cognex.Cnx.Common
{
    public static class NativeMethods
    {
        public enum FO_Func { FO_MOVE = 1 }
    }

    public class InteropSHFileOperation
    {
        private readonly IWin32Window owner_;

        public NativeMethods.FO_Func wFunc;
        public string pFrom;
        public string pTo;

        public InteropSHFileOperation(IWin32Window owner)
        {
            owner_ = owner;
        }

        /// <summary>Moves each file of pFrom into the folder pTo (or onto the file pTo); false when cancelled or failed.</summary>
        public bool Execute()
        {
            foreach (string from in pFrom.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string to = Directory.Exists(pTo) ? Path.Combine(pTo, Path.GetFileName(from)) : pTo;
                try
                {
                    if (File.Exists(to))
                    {
                        DialogResult r = MessageBox.Show(owner_, "Replace " + to + "?", "", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (r == DialogResult.Cancel)
                            return false;
                        if (r == DialogResult.No)
                            continue;
                        File.Delete(to);
                    }
                    File.Move(from, to);
                }
                catch (Exception x)
                {
                    if (!(x is IOException || x is UnauthorizedAccessException))
                        throw;
                    MessageBox.Show(owner_, x.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }
    }
}
