/*
 * Setup states, from start through detection results and applying to success or failure.
 */
namespace InstallerUi.Bootstrapper
{
    public enum InstallationStatus
    {
        Initializing,
        DetectedAbsent,
        DetectedPresent,
        DetectedNewer,
        Applying,
        Applied,
        Failed,
    }
}
