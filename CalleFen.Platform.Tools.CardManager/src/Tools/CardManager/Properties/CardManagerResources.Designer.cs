namespace CalleFen.Platform.Tools.CardManager.Properties {
    /// <summary>
    ///   The strings of the program window and its panes (Properties/CardManagerResources.resx).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CardManagerResources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal CardManagerResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CalleFen.Platform.Tools.CardManager.Properties.CardManagerResources", typeof(CardManagerResources).Assembly);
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
        ///   Card Manager
        /// </summary>
        internal static string Caption_MainForm {
            get {
                return ResourceManager.GetString("Caption_MainForm", resourceCulture);
            }
        }

        /// <summary>
        ///   Card library
        /// </summary>
        internal static string Caption_LibraryEditor {
            get {
                return ResourceManager.GetString("Caption_LibraryEditor", resourceCulture);
            }
        }

        /// <summary>
        ///   Display names
        /// </summary>
        internal static string Caption_NameEditor {
            get {
                return ResourceManager.GetString("Caption_NameEditor", resourceCulture);
            }
        }

        /// <summary>
        ///   The service {0} is not available.
        /// </summary>
        internal static string Error_MissingService {
            get {
                return ResourceManager.GetString("Error_MissingService", resourceCulture);
            }
        }

        /// <summary>
        ///   The selected node cannot hold this object.
        /// </summary>
        internal static string Error_NodeNotSupported {
            get {
                return ResourceManager.GetString("Error_NodeNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Icon files (*.ico)|*.ico|All files (*.*)|*.*
        /// </summary>
        internal static string Res_IcoFileFilter {
            get {
                return ResourceManager.GetString("Res_IcoFileFilter", resourceCulture);
            }
        }
    }
}
