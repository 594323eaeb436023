using System;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.ObjectModel.Persistence
{
	/// <summary>
	/// Metadata that takes sections and fields added, removed and changed while it is in use (the
	/// card store's provider keeps them in the cards it has read, and in its index of card types by
	/// section and field).
	/// </summary>
	public interface IDynamicMetadata
	{
		void AddField(Guid sectionId, SectionField field);

		void AddSection(Guid parentId, CardSection cardSection);

		void RemoveField(Guid sectionId, Guid fieldId);

		void RemoveField(Guid sectionId, SectionField field);

		void RemoveSection(CardSection cardSection);

		void UpdateField(Guid sectionId, SectionField field);

		void UpdateSection(CardSection cardSection);
	}
}
