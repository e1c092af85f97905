/*
 * Code-behind for the data service install user control; the constructor only loads its XAML
 * markup and nothing else runs here.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace InstallerUI.Views
{
    /// <summary>
    /// Install data service View.
    /// </summary>
    public partial class InstallDataServiceView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public InstallDataServiceView()
        {
            InitializeComponent();
        }
    }
}
