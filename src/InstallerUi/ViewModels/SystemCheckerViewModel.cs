/*
 * Shows the system-check results and turns them into the wizard's next move. While no messages are
 * set, the screen shows a checking header with only Cancel. Assigning Messages reruns
 * SetControlStates, which switches to the results header. It then offers either a Next to the
 * licence step or, when any message is an error, a Close that exits.
 */
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Collections.Generic;
using System.Windows.Input;
using System.Diagnostics;

namespace InstallerUI.ViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SystemCheckerViewModel : ViewModelBase
    {
        private string _headerLabel = string.Empty;
        public string HeaderLabel
        {
            get
            {
                return _headerLabel;
            }
            set
            {
                SetProperty(ref _headerLabel, value);
            }
        }

        private List<SystemCheckerHarness.SystemCheckMessage> _messages;
        public List<SystemCheckerHarness.SystemCheckMessage> Messages
        {
            get
            {
                return _messages;
            }
            set
            {
                // This is set before SetControlStates runs, and SetControlStates hides Next again
                // when the new list is null or empty.
                NextVisible = true;
                SetProperty(ref _messages, value);
                SetControlStates();
            }
        }

        [ImportingConstructor]
        public SystemCheckerViewModel(CompositionContainer container)
            : base(container)
        {
            SetControlStates();
        }

        public SystemCheckerViewModel()
        {
            SetControlStates();
        }

        private void SetControlStates()
        {
            if (_messages == null || _messages.Count == 0)
            {
                CancelVisible =  true;
                BackVisible = false;
                NextVisible = false;
                HeaderLabel = Resources.Resource1.systemchecker_checking;
            }
            else
            {
                HeaderLabel = Resources.Resource1.systemchecker_header;

                // One Error message is enough: Find returns the first one, and the screen offers
                // Close with Cancel hidden. With no Error, Find returns null and Next leads to the
                // licence step.
                SystemCheckerHarness.SystemCheckMessage firstError = _messages.Find(m => m.MessageType == SystemCheckerHarness.SystemCheckMessage.SysCheckMessageType.Error);
                if (firstError == null)
                {
                    NextText = Resources.Resource1.btn_next;
                    NextCommand = new DelegateCommand(() =>
                    {
                        _parent.ViewModel = _container.GetExport<LicenceViewModel>().Value;
                    });
                    CancelVisible = true;
                }
                else
                {
                    NextText = Resources.Resource1.btn_close;
                    NextCommand = new DelegateCommand(() =>
                    {
                        _parent.CloseUIAndExit();
                    });
                    CancelVisible = false;
                }
            }


            _systemCheckerHelpCommand = new DelegateCommand(() =>
            {
                // Opens the help link from resources through the shell, in the default handler for
                // that link.
                Process.Start(Resources.Resource1.systemchecker_link);
            });
        }

        private DelegateCommand _systemCheckerHelpCommand;
        public ICommand SystemCheckerHelpCommand
        {
            get
            {
                return _systemCheckerHelpCommand;
            }
            set
            {
                // Because of the cast, assigning an ICommand that is not a DelegateCommand throws
                // InvalidCastException.
                SetProperty(ref _systemCheckerHelpCommand, (DelegateCommand)value);
            }
        }
    }
}
