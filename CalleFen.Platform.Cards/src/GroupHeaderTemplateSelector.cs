/*
 * Template selectors for group values keyed by a card type ID or a card library ID. Each subclass
 * finds the name and icon through a shared CardManager. The base class can stack the 16×16 type
 * icon with shortcut, template and archive overlays into one image.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.IO;
using System.Windows.Markup;
using Xceed.Wpf.DataGrid;

namespace CalleFen.Platform.Cards
{
	internal abstract class CardTypeGroupValueTemplateSelectorBase : DataTemplateSelector
	{
		protected CalleFen.Platform.ObjectManager.CardManager cardManager;

		public CardTypeGroupValueTemplateSelectorBase(CalleFen.Platform.ObjectManager.CardManager cardManager)
		{
			this.cardManager = cardManager;
		}

		/// <summary>
		/// Defers to the WPF base selector; neither subclass makes a template choice of its own.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			return base.SelectTemplate(item, container);
		}

		/// <summary>
		/// Layers are drawn in the order they are added, so the card type icon sits at the bottom
		/// and the archive overlay, when requested, is on top. All layers share the same 16×16
		/// rectangle at the origin.
		/// </summary>
		private ImageSource GetCardTypeIcon(Guid cardTypeId, bool isShortcut, bool isTemplate, bool isArchived)
		{
			var iconSize = new System.Windows.Size(16, 16);
			var group = new DrawingGroup();
			group.Children.Add(GetIconImageDrawing(this.GetCardTypeIcon(cardTypeId), iconSize));
			if (isShortcut)
				group.Children.Add(GetIconImageDrawing(Resources.shortcut_overlay16, iconSize));
			if (isTemplate)
				group.Children.Add(GetIconImageDrawing(Resources.template_overlay16, iconSize));
			if (isArchived)
				group.Children.Add(GetIconImageDrawing(Resources.archive_overlay16, iconSize));
			return new DrawingImage(group);
		}

		private System.Windows.Media.ImageDrawing GetIconImageDrawing(System.Drawing.Icon icon, System.Windows.Size size)
		{
			var bitmap = new BitmapImage();
			bitmap.BeginInit();
			// With OnLoad the image is fully decoded at EndInit, so the bitmap holds its own
			// pixels instead of reading from the stream later.
			bitmap.CacheOption = BitmapCacheOption.OnLoad;
			bitmap.StreamSource = new MemoryStream();
			icon.Save(bitmap.StreamSource);
			// Icon.Save leaves the stream position at the end; rewinding it lets the bitmap read
			// the icon from its first byte.
			bitmap.StreamSource.Position = 0;
			bitmap.EndInit();
			return new ImageDrawing(bitmap, new Rect(size));
		}

    	public abstract string GetCardTypeName(Guid cardTypeId);

    	public abstract System.Drawing.Icon GetCardTypeIcon(Guid cardTypeId);
	}

	/// <summary>
	/// Отображает на группе Value - икону с наложениями.
	/// </summary>
	internal sealed class CardTypeGroupValueTemplateSelector : CardTypeGroupValueTemplateSelectorBase
	{
		public CardTypeGroupValueTemplateSelector(CalleFen.Platform.ObjectManager.CardManager cardManager)
			: base(cardManager)
		{
		}

		public override string GetCardTypeName(Guid cardTypeId)
		{
			// The indexer is used directly, without the unknown-type fallback that the group
			// descriptions use, so the ID is expected to be present in CardTypes.
			return cardManager.CardTypes[cardTypeId].Name;
		}

		public override System.Drawing.Icon GetCardTypeIcon(Guid cardTypeId)
		{
			return cardManager.CardTypes[cardTypeId].Icon;
		}
	}

	internal sealed class CardLibGroupValueTemplateSelector : CardTypeGroupValueTemplateSelectorBase
	{
		public CardLibGroupValueTemplateSelector(CalleFen.Platform.ObjectManager.CardManager cardManager)
			: base(cardManager)
		{
		}

		public override string GetCardTypeName(Guid cardTypeId)
		{
			return cardManager.CardLibraries[cardTypeId].Name;
		}

		public override System.Drawing.Icon GetCardTypeIcon(Guid cardTypeId)
		{
			return cardManager.CardLibraries[cardTypeId].Icon;
		}
	}
}
