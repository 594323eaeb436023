/*
 * Holds the same column description as the department variant (order, field name, first-letter
 * flag and section id), stored through registered ObjectBase properties. Its Owner differs: it
 * resolves the PartnersCompany that contains the column instead of returning null.
 */
using CalleFen.Platform.ObjectModel;
using System;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersAllEmplViewField : ObjectBase, IGridViewField
	{
		/// <summary>
		/// These keys are registered against this type; each getter below casts back to the type
		/// given here.
		/// </summary>
		public static ObjectProperty OrderProperty = ObjectProperty.Register("Order",               typeof(int),     typeof(PartnersAllEmplViewField));
		public static ObjectProperty FieldNameProperty = ObjectProperty.Register("FieldName",         typeof(string),  typeof(PartnersAllEmplViewField));
		public static ObjectProperty FirstLetterOnlyProperty = ObjectProperty.Register("FirstLetterOnly", typeof(bool),    typeof(PartnersAllEmplViewField));
		public static ObjectProperty SectionIdProperty = ObjectProperty.Register("SectionId",         typeof(Guid),    typeof(PartnersAllEmplViewField));

		/// <summary>
		/// The constructors are internal, so only this assembly creates instances; the second one
		/// hands initialization data to ObjectBase.
		/// </summary>
		internal PartnersAllEmplViewField() { }

		internal PartnersAllEmplViewField(ObjectInitializationData data) : base(data) { }
		
		/// <summary>Порядок</summary>
		public int Order
		{
			get { return (int)GetValue(OrderProperty); }
			set { SetValue(OrderProperty, value); }
		}
		
		/// <summary>Имя поля</summary>
		public string FieldName
		{
			get { return (string)GetValue(FieldNameProperty); }
			set { SetValue(FieldNameProperty, value); }
		}
		
		/// <summary>Только первая буква</summary>
		public bool FirstLetterOnly
		{
			get { return (bool)GetValue(FirstLetterOnlyProperty); }
			set { SetValue(FirstLetterOnlyProperty, value); }
		}
		
		/// <summary>Идентификатор раздела</summary>
		public System.Guid SectionId
		{
			// This is an unboxing cast, so the stored value must be a boxed Guid.
			get { return (System.Guid)GetValue(SectionIdProperty); }
			set { SetValue(SectionIdProperty, value); }
		}
		
		public ObjectBase Owner
		{
			// Looked up on every read through ObjectHelper.GetParent; the column keeps no
			// reference of its own to the company and caches nothing.
			get { return ObjectHelper.GetParent<PartnersCompany>(this); }
		}
	}
}
