using System.Xml.Serialization;

namespace CalleFen.Platform.Xml.Schemas
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class UsedCommandList {
        
        private object[] itemsField;

        private string conditionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("UsedCommands", typeof(UsedCommandList))]
        [System.Xml.Serialization.XmlElementAttribute("UsedCommand", typeof(UsedCommand))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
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
