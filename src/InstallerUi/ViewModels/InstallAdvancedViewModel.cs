/*
 * Lets the user pick a custom install folder, typed in or chosen through a folder-browser dialog,
 * and moves to the confirmation step only when the folder's root is a fixed or network drive. The
 * chosen folder stays in InstallFolder until Next copies it into the shared model, and the
 * confirmation step then reads it from there. The export is shared, so one instance serves every
 * visit and a folder the user picked survives going back and returning; OnLoad seeds it from the
 * model only while it is still empty. Back leads to the install-type step, or to the upgrade step
 * for upgrades.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Windows.Input;

namespace InstallerUI.ViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InstallAdvancedViewModel : ViewModelBase
    {
        private FolderBrowserViewModel _customDialog;
        public FolderBrowserViewModel CustomDialog
        {
            get
            {
                return _customDialog;
            }
            set
            {
                SetProperty(ref _customDialog, value);
            }
        }

        [ImportingConstructor]
        public InstallAdvancedViewModel(CompositionContainer container)
            : base(container)
        {
            SetControlStates();
        }

        public InstallAdvancedViewModel()
        {
            SetControlStates();
        }

        private void SetControlStates()
        {
            _backCommand = new DelegateCommand(() =>
            {
                _parent.ViewModel = _container.GetExport<InstallTypeViewModel>().Value;
            });

            // Next is enabled only for a path whose root is a fixed or network drive. For example,
            // "D:\Apps" has root "D:\", which passes when it is a local disk and fails when it is
            // a removable or CD drive. A relative path such as "Apps" has no root, so the
            // DriveInfo constructor throws and the catch turns that into false.
            _nextCommand = new DelegateCommand(() => Next(),
                () =>
                {
                    if (!string.IsNullOrWhiteSpace(InstallFolder))
                    {
                        try
                        {
                            DriveInfo driveInfo = new DriveInfo(Path.GetPathRoot(InstallFolder));

                            if (driveInfo.DriveType == DriveType.Fixed || driveInfo.DriveType == DriveType.Network)
                            {
                                return true;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    return false;
                });

            _installFolderCommandValue = new DelegateCommand(() => BrowseInstallFolder());
        }

        override public void OnLoad(Model.Model model)
        {
            base.OnLoad(model);
            if (_model != null)
            {
                if (string.IsNullOrEmpty(_installFolder))
                {
                    InstallFolder = model.InstallFolder;
                }

                if (_model.IsUpgrade())
                {
                    BackCommand = new DelegateCommand(() =>
                    {
                        _parent.ViewModel = _container.GetExport<InstallUpgradeViewModel>().Value;
                    });
                }
            }
        }

        private string _installFolder;
        public string InstallFolder
        {
            get
            {
                return _installFolder;
            }
            set
            {
                SetProperty(ref _installFolder, value);
                // Makes bound buttons re-run the CanExecute check for Next; this needs the
                // _nextCommand that SetControlStates creates in the constructor.
                _nextCommand.RaiseCanExecuteChanged();
            }
        }

        private DelegateCommand _installFolderCommandValue;
        public ICommand InstallFolderCommand
        {
            get { return _installFolderCommandValue; }
        }

        private void BrowseInstallFolder()
        {
            FolderBrowserViewModel folderBrowserViewModel = new FolderBrowserViewModel();
            // A blank selection keeps the previous folder, and the dialog is hidden either way.
            folderBrowserViewModel.Closing += (o, e) =>
            {
                if (!string.IsNullOrWhiteSpace(_customDialog.SelectedFolder))
                {
                    InstallFolder = _customDialog.SelectedFolder;
                }
                CustomDialogVisible = false;
            };

            CustomDialog = folderBrowserViewModel;
            CustomDialogVisible = true;

        }

        private void Next()
        {
            _model.InstallFolder = InstallFolder;
            _parent.ViewModel = _container.GetExport<InstallConfirmationViewModel>().Value;
        }
    }
}
