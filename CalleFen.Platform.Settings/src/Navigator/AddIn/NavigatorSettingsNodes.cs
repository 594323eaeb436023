/*
 * Wraps navigator settings groups as extension nodes that show in a property page. Each node
 * builds its settings object in the constructor from the setting group of the same name, using the
 * factory its subclass passes, and loads its stored values right away. The node's page is a
 * NavigatorSettingsPage. That page reaches the object through IPropertyObjectHolder, writes it
 * back on apply and then sets the extension's CloseMessageRequired flag. The four sealed
 * subclasses differ only in the settings type and the resource texts they pass.
 */
using System;
using System.Drawing;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Navigator.AddIn
{
	/// <summary>
	/// A node of the navigator's settings whose group (named as the node) is read once into a settings
	/// object, which its property page shows.
	/// </summary>
	internal abstract class NavigatorSettingsNode : ExtensionNode, IPropertyObjectHolder
	{
		private readonly PropertyObject settings;
		private readonly string text;
		private readonly string tooltipText;

		protected NavigatorSettingsNode(Extension extension, string nodeName, Func<SettingGroup, PropertyObject> createSettings, string text, string tooltipText)
			: base(extension, nodeName)
		{
			// The node name is also the group name, so a node's name decides which stored group
			// its settings object reads and writes.
			settings = createSettings(extension.ExtensionInfo.SettingGroups.GetGroup(nodeName));
			// Values are read only here, when the node is built; the page's grid then edits this
			// same object in place.
			settings.Deserialize();
			this.text = text;
			this.tooltipText = tooltipText;
		}

		public override string Text
		{
			get { return text; }
		}

		public override string TooltipText
		{
			get { return tooltipText; }
		}

		public PropertyObject PropertyObject
		{
			get { return settings; }
		}

		public override Image SmallImage
		{
			get { return Resources.NavigatorNodeSmall; }
		}

		public override Image LargeImage
		{
			get { return Resources.NavigatorNode; }
		}

		protected override ExtensionPage CreatePage()
		{
			return new NavigatorSettingsPage();
		}
	}

	/// <summary>The property page of a navigator's settings: saving them asks for the application's restart.</summary>
	internal sealed class NavigatorSettingsPage : ExtensionPropertyPage
	{
		protected override bool ApplyChanges()
		{
			// The base call serializes the settings unless the extension is read-only; its result
			// is ignored, and this page always reports success.
			base.ApplyChanges();
			if (!ReadOnly)
				((NavigatorExtension)ExtensionNode.Extension).CloseMessageRequired = true;
			return true;
		}
	}

	internal sealed class CardsSettingsNode : NavigatorSettingsNode
	{
		public CardsSettingsNode(Extension extension, string nodeName)
			: base(extension, nodeName, group => new CardsSettings(group), Resources.Name_CardsSettings, Resources.Description_CardsSettings)
		{
		}
	}

	internal sealed class FoldersSettingsNode : NavigatorSettingsNode
	{
		public FoldersSettingsNode(Extension extension, string nodeName)
			: base(extension, nodeName, group => new FoldersSettings(group), Resources.Name_FoldersSettings, Resources.Description_FoldersSettings)
		{
		}
	}

	internal sealed class FeedbackSettingsNode : NavigatorSettingsNode
	{
		public FeedbackSettingsNode(Extension extension, string nodeName)
			: base(extension, nodeName, group => new FeedbackSettings(group), Resources.Name_FeedbackSettings, Resources.Description_FeedbackSettings)
		{
		}
	}

	internal sealed class AdditionalSettingsNode : NavigatorSettingsNode
	{
		public AdditionalSettingsNode(Extension extension, string nodeName)
			: base(extension, nodeName, group => new AdditionalSettings(group), Resources.Name_AdditionalSettings, Resources.Description_AdditionalSettings)
		{
		}
	}
}
