/*
 * Shown when an earlier build of this version is installed: Next, relabelled Update, opens the
 * progress step, which plans the install over the detected build.
 */
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace InstallerUI.ViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UpdateViewModel : ViewModelBase
    {
        [ImportingConstructor]
        public UpdateViewModel(CompositionContainer container)
            : base(container)
        {
            SetControlStates();
        }

        public UpdateViewModel()
        {
            SetControlStates();
        }

        private void SetControlStates()
        {
            BackVisible = false;
            NextText = Resources.Resource1.btn_update;

            // Shows the UAC shield on Update unless the process already runs as administrator.
            NextIcon = GetUACIconIfNeeded();

            _nextCommand = new DelegateCommand(() =>
            {
                _parent.ViewModel = _container.GetExport<InstallProgressViewModel>().Value;
            });
        }
    }
}
