/*
 * Models a group that holds nested PartnersGroup objects, a PartnersGroupGroup collection and its
 * own grid-view field list, plus a name, comments and security. Values live in the ObjectBase
 * property store under keys registered in the static constructor. ParentGroup is not stored but
 * found through ObjectHelper.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersGroup : ObjectBase
	{
		public static ObjectProperty NameProperty;
		public static ObjectProperty CommentsProperty;
		public static ObjectProperty GroupsProperty;
		public static ObjectProperty GroupProperty;
		public static ObjectProperty GrpViewFieldsProperty;
		public static ObjectProperty SecurityProperty;

		static PartnersGroup()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(PartnersGroup));
			CommentsProperty = ObjectProperty.Register("Comments", typeof(string), typeof(PartnersGroup));
			GroupsProperty = ObjectProperty.Register("Groups", typeof(ObjectCollection<PartnersGroup>), typeof(PartnersGroup));
			GroupProperty = ObjectProperty.Register("Group", typeof(ObjectCollection<PartnersGroupGroup>), typeof(PartnersGroup));
			GrpViewFieldsProperty = ObjectProperty.Register("GrpViewFields", typeof(ObjectCollection<PartnersGrpViewField>), typeof(PartnersGroup));
			// Security alone is registered with a default value, taken from ObjectBaseSecurity for
			// the Row access control type, and it has no setter below.
			SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(PartnersGroup), default(ObjectPropertyOptions), ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.Row));
		}

		internal PartnersGroup()
		{
		}

		internal PartnersGroup(ObjectInitializationData data) : base(data)
		{
		}

		#region Properties

		public string Name
		{
			get
			{
				return (string)this.GetValue(NameProperty);
			}
			set
			{
				this.SetValue(NameProperty, value);
			}
		}

		public string Comments
		{
			get
			{
				return (string)this.GetValue(CommentsProperty);
			}
			set
			{
				this.SetValue(CommentsProperty, value);
			}
		}

		/// <summary>
		/// No setter, so the collection comes only from the stored value and callers work on its
		/// contents rather than replace it. The same holds for Group.
		/// </summary>
		public ObjectCollection<PartnersGroup> Groups
		{
			get
			{
				return (ObjectCollection<PartnersGroup>)this.GetValue(GroupsProperty);
			}
		}

		public ObjectCollection<PartnersGroupGroup> Group
		{
			get
			{
				return (ObjectCollection<PartnersGroupGroup>)this.GetValue(GroupProperty);
			}
		}

		/// <summary>
		/// Looked up on every read through ObjectHelper rather than held in the store.
		/// </summary>
		public PartnersGroup ParentGroup
		{
			get
			{
				return ObjectHelper.GetParent<PartnersGroup>(this);
			}
		}

		public ObjectCollection<PartnersGrpViewField> GrpViewFields
		{
			get
			{
				return (ObjectCollection<PartnersGrpViewField>)this.GetValue(GrpViewFieldsProperty);
			}
			set
			{
				this.SetValue(GrpViewFieldsProperty, value);
			}
		}

		public ObjectBaseSecurity Security
		{
			get
			{
				return (ObjectBaseSecurity)this.GetValue(SecurityProperty);
			}
		}

		#endregion
	}
}
