/*
 * Holds bundle-wide settings: the install scope, name, log variable and license file name, plus
 * two string-keyed package maps.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace InstallerUi.Bootstrapper
{
    public class Bundle
    {
        public bool PerMachine;
        public string Name;
        public string LogVariable;
        public Dictionary<string, Package> Packages;
        public Dictionary<string, Package> PackagesById;
        public string LicenseFileName;
    }
}
