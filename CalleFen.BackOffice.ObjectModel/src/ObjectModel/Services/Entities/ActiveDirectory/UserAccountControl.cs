namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
	/// https://msdn.microsoft.com/en-us/library/ms680832.aspx
	public enum UserAccountControl
	{
		/// <summary>
		/// Bit flags of the directory userAccountControl attribute; an account value is a
		/// combination, so test with bitwise AND rather than equality.
		/// </summary>
		SCRIPT = 0x0001,
		ACCOUNTDISABLE = 0x0002,
		HOMEDIR_REQUIRED = 0x0008,
		LOCKOUT = 0x0010,
		PASSWD_NOTREQD = 0x0020, // не требуется пароль
		PASSWD_CANT_CHANGE = 0x0040, // пользователь не может сменить пароль
		ENCRYPTED_TEXT_PWD_ALLOWED = 0x0080, // хранить пароль, использующий шифрование с обратимым алгоритмом
		TEMP_DUPLICATE_ACCOUNT = 0x0100,
		/// <summary>
		/// Example: an ordinary disabled account is 0x0200 | 0x0002 = 0x0202, which equals neither
		/// member.
		/// </summary>
		NORMAL_ACCOUNT = 0x0200,
		INTERDOMAIN_TRUST_ACCOUNT = 0x0800,
		WORKSTATION_TRUST_ACCOUNT = 0x1000,
		SERVER_TRUST_ACCOUNT = 0x2000,
		DONT_EXPIRE_PASSWORD = 0x10000,
		MNS_LOGON_ACCOUNT = 0x20000,

		/// <summary>
		/// Смарт-карта является обязательной для входа в систему. Когда этот флаг задан, атрибуту учетной записи userPassword присваивается случайное значение, а срок действия пароля заканчивается.
		/// </summary>
		SMARTCARD_REQUIRED = 0x40000,

		/// <summary>
		/// Учетная запись может выступать в роли делегирования.
		/// </summary>
		TRUSTED_FOR_DELEGATION = 0x80000,

		/// <summary>
		/// Конфиденциальная учетная запись. Установите этот флаг для учетных записей, которые являются важными для безопасности организации. Даже если флаг TRUSTED_FOR_DELEGATION объект пользователя или компьютера будет установлен, флаг NOT_DELEGATED будет по-прежнему не позволять службе получить возможность доступа к учетной записи на любом компьютере.
		/// </summary>
		NOT_DELEGATED = 0x100000,

		/// <summary>
		/// Использовать только ключи Kerberos по умолчанию, используя шифрование данных Data Encryption Standard (DES). 
		/// </summary>
		USE_DES_KEY_ONLY = 0x200000,

		/// <summary>
		/// Не требуется предварительная аутентификация по протоколу Kerberos.
		/// </summary>
		DONT_REQ_PREAUTH = 0x400000,

		/// <summary>
		/// Срок действия пароля заканчивается. Этот флаг доступен только для чтения. Windows устанавливает этот флаг в атрибуте userAccountControl объекта пользователя, если срок действия пароля достиг системного максимального значения срока действия пароля. 
		/// </summary>
		PASSWORD_EXPIRED = 0x800000,

		TRUSTED_TO_AUTH_FOR_DELEGATION = 0x1000000
	}
}
