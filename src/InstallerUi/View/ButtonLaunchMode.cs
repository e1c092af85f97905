/*
 * The modes a view button can be set to launch.
 */
namespace InstallerUi.View
{
    internal enum ButtonLaunchMode
    {
        Install,
        Uninstall,
        Close,
        BeforeAgree
    }
}
