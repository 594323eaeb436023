using System.Drawing;
using System.Windows.Forms;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;
using CalleFen.Platform.Cards.UI.DispatcherBindingEngine;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.Settings.Navigator.AddIn
{
	#region Private classes

	/// <summary>
	/// Узел расширения иерархии настройки навигатора.
	/// </summary>
	internal sealed class NavigatorExtensionNode : ExtensionNode
	{
		#region Constructors

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		/// <param name="extension">Расширение.</param>
		/// <param name="nodeName">Имя узла расширения иерархии настройки.</param>
		public NavigatorExtensionNode(Extension extension, string nodeName)
			: base(extension, nodeName)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Возвращает значение, определяющее, содержит ли данный узел иерархии дочерние узлы.
		/// </summary>
		public override bool HasChildren
		{
			// Always reports children, since CreateChildren returns a fixed set of five pages.
			get { return true; }
		}

		/// <summary>
		/// Имя узла иерархии настройки.
		/// </summary>
		public override string Text
		{
			get { return Resources.Name_NavigatorExtension; }
		}

		/// <summary>
		/// Текст всплывающей подсказки.
		/// </summary>
		public override string TooltipText
		{
			get { return Resources.Description_NavigatorExtensionTooltip; }
		}

		/// <summary>
		/// Малое изображеиние для узла.
		/// </summary>
		public override Image SmallImage
		{
			get { return Resources.NavigatorNodeSmall; }
		}

		/// <summary>
		/// Большое изображение для узла.
		/// </summary>
		public override Image LargeImage
		{
			get { return Resources.NavigatorNode; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Создает дочерние узлы.
		/// </summary>
		/// <returns></returns>
		protected override ExtensionNode[] CreateChildren()
		{
			// The order here is the order of the child nodes; each child's name is also the key of
			// its setting group.
			return new ExtensionNode[] { 
				new CardsSettingsNode(Extension, "CardsSettings"),
				new FoldersSettingsNode(Extension, "FoldersSettings"),
				new SearchBoxSettingsNode(Extension, "SearchBoxSettings"),
				new FeedbackSettingsNode(Extension, "FeedbackSettings"),
				new AdditionalSettingsNode(Extension, "AdditionalSettings")};
		}

		/// <summary>
		/// Создает страницу расширения иерархии настройки для интерфейса.
		/// </summary>
		/// <returns></returns>
		protected override ExtensionPage CreatePage()
		{
			// The navigator node itself shows only a home page; the settings live in the child
			// nodes.
			return new ExtensionHomePage();
		}

		#endregion
	}

	#endregion
}
