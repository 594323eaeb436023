namespace CalleFen.Platform.Xml.Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class CommandTableCommands {
        
        private ButtonList sharedButtonsField;
        
        private ComboList sharedCombosField;
        
        private ButtonList appIDButtonsField;
        
        private ComboList appIDCombosField;
        
        private ButtonList buttonsField;
        
        private ComboList combosField;
        
        private MenuList menusField;
        
        private GroupList groupsField;
        
        private BitmapList bitmapsField;
        
        private string packageField;

        public ButtonList SharedButtons {
            get {
                return sharedButtonsField;
            }
            set {
                sharedButtonsField = value;
            }
        }
        
        public ComboList SharedCombos {
            get {
                return sharedCombosField;
            }
            set {
                sharedCombosField = value;
            }
        }
        
        public ButtonList AppIDButtons {
            get {
                return appIDButtonsField;
            }
            set {
                appIDButtonsField = value;
            }
        }
        
        public ComboList AppIDCombos {
            get {
                return appIDCombosField;
            }
            set {
                appIDCombosField = value;
            }
        }

        public ButtonList Buttons {
            get {
                return buttonsField;
            }
            set {
                buttonsField = value;
            }
        }
        
        public ComboList Combos {
            get {
                return combosField;
            }
            set {
                combosField = value;
            }
        }
        
        public MenuList Menus {
            get {
                return menusField;
            }
            set {
                menusField = value;
            }
        }
        
        public GroupList Groups {
            get {
                return groupsField;
            }
            set {
                groupsField = value;
            }
        }
        
        public BitmapList Bitmaps {
            get {
                return bitmapsField;
            }
            set {
                bitmapsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string package {
            get {
                return packageField;
            }
            set {
                packageField = value;
            }
        }
    }
}
