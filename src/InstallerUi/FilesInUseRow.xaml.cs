/*
 * A user control for one row of the files-in-use list, showing a path and a process name filled in
 * after construction through SetFilesInUse.
 */
using System.Windows;
using System.Windows.Controls;

namespace InstallerUI
{
    /// <summary>
    /// Interaction logic for FilesInUseRow.xaml
    /// </summary>
    public partial class FilesInUseRow : UserControl
    {
        /// <summary>
        /// main constructor for a files in use row
        /// </summary>
        public FilesInUseRow()
        {
            // Builds the PathName and FileProcess text blocks that SetFilesInUse writes to, so it
            // must run first.
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets information in the texboxes according to the path and process name given
        /// </summary>
        /// <param name="path">The path of the filename used to specify location of a process</param>
        /// <param name="filename">The process name of an .exe running (or paused).</param>
        public void SetFilesInUse(string path, string filename)
        {
            this.PathName.Text = path;
            this.FileProcess.Text = filename;
        }
    }
}
