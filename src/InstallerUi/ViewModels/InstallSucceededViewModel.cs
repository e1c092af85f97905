/*
 * Shown when setup succeeds. Cancel and Back are hidden and Next becomes Close. When the engine
 * reported that a restart is required, Restart asks for it and closes the UI.
 */
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Input;

namespace InstallerUI.ViewModels
{
    /// <summary>
    /// Shared, so the ApplyComplete handler gets this same instance every time, and each assignment
    /// runs OnLoad again, which refreshes RestartRequired from the model.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InstallSucceededViewModel : ViewModelBase
    {
        [ImportingConstructor]
        public InstallSucceededViewModel(CompositionContainer container)
            : base(container)
        {
            SetControlStates();
        }

        public InstallSucceededViewModel()
        {
            SetControlStates();
        }

        /// <summary>
        /// Both constructors call this, so the screen gets the same buttons and commands whichever
        /// way it is created.
        /// </summary>
        private void SetControlStates()
        {
            CancelVisible = false;
            BackVisible = false;
            NextText = Resources.Resource1.btn_close;

            // Next, now labelled Close, only exits the UI and does not ask for a restart.
            _nextCommand = new DelegateCommand(() =>
            {
                _parent.CloseUIAndExit();
            });

            _restartCommand = new DelegateCommand(() =>
            {
                // The restart request is recorded on the bootstrapper before the UI closes.
                _parent.RequestRestart();
                _parent.CloseUIAndExit();
            });
        }

        public override void OnLoad(Model.Model model)
        {
            base.OnLoad(model);
            // With a null model, RestartRequired keeps the value it already had.
            if (model != null)
            {
                RestartRequired = model.RestartRequired;
            }
        }

        private bool _restartRequired;
        /// <summary>
        /// Copied from the model on load, and ApplyComplete sets the model's value true only when
        /// the engine reports RestartRequired.
        /// </summary>
        public bool RestartRequired
        {
            get
            {
                return _restartRequired;
            }
            set
            {
                SetProperty(ref _restartRequired, value);
            }
        }

        private DelegateCommand _restartCommand;
        public ICommand RestartCommand
        {
            get { return _restartCommand; }
        }
    }
}
