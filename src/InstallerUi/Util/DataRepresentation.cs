/*
 * Holds installer product state in two data-only classes with no behavior: MsiStateInfo uses
 * settable properties for a package's version, label and install flags, while ProductStatusInfo
 * uses public fields that pair version objects with install and remove flags.
 */
using System;

namespace InstallerUi.Util
{
    public class MsiStateInfo
    {
        public string Version { get; set; }
        public bool ToBeInstalled { get; set; }
        public string Label { get; set; }
        public bool Installed { get; set; }
        public string ProductId { get; set; }
        public string ProcessLabel { get; set; }
    }

    public class ProductStatusInfo
    {
        public string ProductId;
        public string ProductName;
        /// <summary>
        /// Held as System.Version, unlike the string Version property of MsiStateInfo.
        /// </summary>
        public Version InstalledVersion;
        public Version ToBeInstalledVersion;
        public bool Remove;
        public bool Install;
        public bool BeforeUnifiedInstaller;
        public string UnInstallCommand;
        public bool ForceUninstall;
        public string InstallLocation;
    }
}
