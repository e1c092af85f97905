namespace InstallerUI.Resources {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource1 {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource1() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("InstallerUI.Resources.Resource1", typeof(Resource1).Assembly);
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string btn_back {
            get {
                return ResourceManager.GetString("btn_back", resourceCulture);
            }
        }

        internal static string btn_cancel {
            get {
                return ResourceManager.GetString("btn_cancel", resourceCulture);
            }
        }

        internal static string btn_change {
            get {
                return ResourceManager.GetString("btn_change", resourceCulture);
            }
        }

        internal static string btn_close {
            get {
                return ResourceManager.GetString("btn_close", resourceCulture);
            }
        }

        internal static string btn_install {
            get {
                return ResourceManager.GetString("btn_install", resourceCulture);
            }
        }

        internal static string btn_next {
            get {
                return ResourceManager.GetString("btn_next", resourceCulture);
            }
        }

        internal static string btn_update {
            get {
                return ResourceManager.GetString("btn_update", resourceCulture);
            }
        }

        internal static string default_failed_link {
            get {
                return ResourceManager.GetString("default_failed_link", resourceCulture);
            }
        }

        internal static string default_installfolder_format {
            get {
                return ResourceManager.GetString("default_installfolder_format", resourceCulture);
            }
        }

        internal static string default_licence {
            get {
                return ResourceManager.GetString("default_licence", resourceCulture);
            }
        }

        internal static string default_startfolder {
            get {
                return ResourceManager.GetString("default_startfolder", resourceCulture);
            }
        }

        internal static string minimum_cpu {
            get {
                return ResourceManager.GetString("minimum_cpu", resourceCulture);
            }
        }

        internal static string minimum_hdd {
            get {
                return ResourceManager.GetString("minimum_hdd", resourceCulture);
            }
        }

        internal static string minimum_ram {
            get {
                return ResourceManager.GetString("minimum_ram", resourceCulture);
            }
        }

        internal static string minimum_ram_64 {
            get {
                return ResourceManager.GetString("minimum_ram_64", resourceCulture);
            }
        }

        internal static string nonadmin_error {
            get {
                return ResourceManager.GetString("nonadmin_error", resourceCulture);
            }
        }

        internal static string prior_update_download_link {
            get {
                return ResourceManager.GetString("prior_update_download_link", resourceCulture);
            }
        }

        internal static string progress_header_install {
            get {
                return ResourceManager.GetString("progress_header_install", resourceCulture);
            }
        }

        internal static string progress_header_repair {
            get {
                return ResourceManager.GetString("progress_header_repair", resourceCulture);
            }
        }

        internal static string progress_header_uninstall {
            get {
                return ResourceManager.GetString("progress_header_uninstall", resourceCulture);
            }
        }

        internal static string progress_initialising {
            get {
                return ResourceManager.GetString("progress_initialising", resourceCulture);
            }
        }

        internal static string systemchecker_checking {
            get {
                return ResourceManager.GetString("systemchecker_checking", resourceCulture);
            }
        }

        internal static string systemchecker_header {
            get {
                return ResourceManager.GetString("systemchecker_header", resourceCulture);
            }
        }

        internal static string systemchecker_link {
            get {
                return ResourceManager.GetString("systemchecker_link", resourceCulture);
            }
        }
    }
}
