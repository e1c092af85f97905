/*
 * Plain stand-in for the Burn engine, the host program that loads the wizard; it installs nothing.
 * It keeps string, numeric and version variables the way the engine API reads and writes them
 * (caller's buffers, E_NOTFOUND and E_MOREDATA), keeps the log, and records Detect, Plan, Apply and
 * Quit. It creates the bootstrapper application as the engine's host does, and the engine's
 * callbacks are made through the IBootstrapperApplication it returns.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BurnEngine
{
    public class EngineStandIn : MarshalByRefObject, IBootstrapperEngine
    {
        public const int S_OK = 0;
        public const int E_NOTFOUND = unchecked((int)0x80070490);
        public const int E_MOREDATA = unchecked((int)0x800700EA);

        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>();

        /// <summary>Every line the application wrote to the engine log.</summary>
        public List<string> LogLines { get; } = new List<string>();

        /// <summary>Detect, Plan, Apply and Quit in the order asked, e.g. "Plan Install".</summary>
        public List<string> Calls { get; } = new List<string>();

        /// <summary>Set when the application asks the engine to quit.</summary>
        public ManualResetEvent QuitCalled { get; } = new ManualResetEvent(false);

        public void SetString(string name, string value) => _variables[name] = value;

        public object this[string name] => _variables.TryGetValue(name, out var value) ? value : null;

        /// <summary>
        /// Creates the application named by the host assembly's BootstrapperApplication attribute
        /// and hands it this engine and a command with the given action and display.
        /// </summary>
        public IBootstrapperApplication CreateApplication(BootstrapperApplicationFactory factory, LaunchAction action, Display display)
        {
            object command = new Command();
            typeof(Command).GetField("action", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(command, action);
            typeof(Command).GetField("display", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(command, display);
            var cmd = (Command)command;
            return factory.Create(this, ref cmd);
        }

        public override object InitializeLifetimeService() => null;

        public void GetPackageCount(out int pcPackages) => pcPackages = 0;

        public int GetVariableNumeric(string wzVariable, out long pllValue)
        {
            pllValue = 0;
            if (!_variables.TryGetValue(wzVariable, out var value))
                return E_NOTFOUND;
            pllValue = Convert.ToInt64(value);
            return S_OK;
        }

        public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue)
        {
            if (!_variables.TryGetValue(wzVariable, out var value))
                return E_NOTFOUND;
            string text = Convert.ToString(value);
            if (wzValue == IntPtr.Zero || pcchValue <= text.Length)
            {
                pcchValue = text.Length;
                return E_MOREDATA;
            }
            char[] chars = (text + "\0").ToCharArray();
            Marshal.Copy(chars, 0, wzValue, chars.Length);
            pcchValue = text.Length;
            return S_OK;
        }

        public int GetVariableVersion(string wzVariable, out long pqwValue)
        {
            pqwValue = 0;
            if (!_variables.TryGetValue(wzVariable, out var value))
                return E_NOTFOUND;
            var version = value as Version ?? new Version(Convert.ToString(value));
            pqwValue = ((long)version.Major << 48) | ((long)version.Minor << 32) | ((long)Math.Max(version.Build, 0) << 16) | (long)Math.Max(version.Revision, 0);
            return S_OK;
        }

        public void SetVariableNumeric(string wzVariable, long llValue) => _variables[wzVariable] = llValue;

        public void SetVariableString(string wzVariable, IntPtr wzValue)
        {
            if (wzValue == IntPtr.Zero)
                _variables.Remove(wzVariable);
            else
                _variables[wzVariable] = Marshal.PtrToStringUni(wzValue);
        }

        public void SetVariableVersion(string wzVariable, long qwValue) =>
            _variables[wzVariable] = new Version((int)(qwValue >> 48 & 0xFFFF), (int)(qwValue >> 32 & 0xFFFF), (int)(qwValue >> 16 & 0xFFFF), (int)(qwValue & 0xFFFF));

        public void Log(LogLevel level, string wzMessage) => LogLines.Add(wzMessage);

        public void Detect(IntPtr hwndParent) => Calls.Add("Detect");

        public void Plan(LaunchAction action) => Calls.Add("Plan " + action);

        public void Apply(IntPtr hwndParent) => Calls.Add("Apply");

        public void Quit(int dwExitCode)
        {
            Calls.Add("Quit " + dwExitCode);
            QuitCalled.Set();
        }

        public void CloseSplashScreen() { }

        public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut) => throw new NotSupportedException();
        public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut) => throw new NotSupportedException();
        public void EvaluateCondition(string wzCondition, out bool pf) => throw new NotSupportedException();
        public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) => throw new NotSupportedException();
        public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) => throw new NotSupportedException();
        public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwValue, UpdateHashType hashType, byte[] rgbHash, int cbHash) => throw new NotSupportedException();
        public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath) => throw new NotSupportedException();
        public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) => throw new NotSupportedException();
        public int Elevate(IntPtr hwndParent) => throw new NotSupportedException();
        public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) => throw new NotSupportedException();
    }
}
