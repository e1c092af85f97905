/*
 * Shown after the licence when an earlier major version was found: keep its folder and go to the
 * confirmation step, or choose another folder through the advanced step. Back returns to the
 * licence. The wizard's Next button is hidden because the two choices navigate.
 */
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Input;

namespace InstallerUI.ViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InstallUpgradeViewModel : ViewModelBase
    {
        [ImportingConstructor]
        public InstallUpgradeViewModel(CompositionContainer container)
            : base(container)
        {
            SetControlStates();
        }

        public InstallUpgradeViewModel()
        {
            SetControlStates();
        }

        private void SetControlStates()
        {
            NextVisible = false;

            _backCommand = new DelegateCommand(() =>
            {
                _parent.ViewModel = _container.GetExport<LicenceViewModel>().Value;
            });

            _keepFolderCommandValue = new DelegateCommand(() =>
            {
                _model.InstallFolder = _model.UpgradeFolder;
                _parent.ViewModel = _container.GetExport<InstallConfirmationViewModel>().Value;
            });

            _chooseFolderCommandValue = new DelegateCommand(() =>
            {
                _parent.ViewModel = _container.GetExport<InstallAdvancedViewModel>().Value;
            });
        }

        public override void OnLoad(Model.Model model)
        {
            base.OnLoad(model);
            if (model != null)
            {
                UpgradeFolder = model.UpgradeFolder;
            }
        }

        private string _upgradeFolder;
        public string UpgradeFolder
        {
            get
            {
                return _upgradeFolder;
            }
            set
            {
                SetProperty(ref _upgradeFolder, value);
            }
        }

        private DelegateCommand _keepFolderCommandValue;
        public ICommand KeepFolderCommand
        {
            get { return _keepFolderCommandValue; }
        }

        private DelegateCommand _chooseFolderCommandValue;
        public ICommand ChooseFolderCommand
        {
            get { return _chooseFolderCommandValue; }
        }
    }
}
