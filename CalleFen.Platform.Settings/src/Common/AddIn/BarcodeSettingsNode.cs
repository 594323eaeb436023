/*
 * Represents the barcode settings as a node in the settings tree and owns the one BarcodeSettings
 * object behind it. The constructor finds the setting group named after the node, wraps it in
 * BarcodeSettings and loads the stored values, so PropertyObject exposes them before any page
 * exists. CreatePage hands that same object to a new BarcodeSettingsPage, so what the page edits
 * and saves is what PropertyObject returns.
 */
using System.Drawing;

using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Common.AddIn
{
    internal class BarcodeSettingsNode : ExtensionNode, IPropertyObjectHolder
    {
        //
        // Variables.
        //
        
        private SettingGroup group;

        private BarcodeSettings settings;
        private BarcodeSettingsPage settingsPage;


        //
        // Constructor.
        //

        public BarcodeSettingsNode(Extension extension, string nodeName) : base(extension, nodeName)
        {
            // The group is found by the node's own name, so the name the node is created with
            // decides which stored settings it reads and writes.
            this.group = extension.ExtensionInfo.SettingGroups.GetGroup(nodeName);
            this.settings = new BarcodeSettings(this.group);

            // Loading here, and not in CreatePage, means PropertyObject returns the stored values
            // even if the page is never opened.
            this.settings.Deserialize();
        }


        public override Image LargeImage
        {
            get { return Resources.BarcodeSettingsNode; }
        }

        /// <summary>
        /// Returns the same instance the page edits, so changes made on the page show here without
        /// reloading.
        /// </summary>
        public PropertyObject PropertyObject
        {
            get { return this.settings; }
        }

        public override Image SmallImage
        {
            get { return Resources.BarcodeSettingsNodeSmall; }
        }

        public override string Text
        {
            get { return Resources.Name_BarcodeSettings; }
        }

        public override string TooltipText
        {
            get { return Resources.Description_BarcodeSettings; }
        }


        //
        // Methods.
        //

        protected override ExtensionPage CreatePage()
        {
            // Each call builds a new page over the shared settings object and keeps only the
            // latest one in settingsPage.
            this.settingsPage = new BarcodeSettingsPage(this.settings);
            return this.settingsPage;
        }
    }
}
