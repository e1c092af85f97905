/*
 * Offers the three install choices and routes each one. Standard fills in default folders and goes
 * to confirmation, custom opens the folder step, and data-service-only marks the model and starts
 * the install at once. The wizard's Back and Next buttons are hidden because the choice buttons do
 * the navigating. OnLoad decides from the shared model which choices are shown.
 */
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Input;
using InstallerUI.Model;
using System.Windows;

namespace InstallerUI.ViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InstallTypeViewModel : ViewModelBase
    {
        [ImportingConstructor]
        public InstallTypeViewModel(CompositionContainer container)
            : base(container)
        {
            SetControlStates();
        }

        public InstallTypeViewModel()
        {
            SetControlStates();
        }

        private void SetControlStates()
        {
            BackVisible = false;
            NextVisible = false;

            // The data-service button starts installing directly, so it carries the UAC shield
            // when the process is not elevated.
            DataServiceIcon = GetUACIconIfNeeded();

            _standardCommandValue = new DelegateCommand(() => StandardNext());

            _advancedCommandValue = new DelegateCommand(() =>
            {
                _parent.ViewModel = _container.GetExport<InstallAdvancedViewModel>().Value;
            });

            _dataServiceCommandValue = new DelegateCommand(() =>
            {
                // The model is marked before the progress step is shown, and this path skips the
                // confirmation step.
                _model.Application = InstallApplication.DATASERVICE;
                _parent.ViewModel = _container.GetExport<InstallProgressViewModel>().Value;
            });

        }

        public override void OnLoad(Model.Model model)
        {
            base.OnLoad(model);
            if (_model != null)
            {
                // For example, a model whose Application is already DATASERVICE hides the account
                // options, and any other value shows them. The data-service option is hidden when
                // CurrentBuildInstalledDSOnly is true.
                ShowAccountsOptions = !(_model.Application == InstallApplication.DATASERVICE);
                ShowDSOption = !_model.CurrentBuildInstalledDSOnly;
            }
        }

        private bool _showAccountsOptions;
        public bool ShowAccountsOptions
        {
            get
            {
                return _showAccountsOptions;
            }
            set
            {
                SetProperty(ref _showAccountsOptions, value);
            }
        }

        private bool _showDSOption;
        public bool ShowDSOption
        {
            get
            {
                return _showDSOption;
            }
            set
            {
                SetProperty(ref _showDSOption, value);
            }
        }

        private System.Windows.Media.Imaging.BitmapSource _dataServiceIcon;
        public System.Windows.Media.Imaging.BitmapSource DataServiceIcon
        {
            get
            {
                return _dataServiceIcon;
            }
            set
            {
                SetProperty(ref _dataServiceIcon, value);
            }
        }

        private DelegateCommand _standardCommandValue;
        public ICommand StandardCommand
        {
            get { return _standardCommandValue; }
        }

        private DelegateCommand _advancedCommandValue;
        public ICommand AdvancedCommand
        {
            get { return _advancedCommandValue; }
        }

        private DelegateCommand _dataServiceCommandValue;
        public ICommand DataServiceCommand
        {
            get { return _dataServiceCommandValue; }
        }

        private void StandardNext()
        {
            // The model is passed by reference, so GetDefaultFolders may fill in or replace the
            // shared model before the confirmation step reads its folders.
            MainViewModel.GetDefaultFolders(ref _model, false);
            _parent.ViewModel = _container.GetExport<InstallConfirmationViewModel>().Value;
        }
    }
}
