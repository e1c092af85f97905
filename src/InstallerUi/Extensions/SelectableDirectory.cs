/*
 * One node of the folder browser's tree: a drive's root or a directory. Its subdirectories are
 * read on first use, selecting it makes it the watcher's selected directory, and CreateFolder
 * makes a new subfolder and selects that.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.Practices.Prism.Mvvm;

namespace InstallerUI.Extensions
{
    public class SelectableDirectory : BindableBase
    {
        private readonly DirectoryInfo _directory;
        private readonly ISelectableDirectoryWatcher _watcher;
        private ObservableCollection<SelectableDirectory> _children;
        private bool _isExpanded;
        private bool _isSelected;

        public SelectableDirectory(DriveInfo drive, ISelectableDirectoryWatcher watcher)
            : this(drive.RootDirectory, watcher)
        {
            Name = drive.Name;
        }

        public SelectableDirectory(DirectoryInfo directory, ISelectableDirectoryWatcher watcher)
        {
            _directory = directory;
            _watcher = watcher;
            Name = directory.Name;
        }

        public string Name { get; }

        public string Path => _directory.FullName;

        public ObservableCollection<SelectableDirectory> Children
        {
            get
            {
                if (_children == null)
                {
                    _children = new ObservableCollection<SelectableDirectory>();
                    try
                    {
                        foreach (var directory in _directory.GetDirectories().OrderBy(d => d.Name))
                            _children.Add(new SelectableDirectory(directory, _watcher));
                    }
                    catch (UnauthorizedAccessException) { } // a folder we may not list shows no children
                }
                return _children;
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                SetProperty(ref _isSelected, value);
                if (value)
                    _watcher.SelectedDirectory = this;
            }
        }

        /// <summary>
        /// Makes "New Folder" here, numbered when that name is taken, and selects it.
        /// </summary>
        public void CreateFolder()
        {
            string path = System.IO.Path.Combine(Path, "New Folder");
            for (int i = 2; Directory.Exists(path); i++)
                path = System.IO.Path.Combine(Path, $"New Folder ({i})");
            var folder = new SelectableDirectory(Directory.CreateDirectory(path), _watcher);
            Children.Add(folder);
            IsExpanded = true;
            folder.IsSelected = true;
        }
    }
}
