/*
 * Code-behind for the licence user control, exported to MEF as a shared UserControl, which opens
 * licence hyperlinks outside the installer window.
 */
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace InstallerUI.Views
{
    /// <summary>
    /// Licence View Definition
    /// </summary>
    [Export("LicenceView", typeof(UserControl))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class LicenceView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LicenceView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The hyperlink's URI string goes to Process.Start, which on .NET Framework uses the
            // shell, so the system's default handler opens it.
            Process.Start(((System.Windows.Documents.Hyperlink)sender).NavigateUri.ToString());  
        }
    }
}
