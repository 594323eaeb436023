/*
 * A named code attached to a partner company: a Name and a Value, both strings, stored through
 * registered ObjectBase properties, with Unit finding the owning PartnersCompany.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>Внутренний код</summary>
	public class PartnersCode : ObjectBase
	{
		public static ObjectProperty NameProperty = ObjectProperty.Register("Name",                   typeof(string),  typeof(PartnersCode));
		public static ObjectProperty ValueProperty = ObjectProperty.Register("Value",                  typeof(string),  typeof(PartnersCode));

		/// <summary>
		/// The constructors are internal, so instances come only from this assembly.
		/// </summary>
		internal PartnersCode() { }

		internal PartnersCode(ObjectInitializationData data) : base(data) { }
		
		/// <summary>Имя кода</summary>
		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}
		
		/// <summary>Значение кода</summary>
		public string Value
		{
			get { return (string)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}
		
		public PartnersCompany Unit
		{
			// Computed on every read by ObjectHelper.GetParent; the code object holds no reference
			// of its own to the company.
			get { return ObjectHelper.GetParent<PartnersCompany>(this); }
		}
	}
}
