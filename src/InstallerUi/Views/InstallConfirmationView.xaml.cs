/*
 * Code-behind for the install confirmation user control. It is exported to MEF under the contract
 * name "InstallConfirmationView" as a UserControl with shared creation, so every import of that
 * contract gets the same instance.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace InstallerUI.Views
{
    /// <summary>
    /// Install confirmation view.
    /// </summary>
    [Export("InstallConfirmationView", typeof(UserControl))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class InstallConfirmationView : System.Windows.Controls.UserControl
    {
        public InstallConfirmationView()
        {
            InitializeComponent();
        }

        private void TextBlock_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            System.Console.WriteLine("dawdawd");
        }
    }
}
