/*
 * Describes one column of a grid view through IGridViewField: its position, the field it shows,
 * whether only the first letter is shown, and the section it belongs to. Each value lives in the
 * ObjectBase store under a property registered for this type, and every accessor only reads or
 * writes that store through GetValue and SetValue.
 */
using CalleFen.Platform.ObjectModel;
using System;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersAllDepViewField : ObjectBase, IGridViewField
	{
		/// <summary>
		/// Each key pairs a name with the CLR type that the matching getter casts to, so a stored
		/// value of any other type makes that cast throw InvalidCastException.
		/// </summary>
		public static ObjectProperty OrderProperty = ObjectProperty.Register("Order",               typeof(int),     typeof(PartnersAllDepViewField));
		public static ObjectProperty FieldNameProperty = ObjectProperty.Register("FieldName",         typeof(string),  typeof(PartnersAllDepViewField));
		public static ObjectProperty FirstLetterOnlyProperty = ObjectProperty.Register("FirstLetterOnly", typeof(bool),    typeof(PartnersAllDepViewField));
		public static ObjectProperty SectionIdProperty = ObjectProperty.Register("SectionId",         typeof(Guid),    typeof(PartnersAllDepViewField));

		/// <summary>
		/// Both constructors are internal, so instances can be made only inside this assembly; the
		/// second one passes initialization data on to ObjectBase.
		/// </summary>
		internal PartnersAllDepViewField() { }

		internal PartnersAllDepViewField(ObjectInitializationData data) : base(data) { }
		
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
			get { return (System.Guid)GetValue(SectionIdProperty); }
			set { SetValue(SectionIdProperty, value); }
		}
		
		public ObjectBase Owner
		{
			// Always null here, unlike the employee variant, which looks up its PartnersCompany.
			get { return null; }
		}
	}
}
