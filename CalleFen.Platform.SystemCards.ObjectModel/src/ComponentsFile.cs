/*
 * Describes one file inside a components file group: its file identifier, a version string,
 * creation and change dates and a file name. Each value sits behind a property registered with
 * ObjectProperty and is read and written through GetValue and SetValue. The owning group is not
 * stored on the file; FileGroup looks up the parent object of type ComponentsFileGroup.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;


namespace CalleFen.Platform.SystemCards.ObjectModel
{
	public sealed class ComponentsFile : ObjectBase
	{
		/// <summary>
		/// The type given at registration must match the cast in the matching getter below, so
		/// changing either one means changing both.
		/// </summary>
		internal static ObjectProperty FileIdProperty = ObjectProperty.Register("FileId", typeof(Guid), typeof(ComponentsFile));
		internal static ObjectProperty VersionProperty = ObjectProperty.Register("Version", typeof(string), typeof(ComponentsFile));
		internal static ObjectProperty CreateDateProperty = ObjectProperty.Register("CreateDate", typeof(DateTime), typeof(ComponentsFile));
		internal static ObjectProperty ChangeDateProperty = ObjectProperty.Register("ChangeDate", typeof(DateTime), typeof(ComponentsFile));
		internal static ObjectProperty FileNameProperty = ObjectProperty.Register("FileName", typeof(string), typeof(ComponentsFile));
		
		
		public ComponentsFile()
		{
		}

		internal ComponentsFile(ObjectInitializationData data) : base(data)
		{
		}

		
		public Guid FileId
		{
			get { return (Guid)GetValue(FileIdProperty); }
			set { SetValue(FileIdProperty, value); }
		}

		public string Version
		{
			get { return (string)GetValue(VersionProperty); }
			set { SetValue(VersionProperty, value); }
		}

		public DateTime CreateDate
		{
			get { return (DateTime)GetValue(CreateDateProperty); }
			set { SetValue(CreateDateProperty, value); }
		}

		public DateTime ChangeDate
		{
			get { return (DateTime)GetValue(ChangeDateProperty); }
			set { SetValue(ChangeDateProperty, value); }
		}

		public string FileName
		{
			get { return (string)GetValue(FileNameProperty); }
			set { SetValue(FileNameProperty, value); }
		}
				
		
		public ComponentsFileGroup FileGroup
		{
			get { return ObjectHelper.GetParent<ComponentsFileGroup>(this); }
		}
	}
}
