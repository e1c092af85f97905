/*
 * Describes one package of the bundle: its kind, its identity and version, and the flags that
 * control its installation.
 */
namespace InstallerUi.Bootstrapper
{
    /// <summary>
    /// The integer values are set explicitly, so casting numbers 0 to 3 gives these members.
    /// </summary>
    public enum PackageType
    {
        /// <summary>
        /// Package consists of an ordinary executable file that can be run without additional tools.
        /// </summary>
        EXE = 0,

        /// <summary>
        /// Packages consists of an MSI database suitable for feeding directly to Windows Installer.
        /// </summary>
        MSI = 1,

        /// <summary>
        /// Package consists of a Windows Installer patch.
        /// </summary>
        MSP = 2,

        /// <summary>
        /// Package consists of an Update for Windows package
        /// </summary>
        MSU = 3
    }

    /// <summary>
    /// A plain set of fields with no logic; IsMsiType matches text within its Id.
    /// </summary>
    public class Package
    {
        public string Id;
        public string DisplayName;
        public string Description;

        public PackageType Type;

        public bool Permanent;
        public bool Vital;
        public bool DisplayInternalUI;

        public string ProductCode;
        public string UpgradeCode;

        /// <summary>
        /// Kept as text and never parsed here, so any comparison is by string.
        /// </summary>
        public string Version;
        public string InstallCondition;
    }
}
