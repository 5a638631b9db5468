namespace Belveren.Security.IdentityProvider.Properties {
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.ComponentModel;

    [DebuggerNonUserCode()]
    public sealed class Resources {
        
        private static ResourceManager _resourceManager;
        
        private static CultureInfo _resourceCulture;
        
        #region Constructor
        private Resources() {
        }
        #endregion
        
        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(_resourceManager, null))) {
                    ResourceManager temp = new ResourceManager("Belveren.Security.IdentityProvider.Properties.Resources", typeof(Resources).Assembly);
                    _resourceManager = temp;
                }
                return _resourceManager;
            }
        }
        
        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture {
            get {
                return _resourceCulture;
            }
            set {
                _resourceCulture = value;
            }
        }
        
        public static string ConfigurationError {
            get {
                return ResourceManager.GetString("ConfigurationError", _resourceCulture);
            }
        }
        
        public static string NoJavascript {
            get {
                return ResourceManager.GetString("NoJavascript", _resourceCulture);
            }
        }
        
        public static string ContinueButton {
            get {
                return ResourceManager.GetString("ContinueButton", _resourceCulture);
            }
        }
        
        public static string NoPrivateKey {
            get {
                return ResourceManager.GetString("NoPrivateKey", _resourceCulture);
            }
        }
        
        public static string NoServiceProvider {
            get {
                return ResourceManager.GetString("NoServiceProvider", _resourceCulture);
            }
        }
        
        public static string AnonymousEnabled {
            get {
                return ResourceManager.GetString("AnonymousEnabled", _resourceCulture);
            }
        }
    }
}
