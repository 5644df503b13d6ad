using System;
using System.IO;
using System.Windows.Forms;

namespace Cognex.Utilities
{
    public class Platform
    {
        private string OpenFileInitDir_;
        public string SaveFileInitDir_;

        public Platform()
        {
            WriteDriveFilter = "[a-zA-Z][:]+";
            OpenFileDefaultDir = @"C:\";
            SaveFileDefaultDir = OpenFileInitDir;
            FolderBrowserInitDir = OpenFileInitDir;
            FolderBrowserRootFolder = Environment.SpecialFolder.MyComputer;
            FolderBrowserInitDirForLargeFiles = OpenFileInitDir;
            WriteDriveFilterForLargeFiles = WriteDriveFilter;
        }

        /// <summary>
        /// Specifies the initial directory and filter to use when displaying OpenFileDialogs.
        /// In third-party context, OpenFileInitDir 'should' be set to OpenFileDefaultDir i.e. same as new <c> Platform() </c>
        /// Selecting a different filter would then produce 'unknown' file format exception since
        /// third-party product would not know about such a new format.
        /// </summary>
        public string OpenFileDefaultDir
        {
            get;
            set;
        }

        public string OpenFileInitDir
        {
            get
            {
                return ((OpenFileInitDir_ != null)
                        && Directory.Exists(OpenFileInitDir_)) 
                            ? OpenFileInitDir_
                            : OpenFileDefaultDir;
            }
            set { OpenFileInitDir_ = value; }
        }

        /// <summary>
        /// Specifies the initial directory and filter to use when displaying SaveFileDialogs.
        /// </summary>
        public string SaveFileDefaultDir
        {
            get;
            set;
        }

        public string SaveFileInitDir
        {
            get
            {
                return ((SaveFileInitDir_ != null)
                        && Directory.Exists(SaveFileInitDir_)) 
                            ? SaveFileInitDir_
                            : SaveFileDefaultDir;
            }
            set { SaveFileInitDir_ = value; }
        }

        /// <summary>
        /// Specifies a regular expression filter to use when checking for 
        /// a valid drive name.  This will exclude network drives.
        /// </summary>
        public string WriteDriveFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Use this filter to include additional writable locations such as 
        /// network locations and additional physical drives.  Locations that 
        /// match this filter as well as those that appear in the WriteDriveFilter 
        /// can still be used for large file writes.  However, drives that match 
        /// this filter must not be selectable via the WriteDriveFilter.  Generally
        /// setting this equal to the WriteDriveFilter works well.
        /// </summary>
        public string WriteDriveFilterForLargeFiles
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies the file path for the default folder to display in a file 
        /// save dialog box created by the platform.  This folder generally needs 
        /// to be writable from the machine and user configuration in which the 
        /// third-party product is running.
        /// </summary>
        public string FolderBrowserInitDir
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies the file path for the default folder to display in a file 
        /// save dialog box created by the platform when saving large image files.  
        /// This folder generally needs to be writable from the machine and user 
        /// configuration in which the third-party product is running.
        /// </summary>
        public string FolderBrowserInitDirForLargeFiles
        {
            get;
            set;
        }

        /// <summary>
        /// This allows control over the specifically defined root 
        /// for the folder brower dialog box created by the platform
        /// </summary>
        public Environment.SpecialFolder FolderBrowserRootFolder
        {
            get;
            set;
        }

        /// <summary>
        /// This allows control over the Image Import Functions that are 
        /// available by default to the third-party product.
        /// </summary>
        public RunnerPlatform RunnerPlatform
        {
            get;
            set;
        }

        public string DUAAgentServiceName
        {
            get { return "DUAgent"; }
        }

        public string[] ServicesToStop
        {
            get { return new string[] {DUAAgentServiceName}; }
        }
    }
}
