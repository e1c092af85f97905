/*
 * Setup states, from start through detection results and applying to success or failure.
 */
namespace InstallerUi.Bootstrapper
{
    public enum InstallationState
    {
        Initializing,
        DetectedAbsent,
        DetectedPresent,
        DetectedNewer,
        DetectedUpdate,
        Applying,
        Applied,
        Failed,
    }
}
