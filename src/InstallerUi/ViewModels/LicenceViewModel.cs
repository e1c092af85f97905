/*
 * Gates the wizard on licence acceptance: Next stays disabled until Checked is true. OnLoad swaps
 * in a Next command that goes to the upgrade step for upgrades and to the install-type step
 * otherwise.
 */
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace InstallerUI.ViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LicenceViewModel : ViewModelBase
    {
        private bool _checked;
        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                SetProperty(ref _checked, value);
                // The guard covers a set that happens while no command exists. Because NextCommand
                // writes the same field, the re-query reaches whichever command OnLoad installed
                // last.
                if (_nextCommand != null)
                    _nextCommand.RaiseCanExecuteChanged();
            }
        }

        private string _licenceName;
        public string LicenceName
        {
            get
            {
                return _licenceName;
            }
            set
            {
                SetProperty(ref _licenceName, value);
            }
        }

        [ImportingConstructor]
        public LicenceViewModel(CompositionContainer container)
            : base(container)
        {
            SetControlStates();
        }

        public LicenceViewModel()
        {
            SetControlStates();
        }

        private void SetControlStates()
        {
            BackVisible = false;

            _nextCommand = new DelegateCommand(() =>
            {
                _parent.ViewModel = _container.GetExport<InstallTypeViewModel>().Value;
            },
            () =>
            {
                return Checked;
            }
                );

            // Takes the default licence name from resources; nothing in this class changes it
            // later.
            LicenceName = Resources.Resource1.default_licence;
        }

        override public void OnLoad(Model.Model model)
        {
            base.OnLoad(model);
            // The lambda captures the model passed to this call, so routing follows that model's
            // IsUpgrade at the moment Next is pressed.
            NextCommand = new DelegateCommand(() =>
            {
                _parent.ViewModel = model.IsUpgrade() ? _container.GetExport<InstallUpgradeViewModel>().Value : _container.GetExport<InstallTypeViewModel>().Value;
            },
            () =>
            {
                return Checked;
            }
                );

        }
    }
}
