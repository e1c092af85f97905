/*
 * Turns WiX Burn engine callbacks into screens and engine actions for the setup UI. The
 * constructor reads bundle variables into one shared Model, wires the detect, plan, apply and
 * execute handlers, and builds a map from package ID to display name. Detection handlers record
 * facts such as whether this build is installed, the highest related version, downgrade and
 * data-service flags. DetectComplete then uses those facts to pick the first screen and set engine
 * variables. Install, Uninstall and Repair set variables and ask the engine to plan; PlanComplete
 * starts Apply, whose progress, errors and result drive the progress, failed or succeeded screens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Xml;
using System.Xml.XPath;
using InstallerUI.Model;
using InstallerUi.Bootstrapper;
using InstallerUI.Resources;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Newtonsoft.Json;
using SystemCheckerHarness;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

namespace InstallerUI.ViewModels
{
    /// <summary>
    /// With the shared creation policy, every import of this view model in the container gets the
    /// same instance, so screens, commands and engine handlers all act on one _model and one set of
    /// dialog flags.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MainViewModel : BindableBase
    {
        private InstallerUIBootstrapper bootstrapper;
        private Engine engine;

        private DelegateCommand _dialogYesCommand;
        private DelegateCommand _dialogNoCommand;
        private DelegateCommand _dialogRetryCommand;
        private DelegateCommand _dialogIgnoreCommand;

        /// <summary>
        /// Screen view models are fetched from this container at the point of use instead of being
        /// held in fields; the screen chosen last is whatever was assigned to ViewModel.
        /// </summary>
        private CompositionContainer _container;
        /// <summary>
        /// The single state object passed to each screen through OnLoad. Detection handlers fill
        /// it, commands change it, and failure handlers add to ErrorString, so it carries data from
        /// detection to the chosen screen and from apply to the failed screen.
        /// </summary>
        private Model.Model _model;

        /// <summary>
        /// The constructor assigns the bootstrapper here so handlers can use it at once; MEF
        /// satisfies member imports after construction, so the exported IUIInteractionService
        /// replaces that value.
        /// </summary>
        [Import]
        private IUIInteractionService interactionService;

        public System.Windows.Input.ICommand DialogYesCommand { get => this._dialogYesCommand; }
        public System.Windows.Input.ICommand DialogNoCommand { get => this._dialogNoCommand; }
        public System.Windows.Input.ICommand DialogRetryCommand { get => this._dialogRetryCommand; }
        public System.Windows.Input.ICommand DialogIgnoreCommand { get => this._dialogIgnoreCommand; }

        /// <summary>
        /// Backs the cancel prompt; the setter also notifies DialogVisible, because that property
        /// is computed and has no setter of its own.
        /// </summary>
        private bool _cancelVisible = false;
        public bool CancelVisible
        {
            get => _cancelVisible;
            set
            {
                SetProperty(ref _cancelVisible, value);
                RaiseDialogVisible();
            }
        }

        /// <summary>
        /// Public because DialogVisible also depends on the current screen's CustomDialogVisible,
        /// and a change there reaches bindings only when this is called.
        /// </summary>
        public void RaiseDialogVisible() { OnPropertyChanged(nameof(DialogVisible)); }

        /// <summary>
        /// True while the cancel prompt, the files-in-use prompt or the current screen's own dialog
        /// is showing. A null ViewModel counts as no custom dialog, which matters before
        /// DetectComplete assigns the first screen.
        /// </summary>
        public bool DialogVisible { get => _cancelVisible || _filesInUseVisible || (this.ViewModel == null ? false : this.ViewModel.CustomDialogVisible); }

        /// <summary>
        /// Also acts as a handshake flag: ExecuteFilesInUse sets it and then waits until a dialog
        /// command clears it.
        /// </summary>
        private bool _filesInUseVisible = false;
        public bool FilesInUseVisible
        {
            get => _filesInUseVisible;
            set
            {
                SetProperty(ref _filesInUseVisible, value);
                RaiseDialogVisible();
            }
        }
        #region PackageIDString->DisplayString dictionary

        /// <summary>
        /// Filled once by BuildPackageIDToDisplayNameMap; read by GetDisplayNameFromPackageID for
        /// progress text and error lines.
        /// </summary>
        private Dictionary<string, string> IDToDisplayNameMap { get; set; }

        private const string BootstrapperAppDataFilename = "BootstrapperApplicationData.xml";
        private const string BootstrapperXMLNamespace = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";

        /// <summary>
        /// Reads the bundle's application data XML from the folder of the executing assembly and
        /// maps each package's Package attribute to its DisplayName attribute.
        /// </summary>
        private void BuildPackageIDToDisplayNameMap()
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            try
            {
                string filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), BootstrapperAppDataFilename);
                // DTD processing is prohibited and no resolver is set, so the parser loads no
                // external entities or documents while reading the file. CloseInput lets disposing
                // the reader close the file once it is read.
                XPathDocument appDataDoc;
                using (XmlReader appDataReader = XmlReader.Create(new StreamReader(filePath), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, CloseInput = true }))
                {
                    appDataDoc = new XPathDocument(appDataReader);
                }
                XPathNavigator appDataNav = appDataDoc.CreateNavigator();

                XmlNamespaceManager namespaceManager = new XmlNamespaceManager(appDataNav.NameTable);
                namespaceManager.AddNamespace("wix", BootstrapperXMLNamespace);

                // Only elements that carry both attributes are selected, so the two
                // SelectSingleNode calls below always find a node.
                string xPathExpression = "//wix:BootstrapperApplicationData/wix:WixPackageProperties[@DisplayName and @Package]";

                foreach (XPathNavigator packagePropertiesNav in appDataNav.Select(xPathExpression, namespaceManager))
                {
                    string packageID = packagePropertiesNav.SelectSingleNode("@Package", namespaceManager).Value;
                    string packageDisplayName = packagePropertiesNav.SelectSingleNode("@DisplayName", namespaceManager).Value;
                    // The indexer is used instead of Add, so a repeated package ID keeps its last
                    // display name rather than throwing.
                    map[packageID] = packageDisplayName;
                }
            }
            catch (Exception) { } // in case we can't get to the file we still want to be able to at least show the UI
            // The map is assigned after the catch. Entries read before a failure are kept, and a
            // missing or unreadable file leaves the map empty, so every lookup falls back to the
            // raw ID.
            IDToDisplayNameMap = map;
        }

        /// <summary>
        /// Returns the display name from the bundle data, or the ID itself when it is not mapped.
        /// For example, "AccountsCurrentBuild" is shown as is if no WixPackageProperties entry
        /// names it.
        /// </summary>
        public string GetDisplayNameFromPackageID(string packageID)
        {
            string displayName;
            if (!IDToDisplayNameMap.TryGetValue(packageID, out displayName))
            {
                displayName = packageID; // fall back to the package ID
            }
            return displayName;
        }

        #endregion

        /// <summary>
        /// Runs once per container, since the part is shared. It seeds the model from engine
        /// variables, creates the dialog commands and subscribes the engine handlers. It builds the
        /// display-name map last, before any handler can need it.
        /// </summary>
        [ImportingConstructor]
        public MainViewModel(
            InstallerUIBootstrapper bootstrapper, 
            Engine engine, 
            CompositionContainer container
        ) {
            this.bootstrapper = bootstrapper;
            this.interactionService = bootstrapper;
            this.engine = engine;
            this._container = container;

            _model = new Model.Model
            {
                Mode = InstallMode.INSTALL,
                EnableUpgrade = this.engine.StringVariables["ENABLEUPGRADE"] == "1",
                Version = new Version(this.engine.StringVariables["WixBundleVersion"]),
                SuppressAUCheck = this.engine.StringVariables["SUPPRESSAUCHECK"] == "1",
                CurrentBuildInstalled = false,
                CurrentBuildInstalledDSOnly = false,
                UpdatingPreviousPackage = false,
                UpdatingFrom = new Version(0, 0, 0, 0),
                ShowFailedHyperlink = true,
                ShowPriorUpdateLink = false,
            };

            // Sets the unversioned default install folder and start folder before any screen loads
            // the model.
            GetDefaultFolders(ref _model);

            // Confirms cancellation: it switches to the failed screen and then hides the prompt.
            // The ViewModel setter runs OnLoad, so the failed screen sees whatever ErrorString
            // holds at that moment.
            this._dialogYesCommand = new DelegateCommand(() =>
            {
                ViewModel = _container.GetExport<InstallFailedViewModel>().Value;
                CancelVisible = false;
            });

            // Declines cancellation: it only hides the prompt, and setup goes on from where it
            // was.
            this._dialogNoCommand = new DelegateCommand(() =>
            {
                CancelVisible = false;
            });

            // For FilesInUse
            this._dialogRetryCommand = new DelegateCommand(() =>
            {
                // The choice is stored before FilesInUseVisible is cleared, because the waiting
                // ExecuteFilesInUse loop reads IgnoreFilesInUse as soon as it sees the flag go
                // false.
                _model.IgnoreFilesInUse = false;
                FilesInUseVisible = false;
            });

            this._dialogIgnoreCommand = new DelegateCommand(() =>
            {
                // Same order as Retry: store Ignore first, then release the waiting engine
                // callback.
                _model.IgnoreFilesInUse = true;
                FilesInUseVisible = false;
            });

            // Installed tells whether this bundle itself is already registered on the machine.
            // DetectComplete uses it to choose the uninstall screen.
            bootstrapper.DetectBegin += (_, ea) => {
                LogEvent(nameof(bootstrapper.DetectBegin), ea);
                _model.CurrentBuildInstalled = ea.Installed;
            };

            bootstrapper.DetectRelatedBundle += (_, ea) => {
                LogEvent(nameof(bootstrapper.DetectRelatedBundle), ea);

                // Only upgrade, patch or update relations whose planned operation is a major
                // upgrade or minor update count as updating a previous package. Other relations
                // are only checked for a downgrade below.
                if (ea.RelationType == RelationType.Upgrade || ea.RelationType == RelationType.Patch || ea.RelationType == RelationType.Update)
                {
                    if (ea.Operation == RelatedOperation.MajorUpgrade || ea.Operation == RelatedOperation.MinorUpdate)
                    {
                        if (ea.Version > _model.UpdatingFrom)
                        {
                            _model.UpdatingFrom = ea.Version;
                        }

                        _model.UpdatingPreviousPackage = true;
                    }
                }

                // Combined with OR on the UI thread, so once any related bundle reports a
                // downgrade the flag stays true for the rest of the run.
                interactionService.RunOnUIThread(() => {
                    this.Downgrade |= ea.Operation == RelatedOperation.Downgrade;
                });
            };

            bootstrapper.DetectPackageComplete += (s, ea) => {
                LogEvent("DetectPackageComplete", ea);
                // Runs when the AccountsCurrentBuild package is not installed. If the bundle is
                // registered anyway, the installed build is recorded as data-service only.
                // Otherwise a present data service turns on DataServiceOnly for later planning.
                if (ea.PackageId == "AccountsCurrentBuild" && ea.State == PackageState.Absent)
                {
                    if (_model.CurrentBuildInstalled)
                    {
                        _model.CurrentBuildInstalledDSOnly = true;
                    }
                    else
                    { 
                        if (this.engine.StringVariables["CurrentDataService"] == "1")
                        {
                            this.engine.StringVariables["DataServiceOnly"] = "1";
                        }
                    }
                }
            };

            // Logs the event and hands off to DetectComplete, which chooses the first screen or
            // starts an automatic plan.
            bootstrapper.DetectComplete += (s, ea) =>
            {
                LogEvent(nameof(bootstrapper.DetectComplete), ea);
                this.DetectComplete(s, ea);
            };

            bootstrapper.PlanComplete += (_, ea) =>
            {
                LogEvent(nameof(bootstrapper.PlanComplete), ea);

                // Status is an HRESULT, so zero or positive means planning succeeded. Only then is
                // Apply started, with the main window handle as parent; on failure nothing is
                // applied.
                if (ea.Status >= 0)
                {
                    engine.Apply(interactionService.GetMainWindowHandle());
                }
            };

            // Sets Installing on the UI thread because bindings on this property must be raised
            // there.
            bootstrapper.ApplyBegin += (_, ea) => {
                LogEvent(nameof(bootstrapper.ApplyBegin));
                interactionService.RunOnUIThread(() => {
                    this.Installing = true;
                });
            };

            bootstrapper.ExecutePackageBegin += (_, ea) =>
            {
                LogEvent(nameof(bootstrapper.ExecutePackageBegin), ea);
                // The shared progress view model is fetched on the engine thread, but its
                // properties are set only through RunOnUIThread.
                var installProgressViewModel = _container.GetExport<InstallProgressViewModel>().Value;
                interactionService.RunOnUIThread(() =>
                {
                    installProgressViewModel.CurrentPackage = GetDisplayNameFromPackageID(ea.PackageId);
                });
            };

            bootstrapper.ExecutePackageComplete += (_, ea) =>
            {
                LogEvent(nameof(bootstrapper.ExecutePackageComplete), ea);
                var installProgressViewModel = _container.GetExport<InstallProgressViewModel>().Value;
                // don't break out of install due to individual package error, remember it though so that we can show
                // the failed screen later
                if (ea.Status != 0)
                {
                    // A failing package does not stop Apply; one line is added per failure. For
                    // example, status 1603 from a package displayed as "Client" adds "Client
                    // returned code 0x643".
                    _model.ErrorString += $"{GetDisplayNameFromPackageID(ea.PackageId)} returned code 0x{ea.Status.ToString("X")}\r\n";
                }
                interactionService.RunOnUIThread(() =>
                {
                    installProgressViewModel.CurrentPackage = string.Empty;
                });
            };
            
            // Runs on every progress tick, so each tick also writes a verbose log entry with the
            // serialized arguments.
            bootstrapper.ExecuteProgress += (_, ea) =>
            {
                LogEvent(nameof(bootstrapper.ExecuteProgress), ea);
                var installProgressViewModel = _container.GetExport<InstallProgressViewModel>().Value;

                interactionService.RunOnUIThread(() =>
                {
                    // LocalProgress is the current package's percentage and GlobalProgress the
                    // whole apply's percentage.
                    installProgressViewModel.LocalProgress = ea.ProgressPercentage;
                    installProgressViewModel.GlobalProgress = ea.OverallPercentage;
                });
            };

            bootstrapper.ApplyComplete += (_, ea) =>
            {
                LogEvent(nameof(bootstrapper.ApplyComplete), ea);

                interactionService.RunOnUIThread(() =>
                {
                    // Recorded for the succeeded or failed screen, which read it from the model
                    // when loaded.
                    _model.RestartRequired = ea.Restart == ApplyRestart.RestartRequired;

                    // Result screens are shown only in full UI; passive and quiet runs close and
                    // exit as soon as Apply completes.
                    if (this.bootstrapper.Command.Display == Display.Full)
                    {
                        if (ea.Status == 0)
                        {
                            ViewModel = _container.GetExport<InstallSucceededViewModel>().Value;
                        }
                        else
                        {
                            try
                            {
                                SystemChecker syschecker = new SystemChecker();
                                // The non-admin text is used only when no package error or engine
                                // error message was collected, so specific errors are never
                                // replaced by it.
                                if (!syschecker.UserIsAdmin())
                                {
                                    // explicitly warn about failing to install due to lack of admin.
                                    // could also check failure code here, but lets not assume bundle
                                    // errorcodes will correspond to wix standard codes
                                    if (string.IsNullOrEmpty(_model.ErrorString))
                                    {
                                        _model.ErrorString = Resource1.nonadmin_error;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure of the system checker is only logged; the failed
                                // screen is still shown below.
                                LogEvent($"SystemChecker threw exception: {ex.Message}");
                            }
                            ViewModel = _container.GetExport<InstallFailedViewModel>().Value;
                        }
                    }
                    else
                    {
                        // Without full UI there is no result screen to show, so the UI closes at
                        // once.
                        CloseUIAndExit();
                    }
                });
            };

            bootstrapper.ExecuteFilesInUse += (_, ea) =>
            {
                LogEvent(nameof(bootstrapper.ExecuteFilesInUse), ea);
                FilesInUseVisible = true;
                // This blocks the engine callback thread, polling once per second, until the Retry
                // or Ignore command clears the flag. The engine waits for the handler to return
                // before it acts on Result.
                while (FilesInUseVisible)
                {
                    Thread.Sleep(1000);
                }
                // Retry unless the user chose Ignore. The engine raises this event again if files
                // are still in use after a retry.
                ea.Result = _model.IgnoreFilesInUse ? Result.Ignore : Result.Retry;
            };

            bootstrapper.Error += (_, ea) =>
            {
                LogEvent(nameof(bootstrapper.Error), ea);
                // Engine error messages are added to the same text as package failure lines, one
                // per line, so the failed screen lists them all.
                _model.ErrorString += ea.ErrorMessage + "\r\n";
            };

            SetupEventHandlersForLogging();

            // Built last; detection and execute handlers that look up display names only fire
            // after construction.
            BuildPackageIDToDisplayNameMap();
        }

        #region Commands
        public void CloseUIAndExit()
        {
            bootstrapper.CloseUIAndExit();
        }

        /// <summary>
        /// Only records the request on the bootstrapper; nothing restarts from here.
        /// </summary>
        public void RequestRestart()
        {
            bootstrapper.RestartRequestedByUser = true;
        }

        /// <summary>
        /// Sets the engine variables the install plan depends on, then plans Install. PlanComplete
        /// starts Apply once planning succeeds.
        /// </summary>
        public void Install(Model.Model model)
        {
            if (model.Application == InstallApplication.DATASERVICE)
            {
                engine.StringVariables["DataServiceOnly"] = "1";
            }
            else
            {
                // having this turned on by default is "easy/lazy" approach rather than explicitly
                // disabling when appropriate, OK for 2.x -> 3.x where we can intercept
                if (model.EnableUpgrade == true)
                {
                    // This only ever sets the variable to "1". A value already present from the
                    // command line or detection stays as it is when the model's flag is false.
                    engine.StringVariables["ENABLEUPGRADE"] = "1";
                }

                if (bootstrapper.Command.Display == Display.Full)
                { 
                    // INSTALLDIR is taken from the model only in full UI; passive and quiet runs
                    // keep whatever value the variable already holds.
                    engine.StringVariables["INSTALLDIR"] = model.InstallFolder;
                }
            }
            engine.Plan(LaunchAction.Install);
        }

        public void Uninstall(Model.Model model)
        {
            // Plans the uninstall with no extra variables; PlanComplete applies it.
            engine.Plan(LaunchAction.Uninstall);
        }

        public void Repair(Model.Model model)
        {
            if (_model.Application == InstallApplication.DATASERVICE)
            {
                engine.StringVariables["DataServiceOnly"] = "1";
            }
            // DataServiceOnly must be set before Plan so the repair plan is built with it.
            engine.Plan(LaunchAction.Repair);
        }
        #endregion

        #region UI-related

        /// <summary>
        /// Static, so other code can reset folders on any model. With versioned true and model
        /// major version 7, the folder becomes the resource format followed by " v7", placed under
        /// Program Files (x86).
        /// </summary>
        public static void GetDefaultFolders(ref Model.Model model, bool versioned=false)
        {
            string defaultInstallFolderFormatString = Resource1.default_installfolder_format;
            if (versioned)
            {
                defaultInstallFolderFormatString = $"{defaultInstallFolderFormatString} v{model.Version.Major}";
            }
            model.InstallFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), defaultInstallFolderFormatString);
            model.StartFolder = Resource1.default_startfolder;
        }

        private ViewModelBase _viewModel;
        /// <summary>
        /// Every assignment runs OnLoad with the shared model, even when the same shared instance
        /// is assigned again, so a screen re-reads the model each time it is chosen.
        /// </summary>
        public ViewModelBase ViewModel
        {
            get => _viewModel;
            set
            {
                SetProperty(ref _viewModel, value);
                _viewModel.OnLoad(_model);
            }
        }

        /// <summary>
        /// Subscribes log-only handlers for the engine events not handled in the constructor, so
        /// each of them writes a verbose "EVENT:" line, with serialized arguments where the handler
        /// passes them.
        /// </summary>
        private void SetupEventHandlersForLogging()
        {
            bootstrapper.Startup              += (_, ea) => { LogEvent(nameof(bootstrapper.Startup)); };
            bootstrapper.Shutdown             += (_, ea) => { LogEvent(nameof(bootstrapper.Shutdown)); };
            bootstrapper.SystemShutdown       += (_, ea) => { LogEvent(nameof(bootstrapper.SystemShutdown), ea); };

            bootstrapper.DetectCompatiblePackage  += (_, ea) => { LogEvent(nameof(bootstrapper.DetectCompatiblePackage), ea); };
            bootstrapper.DetectForwardCompatibleBundle += (_, ea) => { LogEvent(nameof(bootstrapper.DetectForwardCompatibleBundle), ea); };
            bootstrapper.DetectMsiFeature         += (_, ea) => { LogEvent(nameof(bootstrapper.DetectMsiFeature), ea); };
            bootstrapper.DetectPackageBegin       += (_, ea) => { LogEvent(nameof(bootstrapper.DetectPackageBegin), ea); };
            bootstrapper.DetectPriorBundle        += (_, ea) => { LogEvent(nameof(bootstrapper.DetectPriorBundle), ea); };
            bootstrapper.DetectRelatedMsiPackage  += (_, ea) => { LogEvent(nameof(bootstrapper.DetectRelatedMsiPackage), ea); };
            bootstrapper.DetectTargetMsiPackage   += (_, ea) => { LogEvent(nameof(bootstrapper.DetectTargetMsiPackage), ea); };
            bootstrapper.DetectUpdate             += (_, ea) => { LogEvent(nameof(bootstrapper.DetectUpdate), ea); };
            bootstrapper.DetectUpdateBegin        += (_, ea) => { LogEvent(nameof(bootstrapper.DetectUpdateBegin), ea); };
            bootstrapper.DetectUpdateComplete     += (_, ea) => { LogEvent(nameof(bootstrapper.DetectUpdateComplete), ea); };

            bootstrapper.Elevate                  += (_, ea) => { LogEvent(nameof(bootstrapper.Elevate), ea); };

            bootstrapper.ExecuteBegin             += (_, ea) => { LogEvent(nameof(bootstrapper.ExecuteBegin), ea); };
            bootstrapper.ExecuteComplete          += (_, ea) => { LogEvent(nameof(bootstrapper.ExecuteComplete), ea); };
            bootstrapper.ExecuteMsiMessage        += (_, ea) => { LogEvent(nameof(bootstrapper.ExecuteMsiMessage), ea); };
            bootstrapper.ExecutePatchTarget       += (_, ea) => { LogEvent(nameof(bootstrapper.ExecutePatchTarget), ea); };

            bootstrapper.LaunchApprovedExeBegin   += (_, ea) => { LogEvent(nameof(bootstrapper.LaunchApprovedExeBegin)); };
            bootstrapper.LaunchApprovedExeComplete+= (_, ea) => { LogEvent(nameof(bootstrapper.LaunchApprovedExeComplete), ea); };

            bootstrapper.PlanBegin                += (_, ea) => { LogEvent(nameof(bootstrapper.PlanBegin), ea); };
            bootstrapper.PlanCompatiblePackage    += (_, ea) => { LogEvent(nameof(bootstrapper.PlanCompatiblePackage), ea); };
            bootstrapper.PlanMsiFeature           += (_, ea) => { LogEvent(nameof(bootstrapper.PlanMsiFeature), ea); };
            bootstrapper.PlanPackageBegin         += (_, ea) => { LogEvent(nameof(bootstrapper.PlanPackageBegin), ea); };
            bootstrapper.PlanPackageComplete      += (_, ea) => { LogEvent(nameof(bootstrapper.PlanPackageComplete), ea); };
            bootstrapper.PlanRelatedBundle        += (_, ea) => { LogEvent(nameof(bootstrapper.PlanRelatedBundle), ea); };
            bootstrapper.PlanTargetMsiPackage     += (_, ea) => { LogEvent(nameof(bootstrapper.PlanTargetMsiPackage), ea); };

            bootstrapper.Progress                 += (_, ea) =>  { LogEvent(nameof(bootstrapper.Progress), ea); };

            bootstrapper.RegisterBegin            += (_, ea) => { LogEvent(nameof(bootstrapper.RegisterBegin)); };
            bootstrapper.RegisterComplete         += (_, ea) => { LogEvent(nameof(bootstrapper.RegisterComplete), ea); };

            bootstrapper.ResolveSource            += (_, ea) => { LogEvent(nameof(bootstrapper.ResolveSource), ea); };

            bootstrapper.RestartRequired          += (_, ea) => { LogEvent(nameof(bootstrapper.RestartRequired), ea); };

            bootstrapper.UnregisterBegin          += (_, ea) => { LogEvent(nameof(bootstrapper.UnregisterBegin), ea); };
            bootstrapper.UnregisterComplete       += (_, ea) => { LogEvent(nameof(bootstrapper.UnregisterComplete), ea); };
        }

        private InstallationState StateValue;

        /// <summary>
        /// Change notification is raised only when the value actually changes; DetectComplete sets
        /// it to Present, Update or Absent.
        /// </summary>
        public InstallationState State
        {
            get
            {
                return this.StateValue;
            }

            set
            {
                if (this.StateValue != value)
                {
                    this.StateValue = value;
                    this.OnPropertyChanged("State");
                }
            }
        }

        #region Downgrade Property

        private bool DowngradeValue;

        /// <summary>
        /// Set only by DetectRelatedBundle and never reset here; DetectComplete refuses to go on
        /// while it is true.
        /// </summary>
        public bool Downgrade
        {
            get
            {
                return this.DowngradeValue;
            }

            set
            {
                if (value != this.DowngradeValue)
                {
                    this.DowngradeValue = value;
                    this.OnPropertyChanged("Downgrade");
                }
            }
        }
        #endregion
        #region Installing Property

        private bool InstallingValue;

        /// <summary>
        /// Set true on ApplyBegin; the setter raises a notification only on a real change.
        /// </summary>
        public bool Installing
        {
            get
            {
                return this.InstallingValue;
            }

            set
            {
                if (value != this.InstallingValue)
                {
                    this.InstallingValue = value;
                    this.OnPropertyChanged("Installing");
                }
            }
        }
        #endregion

        /// <summary>
        /// Chooses what happens after detection. A silent uninstall goes to the progress screen. On
        /// success, a downgrade is refused; otherwise the uninstall, update, failed, licence or
        /// system-check screen is chosen from the model and engine variables. Layout or
        /// non-interactive runs are then planned at once.
        /// </summary>
        public void DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            // Auto-plan for uninstall without UI
            if (LaunchAction.Uninstall == this.bootstrapper.Command.Action && this.bootstrapper.Command.Display != Display.Full)
            {
                this.engine.Log(LogLevel.Verbose, "Invoking automatic plan for uninstall");
                // Sets the mode before assigning the progress screen, so its OnLoad sees
                // UNINSTALL. The return skips the automatic plan block at the end.
                _model.Mode = InstallMode.UNINSTALL;
                ViewModel = _container.GetExport<InstallProgressViewModel>().Value;
                return;
            }

            // A negative status means detection failed; then no screen is chosen and nothing is
            // planned here.
            if (0 <= e.Status)
            {
                if (this.Downgrade) // we shall not do the downgrade.
                {
                    string msg = "Sorry, we do not support downgrades.";
                    this.engine.Log(LogLevel.Verbose, msg);
                    if (this.bootstrapper.Command.Display == Display.Full)
                    {
                        // Only full UI can show a message box; other display modes only log it.
                        interactionService.ShowMessageBox(msg);
                    }
                    // Every display mode exits without the automatic plan below.
                    interactionService.CloseUIAndExit();
                    return;
                }
                else
                {
                    // The screen choice and State changes run on the UI thread, because ViewModel
                    // and State raise bindings.
                    interactionService.RunOnUIThread(() =>
                    {
                        if (_model.CurrentBuildInstalled)
                        {
                            // This exact bundle is already installed, so the first screen is the
                            // uninstall screen.
                            this.State = InstallationState.DetectedPresent;
                            ViewModel = _container.GetExport<UninstallViewModel>().Value;
                        }
                        else
                        {
                            // The update path is taken when the highest related version has the
                            // same major number as this bundle, or a data service is present. For
                            // example, bundle 3.4 over related 3.1 updates; over related 2.9 it
                            // falls through to a fresh install, unless CurrentDataService is "1".
                            if (_model.UpdatingFrom.Major == _model.Version.Major || this.engine.StringVariables["CurrentDataService"] == "1")
                            {
                                this.State = InstallationState.DetectedUpdate;
                                bool bNoErrors = true;
                                if (this.engine.StringVariables["PatchTargetsSpecificBuild"] == "1")
                                {
                                    var BuildPatchTargetsVersion = this.engine.VersionVariables["SpecificBuildTarget"];
                                    if (_model.UpdatingFrom != BuildPatchTargetsVersion)
                                    {
                                        this.LogEvent($"This update only applies to {BuildPatchTargetsVersion}.");
                                        _model.ErrorString = $"Before installing v{_model.Version.Major}.{_model.Version.Minor}, you must first install v{BuildPatchTargetsVersion.Major}.{BuildPatchTargetsVersion.Minor}";
                                        _model.ShowFailedHyperlink = false;
                                        _model.ShowPriorUpdateLink = true;
                                        bNoErrors = false;
                                    }

                                    // A client-only update is refused when only the data service
                                    // is installed, meaning CurrentDataService is "1" and
                                    // CurrentAccounts is not. The second check overwrites any
                                    // ErrorString set by the first.
                                    if (this.engine.StringVariables["PatchTargetsClientOnly"] == "1"
                                        && this.engine.StringVariables["CurrentDataService"] == "1"
                                        && this.engine.StringVariables["CurrentAccounts"] != "1")
                                    {
                                        this.LogEvent("Client Only update. Not for data service only installations.");
                                        _model.ErrorString = "This update only applies to client installations. This machine is using a data service only installation and does not require this update";
                                        _model.ShowFailedHyperlink = false;
                                        bNoErrors = false;
                                    }
                                }

                                if (bNoErrors)
                                {
                                    ViewModel = _container.GetExport<UpdateViewModel>().Value;
                                    // A data service without the client means the update applies
                                    // to the data service only, so the flag is set for planning.
                                    if (this.engine.StringVariables["CurrentDataService"] == "1" &&
                                        this.engine.StringVariables["CurrentAccounts"] != "1")
                                    {
                                        this.engine.StringVariables["DataServiceOnly"] = "1";
                                    }

                                    if (this.engine.StringVariables["DataServiceOnly"] != "1")
                                    {
                                        // When updating the client, the model's folder follows the
                                        // detected installed location, if the engine has that
                                        // variable, instead of the default.
                                        if (this.engine.StringVariables.Contains("CurrentAccountsLocation"))
                                        {
                                            _model.InstallFolder = this.engine.StringVariables["CurrentAccountsLocation"];
                                        }
                                    }
                                    else
                                    {
                                        // Data-service-only updates switch the model's
                                        // application, which Install later turns back into the
                                        // DataServiceOnly variable.
                                        _model.Application = InstallApplication.DATASERVICE;
                                    }
                                }
                                else
                                {
                                    // At least one patch-target check failed, so the failed screen
                                    // shows the ErrorString set above.
                                    ViewModel = _container.GetExport<InstallFailedViewModel>().Value;
                                }
                            }
                            else
                            { // Installing: False, Updating: False
                              // set up application
                                if (this.engine.StringVariables["DataServiceOnly"] == "1")
                                {
                                    // DataServiceOnly may already have been set by
                                    // DetectPackageComplete; mirror it into the model so Install
                                    // keeps it.
                                    _model.Application = InstallApplication.DATASERVICE;
                                }
                                this.State = InstallationState.DetectedAbsent;


                                // The requirement values come from resources and are passed to
                                // SystemChecker as named constraints.
                                Dictionary<string, string> constraints = new Dictionary<string, string>();
                                constraints.Add("Minimum RAM", Resource1.minimum_ram);
                                constraints.Add("Minimum RAM 64", Resource1.minimum_ram_64);
                                constraints.Add("Minimum CPU", Resource1.minimum_cpu);
                                constraints.Add("Minimum HDD", Resource1.minimum_hdd);

                                // work out upgrade info
                                string UpgradeSourceFolder = string.Empty;
                                // Checks run from v23 down to v16 and each match overwrites the
                                // one before, so the lowest detected version wins. With
                                // AccountsV23 and AccountsV20 both "1", UpgradeVersion ends as 20
                                // with the V20 location.
                                int UpgradeVersion = 0;

                                if (this.engine.StringVariables["AccountsV23"] == "1")
                                {
                                    UpgradeVersion = 23;
                                    UpgradeSourceFolder = this.engine.StringVariables["AccountsV23Location"];
                                }
                                if (this.engine.StringVariables["AccountsV22"] == "1")
                                {
                                    UpgradeVersion = 22;
                                    UpgradeSourceFolder = this.engine.StringVariables["AccountsV22Location"];
                                }
                                if (this.engine.StringVariables["AccountsV21"] == "1")
                                {
                                    UpgradeVersion = 21;
                                    UpgradeSourceFolder = this.engine.StringVariables["AccountsV21Location"];
                                }
                                if (this.engine.StringVariables["AccountsV20"] == "1")
                                {
                                    UpgradeVersion = 20;
                                    UpgradeSourceFolder = this.engine.StringVariables["AccountsV20Location"];
                                }
                                if (this.engine.StringVariables["AccountsV19"] == "1")
                                {
                                    UpgradeVersion = 19;
                                    UpgradeSourceFolder = this.engine.StringVariables["AccountsV19Location"];
                                }
                                if (this.engine.StringVariables["AccountsV18"] == "1")
                                {
                                    UpgradeVersion = 18;
                                    UpgradeSourceFolder = this.engine.StringVariables["AccountsV18Location"];
                                }
                                if (this.engine.StringVariables["AccountsV17"] == "1")
                                {
                                    UpgradeVersion = 17;
                                    UpgradeSourceFolder = this.engine.StringVariables["AccountsV17Location"];
                                }
                                if (this.engine.StringVariables["AccountsV16"] == "1")
                                {
                                    UpgradeVersion = 16;
                                    UpgradeSourceFolder = this.engine.StringVariables["AccountsV16Location"];
                                }

                                // Upgrade details are recorded only when a location was found, so
                                // a flagged version with an empty location counts as no upgrade.
                                if (!String.IsNullOrEmpty(UpgradeSourceFolder))
                                {
                                    this.engine.NumericVariables["UPGRADEVERSION"] = UpgradeVersion;
                                    _model.UpgradeVersion = UpgradeVersion;
                                    _model.UpgradeFolder = UpgradeSourceFolder;
                                }

                                // check system constraints
                                ProductConstraints productConstraints = new ProductConstraints(constraints);
                                try
                                {
                                    SystemChecker syschecker = new SystemChecker();
                                    // A failed check puts the checker's messages on the shared
                                    // system-check view model; a passed check moves to the licence
                                    // screen.
                                    if (!syschecker.CheckSystem(productConstraints))
                                    {
                                        _container.GetExport<SystemCheckerViewModel>().Value.Messages = syschecker.SystemCheckMessages();
                                        ViewModel = _container.GetExport<SystemCheckerViewModel>().Value;
                                    }
                                    else
                                    {
                                        ViewModel = _container.GetExport<LicenceViewModel>().Value;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    this.LogEvent($"SystemChecker threw exception: {ex.Message}");
                                    // If the checker throws, a single warning that the
                                    // requirements could not be verified is put on the
                                    // system-check view model in place of its results.
                                    SystemCheckerViewModel v = _container.GetExport<SystemCheckerViewModel>().Value;
                                    List<SystemCheckMessage> messageList = new List<SystemCheckMessage>();
                                    messageList.Add(new SystemCheckMessage(SystemCheckMessage.SysCheckMessageType.Warning, "Unable to verify if your system meets the minium requirments to run this software."));
                                    v.Messages = messageList;
                                    ViewModel = v;
                                }
                            }
                        }
                    });
                }


                // For both the test-based bootstrapper harness and those running bundles with some other bootstrapper UI, kick off an automatic plan if not in full UI mode.
                if (this.bootstrapper.Command.Action == LaunchAction.Layout)
                {
                    // Layout is checked first, so a layout request plans Layout in any display
                    // mode instead of Install.
                    this.engine.Plan(LaunchAction.Layout); // Auto-plan the layout
                }
                else if (this.bootstrapper.Command.Display != Display.Full)
                {
                    this.engine.Log(LogLevel.Verbose, "Invoking automatic plan for non-interactive mode.");
                    // Without full UI no screen will ask the user, so Install is planned here and
                    // PlanComplete then applies it.
                    this.engine.Plan(LaunchAction.Install);
                }
            }
        }

        /// <summary>
        /// Writes one verbose engine log line per event. When arguments are given they are
        /// serialized to JSON with Json.NET, so every public property of the event data appears in
        /// the log.
        /// </summary>
        private void LogEvent(string eventName, EventArgs arguments = null)
        {
            this.engine.Log(LogLevel.Verbose,
                            arguments == null
                                ? $"EVENT: {eventName}"
                                : $"EVENT: {eventName} ({JsonConvert.SerializeObject(arguments)})"
            );
        }

        /// <summary>
        /// Returns true when the chosen install folder equals the recorded location of a detected
        /// older version. In that case it also sets UPGRADEVERSION and the model's upgrade fields
        /// to that version and folder, for an in-place upgrade.
        /// </summary>
        public bool DoesSelectedInstallFolderContainPreviousVersion()
        {
            // set the upgrade version if we are upgrading in place (e.g. old version is the same AND we are keeping the old version.
            bool result = false;
            int resultVersion = 0;

            // make sure that last character is a separator!
            string selectedFolder = _model.InstallFolder.ToLower();
            // Normalized to lower case with a trailing backslash before comparing. For example
            // "C:\Apps\Ledger" becomes "c:\apps\ledger\", which matches a stored location
            // "C:\Apps\Ledger\" but not "C:\Apps\Ledger".
            if (!selectedFolder.EndsWith("\\"))
            {
                selectedFolder += "\\";
            }

            engine.Log(LogLevel.Verbose, "DoesSelectedInstallFolderContainPreviousVersion checking " + selectedFolder);
            // Unlike DetectComplete, checks go from v23 down and stop at the first match, so the
            // newest version whose folder matches wins.
            if (this.engine.StringVariables["AccountsV23"] == "1")
            {
                this.engine.Log(LogLevel.Verbose, "DoesSelectedInstallFolderContainPreviousVersion checking 23 " + this.engine.StringVariables["AccountsV23Location"].ToLower());
                result = (this.engine.StringVariables["AccountsV23Location"].ToLower() == selectedFolder);
                if (result)
                    { resultVersion = 23; }
            }
            if (!result && this.engine.StringVariables["AccountsV22"] == "1")
            {
                this.engine.Log(LogLevel.Verbose, "DoesSelectedInstallFolderContainPreviousVersion checking 22 " + this.engine.StringVariables["AccountsV22Location"].ToLower());
                result = (this.engine.StringVariables["AccountsV22Location"].ToLower() == selectedFolder);
                if (result)
                    { resultVersion = 22; }
            }
            if (!result && this.engine.StringVariables["AccountsV21"] == "1")
            {
                this.engine.Log(LogLevel.Verbose, "DoesSelectedInstallFolderContainPreviousVersion checking 21 " + this.engine.StringVariables["AccountsV21Location"].ToLower());
                result = (this.engine.StringVariables["AccountsV21Location"].ToLower() == selectedFolder);
                if (result)
                    { resultVersion = 21; }
            }
            if (!result && this.engine.StringVariables["AccountsV20"] == "1")
            {
                this.engine.Log(LogLevel.Verbose, "DoesSelectedInstallFolderContainPreviousVersion checking 20 " + this.engine.StringVariables["AccountsV20Location"].ToLower());
                result = (this.engine.StringVariables["AccountsV20Location"].ToLower() == selectedFolder);
                if (result)
                    { resultVersion = 20; }
            }
            if (!result && this.engine.StringVariables["AccountsV19"] == "1")
            {
                this.engine.Log(LogLevel.Verbose, "DoesSelectedInstallFolderContainPreviousVersion checking 19 " + this.engine.StringVariables["AccountsV19Location"].ToLower());
                result = (this.engine.StringVariables["AccountsV19Location"].ToLower() == selectedFolder);
                if (result)
                    { resultVersion = 19; }
            }
            if (!result && this.engine.StringVariables["AccountsV18"] == "1")
            {
                this.engine.Log(LogLevel.Verbose, "DoesSelectedInstallFolderContainPreviousVersion checking 18 " + this.engine.StringVariables["AccountsV18Location"].ToLower());
                result = (this.engine.StringVariables["AccountsV18Location"].ToLower() == selectedFolder);
                if (result)
                    { resultVersion = 18; }
            }
            if (!result && this.engine.StringVariables["AccountsV17"] == "1")
            {
                this.engine.Log(LogLevel.Verbose, "DoesSelectedInstallFolderContainPreviousVersion checking 17 " + this.engine.StringVariables["AccountsV17Location"].ToLower());
                result = (this.engine.StringVariables["AccountsV17Location"].ToLower() == selectedFolder);
                if (result)
                    { resultVersion = 17; }
            }
            if (!result && this.engine.StringVariables["AccountsV16"] == "1")
            {
                this.engine.Log(LogLevel.Verbose, "DoesSelectedInstallFolderContainPreviousVersion checking 16 " + this.engine.StringVariables["AccountsV16Location"].ToLower());
                result = (this.engine.StringVariables["AccountsV16Location"].ToLower() == selectedFolder);
                if (result)
                    { resultVersion = 16; }
            }

            // On no match the upgrade fields set earlier by DetectComplete are left unchanged.
            if (result)  // we are doing an upgrade. Do not ask the user anything
            {
                this.engine.NumericVariables["UPGRADEVERSION"] = resultVersion;
                _model.UpgradeVersion = resultVersion;
                _model.UpgradeFolder = _model.InstallFolder;
            }
            return result;
        }
#endregion
    }
}
