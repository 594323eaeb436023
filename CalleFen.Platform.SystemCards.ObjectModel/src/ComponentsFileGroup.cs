/*
 * Describes a named group of component files: an icon identifier, a description, an integer
 * version, a security object and the collection of ComponentsFile children. Scalar values go
 * through registered ObjectProperty keys with GetValue and SetValue. Security and Files have
 * getters only, so callers change their contents instead of replacing them.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;


namespace CalleFen.Platform.SystemCards.ObjectModel
{
	public sealed class ComponentsFileGroup : ObjectBase
	{
		internal static ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(ComponentsFileGroup));
		internal static ObjectProperty IconProperty = ObjectProperty.Register("Icon", typeof(Guid), typeof(ComponentsFileGroup));
		internal static ObjectProperty DescriptionProperty = ObjectProperty.Register("Description", typeof(string), typeof(ComponentsFileGroup));
		/// <summary>
		/// Unlike ComponentsFile.Version, which is a string, the group version is an int, and the
		/// getter's cast relies on this registration.
		/// </summary>
		internal static ObjectProperty VersionProperty = ObjectProperty.Register("Version", typeof(int), typeof(ComponentsFileGroup));
		/// <summary>
		/// When no value has been set, Security defaults to the value ObjectBaseSecurity builds for
		/// the group's row access control.
		/// </summary>
		internal static ObjectProperty SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(ComponentsFileGroup), new ObjectPropertyOptions(), ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.CreateUpdate));
		/// <summary>
		/// ComponentsFile.FileGroup resolves its owner by looking for a parent of this type, which
		/// is how files in this collection reach their group.
		/// </summary>
		internal static ObjectProperty FilesProperty = ObjectProperty.Register("Files", typeof(ObjectCollection<ComponentsFile>), typeof(ComponentsFileGroup));
		
		
		public ComponentsFileGroup()
		{
		}

		internal ComponentsFileGroup(ObjectInitializationData data) : base(data)
		{
		}

		
		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		public Guid Icon
		{
			get { return (Guid)GetValue(IconProperty); }
			set { SetValue(IconProperty, value); }
		}

		public string Description
		{
			get { return (string)GetValue(DescriptionProperty); }
			set { SetValue(DescriptionProperty, value); }
		}

		public int Version
		{
			get { return (int)GetValue(VersionProperty); }
			set { SetValue(VersionProperty, value); }
		}

		public ObjectBaseSecurity Security
		{
			get { return (ObjectBaseSecurity)GetValue(SecurityProperty); }
		}

		public ObjectCollection<ComponentsFile> Files
		{
			get { return (ObjectCollection<ComponentsFile>)GetValue(FilesProperty); }
		}

	}
}
