/*
 * Runs the custom setup interface on the engine's call. It records the current thread's
 * dispatcher, builds the window and starts engine detection. The window is shown only when the
 * display mode is neither None nor Embedded. The dispatcher loop then runs until the window's
 * Closed handler shuts it down.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Windows.Threading;
using InstallerUi.View;

namespace InstallerUi.Bootstrapper
{
    public class InstallerUiBootstrapper : BootstrapperApplication
    {
        public static Dispatcher BootstrapperDispatcher { get; private set; }

        protected override void Run()
        {
            Engine.Log(LogLevel.Verbose, "Launching Custom UI");
            BootstrapperDispatcher = Dispatcher.CurrentDispatcher;

            var window = new InstallerUiWindow(this);
            window.Bootstrapper.Engine.Detect();
            window.DataContext = window;

            window.Closed += (sender, e) =>
            {
                // Stopping the dispatcher lets Dispatcher.Run return.
                BootstrapperDispatcher.InvokeShutdown();
            };

            Engine.Log(LogLevel.Verbose, $"Display: {this.Command.Display}");
            if (this.Command.Display != Display.None)
            {
                if (this.Command.Display != Display.Embedded)
                {
                Engine.Log(LogLevel.Verbose, "Show display");
                window.Show();
                }
            }

            // Run blocks here until the dispatcher shuts down, so the engine quits with code 0
            // only after that.
            Dispatcher.Run();
            Engine.Quit(0);
        }
    }
}
