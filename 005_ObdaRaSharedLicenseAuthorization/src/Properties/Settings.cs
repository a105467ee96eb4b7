//------------------------------------------------------------------------------
// The addresses of the licence and registration servers. The defaults point at this machine
// (stubs/LicenseServer); a host changes them in its configuration file, section
// applicationSettings/ObdaRa.Shared.License.Authorization.Properties.Settings.
//------------------------------------------------------------------------------

namespace ObdaRa.Shared.License.Authorization.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// One shared instance for the process, wrapped by ApplicationSettingsBase.Synchronized so
        /// reads from several threads are serialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Application-scoped settings have no setter and cannot be changed or saved at run time;
        /// the value comes from the host's configuration file, or from the DefaultSettingValue
        /// attribute when the file sets none.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8747/lic/AuthService.php?v=1")]
        public string AuthServiceAddress {
            get {
                // The indexer key must equal the property name exactly; a typo compiles but fails
                // when the property is read.
                return ((string)(this["AuthServiceAddress"]));
            }
        }
        
        /// <summary>
        /// Same pattern as AuthServiceAddress; each of the four addresses is read and overridden on
        /// its own, so a host that moves one server must change every entry that points at it.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8747/lic/demo/register_demo_contact.php")]
        public string AuthRegisterAddress {
            get {
                return ((string)(this["AuthRegisterAddress"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8747/lic/demo/check_demo_contact.php")]
        public string AuthCheckConfirmationAddress {
            get {
                return ((string)(this["AuthCheckConfirmationAddress"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8747/lic/activate.php")]
        public string ManualActivationAddress {
            get {
                return ((string)(this["ManualActivationAddress"]));
            }
        }
    }
}
