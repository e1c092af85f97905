/*
 * Tests whether a package's Id contains the given text, case-sensitively; a null package returns
 * false.
 */
namespace InstallerUi.Bootstrapper
{
    public static class PackageExtension
    {
        public static bool IsMsiType(this Package package, string msiType)
        {
            return package?.Id.Contains(msiType) ?? false;
        }
    }
}
