using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройки поля.
	/// </summary>
	public class CardFieldSetting : PropertyObject
	{
		internal CardFieldSetting(KindsCardExtendedSettingGroup group)
			: base(group)
		{
			// Starts empty so Serialize on a fresh object writes an empty SectionPath rather than
			// failing on a null stack.
			this.Sections = new Stack<System.Guid>();
		}

		/// <summary>
		/// Id поля.
		/// </summary>
		[ExtensionSetting("FieldId")]
		[Browsable(true), ResCategory("Fields"), ResDisplayName("FieldId"), ResDescription("FieldId")]
		public virtual System.Guid FieldId
		{
			get;
			set;
		}

		/// <summary>
		/// Alias поля.
		/// </summary>
		[ExtensionSetting("FieldAlias")]
		[Browsable(true), ResCategory("Fields"), ResDisplayName("FieldAlias"), ResDescription("FieldAlias")]
		public virtual string FieldAlias
		{
			get;
			set;
		}

		/// <summary>
		/// Имя поля.
    /// </summary>
		[ExtensionSetting("FieldName")]
		[Browsable(true), ResCategory("Fields"), ResDisplayName("FieldName"), ResDescription("FieldName")]
		public virtual string FieldName
		{
			get;
			set;
		}

		/// <summary>
		/// Иерархия секций, в которое находится поле.
		/// </summary>
		[ExtensionSetting("SectionPath")]
		[Browsable(true), ResCategory("Fields"), ResDisplayName("SectionPath"), ResDescription("SectionPath")]
		public virtual string SectionPath
		{
			get;
			set;
		}

		/// <summary>
		/// Имя секции.
		/// </summary>
		[ExtensionSetting("SectionName")]
		[Browsable(true), ResCategory("Fields"), ResDisplayName("SectionName"), ResDescription("SectionName")]
		public virtual string SectionName
		{
			get;
			set;
		}

		/// <summary>
		/// Позиция на карточке или в списке.
		/// </summary>
		[ExtensionSetting("Order")]
		[Browsable(true), ResCategory("Fields"), ResDisplayName("Order"), ResDescription("Order")]
		public virtual int Order
		{
			get;
			set;
		}

		/// <summary>
		/// Стек секций.
		/// </summary>
		public virtual Stack<System.Guid> Sections
		{
			get;
			set;
		}

		/// <summary>
		/// Сериализация объекта в настройки.
		/// </summary>
		public override void Serialize()
		{
			// SectionPath is rebuilt from the stack before the base writes settings, so the stored
			// path always matches Sections at save time.
			this.SectionPath = BuildSectionPath(this.Sections);

			base.Serialize();
		}

		/// <summary>
		/// Десериализация объекта из настроек.
		/// </summary>
		public override void Deserialize()
		{
			// The base fills SectionPath from settings first; the stack is rebuilt only after
			// that.
			base.Deserialize();

			// Cleared first so a repeated Deserialize does not stack a second copy of the same
			// sections on top.
			this.Sections.Clear();
			if (!string.IsNullOrEmpty(this.SectionPath))
			{
				var sections = this.SectionPath.Split('|');
				// Pushing from the last item back to the first leaves the first item on top, so
				// enumerating the stack gives the same order as the string.
				for (var index = sections.Length - 1; index >= 0; index--)
				{
					// Each part must parse as a Guid; a malformed part throws and the rest of the
					// stack stays unfilled.
					var cardSectionId = new System.Guid(sections.GetValue(index).ToString());
					this.Sections.Push(cardSectionId);
				}
			}
		}

		/// <summary>
		/// Построить список секций, в которых расположено поля.
		/// </summary>
		public void BuildSectionPath()
		{
			this.SectionPath = BuildSectionPath(this.Sections);
		}

		/// <summary>
		/// Создать строку со списком секций, в которых расположено поля.
		/// </summary>
		/// <param name="sections">Стек секций.</param>
		/// <returns>Строка с перечислением секций.</returns>
		public static string BuildSectionPath(Stack<System.Guid> sections)
		{
			var path = new System.Text.StringBuilder();
			// A Stack enumerates from top to bottom, so the top section comes first in the path.
			foreach (var section in sections)
			{
				// The "B" format writes each id in braces, e.g. "{a}|{b}" for two sections; the
				// Guid constructor reads that form back.
				path.AppendFormat("|{0:B}", section);
			}

			// Drops the leading separator; an empty stack gives an empty string rather than null.
			return path.Length > 0 ? path.ToString().Substring(1) : string.Empty;
		}

		/// <summary>
		/// Построить иерархию секций, в которых расположено поля.
		/// </summary>
		/// <param name="sectionPath">Строка с перечислением секций.</param>
		/// <returns>Стек секций.</returns>
		public static Stack<System.Guid> RebuildSectionPath(string sectionPath)
		{
			var sections = new Stack<System.Guid>();
			if (!string.IsNullOrEmpty(sectionPath))
			{
				var names = sectionPath.Split('|');
				for (var index = names.Length - 1; index >= 0; index--)
				{
					var cardSectionId = new System.Guid(names.GetValue(index).ToString());
					sections.Push(cardSectionId);
				}
			}

			return sections;
		}

		/// <summary>
		/// Получить описатель секционного поля.
		/// </summary>
		/// <param name="metadataProvider">Провайдер метаданных.</param>
		/// <param name="cardTypeId">Id типа карточки.</param>
		/// <returns>Описатель секционного поля.</returns>
		public SectionField GetSectionField(IMetadataProvider metadataProvider, System.Guid cardTypeId)
		{
			SectionField field = null;
			// Building a stack from the reversed enumeration flips the order, so the bottom of
			// Sections is popped first and the walk starts at the outermost stored section.
			var sections = new Stack<System.Guid>(this.Sections.Reverse());
			// Returns null when there are no sections, when the card type is not found, or when
			// the first section is missing from the card.
			if (sections.Count > 0)
			{
				var card = metadataProvider.GetCard(cardTypeId);
				if (card != null)
				{
					var sectionId = sections.Pop();
					var cardSection = card.Sections.FirstOrDefault(item => item.Id == sectionId);
					if (cardSection != null)
					{
						while (sections.Count > 0)
						{
							sectionId = sections.Pop();
							// An id not found among the child sections is skipped and the walk
							// stays at the current section.
							if (cardSection.Sections.Contains(sectionId))
							{
								cardSection = cardSection.Sections[sectionId];
							}
						}

						// The field is looked up by alias, not by FieldId.
						field = cardSection.FindField(this.FieldAlias);
					}
				}
			}

			return field;
		}
	}
}
