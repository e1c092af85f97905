/*
 * Code-behind for the system check user control; the constructor only loads its XAML markup, and
 * the class adds no behaviour.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace InstallerUI.Views
{
    /// <summary>
    /// System checker View.
    /// </summary>
    public partial class SystemCheckerView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SystemCheckerView()
        {
            InitializeComponent();
        }
    }
}
