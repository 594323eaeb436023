using System.Drawing;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;

namespace CalleFen.Platform.Settings.Common.AddIn
{
	/// <summary>
	/// Домашний элемент для <see cref="SecuritySettingsPage" />.
	/// </summary>
	public class SecuritySettingsNode : ExtensionNode, IPropertyObjectHolder
	{
		/// <summary>
		/// Группа параметров.
		/// </summary>
		private readonly SettingGroup group;

		/// <summary>
		/// Параметры безопасности.
		/// </summary>
		private readonly SecuritySettings settings;

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="extension">Расширение.</param>
		/// <param name="name">Имя элемента.</param>
		public SecuritySettingsNode(Extension extension, string name) : base(extension, name)
		{
			// The setting group is found by the node's name, which is
			// CommonSettings.Security.Name.
			group = extension.ExtensionInfo.SettingGroups.GetGroup(name);
			// Settings are read once, when the node is created. The page, and PropertyObject, then
			// share this same instance.
			settings = new SecuritySettings(group);
			settings.Deserialize();
		}

		/// <summary>
		/// Объект свойств для обратной связи свойств объекта с UI-объектами.
		/// </summary>
		public PropertyObject PropertyObject
		{
			get { return settings; }
		}

		public override string Text
		{
			get { return Resources.Name_SecuritySettings; }
		}

		public override Image LargeImage
		{
			get { return Resources.SecuritySettingsNode; }
		}

		public override Image SmallImage
		{
			get { return Resources.SecuritySettingsNodeSmall; }
		}

		public override string TooltipText
		{
			// The tooltip reuses the node's display name.
			get { return Resources.Name_SecuritySettings; }
		}

		protected override ExtensionPage CreatePage()
		{
			return new SecuritySettingsPage(settings);
		}
	}
}
