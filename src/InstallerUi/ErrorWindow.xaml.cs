/*
 * One dialog offers four panels: error with retry, error without retry, files in use, and restart
 * required. Calling the matching Set method before showing it picks the panel, and each Set method
 * leaves only that panel visible. The handlers check which panel is visible to choose the outcome.
 * The error and restart panels report through DialogResult, and the files-in-use panel reports
 * through FilesInUseUserAction.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace InstallerUI
{
    public partial class ErrorWindow : Window
    {
        /// <summary>
        /// Assigned only by the files-in-use handlers, and it keeps its previous value when no
        /// option is checked.
        /// </summary>
        public FilesInUseAction FilesInUseUserAction
        {
            get;
            private set;
        } 

        public ErrorWindow()
        {
            InitializeComponent();
        }

        //
        // User clicked the cancel button on the dialog
        //
        private void CloseCancelButtonHandler(object sender, RoutedEventArgs e)
        {
            // The first visible panel in this order decides the result, and with the
            // error-without-retry panel showing no result is set.
            if (RestartRequiredGrid.Visibility == Visibility.Visible)
            {
                DialogResult = false;
            }
            else if (ErrorGrid.Visibility == Visibility.Visible)
            {
                // On the retry panel true is the cancel answer, and false comes from the retry
                // handler.
                DialogResult = true;
            }
            else if (FilesInUseGrid.Visibility == Visibility.Visible)
            {
                FilesInUseUserAction = FilesInUseAction.CancelInstallation;
            }

            SystemCommands.CloseWindow(this);
        }

        private void RetryButtonHandler(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            SystemCommands.CloseWindow(this);
        }

        public void SetError(string errorMessage)
        {
            ErrorGrid.Visibility = Visibility.Visible;
            ErrorGridWithoutRetry.Visibility = Visibility.Hidden;
            FilesInUseGrid.Visibility = Visibility.Hidden;
            RestartRequiredGrid.Visibility = Visibility.Hidden;

            ErrorMessageText.Text = errorMessage;
        }

        public void SetErrorWithoutRetry(string errorMessage)
        {
            ErrorGrid.Visibility = Visibility.Hidden;
            ErrorGridWithoutRetry.Visibility = Visibility.Visible;
            FilesInUseGrid.Visibility = Visibility.Hidden;
            RestartRequiredGrid.Visibility = Visibility.Hidden;
            ErrorTextWithoutRetry.Text = errorMessage;
        }

        public void SetFilesInUse(IList<string> filesInUse)
        {
            ErrorGrid.Visibility = Visibility.Hidden;
            ErrorGridWithoutRetry.Visibility = Visibility.Hidden;
            FilesInUseGrid.Visibility = Visibility.Visible;
            RestartRequiredGrid.Visibility = Visibility.Hidden;
            // A numeric first entry means (processId, name) pairs, and otherwise the name leads
            // each pair. This assumes the list has at least one entry.
            bool hasProcessIds = int.TryParse(filesInUse[0], out _);

            // Each pair is an entry in the list
            // for WixFilesInUse the pair is (processId, appname)
            // for WixApplication the pair is (appName, ""), so the name is the first of the pair
            for (int i=1; i < filesInUse.Count; i+=2)
            {
                // An empty name stops the loop, and an odd trailing entry is never reached. For
                // example, ["12","app","",""] adds "app (Process Id: 12)", then stops at i=3.
                if (filesInUse[hasProcessIds ? i : i-1] == "")
                {
                    break;
                }
                string item = hasProcessIds ?  filesInUse[i] + " (Process Id: " + filesInUse[i-1] + ")" : filesInUse[i-1];
                FilesInUseList.Items.Add(item);
            }
        }

        public void SetRestartRequired()
        {
            ErrorGrid.Visibility = Visibility.Hidden;
            ErrorGridWithoutRetry.Visibility = Visibility.Hidden;
            FilesInUseGrid.Visibility = Visibility.Hidden;
            RestartRequiredGrid.Visibility = Visibility.Visible;
        }

        private void OkButtonHandler(object sender, RoutedEventArgs e)
        {
            // The first checked option wins.
            if (ForceCloseOption.IsChecked == true)
            {
                FilesInUseUserAction = FilesInUseAction.ForceCloseApps;
            }
            else if (ManualyCloseOption.IsChecked == true)
            {
                FilesInUseUserAction = FilesInUseAction.ManuallyCloseApps;
            }
            else if (CloseInstallationOption.IsChecked == true)
            {
                FilesInUseUserAction = FilesInUseAction.CancelInstallation;
            }

            SystemCommands.CloseWindow(this);
        }

        private void OkRestartButtonHandler(object sender, RoutedEventArgs e)
        {
            // An unchecked option gives false, the same as cancelling on this panel.
            DialogResult = RestartNowOption.IsChecked.Value;
            SystemCommands.CloseWindow(this);
        }
    }
}
