using System.Xml.Serialization;

namespace CalleFen.Platform.Xml.Schemas
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Visibility))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UsedCommand))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(KeyBinding))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Placement))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Group))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Menu))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Combo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Button))]
    public class annotated {
        
        private object[] annotationField;
        
        private string conditionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Documentation", typeof(Documentation), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("AppInfo", typeof(AppInfo), IsNullable=false)]
        public object[] Annotation {
            get {
                return this.annotationField;
            }
            set {
                this.annotationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Condition {
            get {
                return this.conditionField;
            }
            set {
                this.conditionField = value;
            }
        }
    }
}
