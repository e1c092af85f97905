/*
 * Informational window with one handler, which closes it without setting any result.
 */
using System.Windows;

namespace InstallerUI
{
    /// <summary>
    /// Interaction logic for DowngradeDisabled.xaml
    /// </summary>
    public partial class DowngradeDisabled : Window
    {
        public DowngradeDisabled()
        {
            InitializeComponent();
        }
        
        private void CloseButtonHandler(object sender, RoutedEventArgs e)
        {
            // Closes the window the same way the title-bar close command does.
            SystemCommands.CloseWindow(this);
        }
    }
}
