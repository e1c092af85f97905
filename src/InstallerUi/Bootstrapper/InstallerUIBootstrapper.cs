/*
 * Runs the custom setup interface on the engine's call. It records the current thread's
 * dispatcher, builds the wizard through MEF and starts engine detection. The window is shown only
 * when the display mode is neither None nor Embedded. The dispatcher loop then runs until the
 * window's Closed handler shuts it down.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Windows.Threading;
using InstallerUI.ViewModels;

[assembly: BootstrapperApplication(typeof(InstallerUi.Bootstrapper.InstallerUIBootstrapper))]

namespace InstallerUi.Bootstrapper
{
    public class InstallerUIBootstrapper : BootstrapperApplication, IUIInteractionService
    {
        public static Dispatcher BootstrapperDispatcher { get; private set; }

        /// <summary>
        /// Set by the success screen's restart offer; Shutdown then asks the engine to restart.
        /// </summary>
        public bool RestartRequestedByUser { get; set; }

        private IntPtr mainWindowHandle = IntPtr.Zero;

        protected override void Run()
        {
            Engine.Log(LogLevel.Verbose, "Launching Custom UI");
            var container = CreateContainer();
            var window = container.GetExportedValue<Window>("MainView");
            window.DataContext = container.GetExportedValue<MainViewModel>();
            Engine.Detect();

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
                mainWindowHandle = new WindowInteropHelper(window).Handle;
                }
            }

            // Run blocks here until the dispatcher shuts down, so the engine quits with code 0
            // only after that.
            Dispatcher.Run();
            Engine.Quit(0);
        }

        /// <summary>
        /// Records the UI thread's dispatcher and composes the wizard: its parts come from this
        /// assembly, and the bootstrapper, its engine and the container itself are handed in as
        /// exports for their importing constructors.
        /// </summary>
        internal CompositionContainer CreateContainer()
        {
            BootstrapperDispatcher = Dispatcher.CurrentDispatcher;
            var container = new CompositionContainer(new AssemblyCatalog(typeof(InstallerUIBootstrapper).Assembly));
            container.ComposeExportedValue(this);
            container.ComposeExportedValue<IUIInteractionService>(this);
            container.ComposeExportedValue(Engine);
            container.ComposeExportedValue(container);
            return container;
        }

        protected override void OnShutdown(ShutdownEventArgs args)
        {
            base.OnShutdown(args);
            if (RestartRequestedByUser)
            {
                args.Result = Result.Restart;
            }
        }

        public void RunOnUIThread(Action action)
        {
            // Runs at once on the UI thread itself; from another thread it waits for the UI thread
            // (the Invoke overload that Mono's WindowsBase also has).
            if (BootstrapperDispatcher.CheckAccess())
                action();
            else
                BootstrapperDispatcher.Invoke(DispatcherPriority.Send, action);
        }

        public IntPtr GetMainWindowHandle()
        {
            return mainWindowHandle;
        }

        public void ShowMessageBox(string message)
        {
            RunOnUIThread(() => MessageBox.Show(message));
        }

        public void CloseUIAndExit()
        {
            BootstrapperDispatcher.InvokeShutdown();
        }
    }
}
