/*
 * Describes one field shown on an organisation card: its position, its field name, whether only
 * the first letter is shown, and the card section it belongs to. The values live in the ObjectBase
 * property store under keys registered by the static constructor and are exposed through
 * IGridViewField. Owner gives the parent company from the object hierarchy.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	using System;

	using CalleFen.Platform;
	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.StorageServer;



	/// <summary>
	/// Контрагенты и адресная\телефонная книга. Поля карточки организации
	/// </summary>
	public class PartnersDepViewField : ObjectBase, IGridViewField
	{
		public static ObjectProperty OrderProperty;
		public static ObjectProperty FieldNameProperty;
		public static ObjectProperty FirstLetterOnlyProperty;
		public static ObjectProperty SectionIdProperty;

		/// <summary>
		/// Registered once per type before first use; each value type here must match the cast in
		/// its getter.
		/// </summary>
		static PartnersDepViewField()
		{
			OrderProperty = ObjectProperty.Register("Order", typeof(int), typeof(PartnersDepViewField));
			FieldNameProperty = ObjectProperty.Register("FieldName", typeof(string), typeof(PartnersDepViewField));
			FirstLetterOnlyProperty = ObjectProperty.Register("FirstLetterOnly", typeof(bool), typeof(PartnersDepViewField));
			SectionIdProperty = ObjectProperty.Register("SectionId", typeof(Guid), typeof(PartnersDepViewField));
		}

		internal PartnersDepViewField() {}
		
		internal PartnersDepViewField( ObjectInitializationData data ) : base( data ) 
		{
		}

		/// <summary>
		/// Порядковый номер
		/// </summary>
		public int Order
		{
			// The int cast unboxes, so a null from GetValue would throw. Order is stored as given,
			// with no check for duplicates or gaps.
			get { return ( int )GetValue( OrderProperty ); }
			set { SetValue( OrderProperty, value ); }
		}

		/// <summary>
		/// Имя столбца
		/// </summary>
		public string FieldName
		{
			get { return ( string )GetValue( FieldNameProperty ); }
			set { SetValue( FieldNameProperty, value ); }
		}

		/// <summary>
		/// Только первая буква
		/// </summary>
		public bool FirstLetterOnly
		{
			get { return ( bool )GetValue( FirstLetterOnlyProperty ); }
			set { SetValue( FirstLetterOnlyProperty, value ); }
		}

		/// <summary>
		/// Id секции карточки
		/// </summary>
		public Guid SectionId
		{
			// Links the field to a card section only by Guid; nothing here checks that such a
			// section exists in TabSections.
			get { return ( Guid )GetValue( SectionIdProperty ); }
			set { SetValue( SectionIdProperty, value ); }
		}

		/// <summary>
		/// Родительский объект
		/// </summary>
		public ObjectBase Owner
		{
			// The parent is looked up as a PartnersCompany and returned typed as ObjectBase. It is
			// computed on each read and has no setter.
			get { return ObjectHelper.GetParent<CalleFen.BackOffice.ObjectModel.PartnersCompany>( this ); }
		}
	}
}
