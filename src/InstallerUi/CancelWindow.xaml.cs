/*
 * Confirmation dialog whose button handlers hand the user's answer back through DialogResult,
 * which ShowDialog returns to the caller.
 */
using System.Windows;

namespace InstallerUI
{
    public partial class CancelWindow: Window
    {
        public CancelWindow()
        {
            InitializeComponent();
        }

        private void CloseNoButtonHandler(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void YesButtonHandler(object sender, RoutedEventArgs e)
        {
            // True is the confirming answer, and false comes from the other handler.
            DialogResult = true;
            Close();
        }
    }
}
