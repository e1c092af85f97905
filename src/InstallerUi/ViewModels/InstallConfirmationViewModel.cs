/*
 * Shows the folders the install will use and starts the install: Next is relabelled Install and
 * opens the progress step, and Back is relabelled Change. The folders are copied from the shared
 * model each time OnLoad runs, because at construction the base constructor has not yet set
 * _model. For upgrades, Back returns to the upgrade step, and Next first records whether the
 * chosen folder holds an earlier version.
 */
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;

namespace InstallerUI.ViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InstallConfirmationViewModel : ViewModelBase
    {
        [ImportingConstructor]
        public InstallConfirmationViewModel(CompositionContainer container)
            : base(container)
        {
            SetControlStates();
        }

        public InstallConfirmationViewModel()
        {
            SetControlStates();
        }

        private void SetControlStates()
        {
            if (_model != null)
            {
                InstallFolder = _model.InstallFolder;
                StartFolder = _model.StartFolder;
            }

            BackText = Resources.Resource1.btn_change;

            _backCommand = new DelegateCommand(() =>
            {
                _parent.ViewModel = _container.GetExport<InstallTypeViewModel>().Value;
            });

            NextText = Resources.Resource1.btn_install;

            // Shows the UAC shield on Install unless the process already runs as administrator.
            NextIcon = GetUACIconIfNeeded();

            _nextCommand = new DelegateCommand(() =>
            {
                //<!--Make sure that the install folder contains product files and is not blank before enabling upgrade-->
                if (_model.IsUpgrade())
                {
                    // EnableUpgrade is recomputed on every Install press, so a folder changed
                    // after going Back is checked again.
                    _model.EnableUpgrade = _parent.DoesSelectedInstallFolderContainPreviousVersion();
                }

                _parent.ViewModel = _container.GetExport<InstallProgressViewModel>().Value;
            });
        }

        override public void OnLoad(Model.Model model)
        {
            base.OnLoad(model);
            if (model != null)
            {
                InstallFolder = model.InstallFolder;
                StartFolder = model.StartFolder;

                // Replaces the default Back target, so upgrades return to their own step instead
                // of the install-type choice.
                if (model.IsUpgrade())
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
            }
        }

        private string _startFolder = string.Empty;

        public string StartFolder
        {
            get
            {
                return _startFolder;
            }
            set
            {
                SetProperty(ref _startFolder, value);
            }
        }
    }
}
