namespace CalleFen.Platform.Wpf {
    /// <summary>
    ///   The strongly typed resources of CalleFen.Platform.Wpf (Resources.resx).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CalleFen.Platform.Wpf.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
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
        
        /// <summary>
        ///   The value is outside the range of valid values.
        /// </summary>
        internal static string Error_ArgumentOutOfRange {
            get {
                return ResourceManager.GetString("Error_ArgumentOutOfRange", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon Icon_CardLibrary {
            get {
                object obj = ResourceManager.GetObject("Icon_CardLibrary", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Icon_CardType {
            get {
                object obj = ResourceManager.GetObject("Icon_CardType", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
