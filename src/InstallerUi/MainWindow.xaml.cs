/*
 * Drives a Burn bootstrapper setup through WPF pages. The constructor subscribes to engine events
 * and starts detection. OnDetectBegin picks install, uninstall or repair. Button handlers then
 * step an index through one of two page lists and call Plan, and OnPlanComplete calls Apply.
 * Engine callbacks run on the window through Dispatcher.Invoke, which waits for the delegate, so a
 * Result set inside it reaches the engine. Shared flags carry requests between buttons and
 * callbacks: isPaused and goBack turn a cancel click into an Abort on the next progress callback,
 * and restartRequired with restartAllowed decide the restart at shutdown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Windows.Interop;
using Microsoft.Win32;
using System.Windows.Documents;
using System.Windows.Forms;
using InstallerUI.Properties;

namespace InstallerUI
{
    /// <summary>is the overall install step for page advancing</summary>
    internal enum InstallationStep
    {
        /// <summary>
        /// Before planning; in this step the close button asks for confirmation and then closes.
        /// </summary>
        Setup,
        /// <summary>
        /// The engine is running; in this step the close button only sets isPaused, so the next
        /// progress callback can abort.
        /// </summary>
        Progress,
        /// <summary>
        /// Execution succeeded; in this step the close button may ask about a restart before
        /// closing.
        /// </summary>
        Finished
    }

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>the bootstrapper application that runs this install</summary>
        public BootstrapperApplication Bootstrapper { get; private set; }

        /// <summary>should dante studio be launched after install</summary>
        private Boolean shouldLaunchDanteStudioAfterInstall = false;

        /// <summary>is the install currently paused for error handling</summary>
        private Boolean isPaused = false;
        
        /// <summary>are we going back a page in the installer</summary>
        private Boolean goBack = false;

        /// <summary>is the installer running silently</summary>
        private readonly Boolean isSilent;

        /// <summary>is a restart required after install</summary>
        private Boolean restartRequired = false;

        /// <summary>can the user restart the computer after install</summary>
        private Boolean restartAllowed = false;

        /// <summary>which operation we are doing install uninstall or change</summary>
        private LaunchAction launchAction;

        /// <summary>what step the install is on</summary>
        private InstallationStep installationStep;

        /// <summary>the pages shown in order during an install</summary>
        private readonly List<Grid> installPages;

        /// <summary>the pages shown in order during an uninstall or repair</summary>
        private readonly List<Grid> uninstallRepairPages;

        /// <summary>index of the page currently shown</summary>
        private int currentPageIndex;

        /// <summary>
        /// constructor for main window, subscribes to burn events at this point
        /// </summary>
        /// <param name="bootstrapper">the bootstrapper object to be used for this install</param>
        public MainWindow(BootstrapperApplication bootstrapper)
        {
            // Must run first, because InitializeComponent creates the page grids and controls used
            // below.
            InitializeComponent();

            // Page order for a fresh install; currentPageIndex indexes into this list whenever
            // launchAction is Install, so index 3 is the progress page.
            this.installPages = new List<Grid>() 
            { 
                UserAgreementPageGrid, 
                InstallLocationPageGrid, 
                SettingsPageGrid, 
                ProgressPageGrid, 
                FinishedPageGrid 
            };

            // Page order for uninstall and repair. The progress and finished grids are shared with
            // installPages, so the same controls sit at indexes 1 and 2 here and at 3 and 4 there.
            this.uninstallRepairPages = new List<Grid>() 
            {
                UninstallRepairPageGrid, 
                ProgressPageGrid, 
                FinishedPageGrid 
            };

            // Loads the licence text from the embedded resource; this needs only the controls, not
            // the bootstrapper.
            this.LoadUserAgreement();
            this.Bootstrapper = bootstrapper;

            // None and Embedded both count as silent, so no dialog is shown. restartAllowed starts
            // true here, so a restart the engine asks for is granted at shutdown without a prompt.
            if (this.Bootstrapper.Command.Display == Display.None || this.Bootstrapper.Command.Display == Display.Embedded)
            {
                this.isSilent = true;
                this.restartAllowed = true;
            }

            // All handlers are attached before Detect is called at the end of the constructor, so
            // every detection event already has a listener.
            this.Bootstrapper.DetectRelatedBundle += this.OnDetectRelatedBundle;
            this.Bootstrapper.DetectBegin += this.OnDetectBegin;
            this.Bootstrapper.PlanComplete += this.OnPlanComplete;
            this.Bootstrapper.ExecuteFilesInUse += this.OnExecuteFilesInUse;
            this.Bootstrapper.ExecuteComplete += this.OnExecuteComplete;
            this.Bootstrapper.ApplyComplete += this.OnApplyComplete;
            this.Bootstrapper.Shutdown += this.OnShutdown;
            this.Bootstrapper.Error += this.OnError;

            // Progress is tracked only in interactive runs. This handler is also the only place a
            // pending cancel becomes an Abort, so silent runs are never paused or cancelled from
            // the window.
            if (!this.isSilent)
            {
                this.Bootstrapper.ExecuteProgress += this.OnExecuteProgress;
            }

            // Every Close() in this class ends here, which stops the BootstrapperDispatcher.
            this.Closed += delegate (Object sender, EventArgs e)
            {
                CustomUI.BootstrapperDispatcher.InvokeShutdown();
            };

            // The InstallPath and DSStartup engine variables seed the controls, and any DSStartup
            // value other than "0" ticks the checkbox. The controls write back to the same
            // variables when they change.
            this.InstallLocationText.Text = Bootstrapper.Engine.StringVariables["InstallPath"];
            this.DSStartupCheckbox.IsChecked = Bootstrapper.Engine.StringVariables["DSStartup"] != "0";
            // Starts detection; OnDetectRelatedBundle and OnDetectBegin then decide what the
            // window shows.
            this.Bootstrapper.Engine.Detect();
        }

        /// <summary>
        /// Handles the detect related bundle event, and closees the program if there is a new version already installed
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void OnDetectRelatedBundle(Object sender, DetectRelatedBundleEventArgs e)
        {
            // Only a downgrade stops the run; other related bundles pass through without a result.
            // For a downgrade the result is set to Abort in both branches.
            if (e.Operation == RelatedOperation.Downgrade)
            {
                // Silent runs stop without a dialog. Interactive runs show the downgrade notice on
                // the window's thread and then close, which also stops the dispatcher through the
                // Closed handler.
                if (this.isSilent)
                {
                    CustomUI.BootstrapperDispatcher.InvokeShutdown();
                }
                else
                {
                    this.Dispatcher.Invoke(delegate ()
                    {
                        new DowngradeDisabled() { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
                        Close();
                    });
                }
                e.Result = Result.Abort;
            }
        }

        /// <summary>
        /// Event handler for when the program detects whether Dante Studio is installed or not, sets the launch action accordingly and advances to the correct page
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void OnDetectBegin(Object sender, DetectBeginEventArgs e)
        {
            // Runs on the window's thread because it shows pages. launchAction must be set here
            // before any NextPage call, since NextPage picks its page list from it.
            this.Dispatcher.Invoke(delegate ()
            {
                // With the product present, a requested action of Repair or Modify becomes Repair
                // and anything else becomes Uninstall, and index 0 of uninstallRepairPages is
                // shown. Otherwise the action is Install and index 0 of installPages is shown,
                // which matches currentPageIndex 0 either way.
                if (e.Installed)
                {
                    this.launchAction = this.Bootstrapper.Command.Action == LaunchAction.Repair || this.Bootstrapper.Command.Action == LaunchAction.Modify ? LaunchAction.Repair : LaunchAction.Uninstall;
                    UninstallRepairPageGrid.Visibility = Visibility.Visible;
                }
                else
                {
                    this.launchAction = LaunchAction.Install;
                    UserAgreementPageGrid.Visibility = Visibility.Visible;
                }

                // Interactive runs wait for a button to call Plan. Silent runs plan here at once,
                // which leads through OnPlanComplete to Apply.
                if (this.isSilent)
                {
                    this.Bootstrapper.Engine.Plan(this.launchAction);
                }
            });
        }

        /// <summary>
        /// Event handler for when the plan has been successfully created, begins applying whatever launchaction is set from detect
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void OnPlanComplete(Object sender, PlanCompleteEventArgs e)
        {
            // Status is an HRESULT, so any non-negative value counts as success; Apply gets
            // IntPtr.Zero as its parent window handle. A failed plan shows the failed page, or
            // closes a silent run, since nothing will be applied.
            if (e.Status >= 0)
            {
                Bootstrapper.Engine.Apply(IntPtr.Zero);
            }
            else
            {
                this.Dispatcher.Invoke(delegate ()
                {
                    if (this.isSilent)
                    {
                        this.Close();
                    }
                    else
                    {
                        this.FailurePage();
                    }
                });
            }
        }

        /// <summary>
        /// Launches an executable after creating a batch file in the temp folder that deletes itself after creating its associated process.
        /// Because bundles require administrator privileges to run, having one
        /// executing another exe outright will cause the UAC to prompt the user.
        /// To avoid this, you create a script that is not operating at elevated permissions which then starts the process you actually want
        /// </summary>
        /// <param name="executableName">what executable to launch</param>
        /// <param name="executablePath">path to the executable we are starting</param>
        private void LaunchExecutable(String executableName, String executablePath)
        {
            // The script name is fixed, so each call overwrites the same file in the temp folder.
            String tempPath = System.IO.Path.GetTempPath() + "AUDTMP.bat";
            StreamWriter tempFile = new StreamWriter(tempPath);
            // Example: executablePath C:\Apps\bin\ and executableName tool.exe give the lines cd
            // "C:\Apps\bin\" and start "" ".\tool.exe". The empty quoted argument fills start's
            // window-title slot; without it the quoted program path would be taken as the title.
            tempFile.WriteLine("cd \"" + executablePath + "\"");
            tempFile.WriteLine("start \"\" \".\\" + executableName + "\"");
            // %~f0 expands to the script's own full path, so the batch file deletes itself after
            // starting the program.
            tempFile.WriteLine("DEL \"%~f0\"");
            // The writer is flushed and closed before the script starts, so explorer.exe finds the
            // file complete and no longer held open.
            tempFile.Flush();
            tempFile.Close();
            // The script is handed to explorer.exe rather than run directly, and the hidden window
            // style asks for no visible console.
            Process.Start(new ProcessStartInfo()
            {
                FileName = "explorer.exe",
                Arguments = "\"" + tempPath + "\"",
                UseShellExecute = true,
                WindowStyle = ProcessWindowStyle.Hidden
            });
        }

        /// <summary>
        /// Event handler for when the installer detects files in use on the computer that it needs to edit when uninstalling or repairing
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void OnExecuteFilesInUse(Object sender, ExecuteFilesInUseEventArgs e)
        {
            // Runs on the window's thread because the dialog needs it. The result is set before
            // Invoke returns, so the engine sees the chosen answer.
            this.Dispatcher.Invoke(delegate ()
            {
                // Silent runs answer Ok without asking, the same answer ForceCloseApps gives.
                if (this.isSilent)
                {
                    e.Result = Result.Ok;
                }
                else
                {
                    FilesInUseAction action = this.ShowFilesInUse(e.Files);

                    // Maps each dialog choice to an engine result: ForceCloseApps to Ok,
                    // ManuallyCloseApps to Retry so the user can close programs first, Ignore to
                    // Ignore, and CancelInstallation to Abort.
                    switch (action)
                    {
                        case FilesInUseAction.ForceCloseApps:
                            e.Result = Result.Ok;
                            break;
                        case FilesInUseAction.ManuallyCloseApps:
                            e.Result = Result.Retry;
                            break;
                        case FilesInUseAction.Ignore:
                            e.Result = Result.Ignore;
                            break;
                        case FilesInUseAction.CancelInstallation:
                            e.Result = Result.Abort;
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Event handler for when the installer has progress in the install, updates the progress bar, and checks for a cancel window
        /// when an install is paused because you requested to exit the install
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void OnExecuteProgress(Object sender, ExecuteProgressEventArgs e)
        {
            // Subscribed only in interactive runs. Each callback updates the bar and also answers
            // a cancel request from CancelButtonProgressHandler or CloseButtonHandler, because
            // Result is how the window can stop the engine.
            this.Dispatcher.Invoke(delegate ()
            {
                // disable the cancel button when we are at 100% to avoid excess errors
                if (e.OverallPercentage == 100)
                {
                    this.CancelButtonProgress.IsEnabled = false;
                }

                // OverallPercentage runs from 0 to 100, which matches the bar's Minimum and
                // Maximum.
                ProcessProgressBar.Value = e.OverallPercentage;

                // A button click on the same thread sets isPaused. The confirmation dialog is
                // shown here, so the engine waits on this callback while the user decides.
                if (this.isPaused)
                {
                    if (this.ShowCancelWindow())
                    {
                        e.Result = Result.Abort;

                        // goBack is set when the click came from the progress page's Cancel
                        // button. After aborting, the window then returns one page, from progress
                        // at index 3 back to settings at 2 in an install. Otherwise the click came
                        // from the close button and the window closes.
                        if (this.goBack)
                        {
                            this.PreviousPage();
                        }
                        else
                        {
                            this.Close();
                        }
                    }
                    else
                    {
                        // Declined: the run carries on, so the cancel no longer asks to go back.
                        this.goBack = false;
                    }
                    // Cleared whatever the answer, so declining the dialog lets the run carry on
                    // and a later click can pause again.
                    this.isPaused = false;
                }
            });
        }

        /// <summary>
        /// Event handler for when the installation has completed, fills the finished page with relevant text and sets
        /// the correct progress page for the post-install confirmation page
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void OnExecuteComplete(Object sender, ExecuteCompleteEventArgs e)
        {
            // Runs on the window's thread. goBack is still set here when the user cancelled with
            // the Cancel button, and it is cleared at the end on every path.
            this.Dispatcher.Invoke(delegate ()
            {
                // After a cancel that went back a page, the step returns to Setup and the bar to
                // 0. The setup pages then behave as before, and a later Install starts from an
                // empty bar.
                if (goBack)
                {
                    this.installationStep = InstallationStep.Setup;
                    ProcessProgressBar.Value = 0;
                }
                else
                {
                    // Any non-zero status counts as failure and replaces the current page with the
                    // failed page.
                    if (e.Status != 0)
                    {
                        this.FailurePage();
                    }
                    else
                    {
                        // Success enables Continue and fills the progress and finished texts for
                        // the action. Uninstall and repair also hide the launch checkbox, and
                        // repair shows the restart notice.
                        if (this.launchAction == LaunchAction.Install)
                        {
                            ContinueButtonProgress.IsEnabled = true;
                            ProgressText.Text = "Install is complete, press Continue to finish.";
                        }
                        else if (this.launchAction == LaunchAction.Uninstall)
                        {
                            ContinueButtonProgress.IsEnabled = true;
                            ProgressText.Text = "Uninstall is complete, press Continue to finish.";
                            FinishedText.Text = "Dante Studio has been uninstalled from your computer";
                            LaunchDSCheckbox.Visibility = Visibility.Hidden;
                        }
                        else if (this.launchAction == LaunchAction.Repair)
                        {
                            ContinueButtonProgress.IsEnabled = true;
                            ProgressText.Text = "Repair is complete, press Continue to finish.";
                            FinishedText.Text = "Dante Studio has been repaired on your computer";
                            LaunchDSCheckbox.Visibility = Visibility.Hidden;
                            RepairRestartText.Visibility = Visibility.Visible;
                        }

                        if (this.launchAction == LaunchAction.Install || this.launchAction == LaunchAction.Repair)
                        {
                            // Starts this program from the bin folder of the chosen install
                            // location, using the batch-file route in LaunchExecutable.
                            LaunchExecutable("video_manager.exe", this.InstallLocationText.Text + "\\Dante Studio\\bin\\");
                        }

                        // From here the close button treats the run as finished and may ask about
                        // a restart.
                        this.installationStep = InstallationStep.Finished;
                    }
                }
                goBack = false;
            });
        }

        /// <summary>
        /// Event handler for when the overall install has completed, determines whether a restart is required after install
        /// and closes the program
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void OnApplyComplete(Object sender, ApplyCompleteEventArgs e)
        {
            // restartRequired is kept for the Continue and close buttons, which ask the user, and
            // for OnShutdown, which acts on it.
            this.Dispatcher.Invoke(delegate ()
            {
                this.restartRequired = e.Restart == ApplyRestart.RestartRequired; 
                
                // Silent runs have nobody to press Finish, so the window closes as soon as apply
                // completes.
                if (this.isSilent)
                {
                    this.Close();
                }
            });
        }

        /// <summary>
        /// Event handler for when the stub is shutting down, handles restart of the computer 
        /// and other arguments that can be given to the stub
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void OnShutdown(Object sender, ShutdownEventArgs e)
        {
            // A restart is requested only when the engine asked for one and restartAllowed is
            // true. restartAllowed is set in the constructor for silent runs, or when the user
            // agreed in the restart dialog.
            if (this.restartRequired && this.restartAllowed)
            {
                e.Result = Result.Restart;
            }
        }

        /// <summary>
        /// Event handler for when the installer throws an error, handles appropriate errors and cancels on error-free exits
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void OnError(Object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            // Runs on the window's thread so the error dialogs can be owned by it; the result is
            // set before Invoke returns.
            this.Dispatcher.Invoke(delegate ()
            {
                // Silent runs always abort on error.
                if (this.isSilent)
                {
                    e.Result = Result.Abort;
                    return;
                }

                // Messages containing "click Retry" count as retryable: a true answer from
                // ShowErrorWindow aborts and false retries. Any other message is shown without a
                // retry choice and aborts.
                if (e.ErrorMessage.Contains("click Retry"))
                {
                    e.Result = ShowErrorWindow(e.ErrorMessage) ? Result.Abort : Result.Retry;
                }
                else
                {
                    this.ShowErrorWindowWithoutRetry(e.ErrorMessage);
                    e.Result = Result.Abort;
                }
            });
        }

        /// <summary>
        /// minimizes the window
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void MinimizeButtonHandler(Object sender, RoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        /// <summary>
        /// closes the window, only if setup hasn't started or that we are at the finished page
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void CloseButtonHandler(Object sender, RoutedEventArgs e)
        {
            // installation step is setup so close normally
            if (this.installationStep == InstallationStep.Setup)
            {
                // Before execution starts there is nothing to abort in the engine, so confirming
                // simply closes the window.
                if (this.ShowCancelWindow())
                {
                    this.Close();
                }
            }
            // if on the finished page, check to see whether or not to restart or not
            else if (this.installationStep == InstallationStep.Finished)
            {
                // For install and repair, the restart dialog appears here only while the progress
                // page is still visible, that is, before Continue was pressed, because Continue
                // asks the same question on the way to the finished page.
                if (this.launchAction == LaunchAction.Install || this.launchAction == LaunchAction.Repair)
                {
                    if (this.restartRequired && this.ProgressPageGrid.Visibility == Visibility.Visible && this.ShowRestartRequiredWindow())
                    {
                        // Agreeing sets restartAllowed, so OnShutdown asks the engine for a
                        // restart.
                        this.restartAllowed = true;
                        this.Close();
                    }
                }
                this.Close();
            }
            // we are currently installing so pause the install to act accordingly on the progress event
            else
            {
                // While the engine runs, a close click only raises isPaused with goBack false. The
                // next progress callback then asks for confirmation and closes instead of stepping
                // back.
                this.isPaused = true;
            }
        }

        /// <summary>
        /// go next a page in the install based on which launchaction we are doing currently
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void DefaultContinueButtonHandler(Object sender, RoutedEventArgs e)
        {
            this.NextPage();
        }

        /// <summary>
        ///  go previous a page in the install based on which launchaction we are doing currently
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void DefaultBackButtonHandler(Object sender, RoutedEventArgs e)
        {
            this.PreviousPage();
        }

        /// <summary>
        /// handles the directory picker and if we select a good directory
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void BrowseDirectoryButtonHandler(Object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
            if (folderBrowser.ShowDialog().ToString() != String.Empty && folderBrowser.SelectedPath != "")
            {
                // The chosen folder goes both to the text block and to the InstallPath engine
                // variable, so the plan and the later launch paths use the same folder.
                this.InstallLocationText.Text = folderBrowser.SelectedPath;
                this.Bootstrapper.Engine.StringVariables["InstallPath"] = this.InstallLocationText.Text;
            }
        }

        /// <summary>
        /// handles the checkbox on the settings installer page that determines whether or not we want to run in startup
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void DSStartupCheckboxHandler(Object sender, RoutedEventArgs e)
        {
            // The engine variable holds the checkbox state as the string "1" or "0", the same
            // encoding the constructor reads back.
            if (this.DSStartupCheckbox.IsChecked.Value)
            {
                this.Bootstrapper.Engine.StringVariables["DSStartup"] = "1";
            }
            else
            {
                this.Bootstrapper.Engine.StringVariables["DSStartup"] = "0";
            }
        }

        /// <summary>
        /// handles the continue button on the settings page, which moves us into the progress page
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void ContinueButtonSettingsHandler(Object sender, RoutedEventArgs e)
        {
            // The page moves first, from settings (index 2) to progress (index 3). The step then
            // becomes Progress so the close button pauses instead of closing, and planning starts
            // the engine, which leads through OnPlanComplete to Apply.
            this.NextPage();
            this.installationStep = InstallationStep.Progress;
            this.Bootstrapper.Engine.Plan(LaunchAction.Install);
        }

        /// <summary>
        /// handles the cancel button on the progress page, pauses the current install to determine whether or not we want to continue install or cancel install or whatever else,
        /// we specify we want to go back here so that when cancel/exiting the program doesn't close the program and go back to setup instead
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void CancelButtonProgressHandler(Object sender, RoutedEventArgs e)
        {
            // Both flags are read only by the next OnExecuteProgress callback. goBack makes a
            // confirmed cancel return to the previous page instead of closing, and
            // OnExecuteComplete clears it again.
            this.goBack = true;
            this.isPaused = true;
        }

        /// <summary>
        /// handles the continue button on the progress page, throws the relevant restart window if this installation needs a restart
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void ContinueButtonProgressHandler(Object sender, RoutedEventArgs e)
        {
            // Continue is enabled only after a successful execution. For install and repair a
            // required restart is offered here, and agreeing sets restartAllowed before closing so
            // OnShutdown can request it.
            if (this.launchAction == LaunchAction.Install || this.launchAction == LaunchAction.Repair)
            {
                if (this.restartRequired && this.ShowRestartRequiredWindow())
                {
                    this.restartAllowed = true;
                    this.Close();
                }
            }
            // Moves from the progress page to the finished page: index 3 to 4 for install, 1 to 2
            // for uninstall or repair.
            this.NextPage();
        }

        /// <summary>
        /// handles the checkbox on the finished page that determines whether or not to launch dante studio on complete or not
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void LaunchDanteStudioCheckboxHandler(Object sender, RoutedEventArgs e)
        {
            // The choice is stored here and acted on only when Finish is pressed.
            this.shouldLaunchDanteStudioAfterInstall = this.LaunchDSCheckbox.IsChecked.Value;
        }

        /// <summary>
        /// handles the finished button at the end of the installer, checks to see if we want to launch dante studio and closes the program
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void FinishedButtonHandler(Object sender, RoutedEventArgs e)
        {
            // if "launch dante studio" has been checked, launch dante studio
            CustomUI.BootstrapperDispatcher.Invoke(delegate ()
            {
                // Starts the application's user interface from the chosen install location with
                // shell execution. The failed page's Close button also routes to this handler.
                if (this.shouldLaunchDanteStudioAfterInstall)
                {
                    Process.Start(new ProcessStartInfo()
                    {
                        FileName = this.InstallLocationText.Text + "\\Dante Studio\\bin\\ui\\Dante Studio.exe",
                        UseShellExecute = true
                    });
                }
            });
            // Closing ends the run through the Closed handler.
            this.Close();
        }

        /// <summary>
        /// handles the uninstall button on the welcome/prompt page when you detect Dante Studio is
        /// already installed on the computer
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void UninstallButtonHandler(Object sender, RoutedEventArgs e)
        {
            // a reboot is pending, so we need to restart the computer to get the correct result
            if (this.Bootstrapper.Command.Resume == ResumeType.RebootPending)
            {
                // restartAllowed becomes the user's answer, so OnShutdown restarts only if they
                // agreed.
                this.restartRequired = true;
                this.restartAllowed = this.ShowRestartRequiredWindow();
                this.Close();
                return;
            }

            // launchAction is set before NextPage so that the uninstall and repair list is used,
            // moving from index 0 to the progress page at 1. The progress texts are replaced
            // because that page is shared with install. The step becomes Progress, as for an
            // install, so the close button pauses instead of closing.
            this.launchAction = LaunchAction.Uninstall;
            this.ProgressTitleText.Text = "Uninstalling...";
            this.ProgressText.Text = "Please wait while Dante Studio is uninstalled on your computer.";
            this.NextPage();
            this.installationStep = InstallationStep.Progress;
            this.Bootstrapper.Engine.Plan(this.launchAction);
        }

        /// <summary>
        /// handles the repair button on the welcome/prompt page when you detect Dante Studio is 
        /// already installed on the computer
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the arguments that this event carries with it</param>
        private void RepairButtonHandler(Object sender, RoutedEventArgs e)
        {
            // Same sequence as uninstall but with the Repair action; OnExecuteComplete later uses
            // Repair to pick the finished texts and to start the program again.
            this.launchAction = LaunchAction.Repair;
            this.ProgressTitleText.Text = "Repairing...";
            this.ProgressText.Text = "Please wait while Dante Studio is being repaired.";
            this.NextPage();
            this.installationStep = InstallationStep.Progress;
            this.Bootstrapper.Engine.Plan(this.launchAction);
        }

        /// <summary>
        /// Shows the cancel window that asks if you are sure you want to cancel installation
        /// </summary>
        /// <returns>returns a boolean value of whether the user is sure they want to cancel or not</returns>
        private Boolean ShowCancelWindow()
        {
            // True means the user confirmed the cancel. The dialog is modal and owned by this
            // window, so an engine callback that calls it waits for the answer.
            return new CancelWindow() { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog().Value;
        }

        /// <summary>
        /// Shows the error window for retryable errors
        /// </summary>
        /// <param name="errorMessage">the error message specific for the error encountered</param>
        /// <returns>returns a boolean value of whether the user is sure they want to cancel or not</returns>
        private Boolean ShowErrorWindow(string errorMessage)
        {
            // True means abort and false means retry, as OnError reads it.
            ErrorWindow errorWindow = new ErrorWindow() { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            errorWindow.SetError(errorMessage);
            return errorWindow.ShowDialog().Value;
        }

        /// <summary>
        /// Shows the error window for non-retryable errors
        /// </summary>
        /// <param name="errorMessage">the error message specific for the error encountered</param>
        private void ShowErrorWindowWithoutRetry(String errorMessage)
        {
            // Shown modally; OnError sets Abort once the dialog closes.
            ErrorWindow errorWindow = new ErrorWindow() { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            errorWindow.SetErrorWithoutRetry(errorMessage);
            errorWindow.ShowDialog();
        }

        /// <summary>
        /// Shows the error window for files in use, for errors with file edit failures usually related to an exe running at the time of install
        /// </summary>
        /// <param name="filesInUse">the list of files that couldn't be accessed by the installer</param>
        /// <returns>returns the action chosen by the user as an enum value</returns>
        private FilesInUseAction ShowFilesInUse(IList<string> filesInUse)
        {
            // The list is handed to the dialog before it opens, and the choice is read from
            // FilesInUseUserAction after ShowDialog returns.
            ErrorWindow errorWindow = new ErrorWindow() { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            errorWindow.SetFilesInUse(filesInUse);
            errorWindow.ShowDialog();
            return errorWindow.FilesInUseUserAction;
        }

        /// <summary>
        /// Shows the restart required window that asks if you want to restart now or later
        /// </summary>
        /// <returns>returns a boolean value of whether the user wants to restart their computer now or later</returns>
        private Boolean ShowRestartRequiredWindow()
        {
            // True means restart now; callers then set restartAllowed and close.
            ErrorWindow errorWindow = new ErrorWindow() { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            errorWindow.SetRestartRequired();
            return errorWindow.ShowDialog().Value;
        }

        /// <summary>
        /// handles advancing a page in the install by checking our launchaction and incrementing the current page index
        /// </summary>
        private void NextPage()
        {
            // The list is chosen from launchAction, so the action must be set before stepping.
            // Example: Install at index 2 hides the settings grid, shows the progress grid and
            // leaves the index at 3.
            List<Grid> pageList = this.launchAction == LaunchAction.Install ? this.installPages : this.uninstallRepairPages;
            pageList[this.currentPageIndex].Visibility = Visibility.Hidden;
            pageList[this.currentPageIndex + 1].Visibility = Visibility.Visible;
            this.currentPageIndex++;
        }

        /// <summary>
        /// handles making the previous page in the install queueu visible by checking our launchaction and decrementing the current page index
        /// </summary>
        private void PreviousPage()
        {
            // Mirror of NextPage. Example: after a confirmed cancel during an install at index 3,
            // the progress grid is hidden, the settings grid is shown and the index becomes 2.
            List<Grid> pageList = this.launchAction == LaunchAction.Install ? this.installPages : this.uninstallRepairPages;
            pageList[this.currentPageIndex].Visibility = Visibility.Hidden;
            pageList[this.currentPageIndex - 1].Visibility = Visibility.Visible;
            this.currentPageIndex--;
        }

        /// <summary>
        /// hides the current page and shows the failure page when the installation did not succeed
        /// </summary>
        private void FailurePage()
        {
            // Hides whichever list page is showing and shows the failed grid, which belongs to
            // neither list; the index of -1 marks that no list page is current.
            List<Grid> list = this.launchAction == LaunchAction.Install ? this.installPages : this.uninstallRepairPages;
            list[this.currentPageIndex].Visibility = Visibility.Hidden;
            FailedPageGrid.Visibility = Visibility.Visible;
            this.currentPageIndex = -1;
        }

        /// <summary>
        /// this handles importing the license agreement file from the project's resources
        /// </summary>
        private void LoadUserAgreement()
        {
            // The resource name is the default namespace plus folder and file name, so renaming or
            // moving license.rtf changes it. The RTF is loaded into the rich text box through its
            // selection.
            var manifestResource = Assembly.GetExecutingAssembly().GetManifestResourceStream("InstallerUI.Resources.license.rtf");
            this.UserAgreementRText.Selection.Load(manifestResource, System.Windows.DataFormats.Rtf);
        }

        /// <summary>
        /// The Continue button on the licence page is enabled only while the acceptance box is
        /// ticked; the XAML starts it disabled.
        /// </summary>
        private void UserAgreementCheckboxHandler(Object sender, RoutedEventArgs e)
        {
            this.ContinueButtonUserAgreement.IsEnabled = this.UserAgreementCheckbox.IsChecked.Value;
        }
    }
}
