/*
 * Code-behind for the update user control; the constructor only loads its XAML markup, and the
 * class has no logic.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace InstallerUI.Views
{
    /// <summary>
    /// Update View.
    /// </summary>
    public partial class UpdateView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public UpdateView()
        {
            InitializeComponent();
        }
    }
}
