/*
 * The kinds of work in progress that the view can report.
 */
namespace InstallerUi.View
{
    internal enum InstallState
    {
        Installing,
        Uninstalling,
        Repairing,
        Downloading
    }
}
