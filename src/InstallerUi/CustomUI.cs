/*
 * Custom WiX bootstrapper entry point: Run stores the UI thread's dispatcher in a static property,
 * creates the main window, shows it unless display is None or Embedded, then runs the dispatcher
 * loop.
 */
using System.Windows;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Windows.Threading;

namespace InstallerUI
{
    class CustomUI : BootstrapperApplication
    {
        public static Dispatcher BootstrapperDispatcher
        {
            get;
            private set; 
        }

        protected override void Run()
        {
            // Support Passive and null UI mode
            BootstrapperDispatcher = Dispatcher.CurrentDispatcher;
            MainWindow mainWindow = new MainWindow(this);
            
            if (Display.None != this.Command.Display && Display.Embedded != this.Command.Display) 
            {
                mainWindow.Show();
            }

            Dispatcher.Run();            
            // Reached only after the dispatcher loop shuts down.
            this.Engine.Quit(0);
        }      
    }
}
