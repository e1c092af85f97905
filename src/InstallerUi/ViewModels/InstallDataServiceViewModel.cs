/*
 * Holds only the navigation for the data-service screen: Back returns to the install-type step and
 * Next goes to the confirmation step. Both targets are resolved from the container as shared
 * instances, so the same screen objects and their state are reused.
 */
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;

namespace InstallerUI.ViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InstallDataServiceViewModel : ViewModelBase
    {
        [ImportingConstructor]
        public InstallDataServiceViewModel(CompositionContainer container)
            : base(container)
        {
            SetControlStates();
        }

        public InstallDataServiceViewModel()
        {
            SetControlStates();
        }

        private void SetControlStates()
        {
            _backCommand = new DelegateCommand(() =>
            {
                _parent.ViewModel = _container.GetExport<InstallTypeViewModel>().Value;
            });

            _nextCommand = new DelegateCommand(() =>
            {
                _parent.ViewModel = _container.GetExport<InstallConfirmationViewModel>().Value;
            });
        }
    }
}
