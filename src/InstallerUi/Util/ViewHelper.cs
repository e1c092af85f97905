/*
 * Drives the installer's product selection screen on top of a WiX bootstrapper engine. It reads
 * earlier installs from the machine's Uninstall registry keys, keeps an install plan for each
 * package, builds the checkbox list and evaluates simple space-separated condition strings.
 * InitProductStatus should run before InitMainOptionsList: it seeds _installStatus with every
 * bundle package and fills the previous-install lists that decide which boxes start checked.
 * Shared state lives in the caller's _productsStatus (keyed by product code), in _installStatus
 * (keyed by display name plus version) and in engine string variables named after a package id
 * plus "_C", which the checkboxes write and the condition evaluator reads. Plan changes, repair
 * requests, errors and Faroese toggles are announced through the events.
 */
using InstallerUi.Bootstrapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;

namespace InstallerUi.Util
{
    public class ViewHelper
    {
        /// <summary>
        /// Raised with true by LogException and by LogError, unless LogError's code filter
        /// suppresses it.
        /// </summary>
        public event EventHandler<bool> ErrorDetected;
        public event EventHandler<LaunchAction> LaunchRepairAction;
        /// <summary>
        /// Raised at the end of every SetMsiPackagedState call, so a listener can rebuild the
        /// status list after each plan change.
        /// </summary>
        public event EventHandler<bool> RenderProductStatusList;
        public event EventHandler<bool> RenderAfterNewLanguage;
        /// <summary>
        /// Set by InitProductStatus from FindPreviousOldInstaller: true when the matched installer
        /// entry's version is below 1.11.0.0.
        /// </summary>
        public bool Version10Installed { get; set; }

        private readonly BootstrapperApplication _bootstrapper;
        /// <summary>
        /// The caller's dictionary, keyed by MSI product code. The constructor keeps this same
        /// instance, so entries added in InitProductStatus are visible to the caller.
        /// </summary>
        private readonly Dictionary<string, ProductStatusInfo> _productsStatus;
        private readonly Dictionary<string, MsiStateInfo> _installStatus = new Dictionary<string, MsiStateInfo>();
        private readonly BootstrapperApplicationData _bootstrapperApplicationData;

        /// <summary>
        /// Language code used for UserLanguageID tokens in DetectBundleCondition. It is 0 if the
        /// engine has no UserLanguageID variable, and it is switched to 1080 while the Faroese box
        /// is checked.
        /// </summary>
        private int _languageId;
        /// <summary>
        /// Raw engine UserLanguageID string, kept so SetFaroeseUserLanguage(false) can restore
        /// _languageId.
        /// </summary>
        private string _localeUserLanguageID;
        private bool _oldInstallerInstalled;

        /// <summary>
        /// Package ids of language modules found installed, filled from display names by
        /// FindPreviousInstalledLanguagePackages. The list is never cleared, so repeated scans can
        /// add duplicates; the code only tests membership, so duplicates do no harm.
        /// </summary>
        private List<string> _previousInstalledLanguages = new List<string>();
        public List<string> _previousInstalledIntoWords = new List<string>();

        /// <summary>
        /// Maps each language module id to the voice and dictionary package ids it pulls in. A
        /// change here must be mirrored in _dependencyProduct, which is the reverse map.
        /// </summary>
        private readonly Dictionary<string, List<string>> _dependencyLanguageProduct = new Dictionary<string, List<string>>();
        /// <summary>
        /// Reverse of _dependencyLanguageProduct: maps each voice or dictionary id to the modules
        /// that own it. InitMainOptionsList uses it to plan those packages, which get no checkbox
        /// of their own.
        /// </summary>
        private readonly Dictionary<string, List<string>> _dependencyProduct = new Dictionary<string, List<string>>();


        public ViewHelper(BootstrapperApplication bootstrapper, ref Dictionary<string, ProductStatusInfo> productStatus, BootstrapperApplicationData bootstrapperApplicationData)
        {
            // Fills the two dependency maps once. Dictionary.Add throws on a repeated key, so
            // AddDependency must not run twice on the same instance.
            AddDependency();
            _bootstrapper = bootstrapper;
            _productsStatus = productStatus;
            _bootstrapperApplicationData = bootstrapperApplicationData;
            if (bootstrapper.Engine.StringVariables.Contains("UserLanguageID"))
            {
                _localeUserLanguageID = bootstrapper.Engine.StringVariables["UserLanguageID"];
                // Int32.Parse throws on a non-numeric value, so the engine variable must hold a
                // plain number such as "1030".
                _languageId = Int32.Parse(bootstrapper.Engine.StringVariables["UserLanguageID"]);
            }
        }

        /// <summary>
        /// Toggles the language code used for condition checks between Faroese (1080) and the
        /// engine's original value, then raises RenderAfterNewLanguage. The engine's UserLanguageID
        /// variable itself is not changed.
        /// </summary>
        private void SetFaroeseUserLanguage(bool faroese)
        {
            if (faroese)
            {
                _languageId = 1080;
            }
            else
            {
                // Restores the value read in the constructor. It relies on UserLanguageID having
                // existed at construction time.
                _languageId = Int32.Parse(_localeUserLanguageID);
            }

            this.RenderAfterNewLanguage?.Invoke(this, faroese);
        }

        /// <summary>
        /// Danish and Danish School share the same dictionary and voices.
        /// SetMsiDependencyPackageState handles that shared case so unchecking one module does not
        /// drop items the other still needs.
        /// </summary>
        private void AddDependency()
        {
            this._dependencyLanguageProduct.Add("LanguageModuleBrMsi", new List<string>() { "NuanceVoiceBr" });
            this._dependencyLanguageProduct.Add("LanguageModuleDaMsi", new List<string>() { "DictionaryDDOMsi", "FestivalVoiceStine", "NuanceVoiceDa" });
            this._dependencyLanguageProduct.Add("LanguageModuleDaSchoolMsi", new List<string>() { "DictionaryDDOMsi", "FestivalVoiceStine", "NuanceVoiceDa" });
            this._dependencyLanguageProduct.Add("LanguageModuleDeMsi", new List<string>() { "NuanceVoiceDe" });
            this._dependencyLanguageProduct.Add("LanguageModuleEnMsi", new List<string>() { "FestivalVoiceClaire", "NuanceVoiceEn" });
            this._dependencyLanguageProduct.Add("LanguageModuleEsMsi", new List<string>() { "NuanceVoiceEs" });
            this._dependencyLanguageProduct.Add("LanguageModuleFrMsi", new List<string>() { "NuanceVoiceFr" });
            this._dependencyLanguageProduct.Add("LanguageModuleItMsi", new List<string>() { "NuanceVoiceIt" });
            this._dependencyLanguageProduct.Add("LanguageModuleNlMsi", new List<string>() { "NuanceVoiceNl" });
            this._dependencyLanguageProduct.Add("LanguageModulePtMsi", new List<string>() { "NuanceVoicePt" });
            this._dependencyLanguageProduct.Add("LanguageModuleSvMsi", new List<string>() { "DictionaryNOKSVOMsi", "NuanceVoiceSv", "FestivalVoiceKristian" });
            this._dependencyLanguageProduct.Add("LanguageModuleNoMsi", new List<string>() { "DictionaryNynorskMsi", "DictionaryBMOMsi", "NuanceVoiceNo", "FestivalVoiceTor", "FestivalVoiceOlai" });

            this._dependencyProduct.Add("NuanceVoiceBr", new List<string>() { "LanguageModuleBrMsi" });
            this._dependencyProduct.Add("DictionaryDDOMsi", new List<string>() { "LanguageModuleDaMsi", "LanguageModuleDaSchoolMsi" });
            this._dependencyProduct.Add("FestivalVoiceStine", new List<string>() { "LanguageModuleDaMsi", "LanguageModuleDaSchoolMsi" });
            this._dependencyProduct.Add("NuanceVoiceDa", new List<string>() { "LanguageModuleDaMsi", "LanguageModuleDaSchoolMsi" });
            this._dependencyProduct.Add("NuanceVoiceDe", new List<string>() { "LanguageModuleDeMsi" });
            this._dependencyProduct.Add("FestivalVoiceClaire", new List<string>() { "LanguageModuleEnMsi" });
            this._dependencyProduct.Add("NuanceVoiceEn", new List<string>() { "LanguageModuleEnMsi" });
            this._dependencyProduct.Add("NuanceVoiceEs", new List<string>() { "LanguageModuleEsMsi" });
            this._dependencyProduct.Add("NuanceVoiceFr", new List<string>() { "LanguageModuleFrMsi" });
            this._dependencyProduct.Add("NuanceVoiceIt", new List<string>() { "LanguageModuleItMsi" });
            this._dependencyProduct.Add("NuanceVoiceNl", new List<string>() { "LanguageModuleNlMsi" });
            this._dependencyProduct.Add("NuanceVoicePt", new List<string>() { "LanguageModulePtMsi" });
            this._dependencyProduct.Add("DictionaryNOKSVOMsi", new List<string>() { "LanguageModuleSvMsi" });
            this._dependencyProduct.Add("NuanceVoiceSv", new List<string>() { "LanguageModuleSvMsi" });
            this._dependencyProduct.Add("FestivalVoiceKristian", new List<string>() { "LanguageModuleSvMsi" });
            this._dependencyProduct.Add("DictionaryNynorskMsi", new List<string>() { "LanguageModuleNoMsi" });
            this._dependencyProduct.Add("DictionaryBMOMsi", new List<string>() { "LanguageModuleNoMsi" });
            this._dependencyProduct.Add("NuanceVoiceNo", new List<string>() { "LanguageModuleNoMsi" });
            this._dependencyProduct.Add("FestivalVoiceTor", new List<string>() { "LanguageModuleNoMsi" });
            this._dependencyProduct.Add("FestivalVoiceOlai", new List<string>() { "LanguageModuleNoMsi" });
        }

        /// <summary>
        /// Decides whether a language module is preselected on a fresh install, based on the
        /// process culture through GetLanguageString rather than _languageId. For example, culture
        /// 1044 gives "no", so LanguageModuleNoMsi and LanguageModuleEnMsi return true and every
        /// other module returns false.
        /// </summary>
        private bool DetectDefaultPackage(string packageId)
        {
            switch (GetLanguageString())
            {
                case "da":
                    if (packageId == "LanguageModuleDaMsi" || packageId == "LanguageModuleEnMsi")
                        return true;
                    break;
                case "en":
                    return packageId == "LanguageModuleEnMsi";
                case "no":
                    if (packageId == "LanguageModuleNoMsi" || packageId == "LanguageModuleEnMsi")
                        return true;
                    break;
                case "sv":
                    if (packageId == "LanguageModuleSvMsi" || packageId == "LanguageModuleEnMsi")
                        return true;
                    break;
                case "nl":
                    if (packageId == "LanguageModuleNlMsi" || packageId == "LanguageModuleEnMsi")
                        return true;
                    break;
                // Faroese preselects no language module at all, not even English.
                case "fo":
                    return false;
                default:
                    return packageId == "LanguageModuleEnMsi";
            }

            return false;
        }

        public bool DownloadState { get; set; }
        public Dictionary<string, MsiStateInfo> InstallStatus { get { return _installStatus; } }

        /// <summary>
        /// Builds the starting plan. It scans the 64-bit Uninstall view for language modules, then
        /// the 32-bit view for an old installer, then marks every bundle package as not to be
        /// installed, and finally reads installed versions from both registry views. Any exception
        /// ends the whole sequence at that point and is reported through LogException.
        /// </summary>
        public void InitProductStatus()
        {
            try
            {
                this.FindPreviousInstalledLanguagePackages();
                var oldInstallerProductCode = "";
                bool version10Installed;
                this._oldInstallerInstalled = this.FindPreviousOldInstaller(out oldInstallerProductCode, out version10Installed);
                this.Version10Installed = version10Installed;
                LogEvent($"This version installed previous: {this._oldInstallerInstalled}, productId: {oldInstallerProductCode}");

                ProductStatusInfo productStatus;
                foreach (var item in this._bootstrapperApplicationData.Data.Packages)
                {
                    this.LogEvent($"{item.Key} PackageName: {item.Value.Id}");
                }
                foreach (var value in this._bootstrapperApplicationData.Data.Packages.Values)
                {
                    // Reuses the caller's entry for this product code if there is one, so earlier
                    // data in _productsStatus is updated rather than replaced.
                    if (_productsStatus.ContainsKey(value.ProductCode))
                    {
                        productStatus = _productsStatus[value.ProductCode];
                    }
                    else
                    {
                        productStatus = new ProductStatusInfo();
                        if (!_productsStatus.ContainsKey(value.ProductCode))
                        {
                            _productsStatus.Add(value.ProductCode, productStatus);
                        }
                    }

                    productStatus.ProductName = value.DisplayName;
                    productStatus.ProductId = value.Id;
                    // ToBeInstalledVersion is passed as an out argument, so it is set to null when
                    // the version string does not parse.
                    Version.TryParse(value.Version, out productStatus.ToBeInstalledVersion);
                    productStatus.Install = true;
                    // Seeds _installStatus with a not-to-be-installed entry for every package.
                    // Later lookups in InitMainOptionsList and SetMsiDependencyPackageState index
                    // this dictionary directly and depend on these entries existing.
                    SetMsiPackagedState(value, false);
                }
                if (this._oldInstallerInstalled)
                {
                    LaunchRepairAction?.Invoke(this, LaunchAction.Repair);
                }
                LogEvent("Starting read registry");
                // Both registry views are read because an entry may be under either one. A product
                // present in both views is processed twice, and the second pass overwrites
                // InstalledVersion.
                var key32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                FindPreviousInstalledProgramStatus(key32);

                var key64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                FindPreviousInstalledProgramStatus(key64);
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        /// <summary>
        /// For each Uninstall entry whose Publisher exactly equals one of three spellings, it
        /// records the installed version on the matching product. It also flags the matching
        /// _installStatus entry as installed, and it requests a repair for old IntoWords entries or
        /// for bundle products found while the UI is shown.
        /// </summary>
        private void FindPreviousInstalledProgramStatus(RegistryKey calvavioKey)
        {
            var uninstallKey = calvavioKey.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall");

            var publisherKeys = new List<string>{ "Calvavio MV", "Calvavio-MV", "CalvavioMV"};
            foreach (var productCode in uninstallKey.GetSubKeyNames())
            {
                LogEvent("ProductCode from reg: " + productCode);

                var msiKey = uninstallKey.OpenSubKey(productCode);
                // OpenSubKey returns null when the entry cannot be opened, so that entry is
                // skipped.
                if (msiKey == null) continue;
                var publisher = Convert.ToString(msiKey.GetValue("Publisher"));


                if (!publisherKeys.Contains(publisher)) continue;
                var displayName = Convert.ToString(msiKey.GetValue("DisplayName"));
                if (displayName.Equals("CD-ORD Installer")) continue;
                // Takes the text from the last "{" in the full key path to the end, which gives
                // the braced product code when the subkey is named that way. A key name without
                // "{" makes Substring(-1) throw, which ends the scan through InitProductStatus's
                // catch.
                var productId = msiKey.Name.Substring(msiKey.Name.LastIndexOf("{"));
                var displayVersion = Convert.ToString(msiKey.GetValue("DisplayVersion"));
                LogEvent(displayName);
                if (displayName == "Intowords")
                {
                    var thisVersion = new Version(displayVersion);
                    var bundleVersion = new Version("1.10.0.0");
                    if (0 > thisVersion.CompareTo(bundleVersion))
                    {
                        this._previousInstalledIntoWords.Add(productId);
                        this._oldInstallerInstalled = true;
                        LaunchRepairAction?.Invoke(this, LaunchAction.Repair);
                    }
                }

                // On a match with a visible UI, a repair is requested and productStatus is the
                // caller's entry. With no UI, the match still yields that entry. With no match, a
                // detached ProductStatusInfo is created that is never added to _productsStatus.
                if (_productsStatus.TryGetValue(productId, out var productStatus) && _bootstrapper.Command.Display != Display.None)
                {
                    LaunchRepairAction?.Invoke(this, LaunchAction.Repair);
                }
                else if (productStatus == null)
                {
                    productStatus = new ProductStatusInfo { ProductName = displayName, ProductId = productId };
                }

                Version.TryParse(displayVersion, out var version);
                productStatus.InstalledVersion = version;
                // Uses the bundle's display name for matched products and the registry name for
                // the rest. The installed flag therefore only lands when an _installStatus key
                // with exactly that name and version exists, meaning the same version is already
                // installed.
                this.SetInstalledMsiPackagedState(productStatus.ProductName, displayVersion, true);
            }
        }
        /// <summary>
        /// Looks only in the 32-bit Uninstall view and returns on the first entry whose publisher
        /// matches and whose display name contains "Installer". The registry enumeration order
        /// therefore decides which entry wins. Unlike the other scans, no display name is excluded
        /// here.
        /// </summary>
        private bool FindPreviousOldInstaller(out string productUid, out bool version10)
        {
            productUid = "";
            version10 = false;
            var key32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            var uninstallKey = key32.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall");

            foreach (var productCode in uninstallKey.GetSubKeyNames())
            {
                LogEvent("ProductCode from reg: " + productCode);
                var msiKey = uninstallKey.OpenSubKey(productCode);
                if (msiKey == null) continue;
                var publisher = Convert.ToString(msiKey.GetValue("Publisher"));
                // Only the "Calvavio MV" spelling is matched here, unlike the other registry
                // scans.
                if (!publisher.Contains("Calvavio MV")) continue;
                var displayName = Convert.ToString(msiKey.GetValue("DisplayName"));
                if (displayName.Contains("Installer"))
                {
                    var thisVersion = new Version(Convert.ToString(msiKey.GetValue("DisplayVersion")));
                    var bundleVersion = new Version("1.11.0.0");
                    if (0 > thisVersion.CompareTo(bundleVersion))
                    {
                        version10 = true;
                    }
                    // Same braced product code extraction as FindPreviousInstalledProgramStatus;
                    // it throws if the key name has no "{".
                    productUid = msiKey.Name.Substring(msiKey.Name.LastIndexOf("{"));
                    LogEvent("Installed old version: " + displayName + ", Id: " + productUid);
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Maps installed language products to bundle package ids by matching text in the display
        /// name, using only the 64-bit Uninstall view. The return value is ignored by
        /// InitProductStatus; callers read _previousInstalledLanguages instead.
        /// </summary>
        private bool FindPreviousInstalledLanguagePackages()
        {
            var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var uninstallKey = key.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall");

            // voice and dict will be installed at the same time as the laguagemodule. If the user change language after, then they will not be checked by default
            foreach (var productCode in uninstallKey.GetSubKeyNames())
            {
                LogEvent("ProductCode from reg: " + productCode);
                var msiKey = uninstallKey.OpenSubKey(productCode);
                if (msiKey == null) continue;
                var publisher = Convert.ToString(msiKey.GetValue("Publisher"));
                if (!publisher.Contains("CalvavioMV") && !publisher.Contains("Calvavio MV")) continue;
                var displayName = Convert.ToString(msiKey.GetValue("DisplayName"));
                if (displayName.Equals("CD-ORD Installer")) continue;
                // Only the first matching branch adds an id. "Danish School Language" does not
                // contain "Danish Language", so checking the plain Danish text first does not hide
                // the school module. Brazilian is matched without the word "Language".
                if (displayName.Contains("Brazilian")) _previousInstalledLanguages.Add("LanguageModuleBrMsi");
                else if (displayName.Contains("Danish Language")) _previousInstalledLanguages.Add("LanguageModuleDaMsi");
                else if (displayName.Contains("Danish School Language")) _previousInstalledLanguages.Add("LanguageModuleDaSchoolMsi");
                else if (displayName.Contains("German Language")) _previousInstalledLanguages.Add("LanguageModuleDeMsi");
                else if (displayName.Contains("English Language")) _previousInstalledLanguages.Add("LanguageModuleEnMsi");
                else if (displayName.Contains("Spanish Language")) _previousInstalledLanguages.Add("LanguageModuleEsMsi");
                else if (displayName.Contains("Faroese Language")) _previousInstalledLanguages.Add("LanguageModuleFoMsi");
                else if (displayName.Contains("French Language")) _previousInstalledLanguages.Add("LanguageModuleFrMsi");
                else if (displayName.Contains("Italian Language")) _previousInstalledLanguages.Add("LanguageModuleItMsi");
                else if (displayName.Contains("Dutch Language")) _previousInstalledLanguages.Add("LanguageModuleNlMsi");
                else if (displayName.Contains("Norwegian Language")) _previousInstalledLanguages.Add("LanguageModuleNoMsi");
                else if (displayName.Contains("Portuguese Language")) _previousInstalledLanguages.Add("LanguageModulePtMsi");
                else if (displayName.Contains("Swedish Language")) _previousInstalledLanguages.Add("LanguageModuleSvMsi");
            }


            return _previousInstalledLanguages.Any();
        }

        /// <summary>
        /// Rebuilds the option panel from scratch. IntoWords and language modules get checkboxes,
        /// and voices and dictionaries found in _dependencyProduct are planned from their owning
        /// modules without a checkbox. The check state and the matching "_C" engine variable are
        /// set together so later condition checks see the same choice.
        /// </summary>
        public void InitMainOptionsList(StackPanel panel)
        {
            try
            {
                LogEvent("Rendering product list");
                panel.Children.Clear();

                foreach (var bootstrapperApplicationDataPackage in this._bootstrapperApplicationData.Data.Packages.Values)
                {
                    // This reads the engine variable, not _languageId, so checking the Faroese box
                    // does not change this filter. When it is "1080", every package except
                    // IntoWords is skipped entirely, including dependency planning.
                    if (this._bootstrapper.Engine.StringVariables["UserLanguageID"] == "1080" &&
                        !bootstrapperApplicationDataPackage.IsMsiType("IntoWords"))
                    {
                        continue;
                    }

                    if (bootstrapperApplicationDataPackage.IsMsiType("IntoWords") ||
                        bootstrapperApplicationDataPackage.IsMsiType("LanguageModule"))
                    {
                        var cb = new CheckBox();
                        if (bootstrapperApplicationDataPackage.IsMsiType("IntoWords"))
                        {
                            // An IntoWords package is shown only if its InstallCondition passes
                            // for the current _languageId. It is always checked and cannot be
                            // unchecked.
                            if(!this.DetectBundleCondition(bootstrapperApplicationDataPackage.InstallCondition, this._languageId))
                            {
                                continue;
                            }
                            cb.IsEnabled = false;
                            cb.IsChecked = true;
                            cb.Content = this.GetLocalization("IntoWords");
                        }
                        else
                        {
                            // With no UI, every language module is selected. IsChecked was just
                            // set to true, so whenever a plan entry exists the inner test passes
                            // and the variable is set to "1".
                            if (this._bootstrapper.Command.Display == Display.None)
                            {
                                cb.IsChecked = true;

                                if (this._installStatus.ContainsKey(bootstrapperApplicationDataPackage.DisplayName + bootstrapperApplicationDataPackage.Version))
                                {
                                    if (this._installStatus[bootstrapperApplicationDataPackage.DisplayName + bootstrapperApplicationDataPackage.Version].Installed || cb.IsChecked.Value)
                                    {
                                        cb.IsChecked = true;
                                        this.SetVariable(bootstrapperApplicationDataPackage.Id + "_C", "1");
                                    }
                                }
                            }
                            else
                            {
                                // Upgrading from the old installer: only modules found by
                                // FindPreviousInstalledLanguagePackages stay checked. They are
                                // also marked as installed, so CreateLabel later reports them as
                                // repairs.
                                if (this._oldInstallerInstalled)
                                {
                                    cb.IsChecked = false;
                                    if (this._previousInstalledLanguages.Contains(bootstrapperApplicationDataPackage.Id))
                                    {
                                        cb.IsChecked = true;
                                        if (this._installStatus.ContainsKey(bootstrapperApplicationDataPackage.DisplayName + bootstrapperApplicationDataPackage.Version))
                                        {
                                            this._installStatus[bootstrapperApplicationDataPackage.DisplayName + bootstrapperApplicationDataPackage.Version].Installed = true;
                                            this.SetVariable(bootstrapperApplicationDataPackage.Id + "_C", "1");
                                        }
                                    }
                                }
                                else
                                {
                                    // Fresh install: a module starts checked only when it is a
                                    // culture default and local resources are enabled. An already
                                    // installed module is forced on so the plan does not remove
                                    // it.
                                    cb.IsChecked = this.DetectDefaultPackage(bootstrapperApplicationDataPackage.Id) && this.LocalResourcesCondition();
                                    if (this._installStatus.ContainsKey(bootstrapperApplicationDataPackage.DisplayName + bootstrapperApplicationDataPackage.Version))
                                    {
                                        if (this._installStatus[bootstrapperApplicationDataPackage.DisplayName + bootstrapperApplicationDataPackage.Version].Installed || cb.IsChecked.Value)
                                        {
                                            cb.IsChecked = true;
                                            this.SetVariable(bootstrapperApplicationDataPackage.Id + "_C", "1");
                                        }
                                    }
                                }
                            }

                            cb.Content = this.GetLocalization(bootstrapperApplicationDataPackage.Id);
                        }

                        cb.Name = bootstrapperApplicationDataPackage.Id + "_C";
                        // The handlers are attached after the starting IsChecked value is set, so
                        // that assignment does not fire them. The explicit SetMsiPackagedState
                        // call below applies the starting state instead. Dependencies are updated
                        // before the module itself because SetMsiDependencyPackageState reads the
                        // module's old plan.
                        cb.Checked += (_, ea) =>
                        {
                            this.SetMsiDependencyPackageState(bootstrapperApplicationDataPackage.Id, true);
                            this.SetMsiPackagedState(bootstrapperApplicationDataPackage, true);
                            this.SetVariable(bootstrapperApplicationDataPackage.Id + "_C", "1");
                        };
                        cb.Unchecked += (_, ea) =>
                        {
                            this.SetMsiDependencyPackageState(bootstrapperApplicationDataPackage.Id, false);
                            this.SetMsiPackagedState(bootstrapperApplicationDataPackage, false);
                            this.SetVariable(bootstrapperApplicationDataPackage.Id + "_C", "0");
                        };

                        this.SetMsiPackagedState(bootstrapperApplicationDataPackage, cb.IsChecked.Value);

                        // A module's plan is set even when its checkbox is hidden because local
                        // resources are off.
                        if (bootstrapperApplicationDataPackage.IsMsiType("IntoWords") || this.LocalResourcesCondition())
                        {
                            panel.Children.Add(cb);
                        }

                        // The Faroese option is placed right after the French module and is added
                        // even when the French checkbox itself is hidden.
                        if (bootstrapperApplicationDataPackage.Id == "LanguageModuleFrMsi") panel.Children.Add(this.CreateFaroeseCheckBox());
                        continue;
                    }

                    // A voice or dictionary is planned for install if any owning module was
                    // installed before (upgrade case), or otherwise if any owning module is a
                    // culture default and local resources are on. Packages found in neither map
                    // keep the not-to-be-installed state from InitProductStatus.
                    if (this._dependencyProduct.TryGetValue(bootstrapperApplicationDataPackage.Id, out var dependBy))
                    {
                        if (this._oldInstallerInstalled)
                        {
                            this.SetMsiPackagedState(bootstrapperApplicationDataPackage, dependBy.Any(x =>
                            {
                                return this._previousInstalledLanguages.Contains(x);
                            }));
                        }
                        else
                        {
                            this.SetMsiPackagedState(bootstrapperApplicationDataPackage, dependBy.Any(x =>
                            {
                                return this.DetectDefaultPackage(x);
                            }) && this.LocalResourcesCondition());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        /// <summary>
        /// The Faroese option has no package of its own. It switches the language code used for
        /// conditions and writes IntoWordsFo_C, which SetVariable only stores if the engine already
        /// defines it.
        /// </summary>
        private CheckBox CreateFaroeseCheckBox()
        {
            var cbName = "IntoWordsFo";
            var cb = new CheckBox { IsChecked = false, Content = GetLocalization("LanguageModuleFoMsi"), Name = "IntoWordsFo_C" };
            cb.Checked += (_, ea) =>
            {
                SetFaroeseUserLanguage(true);
                this.RenderAfterNewLanguage?.Invoke(this, true);
                SetVariable(cbName + "_C", "1");
            };
            cb.Unchecked += (_, ea) =>
            {
                SetVariable(cbName + "_C", "0");
                SetFaroeseUserLanguage(false);
                this.RenderAfterNewLanguage?.Invoke(this, false);
            };

            return cb;
        }

        /// <summary>
        /// Applies a module's check state to its voices and dictionaries. It is called before the
        /// module's own plan changes, so the Danish entries still show their earlier state. For
        /// example, with Danish and Danish School both planned and School being unchecked, both
        /// read true and the shared items are left installed for Danish.
        /// </summary>
        private void SetMsiDependencyPackageState(string packageId, bool toBeInstalled)
        {

            if (packageId.Contains("LanguageModuleDa"))
            {
                var package = _bootstrapperApplicationData.Data.Packages.FirstOrDefault(x => x.Value.Id == "LanguageModuleDaMsi");
                var schoolPackage = _bootstrapperApplicationData.Data.Packages.FirstOrDefault(x => x.Value.Id == "LanguageModuleDaSchoolMsi");
                // Both Danish packages must exist in the bundle data and in _installStatus. A
                // missing package or plan entry makes this lookup throw instead of yielding null.
                var toBeInstalledDa = _installStatus[package.Value.DisplayName + package.Value.Version]?.ToBeInstalled;
                var toBeInstalledSchool = _installStatus[schoolPackage.Value.DisplayName + schoolPackage.Value.Version]?.ToBeInstalled;
                if (toBeInstalledDa != null && toBeInstalledSchool != null && toBeInstalledDa.Value == toBeInstalledSchool.Value)
                {
                    // Always install these packages if danish or danish school is installed.
                    if (toBeInstalledDa.Value)
                        return;
                }
            }

            if (this._dependencyLanguageProduct.TryGetValue(packageId, out var dependency))
            {
                dependency.ForEach((dep) =>
                {
                    // Each dependency id must be a bundle package. Otherwise FirstOrDefault yields
                    // a null Value and SetMsiPackagedState fails on it.
                    var perPackage = _bootstrapperApplicationData.Data.Packages.FirstOrDefault(x => x.Value.Id == dep);
                    this.SetMsiPackagedState(perPackage.Value, toBeInstalled);
                });
            }
        }

        /// <summary>
        /// Lists one label line per plan entry in a single TextBlock. IntoWords entries always
        /// appear, and other packages appear only if installed or planned, so unselected and
        /// uninstalled packages are left out.
        /// </summary>
        public void InitProductStatusList(StackPanel panel)
        {
            var txtb = new TextBlock();
            panel.Children.Clear();
            panel.Children.Add(txtb);

            foreach (var value in this._installStatus.Values)
            {
                if (value.ProductId.Contains("IntoWords"))
                {
                    txtb.Text += value.Label + "\n";
                    continue;
                }

                if (value.Installed || value.ToBeInstalled)
                {
                    txtb.Text += value.Label + "\n";
                }
            }
        }
        /// <summary>
        /// Clears every package's "_C" variable and plans each package as not to be installed. For
        /// installed packages, CreateLabel then produces uninstall labels.
        /// </summary>
        public void SetMsiPackagesUninstall()
        {
            foreach (var value in this._bootstrapperApplicationData.Data.Packages.Values)
            {
                SetVariable(value.Id + "_C", "0");
                SetMsiPackagedState(value, false);
            }
        }

        /// <summary>
        /// The variable value is a space-separated list: the first token is the default text, and a
        /// token containing the two-letter language code plus "=" overrides it. Underscores stand
        /// for spaces. For example, "Repair da=Reparer_nu" under a Danish culture gives "Reparer
        /// nu".
        /// </summary>
        public string GetLocalization(string key)
        {
            var preFix = "";
            // GetVariable returns the key itself when the variable is missing, so an unknown key
            // is shown as its own name rather than as "".
            var variable = this.GetVariable(key)?.Split(' ');
            if (variable == null)
            {
                return "";
            }
            preFix = variable[0];
            // SingleOrDefault throws if two tokens contain the same code. Remove(0, 3) assumes the
            // code and "=" start the token.
            var entry = variable.ToList().SingleOrDefault(s => s.Contains(GetLanguageString() + "="));
            if (entry != null)
            {
                preFix = entry.Remove(0, 3);
            }

            return preFix.Replace('_', ' ');
        }

        public void LogEvent(string eventName, EventArgs arguments = null)
        {
            // Arguments, when given, are serialized to JSON with Newtonsoft.Json and appended in
            // parentheses.
            var eventLog = arguments == null ? string.Format("EVENT: {0}", eventName) : string.Format("EVENT: {0} ({1})", eventName, JsonConvert.SerializeObject(arguments));
            this._bootstrapper.Engine.Log(LogLevel.Standard, eventLog);
        }

        public void LogError(ErrorEventArgs arguments = null)
        {
            var eventLog = arguments == null ? string.Format("EVENT: Error") : string.Format("EVENT: ({0})", JsonConvert.SerializeObject(arguments));
            this._bootstrapper.Engine.Log(LogLevel.Standard, eventLog);
            // The error is always logged, but ErrorDetected is not raised for these two codes, and
            // the second is only ignored while DownloadState is true.
            if (eventLog.Contains("0x80070422")) return;
            if (this.DownloadState && eventLog.Contains("0x80070642")) return;
            ErrorDetected?.Invoke(this, true);
        }
        /// <summary>
        /// Writes the variable read by LocalResourcesCondition. Like all SetVariable calls, it has
        /// no effect unless the engine already defines LocalResources_C.
        /// </summary>
        public void ToggleLocalResources(bool localResources)
        {
            if (localResources)
            {
                this.SetVariable("LocalResources_C", "1");
            }
            else
            {
                this.SetVariable("LocalResources_C", "0");
            }
        }
        /// <summary>
        /// Routes bootstrapper events to the engine log. Each call adds another set of handlers, so
        /// calling it twice logs every event twice.
        /// </summary>
        public void SetupEventHandlersForLogging()
        {
            try
            {
                this._bootstrapper.Startup += (_, ea) => this.LogEvent("Startup");
                this._bootstrapper.Shutdown += (_, ea) => this.LogEvent("Shutdown");
                this._bootstrapper.SystemShutdown += (_, ea) => this.LogEvent("SystemShutdown", ea);
                this._bootstrapper.DetectCompatiblePackage += (_, ea) => this.LogEvent("DetectCompatiblePackage", ea);
                this._bootstrapper.DetectForwardCompatibleBundle += (_, ea) => this.LogEvent("DetectForwardCompatibleBundle", ea);
                this._bootstrapper.DetectMsiFeature += (_, ea) => this.LogEvent("DetectMsiFeature", ea);
                this._bootstrapper.DetectPackageBegin += (_, ea) => this.LogEvent("DetectPackageBegin", ea);
                this._bootstrapper.DetectPackageComplete += (_, ea) => this.LogEvent("DetectPackageComplete", ea);
                this._bootstrapper.DetectPriorBundle += (_, ea) => this.LogEvent("DetectPriorBundle", ea);
                this._bootstrapper.DetectRelatedMsiPackage += (_, ea) => this.LogEvent("DetectRelatedMsiPackage", ea);
                this._bootstrapper.DetectTargetMsiPackage += (_, ea) => this.LogEvent("DetectTargetMsiPackage", ea);
                this._bootstrapper.DetectUpdate += (_, ea) => this.LogEvent("DetectUpdate", ea);
                this._bootstrapper.DetectUpdateBegin += (_, ea) => this.LogEvent("DetectUpdateBegin", ea);
                this._bootstrapper.DetectUpdateComplete += (_, ea) => this.LogEvent("DetectUpdateComplete", ea);
                this._bootstrapper.Elevate += (_, ea) => this.LogEvent("Elevate", ea);
                this._bootstrapper.ExecuteBegin += (_, ea) => this.LogEvent("ExecuteBegin", ea);
                this._bootstrapper.ExecuteComplete += (_, ea) => this.LogEvent("ExecuteComplete", ea);
                this._bootstrapper.ExecuteFilesInUse += (_, ea) => this.LogEvent("ExecuteFilesInUse", ea);
                this._bootstrapper.ExecuteMsiMessage += (_, ea) => this.LogEvent("ExecuteMsiMessage", ea);
                this._bootstrapper.ExecutePatchTarget += (_, ea) => this.LogEvent("ExecutePatchTarget", ea);
                this._bootstrapper.LaunchApprovedExeBegin += (_, ea) => this.LogEvent("LaunchApprovedExeBegin");
                this._bootstrapper.LaunchApprovedExeComplete += (_, ea) => this.LogEvent("LaunchApprovedExeComplete", ea);
                this._bootstrapper.PlanBegin += (_, ea) => this.LogEvent("PlanBegin", ea);
                this._bootstrapper.PlanCompatiblePackage += (_, ea) => this.LogEvent("PlanCompatiblePackage", ea);
                this._bootstrapper.PlanMsiFeature += (_, ea) => this.LogEvent("PlanMsiFeature", ea);
                this._bootstrapper.PlanPackageBegin += (_, ea) => this.LogEvent("PlanPackageBegin", ea);
                this._bootstrapper.PlanPackageComplete += (_, ea) => this.LogEvent("PlanPackageComplete", ea);
                this._bootstrapper.PlanRelatedBundle += (_, ea) => this.LogEvent("PlanRelatedBundle", ea);
                this._bootstrapper.PlanTargetMsiPackage += (_, ea) => this.LogEvent("PlanTargetMsiPackage", ea);
                this._bootstrapper.Progress += (_, ea) => this.LogEvent("Progress", ea);
                this._bootstrapper.RegisterBegin += (_, ea) => this.LogEvent("RegisterBegin");
                this._bootstrapper.RegisterComplete += (_, ea) => this.LogEvent("RegisterComplete", ea);
                this._bootstrapper.ResolveSource += (_, ea) => this.LogEvent("ResolveSource", ea);
                this._bootstrapper.RestartRequired += (_, ea) => this.LogEvent("RestartRequired", ea);
                this._bootstrapper.UnregisterBegin += (_, ea) => this.LogEvent("UnregisterBegin", ea);
                this._bootstrapper.UnregisterComplete += (_, ea) => this.LogEvent("UnregisterComplete", ea);
                this._bootstrapper.ApplyBegin += (_, ea) => this.LogEvent("ApplyBegin", ea);
                this._bootstrapper.ApplyPhaseCount += (_, ea) => this.LogEvent("ApplyPhaseCount", ea);
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        /// <summary>
        /// Only flips the Installed flag on an existing entry. The label is not rebuilt here and
        /// stays as it was until the next SetMsiPackagedState for that package.
        /// </summary>
        private void SetInstalledMsiPackagedState(string displayName, string version, bool installed)
        {
            if (this._installStatus.ContainsKey(displayName + version))
            {
                _installStatus[displayName + version].Installed = installed;
            }
        }

        /// <summary>
        /// Creates or updates a package's plan entry and its two labels. The labels come from the
        /// existing Installed flag, which is false for new entries, so an entry created here reads
        /// as an install until SetInstalledMsiPackagedState marks it.
        /// </summary>
        private void SetMsiPackagedState(Package package, bool toBeInstalled)
        {
            if (this._installStatus.ContainsKey(package.DisplayName + package.Version))
            {
                var (label, processLabel) = this.CreateLabel(package, toBeInstalled, this._installStatus[package.DisplayName + package.Version].Installed);
                this._installStatus[package.DisplayName + package.Version].ToBeInstalled = toBeInstalled;
                this._installStatus[package.DisplayName + package.Version].Label = label;
                this._installStatus[package.DisplayName + package.Version].ProcessLabel = processLabel;
            }
            else
            {
                var (label, processLabel) = this.CreateLabel(package, toBeInstalled, false);
                this._installStatus.Add(package.DisplayName + package.Version,
                    new MsiStateInfo
                    {
                        Label = label,
                        ProcessLabel = processLabel,
                        ProductId = package.Id,
                        ToBeInstalled = toBeInstalled,
                        Version = package.Version,
                        Installed = false
                    });
            }
            RenderProductStatusList?.Invoke(this, true);
        }

        public void LogException(Exception ex)
        {
            // ErrorDetected is raised before logging, and a modal message box then blocks until
            // the user closes it.
            ErrorDetected?.Invoke(this, true);
            LogEvent($"EXCEPTION: {ex.Message}" + $"ST: {ex.StackTrace}");
            MessageBox.Show(GetLocalization("Error") ?? "", "", MessageBoxButton.OK);
        }

        /// <summary>
        /// Evaluates a space-separated condition left to right with no operator precedence. OR and
        /// AND apply to the next operand, and an operand with no pending operator replaces the
        /// result. For example, "A_C=1 OR B_C=1 AND C_C=1" gives (A or B) and C. Parentheses and
        /// NOT must stand as separate tokens, and null or empty input counts as true.
        /// </summary>
        public bool DetectBundleCondition(string conditionString, int languageId, bool checkBox = false)
        {
            if (string.IsNullOrEmpty(conditionString)) return true;

            var cond = false;
            var tokens = conditionString.Split(' ');
            bool? or = null;
            bool? and = null;
            var count = 0;
            var lastWord = 0;
            foreach (var token in tokens)
            {
                // count is the character offset just past this token and its space. Tokens ending
                // at or before lastWord were already consumed by a recursive call and are skipped.
                count += token.Length + 1;
                if (token == "" || count <= lastWord) continue;

                if (token == "OR")
                {
                    or = true;
                    continue;
                }
                if (token == "AND")
                {
                    and = true;
                    continue;
                }
                var operandValue = false;
                if (token == "(")
                {
                    // Each "(" token evaluates the text between the first "(" and the first ")" of
                    // the whole string, so only one unnested group is handled. For example, in "(
                    // A_C=1 OR B_C=1 ) AND D_C=1", lastWord becomes 17, and the inner tokens are
                    // skipped because their offsets are at most 17.
                    var start = conditionString.IndexOf('(');
                    lastWord = conditionString.IndexOf(')');
                    var subString = conditionString.Substring(start + 1, lastWord - start - 1);
                    operandValue = DetectBundleCondition(subString, languageId);
                } else if (token == ")")
                {
                    continue;
                } else if (token == "NOT")
                {
                    //OBS! fresh new loop must end at last ")"
                    operandValue = !(DetectBundleCondition(conditionString.Substring(count), languageId));
                    lastWord = conditionString.Length;
                } else if (token.Contains("UserLanguage"))
                {
                    operandValue = this.LanguageCondition(token, languageId);
                } else if (checkBox)
                {
                    // Recursive calls do not pass checkBox, so tokens inside parentheses or after
                    // NOT always use DetectInstallConditionPart.
                    operandValue = this.CheckBoxCondition(token);
                } else
                {
                    operandValue = this.DetectInstallConditionPart(token);
                }

                if (or != null && or.Value)
                {
                    cond |= operandValue;
                }
                else if (and != null && and.Value)
                {
                    cond &= operandValue;
                }
                else
                {
                    cond = operandValue;
                }

                and = or = null;
            }

            return cond;
        }
        /// <summary>
        /// SingleOrDefault throws if two plan entries share a ProductId (for example, the same id
        /// at two versions) and returns null if none match.
        /// </summary>
        public string GetMsiProcessLabel(string productId)
        {
            return this._installStatus.SingleOrDefault(x => x.Value.ProductId == productId).Value?.ProcessLabel;
        }

        /// <summary>
        /// Drops the last two characters of the token and checks that the remaining engine variable
        /// equals "1". For example, "LocalResources_C=1" reads LocalResources_C. A token shorter
        /// than two characters throws.
        /// </summary>
        private bool DetectInstallConditionPart(string conditionString)
        {
            if (this._bootstrapper.Engine.StringVariables.Contains(conditionString.Remove(conditionString.Length - 2)))
            {
                if (this._bootstrapper.Engine.StringVariables[conditionString.Remove(conditionString.Length - 2)] == "1")
                {
                    return true;
                }
            }

            return false;
        }

        private bool LocalResourcesCondition()
        {
            return _bootstrapper.Engine.StringVariables.Contains("LocalResources_C") && _bootstrapper.Engine.StringVariables["LocalResources_C"] == "1";
        }

        /// <summary>
        /// This is a substring test. For example, with languageId 1030, the token
        /// "UserLanguageID=1030" is true and "UserLanguageID=1044" is false.
        /// </summary>
        private bool LanguageCondition(string condition, int languageId)
        {
            if (condition.Contains($"UserLanguageID={languageId}"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Works like DetectInstallConditionPart, but only for tokens naming IntoWords, a language
        /// module, a dictionary or local resources. Any other token is false.
        /// </summary>
        private bool CheckBoxCondition(string con)
        {
            if (con.Contains("IntoWords") || con.Contains("LanguageModule") || con.Contains("Dictionary") || con.Contains("LocalResources"))
            {
                if (_bootstrapper.Engine.StringVariables.Contains(con.Remove(con.Length - 2))
                    && _bootstrapper.Engine.StringVariables[con.Remove(con.Length - 2)] == "1")
                {
                    return true;
                }
            }

            return false;

        }

        private Tuple<string, string> CreateLabel(Package package, bool toBeInstalled, bool installed)
        {
            // IntoWords packages are labelled with the fixed name instead of their display name.
            var productName = package.Id.Contains("IntoWords") ? "IntoWords" : package.DisplayName;
            var action = this.GetLocalization("Install");
            var processAction = this.GetLocalization("Installing");
            if (toBeInstalled & installed)
            {
                // Repairing
                action = this.GetLocalization("RepairButton");
                processAction = this.GetLocalization("Repairing");
            }
            else if (!toBeInstalled & installed)
            {
                // Uninstalling
                action = this.GetLocalization("UnInstall");
                processAction = this.GetLocalization("UnInstalling");
            }

            return new Tuple<string, string>(action + " " + productName + " " + package.Version, processAction + " " + productName + " " + package.Version);
        }

        private string GetVariable(string name)
        {
            try
            {
                if (this._bootstrapper.Engine.StringVariables.Contains(name))
                {
                    return this._bootstrapper.Engine.StringVariables[name];
                }
                this.LogEvent("Can't find variable with name: " + name);
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }

            // The name itself is returned when the variable is missing or reading it fails.
            // GetLocalization relies on this to show the key as a fallback.
            return name;
        }

        /// <summary>
        /// Only variables the engine already defines are written. An unknown name is logged and
        /// nothing is created.
        /// </summary>
        private void SetVariable(string name, string value)
        {
            try
            {
                if (this._bootstrapper.Engine.StringVariables.Contains(name))
                {
                    this._bootstrapper.Engine.StringVariables[name] = value;
                }
                else
                {
                    this.LogEvent("Can't find variable with name: " + name);
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        /// <summary>
        /// Maps the process culture's LCID, not the engine's UserLanguageID, to one of six codes.
        /// For example, 2068 gives "no", and an unlisted LCID such as 1031 falls back to "en".
        /// DetectDefaultPackage and GetLocalization both depend on this result.
        /// </summary>
        public string GetLanguageString()
        {
            switch (CultureInfo.CurrentCulture.LCID)
            {
                case 1030:
                    //Danish
                    return "da";
                case 1033: //us
                case 2057: //GB
                case 3081: //AUS
                case 4105: //CAN
                case 5129: //NZ
                case 6153: //IRL
                case 7177: //SA
                case 8201: //Belize
                case 9225: //Carr
                case 10249: //Tri
                case 11273: //CAR
                case 12297: //Zim
                case 13321: //PHL
                case 16393: //India
                    //English
                    return "en";
                case 1080:
                    //Faroese
                    return "fo";
                case 1044: //NO
                case 2068: //NO(Nynorsk)
                    //Norwegian
                    return "no";
                case 1053: //SE
                // 2077 is Swedish as used in Finland, so it maps to "sv".
                case 2077: //FI
                    //Swedish
                    return "sv";
                case 1043: //NL
                case 2067: //BE(Nederlands)
                    //Dutch
                    return "nl";
                default:
                    return "en";
            }
        }
    }
}
