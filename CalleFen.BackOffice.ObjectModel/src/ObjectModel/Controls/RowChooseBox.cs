/*
 * A single-choice box whose selected id names a row in a section of a reference card, located by
 * three ids that LoadSettings and SaveSettings round-trip through RowChooseBoxSettings. RefSection
 * resolves that section from the ids and the session and caches it, and GetTextValue reads the
 * selected row from it. Set the ids before the first read of RefSection, because a section once
 * found is kept until the property is assigned.
 */
using System;

using CalleFen.Platform.ObjectManager;
using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
	public class RowChooseBoxSettings
	{
		public Guid CardInstanceId
		{
			get;
			set;
		}

		public Guid ReferenceCardTypeId
		{
			get;
			set;
		}
		public Guid ReferenceSectionTypeId
		{
			get;
			set;
		}
	}

	public class RowChooseBoxView : ChooseBoxView
	{
		private SectionData refSection;

		public Guid CardInstanceId
		{
			get;
			set;
		}

		public Guid ReferenceCardTypeId
		{
			get;
			set;
		}

		public Guid ReferenceSectionTypeId
		{
			get;
			set;
		}

		public bool DesignMode
		{
			get;
			set;
		}

		public SectionData RefSection
		{
			get
			{
				// The lookup is skipped in design mode, when either type id is empty, or when
				// there is no session; a null result is not cached, so a later read tries again.
				if (!DesignMode && refSection == null && ReferenceSectionTypeId != Guid.Empty && ReferenceCardTypeId != Guid.Empty && Session != null)
				{
					CardData cardData = null;
					// For a card type flagged as a dictionary, the type id itself is passed to
					// GetCardData; any other type needs CardInstanceId, and with that empty the
					// section stays null.
					if ((Session.CardManager.CardTypes[ReferenceCardTypeId].Flags & Platform.ObjectManager.Metadata.CardTypeFlags.Dictionary) == Platform.ObjectManager.Metadata.CardTypeFlags.Dictionary)
					{
						cardData = GetCardData(ReferenceCardTypeId);
					}
					else if (CardInstanceId != Guid.Empty)
					{
						cardData = GetCardData(CardInstanceId);
					}
					if (cardData != null)
					{
						refSection = cardData.Sections[ReferenceSectionTypeId];
					}
				}
				return refSection;
			}
			// The assigned value is ignored: any assignment only drops the cached section, so the
			// next read resolves it again.
			set
			{
				refSection = null;
			}
		}

		public override string GetTextValue(Guid selectedId)
		{
			if (selectedId != Guid.Empty)
			{
				RowData rowData = null;
				// Exceptions from resolving the section or reading the row are swallowed and
				// treated as a missing row, so the not-available resource text is shown instead of
				// an error.
				try
				{					
					if (RefSection != null)
					{
						rowData = RefSection.GetRow(selectedId);
					}
				}
				catch
				{ }
				var found = rowData != null;
				// Rows of the RefBaseUniversal.Items section must also pass CheckRow before they
				// are shown.
				if (found && (ReferenceSectionTypeId == RefBaseUniversal.Items.ID))
				{
					found = RefSection.CheckRow(selectedId);
				}
				if (!found)
				{
					return Resources.ChooseBox_ValueNotAvailable;
				}
				return GetDisplayString(rowData);
			}
			return string.Empty;
		}

		public RowChooseBoxView()
		{
		}

		public override void LoadSettings(string settings)
		{
			// Null or empty settings leave the current ids unchanged.
			if (!string.IsNullOrEmpty(settings))
			{
				ApplySettings(Deserialize<RowChooseBoxSettings>(settings));
			}
		}

		public override string SaveSettings()
		{
			return BaseControlView.Serialize(
				new RowChooseBoxSettings()
				{
					CardInstanceId = CardInstanceId,
					ReferenceCardTypeId = ReferenceCardTypeId,
					ReferenceSectionTypeId = ReferenceSectionTypeId	
				});
		}

		protected virtual void ApplySettings(RowChooseBoxSettings rowChooseBoxSettings)
		{
			CardInstanceId = rowChooseBoxSettings.CardInstanceId;
			ReferenceCardTypeId = rowChooseBoxSettings.ReferenceCardTypeId;
			ReferenceSectionTypeId = rowChooseBoxSettings.ReferenceSectionTypeId;
		}
	}
}
