/*
 * Settings node for the navigator search box. The constructor loads SearchBoxSettings from the
 * extension's setting group named after the node and deserializes it once. That same instance goes
 * to the page built in CreatePage and is also returned through PropertyObject. So edits and the
 * Serialize call made on the page act on the object this holder exposes.
 */
using System.Drawing;
using System.Windows.Forms;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;
using CalleFen.Platform.Cards.UI;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Settings.Navigator.AddIn
{
	#region Private classes

	/// <summary>
	/// Узел расширения иерархии настройки, который отображает параметры строки поиска навигатора.
	/// </summary>
	internal sealed class SearchBoxSettingsNode : ExtensionNode, IPropertyObjectHolder
	{
		#region Private fields

		/// <summary>
		/// Created once per node and shared with every page the node creates.
		/// </summary>
		private readonly SearchBoxSettings searchBoxSettings;
		private SearchBoxSettingsNodePage searchBoxSettingsNodePage;

		#endregion

		#region Constructors

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		/// <param name="extension">Расширение.</param>
		/// <param name="nodeName">Имя узла расширения иерархии настройки.</param>
		internal SearchBoxSettingsNode(Extension extension, string nodeName)
			: base(extension, nodeName)
		{
			// The node name is also the group name, so "SearchBoxSettings" passed in
			// NavigatorExtensionNode must match a setting group of this extension.
			var settingGroup = extension.ExtensionInfo.SettingGroups.GetGroup(nodeName);
			searchBoxSettings = new SearchBoxSettings(settingGroup);
			// Deserialized at construction, so the page shows the stored values the first time it
			// opens.
			searchBoxSettings.Deserialize();
		}

		#endregion

		#region Properties

		public override string Text
		{
			get { return Resources.Name_SearchBoxSettings; }
		}

		public override string TooltipText
		{
			get { return Resources.Description_SearchBoxSettings; }
		}

		public override Image SmallImage
		{
			// Reuses the cards settings images for this node.
			get { return Resources.CardsSettingsNodeSmall; }
		}

		public override Image LargeImage
		{
			get { return Resources.CardsSettingsNode; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Создает страницу расширения иерархии настройки для интерфейса.
		/// </summary>
		/// <returns></returns>
		protected override ExtensionPage CreatePage()
		{
			// Each call builds a new page bound to the same settings object; the field keeps only
			// the latest page.
			searchBoxSettingsNodePage = new SearchBoxSettingsNodePage(searchBoxSettings);
			return searchBoxSettingsNodePage;
		}

		#endregion

		#region IPropertyObjectHolder Members

		public PropertyObject PropertyObject
		{
			// Returns the same object the page edits, so callers see unsaved edits once
			// ApplyChanges has copied them in.
			get { return searchBoxSettings; }
		}

		#endregion
	}

	#endregion
}
