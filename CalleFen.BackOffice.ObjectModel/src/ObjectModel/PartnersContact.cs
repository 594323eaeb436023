/*
 * Holds one contact entry of an organisation, with its type, name and comments, in the ObjectBase
 * property store under keys that the static constructor registers. Unit finds the owning
 * PartnersCompany through the object hierarchy instead of storing it.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	using System;

	using CalleFen.Platform;
	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.StorageServer;


	/// <summary>
	/// Контакты
	/// </summary>
	public class PartnersContact : ObjectBase
	{
		public static ObjectProperty TypeProperty;
		public static ObjectProperty NameProperty;
		public static ObjectProperty CommentsProperty;

		/// <summary>
		/// Runs once per type before first use. The registered strings, not the field names, are
		/// the storage names.
		/// </summary>
		static PartnersContact()
		{
			TypeProperty = ObjectProperty.Register("Type", typeof(PartnersContactType), typeof(PartnersContact));
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(PartnersContact));
			CommentsProperty = ObjectProperty.Register("Comments", typeof(string), typeof(PartnersContact));
		}

		internal PartnersContact() {}
		
		internal PartnersContact( ObjectInitializationData data ) : base( data ) 
		{
		}

		/// <summary>
		/// Тип контакта
		/// </summary>
		public CalleFen.BackOffice.ObjectModel.PartnersContactType Type
		{
			get { return ( CalleFen.BackOffice.ObjectModel.PartnersContactType )GetValue( TypeProperty ); }
			set { SetValue( TypeProperty, value ); }
		}

		/// <summary>
		/// Имя
		/// </summary>
		public string Name
		{
			get { return ( string )GetValue( NameProperty ); }
			set { SetValue( NameProperty, value ); }
		}

		/// <summary>
		/// Комментарии
		/// </summary>
		public string Comments
		{
			get { return ( string )GetValue( CommentsProperty ); }
			set { SetValue( CommentsProperty, value ); }
		}

		/// <summary>
		/// Организация
		/// </summary>
		public CalleFen.BackOffice.ObjectModel.PartnersCompany Unit
		{
			// Computed on each read through ObjectHelper.GetParent, so the result reflects where
			// the contact currently sits in the hierarchy; there is no setter.
			get { return ObjectHelper.GetParent<CalleFen.BackOffice.ObjectModel.PartnersCompany>( this ); }
		}
	}
}
