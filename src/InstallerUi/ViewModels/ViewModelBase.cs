/*
 * Gives every wizard screen the shared button state, commands and model that the main window binds
 * to. Each property goes through Prism's SetProperty, which stores a new value and raises
 * PropertyChanged only when the value differs. The container constructor resolves the
 * MainViewModel parent, which screens use to switch views and show dialogs, and sets a default
 * Cancel command. The parameterless constructor exists for the designer and refuses to run
 * anywhere else. OnLoad hands a screen the current model, and derived screens call the base
 * version first before reading the model.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Security.Principal;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace InstallerUI.ViewModels
{
    public class ViewModelBase : BindableBase
    {
        public virtual void OnLoad(Model.Model model)
        {
            ModelContext = model;
        }

        private bool _customDialogVisible;
        public bool CustomDialogVisible
        {
            get
            {
                return _customDialogVisible;
            }
            set
            {
                SetProperty(ref _customDialogVisible, value);
                // Notifies the parent on every set, even when the value did not change; this needs
                // _parent, which only the container constructor assigns.
                _parent.RaiseDialogVisible();
            }
        }

        // Button
        private bool _nextVisible = true;
        public bool NextVisible
        {
            get
            {
                return _nextVisible;
            }
            set
            {
                SetProperty(ref _nextVisible, value);
            }
        }

        private string _nextText = Resources.Resource1.btn_next;
        public string NextText
        {
            get
            {
                return _nextText;
            }
            set
            {
                SetProperty(ref _nextText, value);
            }
        }

        private BitmapSource _nextIcon;
        public BitmapSource NextIcon
        {
            get
            {
                return _nextIcon;
            }
            set
            {
                SetProperty(ref _nextIcon, value);
            }
        }

        protected DelegateCommand _nextCommand;
        public System.Windows.Input.ICommand NextCommand
        {
            get { return _nextCommand; }
            set
            {
                SetProperty(ref _nextCommand, (DelegateCommand)value);
            }
        }

        private bool _backVisible = true;
        public bool BackVisible
        {
            get
            {
                return _backVisible;
            }
            set
            {
                SetProperty(ref _backVisible, value);
            }
        }

        private string _backText = Resources.Resource1.btn_back;
        public string BackText
        {
            get
            {
                return _backText;
            }
            set
            {
                SetProperty(ref _backText, value);
            }
        }

        protected DelegateCommand _backCommand;
        public System.Windows.Input.ICommand BackCommand
        {
            get { return _backCommand; }
            set
            {
                SetProperty(ref _backCommand, (DelegateCommand)value);
            }
        }

        private bool _cancelVisible = true;
        public bool CancelVisible
        {
            get
            {
                return _cancelVisible;
            }
            set
            {
                SetProperty(ref _cancelVisible, value);
            }
        }

        private string _cancelText = Resources.Resource1.btn_cancel;
        public string CancelText
        {
            get
            {
                return _cancelText;
            }
            set
            {
                SetProperty(ref _cancelText, value);
            }
        }

        protected DelegateCommand _cancelCommand;
        public System.Windows.Input.ICommand CancelCommand
        {
            get { return _cancelCommand; }
            set
            {
                SetProperty(ref _cancelCommand, (DelegateCommand)value);
            }
        }

        // Model
        protected Model.Model _model;
        public Model.Model ModelContext
        {
            get { return _model; }
            set
            {
                // The change is announced under this property's own name, which the views bind.
                SetProperty(ref _model, value);
            }
        }

        // MEF
        protected CompositionContainer _container;

        protected MainViewModel _parent;

        public ViewModelBase(CompositionContainer container)
        {
            _container = container;
            // Resolved once per screen; every navigation in the derived screens assigns
            // _parent.ViewModel.
            _parent = container.GetExport<MainViewModel>().Value;

            _cancelCommand = new DelegateCommand(() =>
            {
                // Cancel can always execute, and it only sets the parent's CancelVisible.
                _parent.CancelVisible = true;
            },
            () =>
            {
                return true;
            });
        }

        /// <summary>
        /// For design-time evaluation only
        /// </summary>
        public ViewModelBase()
        {
            // Outside the designer this throws, so at run time screens must come from the
            // container constructor.
            if (!IsInDesignMode())
            {
                throw new Exception("Only usable in design mode");
            }
        }

        protected static bool IsInDesignMode()
        {
            // A fresh DependencyObject reads the attached design-mode value, which is true only
            // inside a XAML designer.
            return DesignerProperties.GetIsInDesignMode(new DependencyObject());
        }

        private static bool IsRunningAsAdmin()
        {
            // Under UAC, an administrator's unelevated process normally reports false, so the
            // shield still appears in that case.
            return (new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator));
        }

        protected BitmapSource GetUACIconIfNeeded()
        {
            // Returns null, meaning no icon, only for an elevated process at run time; in the
            // designer the shield is always returned.
            if (IsRunningAsAdmin() && !IsInDesignMode())
                return null;

            // Converts the system shield icon handle to a WPF bitmap; Int32Rect.Empty takes the
            // whole icon.
            return Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Shield.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
