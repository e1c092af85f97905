/*
 * Choices the files-in-use dialog returns, which the main window maps to engine results.
 */
namespace InstallerUI
{
    /// <summary>the action the user chose when files are in use during the install</summary>
    public enum FilesInUseAction
    {
        ForceCloseApps = 0,
        ManuallyCloseApps = 1,
        Ignore = 2,
        CancelInstallation = 3
    }
}
