/*
 * StaffAllDepViewField is one field entry in Staff.AllDepViewFields, implementing IGridViewField.
 * It stores an integer Order, a FieldName, a FirstLetterOnly flag and a SectionId Guid through
 * properties registered in its static constructor.
 */
using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class StaffAllDepViewField : ObjectBase, IGridViewField
	{
		public static ObjectProperty OrderProperty;
		public static ObjectProperty FieldNameProperty;
		public static ObjectProperty FirstLetterOnlyProperty;
		public static ObjectProperty SectionIdProperty;
		
		static StaffAllDepViewField()
		{
			// The registered types, int, string, bool and Guid, match the casts the getters apply
			// to GetValue.
			OrderProperty = ObjectProperty.Register("Order", typeof(int), typeof(StaffAllDepViewField));
			FieldNameProperty = ObjectProperty.Register("FieldName", typeof(string), typeof(StaffAllDepViewField));
			FirstLetterOnlyProperty = ObjectProperty.Register("FirstLetterOnly", typeof(bool), typeof(StaffAllDepViewField));
			SectionIdProperty = ObjectProperty.Register("SectionId", typeof(Guid), typeof(StaffAllDepViewField));
		}

		internal StaffAllDepViewField()
		{
		}
		
		internal StaffAllDepViewField(ObjectInitializationData data)
			:base(data)
		{
		}

		public int Order
		{
			get { return (int)GetValue(OrderProperty); }
			set { SetValue(OrderProperty, value); }
		}

		public string FieldName
		{
			get { return (string)GetValue(FieldNameProperty); }
			set { SetValue(FieldNameProperty, value); }
		}

		public bool FirstLetterOnly
		{
			get { return (bool)GetValue(FirstLetterOnlyProperty); }
			set { SetValue(FirstLetterOnlyProperty, value); }
		}

		public Guid SectionId
		{
			get { return (Guid)GetValue(SectionIdProperty); }
			set { SetValue(SectionIdProperty, value); }
		}
		/// <summary>
		/// The getter always returns null and reads no stored value.
		/// </summary>
		public ObjectBase Owner
		{
			get { return null; }
		}
	}
}
