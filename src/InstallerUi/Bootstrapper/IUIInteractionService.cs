/*
 * What the wizard's view model asks of the UI host: to run work on the UI thread, the main
 * window's handle for the engine, a message box, and closing the UI so the engine can quit.
 */
using System;

namespace InstallerUi.Bootstrapper
{
    public interface IUIInteractionService
    {
        void RunOnUIThread(Action action);
        IntPtr GetMainWindowHandle();
        void ShowMessageBox(string message);
        void CloseUIAndExit();
    }
}
