/*
 * Maps rows of a task's ChildCopyFieldsPresets section, the target of
 * TaskPreset.ChildCopyFieldsProperty, to TaskPresetChildCopyField objects. Each row locates a
 * field by section path, field id and alias and carries section and field names, all five as plain
 * fields. The map is built once and shared.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskPresetChildCopyFieldMapper : BaseCardSectionRowMapper<TaskPresetChildCopyField>
	{
		private static ObjectMap map;

		static TaskPresetChildCopyFieldMapper()
		{
			InitializeObjectMap();
		}

		public TaskPresetChildCopyFieldMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskPresetChildCopyField CreateObject(ObjectInitializationData data)
		{
			return new TaskPresetChildCopyField(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardTask.ChildCopyFieldsPresets.ID;

			// Stored names match the property names one for one, and this map has no references.
			map.Field(TaskPresetChildCopyField.SectionPathProperty, "SectionPath");
			map.Field(TaskPresetChildCopyField.FieldIdProperty, "FieldId");
			map.Field(TaskPresetChildCopyField.FieldAliasProperty, "FieldAlias");
			map.Field(TaskPresetChildCopyField.SectionNameProperty, "SectionName");
			map.Field(TaskPresetChildCopyField.FieldNameProperty, "FieldName");
		}
	}
}
