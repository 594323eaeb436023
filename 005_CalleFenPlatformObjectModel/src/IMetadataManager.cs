using System;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata
{
	/// <summary>
	/// Metadata service of an object context, added next to its <see cref="IMetadataProvider"/>.
	/// </summary>
	public interface IMetadataManager
	{
	}

	/// <summary>
	/// Metadata whose sections and fields can be changed at run time.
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
