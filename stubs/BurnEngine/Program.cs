/*
 * The host example: plays the engine's part with the stand-in. Like the engine's host, it loads
 * the wizard from the folder given (default: this one) in an application domain configured by
 * BootstrapperCore.config, starts it as the engine does, and waits for it to quit.
 */
using System;
using System.IO;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BurnEngine
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string folder = Path.GetFullPath(args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory);
            var setup = new AppDomainSetup { ApplicationBase = folder, ConfigurationFile = Path.Combine(folder, "BootstrapperCore.config") };
            var domain = AppDomain.CreateDomain("BootstrapperApplication", null, setup);
            var factory = (BootstrapperApplicationFactory)domain.CreateInstanceAndUnwrap(typeof(BootstrapperApplicationFactory).Assembly.FullName, typeof(BootstrapperApplicationFactory).FullName);

            var engine = new EngineStandIn();
            engine.SetString("WixBundleVersion", "1.0.0.0");
            engine.SetString("ENABLEUPGRADE", "0");
            engine.SetString("SUPPRESSAUCHECK", "0");
            var application = engine.CreateApplication(factory, LaunchAction.Install, Display.Full);
            Console.WriteLine($"Created {application} from {setup.ConfigurationFile}.");

            if (Type.GetType("System.Windows.Window, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") == null)
            {
                Console.WriteLine("WPF is absent here, so the wizard's window cannot open: stopping.");
                return 1;
            }
            application.OnStartup();
            engine.QuitCalled.WaitOne();
            application.OnShutdown();
            return 0;
        }
    }
}
