/*
 * Wraps a FlashDirectoryEntry so its name, length, attributes and modification time can be shown,
 * and gets an icon for it from Utility.GetIcon by file name. Setting FileName renames the
 * underlying entry.
 */
using System;
using System.Drawing;
using System.IO;

using Cognex.Utilities;

namespace Cognex.VS03
{
    public class FileNode
    {
        private FlashDirectoryEntry entry_;
        private DateTime modificationTime_;

        internal FileNode(FlashDirectoryEntry entry)
        {
            entry_ = entry;
            // ModTime is read once as a tick count, so later changes to the entry's ModTime are
            // not seen by ModificationTime.
            modificationTime_ = new DateTime(entry_.ModTime);
        }

        public string FileName
        {
            get { return entry_.Name; }
            set { entry_.Name = value; }
        }

        public int FileLength
        {
            get { return entry_.Length; }
        }

        public int FileAttributes
        {
            get { return entry_.Attributes; }
        }

        public DateTime ModificationTime
        {
            get { return modificationTime_; }
        }

        public Icon GetIcon(bool large, bool selected)
        {
            return Utility.GetIcon(FileName, large, selected);
        }

        public override string ToString()
        {
            return FileName;
        }
    }
}
