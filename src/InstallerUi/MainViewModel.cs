/*
 * Drives the WiX Burn engine from a WPF wizard. The constructor subscribes to engine events, loads
 * package metadata from the bundle data XML, and builds the button commands. Detection of the core
 * package picks the first tab. The install command walks the terms, licence and folder tabs and
 * then calls Plan. OnPlanComplete stores the chosen folder and calls Apply. Cache and execute
 * callbacks fill shared per-package dictionaries, which RecalculateProgress turns into a
 * percentage that never goes down and a megabyte counter. A cancel flag is checked in every
 * callback. HandleComplete picks the final tab and the outcome that the exit code is based on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using InstallerUI.Converters;
using InstallerUI.Model;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


namespace InstallerUI
{
    /// <summary>
    /// Holds all wizard state and handles every engine event; each bound property raises a change
    /// notification so the view refreshes.
    /// </summary>
    internal class MainViewModel : ViewModelBase
    {
        #region Statics
        /// <summary>
        /// Package ids are compared with engine event ids, both to find the core package during
        /// detection and to choose the progress text.
        /// </summary>
        private static string corePackageName = "CoreInstaller.msi";
        private static string vrPackageName = "VRClientInstaller.msi";
        #endregion


        #region Properties Backings

        private bool isFullyInstalled;
        private string downloadAmount;
        private bool canInstall;
        private bool canUninstall;
        private bool canCancel;
        private string installDir;
        private bool isWorking = false;
        private bool canExit;
        private int currentTab;
        private string progressPercentage;
        private string progressInfo;
        private string installButtonText;
        private float progress;
        private bool contentVisible;
        /// <summary>
        /// Pairs of description and download link for optional packages that failed; an empty link
        /// means no link is known, and each description appears once.
        /// </summary>
        private readonly List<Tuple<string, string>> skippedPackages = new List<Tuple<string, string>>();

        #endregion

        /// <summary>
        /// Set by HandleComplete and read by OnExitCommand to choose the exit code.
        /// </summary>
        private bool succesfullyInstalled = false;

        /// <summary>
        /// Set only by OnCancel and never reset; once true, progress updates stop and progress
        /// callbacks return Cancel to the engine.
        /// </summary>
        private bool canceled = false;

        /// <summary>
        /// Keyed by package id: slot 0 is the cache share, set to 100 when acquisition completes,
        /// and slot 1 is the execute percentage; an entry exists only once caching of that package
        /// has begun.
        /// </summary>
        Dictionary<string, int[]> phasesProgress;

        private bool errorOcurred;

        private int phaseCount;

        /// <summary>
        /// True after the uninstall command; it makes progress follow the engine's overall
        /// percentage and makes execute-begin close a running instance of the app.
        /// </summary>
        private bool uninstalling;

        /// <summary>
        /// Last overall cache percentage from the engine; RecalculateProgress applies this one
        /// value to every package.
        /// </summary>
        private int cacheProgress = 0;

        /// <summary>
        /// Filled once by ExtractManifest and searched by package id in the plan, cache and execute
        /// handlers.
        /// </summary>
        private List<BundlePackage> BundlePackages;

        /// <summary>
        /// Bytes received per package, keyed by id; only packages planned for install and not
        /// compressed into the bundle get an entry.
        /// </summary>
        private Dictionary<string, long> downloadProgress;

        /// <summary>
        /// Sum of DownloadSize over those same packages; zero hides the megabyte counter.
        /// </summary>
        private long totalDownloadSize = 0;


        public BootstrapperApplication Bootstrapper { get; private set; }

        #region Commands

        public RelayCommand InstallCommand { get; private set; }

        public RelayCommand UninstallCommand { get; private set; }

        public RelayCommand SelectFolderCommand { get; private set; }

        public RelayCommand CancelCommand { get; private set; }

        public RelayCommand ExitCommand { get; private set; }

        public RelayCommand StartRiftcat { get; private set; }

        #endregion

        /// <summary>
        /// Returns the live list, so views only see additions through the change notification
        /// raised after each add.
        /// </summary>
        public List<Tuple<string, string>> SkippedPackages
        {
            get { return skippedPackages; }
        }


        #region Properties

        public bool IsFullyInstalled
        {
            get { return isFullyInstalled; }
            set
            {
                isFullyInstalled = value;
                RaisePropertyChanged(() => IsFullyInstalled);
            }
        }

        public bool CanInstall
        {
            get { return canInstall; }
            set
            {
                canInstall = value;
                RaisePropertyChanged(() => CanInstall);
            }
        }

        public bool CanUninstall
        {
            get { return canUninstall; }
            set
            {
                canUninstall = value;
                RaisePropertyChanged(() => CanUninstall);
            }
        }

        /// <summary>
        /// Also notifies FinalInstallPath, because that value is derived from this one.
        /// </summary>
        public string InstallDir
        {
            get { return installDir; }
            set
            {
                installDir = value;
                RaisePropertyChanged(() => InstallDir);
                RaisePropertyChanged(() => FinalInstallPath);
            }
        }

        public bool IsWorking
        {
            get { return isWorking; }
            set
            {
                isWorking = value;
                RaisePropertyChanged(() => IsWorking);
            }
        }

        public bool CanCancel
        {
            get { return canCancel; }
            set
            {
                canCancel = value;
                RaisePropertyChanged(() => CanCancel);
            }
        }

        public bool CanExit
        {
            get { return canExit; }
            set
            {
                canExit = value;
                RaisePropertyChanged(() => CanExit);
            }
        }

        public int CurrentTab
        {
            get { return currentTab; }
            set
            {
                currentTab = value;
                RaisePropertyChanged(() => CurrentTab);
            }
        }

        public string ProgressPercentage
        {
            get { return progressPercentage; }
            set
            {
                progressPercentage = value;
                RaisePropertyChanged(() => ProgressPercentage);
            }
        }

        public string ProgressInfo
        {
            get { return progressInfo; }
            set
            {
                progressInfo = value;
                RaisePropertyChanged(() => ProgressInfo);
            }
        }

        public float Progress
        {
            get { return progress; }
            set
            {
                progress = value;
                RaisePropertyChanged(() => Progress);
            }
        }

        public bool ContentVisible
        {
            get { return contentVisible; }
            set
            {
                contentVisible = value;
                RaisePropertyChanged(() => ContentVisible);
            }
        }

        public string DownloadAmount
        {
            get { return downloadAmount; }
            set
            {
                downloadAmount = value;
                RaisePropertyChanged(() => DownloadAmount);
            }
        }

        /// <summary>
        /// Adds a backslash only when InstallDir lacks one, then the fixed subfolder: a base of
        /// C:\Apps gets a separator inserted, while C:\ does not get a second one.
        /// </summary>
        public string FinalInstallPath
        {
            get
            {
                string add = String.Empty;

                if (!InstallDir.EndsWith("\\"))
                    add += "\\";

                add += "Riftcat 2";

                return InstallDir + add;
            }
        }

        public string InstallButtonText
        {
            get { return installButtonText; }
            set
            {
                installButtonText = value;
                RaisePropertyChanged("InstallButtonText");
            }
        }

        #endregion

        /// <summary>
        /// Element names in the bundle data XML are qualified with this namespace; unqualified
        /// names would not match.
        /// </summary>
        private readonly XNamespace ManifestNamespace = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";


        /// <summary>
        /// The manifest is loaded here so that the later plan, cache and execute handlers can look
        /// up package size, compression and vitality.
        /// </summary>
        public MainViewModel(BootstrapperApplication bootstrapper)
        {
            this.Bootstrapper = bootstrapper;
            this.Bootstrapper.ApplyComplete += OnApplyComplete;
            this.Bootstrapper.DetectPackageComplete += OnDetectPackageComplete;
            this.Bootstrapper.PlanComplete += OnPlanComplete;
            this.Bootstrapper.DetectComplete += OnDetectComplete;
            this.Bootstrapper.ApplyBegin += BootstrapperOnApplyBegin;
            this.Bootstrapper.ExecuteBegin += OnExecuteBegin;
            this.Bootstrapper.ExecuteComplete += OnExecuteComplete;
            this.Bootstrapper.ExecutePackageBegin += OnExecutePackageBegin;

            this.Bootstrapper.ApplyPhaseCount += OnApplyPhaseCount;

            this.Bootstrapper.ResolveSource += OnResolveSource;

            this.Bootstrapper.Progress += OnProgress;

            this.Bootstrapper.CacheAcquireProgress += OnCacheAcquireProgress;
            this.Bootstrapper.CacheAcquireBegin += OnCacheAcquireBegin;
            this.Bootstrapper.CacheAcquireComplete += OnCacheAcquireComplete;

            Bootstrapper.PlanRelatedBundle += BootstrapperOnPlanRelatedBundle;

            this.Bootstrapper.ExecuteProgress += OnExecuteProgress;

            Bootstrapper.PlanPackageComplete += BootstrapperOnPlanPackageComplete;
            Bootstrapper.CachePackageBegin += BootstrapperOnCachePackageBegin;

            Bootstrapper.ExecutePackageComplete += BootstrapperOnExecutePackageComplete;
            downloadProgress = new Dictionary<string, long>();

            BundlePackages = new List<BundlePackage>();
            ExtractManifest();
            CanInstall = false;
            CanUninstall = false;
            CanCancel = false;
            CanExit = true;
            ContentVisible = false;
            succesfullyInstalled = false;
            canceled = false;
            errorOcurred = false;



            uninstalling = false;

            phasesProgress = new Dictionary<string, int[]>();
            cacheProgress = 0;


            ProgressPercentage = "0%";
            Progress = 0;

            // One button advances the wizard: terms, then licence, then folder, and from the
            // folder tab it requests an install plan; the run continues in OnPlanComplete.
            InstallCommand = new RelayCommand(() =>
            {
                var tab = (Tabs)CurrentTab;
                if (tab == Tabs.TOS)
                    SetTab(Tabs.EULA);
                else if (tab == Tabs.EULA)
                    SetTab(Tabs.DIRECTORY);
                else if (tab == Tabs.DIRECTORY)
                {
                    Bootstrapper.Engine.Plan(LaunchAction.Install);
                    SetTab(Tabs.PROGRESS);
                }
            });
            // Uninstall skips the wizard tabs; setting uninstalling sends the progress and execute
            // handlers down their uninstall branches.
            UninstallCommand = new RelayCommand(() =>
            {
                SetTab(Tabs.PROGRESS);
                Bootstrapper.Engine.Plan(LaunchAction.Uninstall);
                uninstalling = true;
            });
            ExitCommand = new RelayCommand(OnExitCommand);
            SelectFolderCommand = new RelayCommand(OnSelectFolder);
            CancelCommand = new RelayCommand(OnCancel);
            StartRiftcat = new RelayCommand(OnStartRiftcat);
            // Stays true until an optional package fails during cache or execute.
            IsFullyInstalled = true;
        }

        /// <summary>
        /// A failed non-vital package found in the manifest is added to the skipped list and the
        /// result is set to Ok; failures of vital packages or of packages missing from the manifest
        /// are left as reported.
        /// </summary>
        private void BootstrapperOnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            BundlePackage package = BundlePackages.Find(p => p.Name == e.PackageId);

            if (e.Status < 0 && package != null && !package.Vital)
            {
                IsFullyInstalled = false;
                string name = package.Description;
                // The description is added only once, even if both cache completion and execute
                // completion report it.
                if (skippedPackages.Find(x => x.Item1 == name) == null)
                {
                    string url = string.Empty;
                    // Only the x86 and x64 runtime descriptions get a download link; every other
                    // skipped package keeps an empty link.
                    if (name.Contains("Visual C++ 2017") && name.Contains("x86"))
                        url = "https://aka.ms/vs/15/release/VC_redist.x86.exe";

                    else if (name.Contains("Visual C++ 2017") && name.Contains("x64"))
                        url = "https://aka.ms/vs/15/release/VC_redist.x64.exe";

                    SkippedPackages.Add(new Tuple<string, string>(name, url));
                }
                // Raised even when nothing was added, because the list instance itself sends no
                // notifications.
                RaisePropertyChanged(() => SkippedPackages);
                e.Result = Result.Ok;
            }
        }

        /// <summary>
        /// Creates the progress slot the first time a package is cached; the execute-progress and
        /// cache-complete handlers skip a package or container that has no slot.
        /// </summary>
        private void BootstrapperOnCachePackageBegin(object sender, CachePackageBeginEventArgs e)
        {
            if (canceled)
                return;

            if (!phasesProgress.ContainsKey(e.PackageId))
            {
                phasesProgress.Add(e.PackageId, new int[2]);
            }

            ProgressInfo = "Downloading Redist";
        }

        /// <summary>
        /// Counts only packages planned for install from an absent state; compressed packages ship
        /// inside the bundle and add nothing to the download total; each id is expected once per
        /// plan, since Add rejects duplicates.
        /// </summary>
        private void BootstrapperOnPlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            if (e.Execute == ActionState.Install && e.State == PackageState.Absent)
            {
                var package = BundlePackages.Find(x => x.Name == e.PackageId);
                if (package != null)
                {
                    if (!package.Compressed)
                    {
                        totalDownloadSize += package.PackageSize;
                        downloadProgress.Add(package.Name, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Every related bundle the engine reports is planned for removal.
        /// </summary>
        private void BootstrapperOnPlanRelatedBundle(object sender, PlanRelatedBundleEventArgs planRelatedBundleEventArgs)
        {
            planRelatedBundleEventArgs.State = RequestState.ForceAbsent;
        }

        /// <summary>
        /// Uninstall uses the engine's overall percentage; install stores the package's execute
        /// percentage in slot 1 and recomputes; Math.Max keeps the bar from moving backwards.
        /// </summary>
        private void OnExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            if (canceled)
                return;

            if (uninstalling)
            {
                Progress = Math.Max(e.OverallPercentage, Progress);
                ProgressPercentage = ((int)Progress) + "%";
            }

            else if (phasesProgress.ContainsKey(e.PackageId))
            {
                phasesProgress[e.PackageId][1] = e.OverallPercentage;
                RecalculateProgress();
            }
        }

        /// <summary>
        /// Marks the cache share as complete and sets the package's byte count to its full size,
        /// then handles a non-vital failure the same way execute completion does.
        /// </summary>
        private void OnCacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e)
        {
            if (phasesProgress.ContainsKey(e.PackageOrContainerId))
                phasesProgress[e.PackageOrContainerId][0] = 100;
            var package = BundlePackages.Find(p => p.Name == e.PackageOrContainerId);
            if (downloadProgress.ContainsKey(e.PackageOrContainerId) && package != null)
            {
                downloadProgress[e.PackageOrContainerId] = package.PackageSize;
            }
            if (e.Status < 0 && package != null && !package.Vital)
            {
                IsFullyInstalled = false;
                string name = package.Description;
                if (skippedPackages.Find(x => x.Item1 == name) == null)
                {
                    string url = string.Empty;
                    if (name.Contains("Visual C++ 2017") && name.Contains("x86"))
                        url = "https://aka.ms/vs/15/release/VC_redist.x86.exe";

                    else if (name.Contains("Visual C++ 2017") && name.Contains("x64"))
                        url = "https://aka.ms/vs/15/release/VC_redist.x64.exe";

                    SkippedPackages.Add(new Tuple<string, string>(name, url));
                }
                RaisePropertyChanged(() => SkippedPackages);
                e.Result = Result.Ok;
            }
        }

        private void OnCacheAcquireBegin(object sender, CacheAcquireBeginEventArgs e)
        {
        }

        /// <summary>
        /// Unsubscribes itself, so only the first phase count reported is kept.
        /// </summary>
        private void OnApplyPhaseCount(object sender, ApplyPhaseCountArgs e)
        {
            Bootstrapper.ApplyPhaseCount -= OnApplyPhaseCount;
            phaseCount = e.PhaseCount;
        }

        /// <summary>
        /// Returning Cancel here is how a pending cancel reaches the engine during download;
        /// nothing is tracked while uninstalling.
        /// </summary>
        private void OnCacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            if (uninstalling)
                return;

            if (canceled)
            {
                e.Result = Result.Cancel;
            }

            else
            {
                cacheProgress = e.OverallPercentage;
                if (downloadProgress.ContainsKey(e.PackageOrContainerId))
                {
                    downloadProgress[e.PackageOrContainerId] = e.Progress;
                }
                RecalculateProgress();
            }
        }

        /// <summary>
        /// Each package adds 0.8 times the shared cache percentage plus 0.2 times its own execute
        /// percentage, and the sum is averaged. For example, cache at 50 with execute at 100 and 0
        /// gives (60 + 40) / 2 = 50. The MB text uses integer division, so 1,572,864 bytes shows as
        /// 1MB.
        /// </summary>
        private void RecalculateProgress()
        {
            if (canceled)
                return;

            double progress = phasesProgress.Values.Sum(progresses => 0.8 * cacheProgress + 0.2 * progresses[1]);
            progress /= phasesProgress.Count;
            Progress = Math.Max((float)progress, Progress);

            ProgressPercentage = ((int)Progress) + "%";
            long downloadedByteSum = downloadProgress.Sum(l => l.Value);
            if (totalDownloadSize > 0)
                DownloadAmount = (downloadedByteSum / 1024 / 1024) + "MB / " + (totalDownloadSize / 1024 / 1024) + "MB";
            else
                DownloadAmount = "";
        }

        /// <summary>
        /// Exit code 0 follows success; a cancel and any other outcome each quit with their own
        /// non-zero code.
        /// </summary>
        private void OnExitCommand()
        {
            if (succesfullyInstalled)
            {
                Bootstrapper.Engine.Quit(0);
            }

            else if (canceled)
            {
                Bootstrapper.Engine.Quit(1602);
            }

            else
            {
                Bootstrapper.Engine.Quit(1626);
            }
        }

        /// <summary>
        /// Builds the path the same way as FinalInstallPath, starts the executable with its folder
        /// as the working directory, then quits with code 0.
        /// </summary>
        private void OnStartRiftcat()
        {
            var tmpPath = InstallDir;

            if (!tmpPath.EndsWith("\\"))
            {
                tmpPath += "\\";
            }

            var procinfo = new System.Diagnostics.ProcessStartInfo
            {
                FileName = tmpPath + "Riftcat 2\\" + "Riftcat.exe",
                WorkingDirectory = tmpPath + "Riftcat 2"
            };

            System.Diagnostics.Process.Start(procinfo);

            Bootstrapper.Engine.Quit(0);
        }

        /// <summary>
        /// The two known packages are matched by exact id and runtime packages by the lowercase
        /// substring; any other id leaves the previous text in place.
        /// </summary>
        private void OnExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            if (canceled) return;

            if (!uninstalling)
            {
                if (e.PackageId == corePackageName)
                {
                    ProgressInfo = "Installing Riftcat client";
                }
                else if (e.PackageId == vrPackageName)
                {
                    ProgressInfo = "Installing VR Client";
                }

                else if (e.PackageId.Contains("redist"))
                {
                    ProgressInfo = "Installing Visual C++ Redistributable";
                }
            }

            else
            {
                if (!canceled)
                    ProgressInfo = "Uninstalling";
            }
        }

        /// <summary>
        /// The general progress callback is another point where a pending cancel is passed to the
        /// engine.
        /// </summary>
        private void OnProgress(object sender, ProgressEventArgs e)
        {
            if (canceled)
            {
                e.Result = Result.Cancel;
            }
        }

        /// <summary>
        /// Always answers a missing source by downloading it.
        /// </summary>
        private void OnResolveSource(object sender, ResolveSourceEventArgs e)
        {
            e.Result = Result.Download;
        }

        /// <summary>
        /// A normal run ends here; OnApplyComplete calls the same handler when the run was
        /// canceled or apply failed, as when a vital package fails to cache and nothing executes.
        /// </summary>
        private void OnExecuteComplete(object sender, ExecuteCompleteEventArgs e)
        {
            HandleComplete(e.Status);
        }

        /// <summary>
        /// Locks the buttons while packages execute; during an uninstall, a running instance of the
        /// app is killed first.
        /// </summary>
        private void OnExecuteBegin(object sender, ExecuteBeginEventArgs e)
        {
            CanInstall = false;
            CanUninstall = false;
            CanCancel = true;
            CanExit = false;

            if (uninstalling)
            {
                CloseInstances();
            }
        }

        /// <summary>
        /// Only sets the flag; the engine stops when a later progress or cache callback returns
        /// Cancel.
        /// </summary>
        private void OnCancel()
        {
            canceled = true;
            ProgressInfo = "Canceling";
            CanCancel = false;
        }

        private void BootstrapperOnApplyBegin(object sender, ApplyBeginEventArgs applyBeginEventArgs)
        {
            ProgressInfo = "Preparing installation";
            CanCancel = true;
            CanInstall = false;
            CanExit = false;
        }

        private void OnSelectFolder()
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.ShowNewFolderButton = true;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                InstallDir = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Defaults the install folder to the engine's program files path once detection ends.
        /// </summary>
        private void OnDetectComplete(object sender, DetectCompleteEventArgs e)
        {
            InstallDir = Bootstrapper.Engine.StringVariables["ProgramFilesFolder"];
        }

        /// <summary>
        /// The chosen folder reaches the bundle through the InstallFolder variable before Apply; a
        /// failed plan does nothing further, so the wizard stays on the progress tab.
        /// </summary>
        private void OnPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            if (e.Status >= 0)
            {
                Bootstrapper.Engine.StringVariables["InstallFolder"] = InstallDir;
                Bootstrapper.Engine.Apply(IntPtr.Zero);
            }
        }

        /// <summary>
        /// Only the core package decides the start screen: absent shows the terms tab with the
        /// content visible, present shows the folder tab with uninstall enabled and the content
        /// hidden.
        /// </summary>
        private void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            if (e.PackageId == corePackageName)
            {
                if (e.State == PackageState.Absent)
                {
                    CanInstall = true;
                    ContentVisible = true;
                    SetTab(Tabs.TOS);
                }

                else if (e.State == PackageState.Present)
                {
                    CanUninstall = true;
                    ContentVisible = false;
                    SetTab(Tabs.DIRECTORY);
                }
            }
        }

        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            if (canceled || e.Status < 0)
            {
                HandleComplete(e.Status);
            }
        }

        /// <summary>
        /// Cancel takes precedence over uninstall, which takes precedence over the status code, so
        /// a canceled uninstall still ends on the canceled tab.
        /// </summary>
        private void HandleComplete(int status)
        {
            CanCancel = false;
            CanInstall = false;
            CanUninstall = false;
            CanExit = true;

            if (canceled)
            {
                succesfullyInstalled = false;
                SetTab(Tabs.CANCELED);
            }

            else if (uninstalling)
            {
                succesfullyInstalled = true;
                SetTab(Tabs.UNINSTALL_SUCCESS);
            }

            else if (status < 0)
            {
                succesfullyInstalled = false;

                SetTab(Tabs.ERROR);
                errorOcurred = true;
            }

            else if (status >= 0)
            {
                succesfullyInstalled = true;
                SetTab(Tabs.INSTALL_SUCCESS);
            }
        }

        /// <summary>
        /// Finds processes by this name and kills the first one, if any.
        /// </summary>
        private void CloseInstances()
        {
            var p = System.Diagnostics.Process.GetProcessesByName("Riftcat").FirstOrDefault();
            if (p != null)
            {
                p.Kill();
            }
        }

        /// <summary>
        /// Each value is exposed as an int through CurrentTab, so reordering the values changes the
        /// index the view receives.
        /// </summary>
        private enum Tabs
        {
            TOS,
            EULA,
            DIRECTORY,
            PROGRESS,
            INSTALL_SUCCESS,
            ERROR,
            CANCELED,
            UNINSTALL_SUCCESS
        }

        /// <summary>
        /// Reads BootstrapperApplicationData.xml beside this assembly on every access and returns
        /// the root element, or null when the root has a different name or namespace.
        /// </summary>
        public XElement ApplicationData
        {
            get
            {
                var folderPath = Path.GetDirectoryName(GetType().Assembly.Location);
                var filePath = Path.Combine(folderPath, "BootstrapperApplicationData.xml");
                using (var sr = new StreamReader(filePath))
                {
                    string bootstrapperApplicationDataContent = sr.ReadToEnd();
                    XDocument bootstrapperApplicationDataDocument = XDocument.Parse(bootstrapperApplicationDataContent);
                    return bootstrapperApplicationDataDocument.Element(ManifestNamespace + "BootstrapperApplicationData");
                }
            }
        }

        /// <summary>
        /// Creates a BundlePackage for each WixPackageProperties element; any exception is
        /// swallowed, and later lookups then find no package.
        /// </summary>
        private void ExtractManifest()
        {
            try
            {
                var manifest = ApplicationData;
                var packages = manifest.Descendants(ManifestNamespace + "WixPackageProperties").Select(x => new BundlePackage(x));
                BundlePackages.AddRange(packages);
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the button caption only for the wizard tabs, so other tabs keep the previous
        /// caption; CurrentTab is assigned after the caption.
        /// </summary>
        private void SetTab(Tabs tab)
        {
            switch (tab)
            {
                case Tabs.TOS:
                    InstallButtonText = "Accept";
                    break;
                case Tabs.EULA:
                    InstallButtonText = "Accept";
                    break;
                case Tabs.DIRECTORY:
                    InstallButtonText = "Install";
                    break;
                case Tabs.PROGRESS:
                    break;
                case Tabs.INSTALL_SUCCESS:
                    break;
                case Tabs.ERROR:
                    break;
                case Tabs.CANCELED:
                    break;
                case Tabs.UNINSTALL_SUCCESS:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("tab", tab, null);
            }

            CurrentTab = (int)tab;
        }
    }
}
