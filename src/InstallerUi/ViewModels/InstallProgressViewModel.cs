/*
 * Drives the progress page. All navigation buttons are hidden, and the page exposes two progress
 * percentages, the current package text and a header. On load, model.Mode chooses the header and
 * starts uninstall, repair or install through the parent. Any mode other than UNINSTALL or REPAIR
 * runs install. In design mode only the header is set and no parent call is made. The class is
 * exported to MEF as a shared instance.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Microsoft.Practices.Prism.Commands;
using InstallerUI.Model;
using InstallerUI.Resources;

namespace InstallerUI.ViewModels
{
    /// <summary>
    /// Install progress ViewModel definition.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InstallProgressViewModel : ViewModelBase
    {

        /// <summary>
        /// Local progress percentage.
        /// </summary>
        private int _localProgress;

        /// <summary>
        /// Global progress percentage.
        /// </summary>
        private int _globalProgress;

        #region Public Properties

        /// <summary>
        /// Current package being processed.
        /// </summary>
        private string _currentPackage = Resource1.progress_initialising;

        /// <summary>
        /// Header Label.
        /// </summary>
        private string _headerLabel = string.Empty;

        /// <summary>
        /// Local progress bar percentage.
        /// </summary>
        public int LocalProgress
        { 
            get { return _localProgress; } 
            // The value is stored as given, with no clamping to 0–100; callers keep it in range.
            set { this.SetProperty(ref _localProgress, value, "LocalProgress"); } 
        }

        /// <summary>
        /// Global progress bar percentage.
        /// </summary>
        public int GlobalProgress
        {
            get { return _globalProgress; }
            // The notification name is the property's name, "GlobalProgress", not the backing
            // field's, because bindings listen for the property name.
            set { this.SetProperty(ref _globalProgress, value, "GlobalProgress"); }
        }

        /// <summary>
        /// Current package being processed.
        /// </summary>
        public string CurrentPackage
        {
            get { return _currentPackage; }
            // Shows the resource's initialising text until a caller assigns a package name.
            set { this.SetProperty(ref _currentPackage, value, "CurrentPackage"); }
        }

        /// <summary>
        /// Header label.
        /// </summary>
        public string HeaderLabel
        {
            get { return _headerLabel; }
            set { this.SetProperty(ref _headerLabel, value, "HeaderLabel"); }
        }
        #endregion

        #region Constructors


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">Composition Container.</param>
        [ImportingConstructor]
        public InstallProgressViewModel(CompositionContainer container)
            : base(container)
        {
            SetControlStates();
        }

        /// <summary>
        /// Parameterless Constructor for Xaml Designer Support
        /// </summary>
        public InstallProgressViewModel()
        {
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
            // With Next also hidden, this page offers no navigation until the operation's outcome
            // changes pages elsewhere.
            NextVisible = false;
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
                switch(model.Mode)
                {
                    case InstallMode.UNINSTALL:
                        HeaderLabel = Resource1.progress_header_uninstall;
                        // Passes the _model field rather than the parameter, so this relies on
                        // base.OnLoad having stored the model first. The header is set before the
                        // call.
                        if (!ViewModelBase.IsInDesignMode())
                            _parent.Uninstall(_model);
                        break;
                    case InstallMode.REPAIR:
                        HeaderLabel = Resource1.progress_header_repair;
                        if (!ViewModelBase.IsInDesignMode())
                            _parent.Repair(_model);
                        break;
                    // The default branch covers install and any unlisted mode. For example, a mode
                    // other than UNINSTALL or REPAIR still calls Install.
                    default:
                        HeaderLabel = Resource1.progress_header_install;
                        if (!ViewModelBase.IsInDesignMode())
                            _parent.Install(_model);
                        break;
                }
            }
        }

        #endregion
    }
}
