using System;
using System.Collections.Generic;
using System.Linq;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

using Ids = CalleFen.Platform.Cards.Constants.FolderTypesCard;

namespace CalleFen.Platform.Cards.ObjectModel
{
	/// <summary>
	/// The dictionary of extended folder types over its card data: each row of the section
	/// FolderTypes is a type that a folder can be given (its restrictions, views, template, style,
	/// icon and refresh settings), with the templates, card types and views it allows in its
	/// subsections. An unset value reads as null.
	/// </summary>
	public sealed class FolderTypesCard
	{
		public FolderTypesCard(CardData data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			this.data = data;
		}

		private readonly CardData data;

		public FolderTypeCollection FolderTypes
		{
			get { return new FolderTypeCollection(data.Sections[Ids.FolderTypes.ID]); }
		}

		public sealed class FolderTypeCollection
		{
			private readonly SectionData section;

			internal FolderTypeCollection(SectionData section)
			{
				this.section = section;
			}

			/// <summary>The folder type of that row; null when the dictionary holds none.</summary>
			public FolderType FindByRowId(Guid rowId)
			{
				return section.RowExists(rowId) ? new FolderType(section.GetRow(rowId)) : null;
			}
		}

		public sealed class FolderType
		{
			private readonly RowData row;

			internal FolderType(RowData row)
			{
				this.row = row;
			}

			public bool? RestrictTemplates { get { return row.GetBoolean("RestrictTemplates"); } }
			public bool? RestrictCardTypes { get { return row.GetBoolean("RestrictCardTypes"); } }
			public bool? RestrictViews { get { return row.GetBoolean("RestrictViews"); } }
			public bool? EnableDigest { get { return row.GetBoolean("EnableDigest"); } }
			public bool? EnableAutorefresh { get { return row.GetBoolean("EnableAutorefresh"); } }
			public bool? NoClientSortOnFirstOpen { get { return row.GetBoolean("NoClientSortOnFirstOpen"); } }
			public bool? HighlightUnread { get { return row.GetBoolean("HighlightUnread"); } }
			public byte[] Icon { get { return row.GetBytes("Icon"); } }
			public Guid? DefaultViewId { get { return row.GetGuid("DefaultViewID"); } }
			public Guid? DefaultTemplateId { get { return row.GetGuid("DefaultTemplateID"); } }
			public Guid? PropCardId { get { return row.GetGuid("PropCardID"); } }
			public FolderStyles? DefaultStyle { get { return (FolderStyles?)row.GetInt32("DefaultStyle"); } }
			public string URL { get { return row.GetString("URL"); } }
			public int? ViewCycleCount { get { return row.GetInt32("ViewCycleCount"); } }
			public int? AutorefreshTimeout { get { return row.GetInt32("AutorefreshTimeout"); } }

			public IEnumerable<AllowedTemplate> AllowedTemplates
			{
				get { return Rows(Ids.AllowedTemplates.ID).Select(r => new AllowedTemplate(r.GetGuid("TemplateID"))); }
			}

			public IEnumerable<AllowedCardType> AllowedCardTypes
			{
				get { return Rows(Ids.AllowedCardTypes.ID).Select(r => new AllowedCardType(r.GetGuid("TypeID"))); }
			}

			public IEnumerable<AllowedView> AllowedViews
			{
				get { return Rows(Ids.AllowedViews.ID).Select(r => new AllowedView(r.GetGuid("ViewID"))); }
			}

			private List<RowData> Rows(Guid sectionId)
			{
				return row.ChildSections[sectionId].Rows.ToList();
			}
		}

		/// <summary>A template the folder type allows; a null id keeps every template of the folder.</summary>
		public sealed class AllowedTemplate
		{
			internal AllowedTemplate(Guid? templateId)
			{
				TemplateId = templateId;
			}

			public Guid? TemplateId { get; private set; }
		}

		/// <summary>A card type the folder type allows; a null id keeps every card type of the folder.</summary>
		public sealed class AllowedCardType
		{
			internal AllowedCardType(Guid? typeId)
			{
				TypeId = typeId;
			}

			public Guid? TypeId { get; private set; }
		}

		/// <summary>A view the folder type allows; a null id keeps every view of the folder.</summary>
		public sealed class AllowedView
		{
			internal AllowedView(Guid? viewId)
			{
				ViewId = viewId;
			}

			public Guid? ViewId { get; private set; }
		}
	}
}
