/*
 * Shown when this build is already installed: Uninstall or Repair set the model's mode and open
 * the progress step, which plans that action. A build installed as data service only is repaired
 * as such. The wizard's Back and Next buttons are hidden because the two choices navigate.
 */
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Input;
using InstallerUI.Model;

namespace InstallerUI.ViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UninstallViewModel : ViewModelBase
    {
        [ImportingConstructor]
        public UninstallViewModel(CompositionContainer container)
            : base(container)
        {
            SetControlStates();
        }

        public UninstallViewModel()
        {
            SetControlStates();
        }

        private void SetControlStates()
        {
            BackVisible = false;
            NextVisible = false;

            _uninstallCommandValue = new DelegateCommand(() =>
            {
                _model.Mode = InstallMode.UNINSTALL;
                _parent.ViewModel = _container.GetExport<InstallProgressViewModel>().Value;
            });

            _repairCommandValue = new DelegateCommand(() =>
            {
                _model.Mode = InstallMode.REPAIR;
                if (_model.CurrentBuildInstalledDSOnly)
                {
                    _model.Application = InstallApplication.DATASERVICE;
                }
                _parent.ViewModel = _container.GetExport<InstallProgressViewModel>().Value;
            });
        }

        private DelegateCommand _uninstallCommandValue;
        public ICommand UninstallCommand
        {
            get { return _uninstallCommandValue; }
        }

        private DelegateCommand _repairCommandValue;
        public ICommand RepairCommand
        {
            get { return _repairCommandValue; }
        }
    }
}
