/*
 * The wizard's engine handling, driven through the engine stand-in as the engine drives it. The
 * screens hold WPF types and cannot load under Mono, so the tests stay with what MainViewModel
 * does itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BurnEngine;
using InstallerUi.Bootstrapper;
using InstallerUI.Model;
using InstallerUI.ViewModels;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InstallerUI.Tests
{
    using MainViewModel = InstallerUI.ViewModels.MainViewModel;

    public class WizardTests
    {
        private readonly EngineStandIn engine = new EngineStandIn();
        /// <summary>
        /// Both fields stay null until Start runs; wizard stays null when Start is called with
        /// withWizard false.
        /// </summary>
        private IBootstrapperApplication application;
        private MainViewModel wizard;

        /// <summary>
        /// Created from BootstrapperCore.config as the engine's host does; the view model gets what
        /// the program's container hands its importing constructor.
        /// </summary>
        private void Start(Display display = Display.Full, bool withWizard = true)
        {
            // These variables are set before CreateApplication, so they are already present while
            // the application and view model are built.
            engine.SetString("WixBundleVersion", "24.1.0.0");
            engine.SetString("ENABLEUPGRADE", "0");
            engine.SetString("SUPPRESSAUCHECK", "0");
            application = engine.CreateApplication(new BootstrapperApplicationFactory(), LaunchAction.Install, display);
            // The cast only succeeds if the factory returns an InstallerUIBootstrapper; otherwise
            // every test fails here with InvalidCastException.
            var bootstrapper = (InstallerUIBootstrapper)application;
            if (withWizard)
                wizard = new MainViewModel(bootstrapper, bootstrapper.Engine, bootstrapper.CreateContainer());
        }

        /// <summary>
        /// With CurrentDataService at "1" and the client package detected Absent, a first install
        /// plans DataServiceOnly "1", while an already installed bundle leaves the variable unset.
        /// </summary>
        [Theory]
        [InlineData(false, "1")]
        [InlineData(true, null)]
        public void DataServiceWithoutTheClientIsPlannedAsDataServiceOnly(bool bundleInstalled, string expected)
        {
            Start();
            engine.SetString("CurrentDataService", "1");
            application.OnDetectBegin(bundleInstalled, 2);
            application.OnDetectPackageComplete("AccountsCurrentBuild", 0, PackageState.Absent);
            Assert.Equal(expected, engine["DataServiceOnly"]);
        }

        [Fact]
        public void DowngradeIsRefused()
        {
            Start(Display.None);
            application.OnDetectRelatedBundle("{0C8A3F4E-5B1D-4E7A-9C2B-6D3E8F1A2B4C}", RelationType.Upgrade, "", true, 25L << 48, RelatedOperation.Downgrade);
            application.OnDetectComplete(0);
            Assert.True(wizard.Downgrade);
            Assert.Contains("Sorry, we do not support downgrades.", engine.LogLines);
            Assert.DoesNotContain("Plan Install", engine.Calls);
        }

        /// <summary>
        /// Full UI writes the chosen folder into INSTALLDIR, while Passive leaves it unset; in both
        /// cases EnableUpgrade true becomes ENABLEUPGRADE "1".
        /// </summary>
        [Theory]
        [InlineData(Display.Full, @"D:\Apps\Ledger")]
        [InlineData(Display.Passive, null)]
        public void InstallPlanTakesTheChosenFolderOnlyInFullUI(Display display, string expectedFolder)
        {
            Start(display);
            wizard.Install(new Model.Model { InstallFolder = @"D:\Apps\Ledger", EnableUpgrade = true });
            Assert.Equal(expectedFolder, engine["INSTALLDIR"]);
            Assert.Equal("1", engine["ENABLEUPGRADE"]);
            Assert.Null(engine["DataServiceOnly"]);
            Assert.Equal("Plan Install", engine.Calls.Last());
        }

        [Fact]
        public void DataServiceOnlyInstallSetsTheFlagAndNoFolder()
        {
            Start();
            // A data-service-only choice sets the flag, drops the folder, and keeps ENABLEUPGRADE
            // at its seeded "0" even though EnableUpgrade is true.
            wizard.Install(new Model.Model { Application = InstallApplication.DATASERVICE, InstallFolder = @"D:\Apps\Ledger", EnableUpgrade = true });
            Assert.Equal("1", engine["DataServiceOnly"]);
            Assert.Null(engine["INSTALLDIR"]);
            Assert.Equal("0", engine["ENABLEUPGRADE"]);
            Assert.Equal("Plan Install", engine.Calls.Last());
        }

        [Fact]
        public void UninstallAndRepairPlanTheirActions()
        {
            Start();
            var model = new Model.Model();
            wizard.Uninstall(model);
            Assert.Equal("Plan Uninstall", engine.Calls.Last());
            wizard.Repair(model);
            Assert.Equal("Plan Repair", engine.Calls.Last());
            Assert.Null(engine["DataServiceOnly"]);

            // The uninstall screen (WPF-bound, so not loadable here) marks the shared model of a
            // data-service-only build before Repair; the test does the same.
            var shared = (Model.Model)typeof(MainViewModel).GetField("_model", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard);
            shared.Application = InstallApplication.DATASERVICE;
            wizard.Repair(shared);
            Assert.Equal("1", engine["DataServiceOnly"]);
            Assert.Equal("Plan Repair", engine.Calls.Last());
        }

        [Fact]
        public void OnlyASuccessfulPlanIsApplied()
        {
            Start();
            // The failing HRESULT needs unchecked because it exceeds int.MaxValue as a literal;
            // the cast makes it a negative status, and no Apply may follow it.
            application.OnPlanComplete(unchecked((int)0x80070643));
            Assert.DoesNotContain("Apply", engine.Calls);
            application.OnPlanComplete(0);
            Assert.Equal("Apply", engine.Calls.Last());
        }

        [Fact]
        public void ChosenFolderOfAnEarlierVersionSetsUpgradeVersion()
        {
            Start();
            // Marking AccountsV16 through V23 as "0" means no earlier version counts as installed
            // when the default folders are computed.
            for (int v = 16; v <= 23; v++)
                engine.SetString($"AccountsV{v}", "0");
            var model = new Model.Model();
            MainViewModel.GetDefaultFolders(ref model);
            engine.SetString("AccountsV20", "1");
            engine.SetString("AccountsV20Location", @"C:\Elsewhere\");

            // V20 is installed, but in a different folder, so the check fails and UPGRADEVERSION
            // stays unset.
            Assert.False(wizard.DoesSelectedInstallFolderContainPreviousVersion());
            Assert.Null(engine["UPGRADEVERSION"]);

            // The stored location differs from the chosen folder only in case and a trailing
            // backslash, so the match must ignore both. On a match, UPGRADEVERSION becomes 20 as a
            // long.
            engine.SetString("AccountsV20Location", model.InstallFolder.ToUpper() + @"\");
            Assert.True(wizard.DoesSelectedInstallFolderContainPreviousVersion());
            Assert.Equal(20L, engine["UPGRADEVERSION"]);
        }

        [Fact]
        public void PackagesShowTheirDisplayNames()
        {
            Start();
            Assert.Equal("Client", wizard.GetDisplayNameFromPackageID("AccountsCurrentBuild"));
            // An id with no known display name comes back unchanged.
            Assert.Equal("UnknownPackage", wizard.GetDisplayNameFromPackageID("UnknownPackage"));
        }

        [Theory]
        [InlineData(true, Result.Ignore)]
        [InlineData(false, Result.Retry)]
        public void FilesInUsePromptAnswersTheEngine(bool ignore, Result expected)
        {
            Start();
            Result result = Result.None;
            // The callback blocks until the user answers, so it runs on its own thread, as the
            // engine's thread would. The test waits up to 5 seconds for the prompt, answers it,
            // and then joins with a timeout so that a hang fails the test instead of stalling it.
            var engineThread = new Thread(() => result = application.OnExecuteFilesInUse("AccountsCurrentBuild", 2, new[] { "1234", "Ledger" }));
            engineThread.Start();
            Assert.True(SpinWait.SpinUntil(() => wizard.FilesInUseVisible, 5000));
            (ignore ? wizard.DialogIgnoreCommand : wizard.DialogRetryCommand).Execute(null);
            Assert.True(engineThread.Join(5000));
            Assert.Equal(expected, result);
        }

        [Fact]
        public void RestartAskedForByTheUserIsAnsweredAtShutdown()
        {
            Start();
            // Shutdown answers None until RequestRestart is called, and Restart after that.
            Assert.Equal(Result.None, application.OnShutdown());
            wizard.RequestRestart();
            Assert.Equal(Result.Restart, application.OnShutdown());
        }

        [Fact]
        public void EngineEventsAreLogged()
        {
            Start();
            application.OnDetectPackageBegin("AccountsCurrentBuild");
            // Event log lines start with "EVENT: " and the callback name, and they carry the
            // package id.
            Assert.Contains(engine.LogLines, line => line.StartsWith("EVENT: DetectPackageBegin") && line.Contains("AccountsCurrentBuild"));
        }

        /// <summary>
        /// The earlier MvvmLight UI, which the wizard does not start: a cancel before its package
        /// is cached, or a vital package that fails to cache, ends on its tab with exit enabled.
        /// </summary>
        [Theory]
        [InlineData(true, 6)]   // Tabs.CANCELED
        [InlineData(false, 5)]  // Tabs.ERROR
        public void EarlierUIEndsARunThatNeverExecutes(bool cancel, int expectedTab)
        {
            Start(withWizard: false);
            // The full type name picks the earlier view model, because the alias at the top of the
            // file maps MainViewModel to the wizard's.
            var earlier = new InstallerUI.MainViewModel((InstallerUIBootstrapper)application);
            application.OnApplyBegin();
            if (cancel)
                earlier.CancelCommand.Execute(null);
            // The package is reported as failing to acquire into the cache, and apply then
            // completes with the same failure without any execute callbacks.
            application.OnCachePackageBegin("CoreInstaller.msi", 1, 100);
            application.OnCacheAcquireComplete("CoreInstaller.msi", null, unchecked((int)0x80070643), 0);
            application.OnApplyComplete(unchecked((int)0x80070643), ApplyRestart.None);
            Assert.Equal(expectedTab, earlier.CurrentTab);
            Assert.True(earlier.CanExit);
        }

        /// <summary>
        /// Every related bundle is planned for removal; its execution reports progress under its
        /// own id, which was never cached.
        /// </summary>
        [Fact]
        public void EarlierUIFollowsTheRemovalOfARelatedBundle()
        {
            Start(withWizard: false);
            var earlier = new InstallerUI.MainViewModel((InstallerUIBootstrapper)application);
            // Progress arrives for an id that no cache callback ever reported, and a zero status
            // from OnExecuteComplete must still move the UI to the success tab.
            application.OnExecuteProgress("{0C8A3F4E-5B1D-4E7A-9C2B-6D3E8F1A2B4C}", 50, 50);
            application.OnExecuteComplete(0);
            Assert.Equal(4, earlier.CurrentTab); // Tabs.INSTALL_SUCCESS
        }
    }
}
