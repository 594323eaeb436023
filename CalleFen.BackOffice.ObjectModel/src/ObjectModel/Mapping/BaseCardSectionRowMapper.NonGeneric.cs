/*
 * Gives the non-generic BaseCardSectionRow a mapper that keeps its custom field and custom section
 * lists separately for each object type id. It starts from an empty ObjectMap. ResetDynamicMapping
 * clears the map's references, fields and collections, so each read of the generic base's Mapping
 * refills the map only from the lists for the current ObjectTypeId.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using System;
	using System.Collections.Generic;

	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

	internal class BaseCardSectionRowMapper : BaseCardSectionRowMapper<BaseCardSectionRow>
	{
		private Dictionary<Guid, List<Guid>> customSections = new Dictionary<Guid, List<Guid>>();
		private Dictionary<Guid, List<string>> customFields = new Dictionary<Guid, List<string>>();

		public BaseCardSectionRowMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override BaseCardSectionRow CreateObject(ObjectInitializationData data)
		{
			return new BaseCardSectionRow(data);
		}

		protected override ObjectMap GetObjectMap()
		{
			return new ObjectMap();
		}

		protected override List<Guid> CustomSections(Guid objectTypeId)
		{
			List<Guid> res = null;
			// The first request for a type id stores an empty list in the dictionary. Later Add
			// calls from BuildMapping and BuildCustomFields then reach the same list instance that
			// the Mapping getter reads.
			if (!this.customSections.TryGetValue(objectTypeId, out res))
			{
				res = new List<Guid>();
				this.customSections.Add(objectTypeId, res);
			}

			return res;
		}

		protected override List<string> CustomFields(Guid objectTypeId)
		{
			List<string> res = null;
			if (!this.customFields.TryGetValue(objectTypeId, out res))
			{
				res = new List<string>();
				this.customFields.Add(objectTypeId, res);
			}

			return res;
		}

		protected override void ResetDynamicMapping(ObjectMap mapping)
		{
			mapping.References.Clear();
			mapping.Fields.Clear();
			mapping.Collections.Clear();
		}
	}
}
