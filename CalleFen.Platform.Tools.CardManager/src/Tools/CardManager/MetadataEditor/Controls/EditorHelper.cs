using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	/// <summary>
	/// Helpers of the editors: the sections of a card, new names, and copying sections and fields
	/// within the program.
	/// </summary>
	internal static class EditorHelper
	{
		/// <summary>
		/// The object copied last, kept as a copy of its own. The clipboard of the program rather
		/// than the system's, since metadata objects are not serializable.
		/// </summary>
		private static CardObject copiedObject;

		/// <summary>
		/// All sections of a card, nested ones included, parents before their children.
		/// </summary>
		public static IEnumerable<CardSection> GetCardSections(Card card)
		{
			if (card == null)
				throw Error.ArgumentNull("card");

			return card.Sections.SelectMany(GetSections);
		}

		private static IEnumerable<CardSection> GetSections(CardSection section)
		{
			return new[] { section }.Concat(section.Sections.SelectMany(GetSections));
		}

		/// <summary>
		/// baseName followed by the first number from 1 that makes a name no item has, e.g.
		/// "NewField1".
		/// </summary>
		public static string GenerateUniqueName<T>(IEnumerable<T> items, Func<T, string> getName, string baseName)
		{
			HashSet<string> names = new HashSet<string>(items.Select(getName), StringComparer.OrdinalIgnoreCase);
			for (int i = 1; ; i++)
			{
				string name = baseName + i.ToString(CultureInfo.InvariantCulture);
				if (!names.Contains(name))
					return name;
			}
		}

		/// <summary>
		/// name itself when no item has it, otherwise a numbered name made from it.
		/// </summary>
		public static string GetUniqueName<T>(IEnumerable<T> items, Func<T, string> getName, string name)
		{
			if (!items.Any(item => string.Equals(getName(item), name, StringComparison.OrdinalIgnoreCase)))
				return name;

			return GenerateUniqueName(items, getName, name);
		}

		/// <summary>
		/// True when the object copied last is of the given type.
		/// </summary>
		public static bool GetPasteMenuItemState(Type type)
		{
			return (copiedObject != null) && type.IsInstanceOfType(copiedObject);
		}

		public static void CopyCardObject(CardObject cardObject)
		{
			if (cardObject == null)
				throw Error.ArgumentNull("cardObject");

			copiedObject = (CardObject)((ICloneable)cardObject).Clone();
		}

		/// <summary>
		/// A new copy of the object copied last, its sections and fields with new IDs, or null when
		/// nothing was copied.
		/// </summary>
		public static CardObject PasteCardObject()
		{
			if (copiedObject == null)
				return null;

			CardObject result = (CardObject)((ICloneable)copiedObject).Clone();
			result.Accept(new IdRenewer());
			return result;
		}

		private sealed class IdRenewer : CardObjectVisitor
		{
			public override void Visit(CardSection cardSection)
			{
				cardSection.Id = Guid.NewGuid();
			}

			public override void Visit(SectionField sectionField)
			{
				sectionField.Id = Guid.NewGuid();
			}
		}
	}
}
