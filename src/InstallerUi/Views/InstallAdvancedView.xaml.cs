/*
 * Code-behind for the advanced install user control; the constructor only loads the XAML markup
 * and the class adds no behaviour.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace InstallerUI.Views
{
    /// <summary>
    /// Install advanced view.
    /// </summary>
    public partial class InstallAdvancedView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public InstallAdvancedView()
        {
            InitializeComponent();
        }
    }
}
