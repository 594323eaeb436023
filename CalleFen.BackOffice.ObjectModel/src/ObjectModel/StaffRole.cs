/*
 * Holds one role's name, comments, account name, SID and synchronisation flags, plus its member
 * and folder collections and a security object. It uses the same descriptor pattern as
 * StaffProperty: static ObjectProperty fields are registered once in the static constructor, and
 * instance properties forward to GetValue and SetValue. Security is the exception, with an
 * explicitly registered default value and no setter.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Роль
	/// </summary>
	public class StaffRole : ObjectBase
	{
		public static ObjectProperty NameProperty;
		public static ObjectProperty CommentsProperty;
		public static ObjectProperty IsPersonalProperty;
		public static ObjectProperty AccountNameProperty;
		public static ObjectProperty RefreshADsGroupProperty;
		public static ObjectProperty ADsNotSynchronizeProperty;
		public static ObjectProperty AccountSIDProperty;
		public static ObjectProperty NotAvailableProperty;
		public static ObjectProperty ContainsProperty;
		public static ObjectProperty RoleFoldersProperty;
		public static ObjectProperty SecurityProperty;

		/// <summary>
		/// Only Security uses the longer Register overload, which passes ObjectPropertyOptions.None
		/// and a default; every other descriptor uses the three-argument form.
		/// </summary>
		static StaffRole()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(StaffRole));
			CommentsProperty = ObjectProperty.Register("Comments", typeof(string), typeof(StaffRole));
			IsPersonalProperty = ObjectProperty.Register("IsPersonal", typeof(bool), typeof(StaffRole));
			AccountNameProperty = ObjectProperty.Register("AccountName", typeof(string), typeof(StaffRole));

			// RefreshADsGroup, ADsNotSynchronize and NotAvailable are plain bools, and nothing in
			// this class links them to each other.
			RefreshADsGroupProperty = ObjectProperty.Register("RefreshADsGroup", typeof(bool), typeof(StaffRole));
			ADsNotSynchronizeProperty = ObjectProperty.Register("ADsNotSynchronize", typeof(bool), typeof(StaffRole));
			AccountSIDProperty = ObjectProperty.Register("AccountSID", typeof(string), typeof(StaffRole));
			NotAvailableProperty = ObjectProperty.Register("NotAvailable", typeof(bool), typeof(StaffRole));
			ContainsProperty = ObjectProperty.Register("Contains", typeof(ObjectCollection<StaffContain>), typeof(StaffRole));
			RoleFoldersProperty = ObjectProperty.Register("RoleFolders", typeof(ObjectCollection<StaffRoleFolder>), typeof(StaffRole));
			// GetDefaultValue is called once, when this static constructor runs, and its result is
			// what gets registered as the default for Security.
			SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(StaffRole), ObjectPropertyOptions.None, ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.Object));
		}

		/// <summary>
		/// Creation is limited to this assembly, and neither constructor sets any value itself.
		/// </summary>
		internal StaffRole()
		{
		}

		internal StaffRole(ObjectInitializationData data)
			: base(data)
		{
		}
		
		/// <summary>
		/// Имя роли
		/// </summary>
		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { this.SetValue(NameProperty, value); }
		}

		/// <summary>
		/// Комментарий
		/// </summary>
		public string Comments
		{
			get { return (string)GetValue(CommentsProperty); }
			set { this.SetValue(CommentsProperty, value); }
		}

		/// <summary>
		/// Признак персональной роли
		/// </summary>
		public bool IsPersonal
		{
			// This getter unboxes to bool, so the store must hold a boxed bool for this
			// descriptor.
			get { return (bool) GetValue(IsPersonalProperty); }
			set { this.SetValue(IsPersonalProperty, value); }
		}

		/// <summary>
		/// Имя учетной записи
		/// </summary>
		public string AccountName
		{
			get { return (string) GetValue(AccountNameProperty); }
			set { this.SetValue(AccountNameProperty, value); }
		}

		/// <summary>
		/// Признак для перезагрузки роли из каталога.
		/// </summary>
		public bool RefreshADsGroup
		{
			get { return (bool)GetValue(RefreshADsGroupProperty); }
			set { this.SetValue(RefreshADsGroupProperty, value); }
		}

		/// <summary>
		/// Заблокировать автосинхронизацию участников
		/// </summary>
		public bool ADsNotSynchronize
		{
			get { return (bool)GetValue(ADsNotSynchronizeProperty); }
			set { this.SetValue(ADsNotSynchronizeProperty, value); }
		}

		/// <summary>
		/// SID учетной записи
		/// </summary>
		public string AccountSID
		{
			// The SID is kept as a string and is neither parsed nor validated here.
			get { return (string)GetValue(AccountSIDProperty); }
			set { this.SetValue(AccountSIDProperty, value); }
		}

		/// <summary>
		/// Роль не доступна пользователям
		/// </summary>
		public bool NotAvailable
		{
			get { return (bool)GetValue(NotAvailableProperty); }
			set { this.SetValue(NotAvailableProperty, value); }
		}

		/// <summary>
		/// Коллекция участников в роли
		/// </summary>
		public ObjectCollection<StaffContain> Contains
		{
			// Assigning replaces the member collection as a whole, and RoleFolders below works the
			// same way.
			get { return (ObjectCollection<StaffContain>)GetValue(ContainsProperty); }
			set { this.SetValue(ContainsProperty, value); }
		}

		/// <summary>
		/// Коллекция папок для ролей БЕД
		/// </summary>
		public ObjectCollection<StaffRoleFolder> RoleFolders
		{
			get { return (ObjectCollection<StaffRoleFolder>)GetValue(RoleFoldersProperty); }
			set { this.SetValue(RoleFoldersProperty, value); }
		}

		/// <summary>
		/// Параметры безопасности
		/// </summary>
		public ObjectBaseSecurity Security
		{
			// No setter is declared, so through this property Security can only be read, never
			// replaced.
			get { return (ObjectBaseSecurity)GetValue(SecurityProperty); }
		}

	}
}
