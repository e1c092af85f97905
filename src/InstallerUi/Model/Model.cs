/*
 * The wizard's shared state: what to do (install, uninstall, repair), which application, the
 * folders, the versions found on the machine, and the outcome shown on the result screens.
 */
using System;

namespace InstallerUI.Model
{
    public enum InstallMode
    {
        INSTALL,
        UNINSTALL,
        REPAIR
    }

    public enum InstallApplication
    {
        /// <summary>The client together with its data service.</summary>
        ALL,
        DATASERVICE
    }

    public class Model
    {
        public InstallMode Mode { get; set; }
        public InstallApplication Application { get; set; }
        public Version Version { get; set; }
        public Version UpdatingFrom { get; set; }
        public bool UpdatingPreviousPackage { get; set; }
        public bool EnableUpgrade { get; set; }
        public bool SuppressAUCheck { get; set; }
        public bool CurrentBuildInstalled { get; set; }
        public bool CurrentBuildInstalledDSOnly { get; set; }
        public string InstallFolder { get; set; }
        public string StartFolder { get; set; }
        public int UpgradeVersion { get; set; }
        public string UpgradeFolder { get; set; }
        public string ErrorString { get; set; }
        public bool IgnoreFilesInUse { get; set; }
        public bool RestartRequired { get; set; }
        public bool ShowFailedHyperlink { get; set; }
        public bool ShowPriorUpdateLink { get; set; }

        /// <summary>
        /// True when detection found an earlier major version to upgrade from.
        /// </summary>
        public bool IsUpgrade()
        {
            return UpgradeVersion > 0;
        }
    }
}
