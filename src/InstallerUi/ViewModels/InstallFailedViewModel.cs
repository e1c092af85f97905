/*
 * Drives the page shown when setup fails. Cancel and Back are hidden, and the next button becomes
 * a close button that asks the parent to close the UI and exit. On load the model's error text is
 * copied into a bindable property. Two extra commands open help links taken from resources. The
 * class is exported to MEF with shared creation, so one instance serves every import. Both
 * constructors set up the same button state and commands.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using InstallerUI.Model;
using InstallerUI.Resources;

namespace InstallerUI.ViewModels
{
    /// <summary>
    /// Install failed ViewModel definition.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InstallFailedViewModel : ViewModelBase
    {
        #region Global Variables

        /// <summary>
        /// Error message string.
        /// </summary>
        private string _errorMessageString;

        /// <summary>
        /// Click here command.
        /// </summary>
        private DelegateCommand _clickHereCommand;

        /// <summary>
        /// Prior update command.
        /// </summary>
        private DelegateCommand _priorUpdateCommand;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">Composition Container.</param>
        [ImportingConstructor]
        public InstallFailedViewModel(CompositionContainer container)
            : base(container)
        {
            SetControlStates();
        }

        /// <summary>
        /// Parameterless Constructor for Xaml Designer Support
        /// </summary>
        public InstallFailedViewModel()
        {
            // The designer constructor still builds the commands, so bindings resolve in design
            // view.
            SetControlStates();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method for setting basic default control state-based data.
        /// </summary>
        private void SetControlStates()
        {
            CancelVisible = false;
            BackVisible = false;
            // Reuses the base next button as the close button, with its caption read from
            // resources.
            NextText = Resource1.btn_close;

            _nextCommand = new DelegateCommand(() =>
            {
                // The close action calls into the parent, so it depends on _parent having been set
                // before the button is used.
                _parent.CloseUIAndExit();
            },
            () =>
            {
                // Always enabled, so the user can always leave this page.
                return true;
            });

            _clickHereCommand = new DelegateCommand(() =>
            {
                // The resource string goes to Process.Start, which opens it through the shell's
                // default handler.
                System.Diagnostics.Process.Start(Resource1.default_failed_link);
            });

            _priorUpdateCommand = new DelegateCommand(() =>
            {
                System.Diagnostics.Process.Start(Resource1.prior_update_download_link);
            });
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Virtual OnLoad method.
        /// </summary>
        /// <param name="model">Reference to the data model.</param>
        public override void OnLoad(Model.Model model)
        {
            // Pass to the base so that the reference is set.
            base.OnLoad(model);

            if (model != null)
            {
                // A null model keeps whatever error text was already shown.
                ErrorMessageString = model.ErrorString;
            }
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Error message string.
        /// </summary>
        public string ErrorMessageString
        {
            get { return _errorMessageString; }
            // The name passed must match the bound property name for the view to refresh.
            set { this.SetProperty(ref _errorMessageString, value, "ErrorMessageString"); }
        }

        /// <summary>
        /// Click here command handler.
        /// </summary>
        public ICommand ClickHereCommand
        {
            get { return _clickHereCommand; }
            // The setter casts to DelegateCommand, so assigning any other ICommand throws
            // InvalidCastException.
            set { this.SetProperty(ref _clickHereCommand, (DelegateCommand)value, "ClickHereCommand"); }
        }

        /// <summary>
        /// Prior update command handler.
        /// </summary>
        public ICommand PriorUpdateCommand
        {
            get { return _priorUpdateCommand; }
            // Same cast rule as ClickHereCommand: only a DelegateCommand can be assigned.
            set { this.SetProperty(ref _priorUpdateCommand, (DelegateCommand)value, "PriorUpdateCommand"); }
        }



        #endregion
    }
}
