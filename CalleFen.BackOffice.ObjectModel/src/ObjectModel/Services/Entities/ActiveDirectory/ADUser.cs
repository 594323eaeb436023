using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
	/// <summary>
	/// Объект Active Directory, представляющий пользователя.
	/// </summary>
	public sealed class ADUser : ADEntryBase
	{
		/// <summary>
		/// Группы пользователя.
		/// </summary>
		private readonly Lazy<IList<ADGroup>> _groups;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ADUser" />.
		/// </summary>
		/// <param name="entryFunc">Объект каталога.</param>
		public ADUser(Func<DirectoryEntry> entryFunc)
			: base(entryFunc)
		{
			// Group membership is read only on the first access to Groups, so later membership
			// changes in the directory are not reflected by this instance.
			_groups = new Lazy<IList<ADGroup>>(GetGroups);
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ADUser" />.
		/// </summary>
		/// <param name="directoryEntry">Объект каталога.</param>
		public ADUser(DirectoryEntry directoryEntry) : this(() => directoryEntry)
		{
		}

		/// <summary>
		/// Полное имя.
		/// </summary>
		public string FullName
		{
			// The CN is both the display name and the leading part of the distinguished name.
			get => GetString("CN");
			set
			{
				// An empty or null name is ignored rather than clearing the CN, because CN is part
				// of the object's name and cannot be blank.
				if (!string.IsNullOrEmpty(value))
				{
					// Renaming changes the distinguished name of the entry, so any stored path to
					// the old name stops pointing at this user.
					DirectoryEntry.Rename("CN=" + StaffUnitADSaver.EscapeRdnValue(value));
				}
			}
		}

		/// <summary>
		/// Логин.
		/// </summary>
		public string SAMAccountName
		{
			get => GetString("sAMAccountName");
			set => SetValue("sAMAccountName", value);
		}

		/// <summary>
		/// Группы, в которые входит пользователь.
		/// </summary>
		public IEnumerable<ADGroup> Groups => _groups.Value;

		/// <summary>
		/// Учетная запись пользователя (составленная определенным образом из имени и домена).
		/// </summary>
		public string AccountName => ADHelper.GetUserAccountName(this);

		/// <summary>
		/// Имя пользователя вида account@domain.com.
		/// </summary>
		public string PrincipalName
		{
			get => GetString("userPrincipalName");
			set => SetValue("userPrincipalName", value);
		}

		/// <summary>
		/// SID пользователя из другого домена.
		/// </summary>
		public string ForeignSecurityPrincipal
		{
			get => GetString("foreignSecurityPrincipal");
			set => SetValue("foreignSecurityPrincipal", value);
		}

		/// <summary>
		/// Пользователь заблокирован.
		/// </summary>
		public bool IsLocked
		{
			get
			{
				var value = DirectoryEntry.Properties["userAccountControl"].Value;
				// A missing userAccountControl value counts as not locked; only the ACCOUNTDISABLE
				// bit is tested, so a lockout by failed logons alone is not reported here.
				return value != null && ((UserAccountControl) value).HasFlag(UserAccountControl.ACCOUNTDISABLE);
			}
		}

		/// <summary>
		/// Фамилия.
		/// </summary>
		public string LastName
		{
			get => GetString("SN");
			set => SetString("SN", value);
		}

		/// <summary>
		/// Имя.
		/// </summary>
		public string FirstName
		{
			get => GetString("givenName");
			set => SetString("givenName", value);
		}

		/// <summary>
		/// Отчество.
		/// </summary>
		public string MiddleName
		{
			get => GetString("middleName");
			set => SetString("middleName", value);
		}

		/// <summary>
		/// Номер кабинета.
		/// </summary>
		public string RoomNumber
		{
			get => GetString("physicalDeliveryOfficeName");
			set => SetString("physicalDeliveryOfficeName", value);
		}

		/// <summary>
		/// Описание.
		/// </summary>
		public string Comments
		{
			get => GetString("description");
			set => SetString("description", value);
		}

		/// <summary>
		/// E-mail.
		/// </summary>
		public string Email
		{
			get => GetString("mail");
			set => SetString("mail", value);
		}

		/// <summary>
		/// Домашний телефон.
		/// </summary>
		public string HomePhone
		{
			get => GetString("homephone");
			set => SetString("homephone", value);
		}

		/// <summary>
		/// Руководитель.
		/// </summary>
		public string Manager
		{
			// Unlike the other string properties, this reads through GetValue, and the stored
			// value is the distinguished name of the manager entry, not a display name.
			get => GetValue<string>("manager");
			set => SetString("manager", value);
		}

		/// <summary>
		/// Телефон.
		/// </summary>
		public string Phone
		{
			get => GetString("telephoneNumber");
			set => SetString("telephoneNumber", value);
		}

		/// <summary>
		/// Мобильный телефон.
		/// </summary>
		public string MobilePhone
		{
			get => GetString("mobile");
			set => SetString("mobile", value);
		}

		/// <summary>
		/// IP-телефон.
		/// </summary>
		public string IpPhone
		{
			get => GetString("ipPhone");
			set => SetString("ipPhone", value);
		}

		/// <summary>
		/// Факс.
		/// </summary>
		public string Fax
		{
			get => GetString("facsimileTelephoneNumber");
			set => SetString("facsimileTelephoneNumber", value);
		}

		/// <summary>
		/// Сертификат пользователя.
		/// </summary>
		public X509Certificate2 Certificate
		{
			get
			{
				// A multi-valued attribute comes back as a single byte array when it holds one
				// value and as an object array when it holds several.
				var values = DirectoryEntry.Properties["userCertificate"].Value;

				if (values == null)
				{
					return null;
				}

				if (values is byte[] bytes)
				{
					return new X509Certificate2(bytes);
				}

				if (values is object[] objects)
				{
					// With several certificates only the first one returned by the directory is
					// used.
					return objects.Length == 0 ? null : new X509Certificate2((byte[])objects[0]);
				}

				// Any other value type is treated as having no certificate instead of throwing.
				return null;
			}
		}

		private IList<ADGroup> GetGroups()
		{
			// Calls the ADSI Groups method of the native object, which returns the groups the user
			// is a direct member of.
			var groupsObject = DirectoryEntry.Invoke("Groups", new object[] { }) as System.Collections.IEnumerable;
			if (groupsObject == null)
			{
				// A null or non-enumerable result is treated as no groups, so callers never get
				// null.
				return new List<ADGroup>();
			}

			return
				groupsObject.Cast<object>()
					.Select(groupAdsObject => new ADGroup(new DirectoryEntry(groupAdsObject)))
					.ToList();
		}
	}
}
