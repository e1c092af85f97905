/*
 * Backs a folder picker dialog whose tree roots are the machine's fixed, ready drives. Each drive
 * node receives this instance as its ISelectableDirectoryWatcher. The model tracks one selected
 * directory and exposes OK, Cancel and New Folder commands. Both OK and Cancel raise Closing, but
 * Cancel clears the selection first. A listener that reads SelectedFolder after Closing therefore
 * gets the chosen path after OK and an empty string after Cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security;
using System.Windows.Input;
using InstallerUI.Extensions;
using Microsoft.Practices.Prism.Commands;

namespace InstallerUI.ViewModels
{
    /// <summary>
    /// FolderBrowser View Model.
    /// </summary>
    public class FolderBrowserViewModel : ISelectableDirectoryWatcher
    {
        #region Global Variables

        /// <summary>
        /// List of drives.
        /// </summary>
        private IEnumerable<SelectableDirectory> _drives;
        /// <summary>
        /// Current selected directory.
        /// </summary>
        private SelectableDirectory _selected;
        /// <summary>
        /// Command handler for the new folder button.
        /// </summary>
        private DelegateCommand _newFolderCommand;
        /// <summary>
        /// Command handler for the ok button.
        /// </summary>
        private DelegateCommand _okCommand;
        /// <summary>
        /// Command handler for the cancel button.
        /// </summary>
        private DelegateCommand _cancelCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public FolderBrowserViewModel()
        {
            SetControlStates();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method for setting basic default control state-based data.
        /// </summary>
        private void SetControlStates()
        {
            // The empty sequence is the fallback kept when GetDrives throws SecurityException.
            IEnumerable<SelectableDirectory> tmpDrives = Enumerable.Empty<SelectableDirectory>();
            try
            {
                // Only GetDrives runs inside the try. The Where and Select are deferred, so the
                // IsReady checks and node construction run later at ToArray.
                tmpDrives = System.IO.DriveInfo.GetDrives().Where(d => d.DriveType == System.IO.DriveType.Fixed && d.IsReady)
                    .Select<System.IO.DriveInfo, SelectableDirectory>(d => new SelectableDirectory(d, this));
            }
            catch (SecurityException) { }

            // Materialising once means every read of Drives returns the same node objects and the
            // drive query is never re-run.
            _drives = new ReadOnlyCollection<SelectableDirectory>(tmpDrives.ToArray());
            // The first drive in GetDrives order starts expanded and selected; with no drive the
            // tree stays empty.
            if (_drives.Any())
            {
                _drives.First().IsExpanded = true;
                _drives.First().IsSelected = true;
            }

            _okCommand = new DelegateCommand(() =>
            {
                RaiseClosing(EventArgs.Empty);
            });

            _cancelCommand = new DelegateCommand(() =>
            {
                // The selection is cleared before Closing is raised, so handlers already see
                // SelectedFolder as empty.
                _selected = null;
                RaiseClosing(EventArgs.Empty);
            });

            _newFolderCommand = new DelegateCommand(() =>
            {
                // Creates the folder under the current selection.
                _selected.CreateFolder();
            },
            () =>
            {
                // New Folder can run only while a directory is selected.
                return _selected != null;
            });
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// List of drives to store in the UI.
        /// </summary>
        public IEnumerable<SelectableDirectory> Drives
        {
            get { return _drives; }
        }

        /// <summary>
        /// Currently selected directory.
        /// </summary>
        public SelectableDirectory SelectedDirectory
        {
            get
            { 
                return _selected; 
            }
            set 
            {
                // Assigning the current node does nothing. Otherwise the old node is deselected
                // and the new one, or null, is stored. The new node's IsSelected is left untouched
                // here.
                if (_selected != value)
                {
                    if (_selected != null)
                        _selected.IsSelected = false;
                    _selected = value;
                }
            }
        }

        /// <summary>
        /// The currently selected folder path.
        /// </summary>
        public string SelectedFolder
        {
            get 
            {
                if (_selected != null)
                    return _selected.Path;

                // Returns an empty string when nothing is selected, for example after Cancel.
                return string.Empty;
            }
        }

        /// <summary>
        /// Command handler for the new folder button.
        /// </summary>
        public ICommand NewFolderCommand
        {
            get { return _newFolderCommand; }
        }

        /// <summary>
        /// Command handler for the ok button.
        /// </summary>
        public ICommand OkCommand
        {
            get { return _okCommand; }
        }

        /// <summary>
        /// Command handler for the cancel button.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        #endregion

        #region Custom Event Handlers

        /// <summary>
        /// Custom event handler for closing the dialog.
        /// </summary>
        public event EventHandler Closing;

        /// <summary>
        /// Method to raise the custom closing event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        public void RaiseClosing(EventArgs args)
        {
            // Closing is null when nobody has subscribed, so the check avoids invoking a missing
            // delegate.
            if (Closing != null)
                Closing(this, args);
        }

        #endregion
    }
}
