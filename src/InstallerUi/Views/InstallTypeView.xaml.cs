/*
 * Code-behind for the install type user control; the constructor only loads its XAML markup, and
 * the class has no logic.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace InstallerUI.Views
{
    /// <summary>
    /// Install type selection View.
    /// </summary>
    public partial class InstallTypeView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public InstallTypeView()
        {
            InitializeComponent();
        }
    }
}
