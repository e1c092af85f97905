/*
 * Whoever shows a tree of SelectableDirectory nodes and follows which of them is selected.
 */
namespace InstallerUI.Extensions
{
    public interface ISelectableDirectoryWatcher
    {
        SelectableDirectory SelectedDirectory { get; set; }
    }
}
