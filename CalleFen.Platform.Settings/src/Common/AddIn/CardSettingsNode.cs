/*
 * Represents the card settings as a node in the settings tree and owns the one CardSettings object
 * behind it. The constructor finds the setting group named after the node, wraps it in
 * CardSettings and loads it, so PropertyObject already holds the stored values. CreatePage passes
 * that same object to a new CardSettingsPage, so the page and PropertyObject work on one shared
 * instance.
 */
using System.Drawing;

using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Common.AddIn
{
    internal class CardSettingsNode : ExtensionNode, IPropertyObjectHolder
    {
        //
        // Variables.
        //

        private SettingGroup group;

        private CardSettings settings;
        private CardSettingsPage settingsPage;


        //
        // Constructor.
        //

        public CardSettingsNode(Extension extension, string nodeName) : base(extension, nodeName)
        {
            // The node's own name selects the setting group, so it decides which stored settings
            // are read.
            this.group = extension.ExtensionInfo.SettingGroups.GetGroup(nodeName);
            this.settings = new CardSettings(this.group);

            // Loaded when the node is built, so the values are there even if no page is ever
            // created.
            this.settings.Deserialize();
        }


        public override Image LargeImage
        {
            get { return Resources.CardsSettingsNode; }
        }

        public PropertyObject PropertyObject
        {
            get { return this.settings; }
        }

        public override Image SmallImage
        {
            get { return Resources.CardsSettingsNodeSmall; }
        }

        public override string Text
        {
            get { return Resources.Name_CardsSettings; }
        }

        public override string TooltipText
        {
            get { return Resources.Description_CardsSettings; }
        }


        //
        // Methods.
        //

        protected override ExtensionPage CreatePage()
        {
            // Each call creates a new page over the shared settings and keeps only the latest one
            // in settingsPage.
            this.settingsPage = new CardSettingsPage(settings);
            return this.settingsPage;
        }
    }
}
