using System.Drawing;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;

namespace CalleFen.Platform.Settings.Common.AddIn
{
	/// <summary>
	/// Домашний элемент для <see cref="CommonExtension" />.
	/// </summary>
	internal sealed class CommonExtensionNode: ExtensionNode
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="extension">Расширение.</param>
		/// <param name="nodeName">Имя элемента.</param>
		public CommonExtensionNode(Extension extension, string nodeName)
			: base(extension, nodeName)
		{
		}

		/// <summary>
		/// Есть ли дочерние элементы.
		/// </summary>
		public override bool HasChildren
		{
			// Always true, because CreateChildren always returns four nodes.
			get { return true; }
		}

		/// <summary>
		/// Отображаемое имя элемента.
		/// </summary>
		public override string Text
		{
			get { return Resources.Name_CommonExtension; }
		}

		/// <summary>
		/// Всплывающая подсказка элемента.
		/// </summary>
		public override string TooltipText
		{
			get { return Resources.Description_CommonExtension; }
		}

		/// <summary>
		/// Изображение элемента.
		/// </summary>
		public override Image SmallImage
		{
			get { return Resources.CommonNodeSmall; }
		}

		/// <summary>
		/// Изображение элемента (крупное).
		/// </summary>
		public override Image LargeImage
		{
			get { return Resources.CommonNodeSmall; }
		}

		/// <summary>
		/// Создание дочерних элементов.
		/// </summary>
		protected override ExtensionNode[] CreateChildren()
		{
			// Each child receives its group name from CommonSettings. For example,
			// SecuritySettingsNode uses that name to look up its SettingGroup.
			return new ExtensionNode[] {
				new ScannerSettingsNode(Extension, CommonSettings.Scanner.Name),
				new BarcodeSettingsNode(Extension, CommonSettings.Barcode.Name),
				new CardSettingsNode(Extension, CommonSettings.Cards.Name),
				new SecuritySettingsNode(Extension, CommonSettings.Security.Name),
			};
		}

		/// <summary>
		/// Создание страницы.
		/// </summary>
		protected override ExtensionPage CreatePage()
		{
			// The home page only groups the child nodes; it holds no settings of its own.
			return new CommonExtensionHomePage();
		}
	}
}
