/*
 * Maps the extended settings, setting groups and settings rows of the kinds dictionary to their
 * objects. Each mapper holds one static ObjectMap built in its static constructor. An extended
 * setting row references an extension and holds a Groups collection of SettingGroups rows. Each
 * group holds nested groups from that same section plus a Settings collection of Settings rows.
 * All three maps name RefKinds as their parent.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using System;

	using CalleFen.BackOffice.CardLib.CardDefs;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

	public class KindsCardExtendedSettingGroupMapper : DictionaryRowMapper<KindsCardExtendedSettingGroup>
	{
		private static ObjectMap map;

		public KindsCardExtendedSettingGroupMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override KindsCardExtendedSettingGroup CreateObject(ObjectInitializationData data)
		{
		    // The nested initializer does not create a new Settings object. It sets Context on the
		    // object the constructor already left in Settings, which gives that object this
		    // mapper's ObjectContext.
		    return new KindsCardExtendedSettingGroup(data)
		    {
		        Settings =
		        {
		            Context = this.ObjectContext
		        }
		    };
		}

		static KindsCardExtendedSettingGroupMapper()
		{
			InitializeObjectMap();
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = RefKinds.ID;
			map.ObjectTypeId = RefKinds.SettingGroups.ID;
			map.Field(KindsCardExtendedSettingGroup.NameProperty, "Name");
			// Reusing the row's own section id lets groups nest inside groups, the same pattern
			// used for category rows.
			map.Collection(KindsCardExtendedSettingGroup.GroupsProperty, RefKinds.SettingGroups.ID);
			map.Collection(KindsCardExtendedSettingGroup.SettingsProperty, RefKinds.Settings.ID);
		}
	}

	public class KindsCardExtendedSettingGroupSettingMapper : DictionaryRowMapper<KindsCardExtendedSettingGroupSetting>
	{
		private static ObjectMap map;

		public KindsCardExtendedSettingGroupSettingMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override KindsCardExtendedSettingGroupSetting CreateObject(ObjectInitializationData data)
		{
			return new KindsCardExtendedSettingGroupSetting(data);
		}

		static KindsCardExtendedSettingGroupSettingMapper()
		{
			InitializeObjectMap();
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = RefKinds.ID;
			map.ObjectTypeId = RefKinds.Settings.ID;
			// Each setting is a flat row: all eight properties, including CardRef and FileRef, are
			// plain fields, with no Reference or Collection entries.
			map.Field(KindsCardExtendedSettingGroupSetting.DataTypeProperty, "Type");
			map.Field(KindsCardExtendedSettingGroupSetting.NameProperty, "Name");
			map.Field(KindsCardExtendedSettingGroupSetting.ValueProperty, "Value");
			map.Field(KindsCardExtendedSettingGroupSetting.CardReferenceProperty, "CardRef");
			map.Field(KindsCardExtendedSettingGroupSetting.FileReferenceProperty, "FileRef");
			map.Field(KindsCardExtendedSettingGroupSetting.ImageProperty, "Image");
			map.Field(KindsCardExtendedSettingGroupSetting.UnitextProperty, "Unitext");
			map.Field(KindsCardExtendedSettingGroupSetting.ClearWhenCopyProperty, "ClearWhenCopy");
		}
	}

	internal sealed class KindsCardExtendedSettingMapper : DictionaryRowMapper<KindsCardExtendedSetting>
	{
		private static ObjectMap map;

		public KindsCardExtendedSettingMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override KindsCardExtendedSetting CreateObject(ObjectInitializationData data)
		{
			return new KindsCardExtendedSetting(data);
		}

		static KindsCardExtendedSettingMapper()
		{
			InitializeObjectMap();
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = RefKinds.ID;
			map.ObjectTypeId = RefKinds.ExtendedSettings.ID;
			// Here the extension link is a true reference, and Groups starts the group tree that
			// KindsCardExtendedSettingGroupMapper continues through its own Groups collection.
			map.Reference(KindsCardExtendedSetting.ExtensionProperty, "ExtensionId");
			map.Collection(KindsCardExtendedSetting.GroupsProperty, RefKinds.SettingGroups.ID);
		}
	}
}
