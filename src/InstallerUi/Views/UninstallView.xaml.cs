/*
 * Code-behind for the uninstall user control; the constructor only loads its XAML markup, and the
 * class adds no behaviour.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace InstallerUI.Views
{
    /// <summary>
    /// Uninstall View.
    /// </summary>
    public partial class UninstallView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public UninstallView()
        {
            InitializeComponent();
        }
    }
}
