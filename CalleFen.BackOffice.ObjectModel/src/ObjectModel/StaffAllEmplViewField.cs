/*
 * StaffAllEmplViewField is one field entry in Staff.AllEmplViewFields, implementing
 * IGridViewField. It has the same four stored values as the department variant: Order, FieldName,
 * FirstLetterOnly and SectionId, each registered against this class.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class StaffAllEmplViewField : ObjectBase, IGridViewField
	{
		public static ObjectProperty OrderProperty;
		public static ObjectProperty FieldNameProperty;
		public static ObjectProperty FirstLetterOnlyProperty;
		public static ObjectProperty SectionIdProperty;
		
		static StaffAllEmplViewField()
		{
			// Each key is registered against this class, so it is separate from the keys of the
			// same names in the other view-field classes.
			OrderProperty = ObjectProperty.Register("Order", typeof(int), typeof(StaffAllEmplViewField));
			FieldNameProperty = ObjectProperty.Register("FieldName", typeof(string), typeof(StaffAllEmplViewField));
			FirstLetterOnlyProperty = ObjectProperty.Register("FirstLetterOnly", typeof(bool), typeof(StaffAllEmplViewField));
			SectionIdProperty = ObjectProperty.Register("SectionId", typeof(Guid), typeof(StaffAllEmplViewField));
		}

		internal StaffAllEmplViewField()
		{
		}
		
		internal StaffAllEmplViewField(ObjectInitializationData data)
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
