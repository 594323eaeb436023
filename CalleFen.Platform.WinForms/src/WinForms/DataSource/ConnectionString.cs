using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.Collections.Specialized;

namespace CalleFen.Platform.WinForms.DataSource
{
	#region Основной класс

	/// <summary>
	/// Представляет строку соединения с сервером.
	/// </summary>
	/// <example>
	/// Пример корректных строк соединения:
	///		\\server1\pipe\data\file1.file
	///		\\192.168.0.1\pipe\data\file1.file
	///		\\hostname\pipe\data\file1.file
	///		http://server1/registered/file1.file
	///		https://server1/registered/file1.file
	/// </example>
	[Editor(typeof(Design.ConnectionStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
	public sealed class ConnectionString : ICloneable
	{
		#region Константы и заготовки

		/// <summary>
		/// Keys used both when parsing and when writing the string, so renaming one breaks
		/// round-tripping of stored strings.
		/// </summary>
		private static class Const
		{
			public const char TokenSeparator = ';';
			public const char ValueSeparator = '=';

			public const string ConnectAddress = "ConnectAddress";
			public const string BaseName = "BaseName";
			public const string ProxyServer = "Proxy";
			public const string ProxyBypass = "ProxyBypass";
			public const string AllowAutoProxy = "AllowAutoProxy";
			public const string Timeout = "Timeout";
			public const string UserName = "UserName";
			public const string Password = "Password";

			public const string IgnoreInvalidCert = "IgnoreInvalidCert";
			public const string Compression = "Compression";
			public const string MinCompressSize = "MinCompressSize";
			public const string FileBlockSize = "FileBlockSize";
			public const string CardPoolSize = "CardPoolSize";
			public const string LocaleID = "LocaleID";
		}

		/// <summary>
		/// Values used only for DefaultValue attributes; LoadDefaults sets the same numbers
		/// literally, so both must be changed together.
		/// </summary>
		private static class Defaults
		{
			public const bool Compression = true;
			public const int MinCompressSize = 4;
			public const int FileBlockSize = 64;
			public const int CardPoolSize = 30;
		}

		#endregion

		#region Поля

		private static readonly Regex HttpAddress = new Regex(@"https?://(?<host>[\w.-]+)?(?<port>:\d+)?/?(.*)",
			RegexOptions.Compiled);

		/// <summary>
		/// Group 1 is the machine name before "\pipe\"; for "\\server1\pipe\data" it is "server1".
		/// </summary>
		private static readonly Regex PipeAddress = new Regex(@"\\\\([^\\]*)\\pipe\\([^\\]*)\\?(.*)");

		private string connectAddress;
		private string baseName;
		private string proxyServer;
		private string proxyBypass;
		private bool allowAutoProxy;
		private int timeout;
		private string userName;
		private string password;

		private bool ignoreInvalidCert;
		private bool compression;
		private int minCompressSize;
		private int fileBlockSize;
		private int cardPoolSize;
		private string localeId;

		#endregion

		#region Конструкторы

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public ConnectionString()
		{
			// Only the parameterless constructor applies defaults; parsing leaves missing keys at
			// null, false or 0.
			LoadDefaults();
		}

		/// <summary>
		/// Конструктор, инициализирующий объект на основе переданной строки подключения.
		/// </summary>
		/// <param name="connectionString">Строка подключения</param>
		/// <exception cref="ArgumentNullException">Параметр ссылается на <b>null</b>.</exception>
		/// <exception cref="ArgumentException">Переданная строка имеет неверный формат</exception>
		public ConnectionString(string connectionString)
		{
			if (connectionString == null) throw Error.ArgumentNull("connectionString");

			// Throws ArgumentException when a token has no '='.
			NameValueCollection result = ParseConnectionString(connectionString);

			// Missing keys give null; key lookup in NameValueCollection ignores case.
			connectAddress = result[Const.ConnectAddress];
			baseName = result[Const.BaseName];
			proxyServer = result[Const.ProxyServer];
			proxyBypass = result[Const.ProxyBypass];
			// Convert returns false for a missing (null) value but throws FormatException for text
			// other than "True" or "False".
			allowAutoProxy = Convert.ToBoolean(result[Const.AllowAutoProxy], CultureInfo.InvariantCulture);
			// A missing value gives 0; non-numeric text throws FormatException.
			timeout = Convert.ToInt32(result[Const.Timeout], CultureInfo.InvariantCulture);
			userName = result[Const.UserName];
			password = result[Const.Password];

			ignoreInvalidCert = Convert.ToBoolean(result[Const.IgnoreInvalidCert], CultureInfo.InvariantCulture);
			// A missing Compression key gives false, not the default of true.
			compression = Convert.ToBoolean(result[Const.Compression], CultureInfo.InvariantCulture);
			// Missing size keys give 0 rather than the defaults 4, 64 and 30.
			minCompressSize = Convert.ToInt32(result[Const.MinCompressSize], CultureInfo.InvariantCulture);
			fileBlockSize = Convert.ToInt32(result[Const.FileBlockSize], CultureInfo.InvariantCulture);
			cardPoolSize = Convert.ToInt32(result[Const.CardPoolSize], CultureInfo.InvariantCulture);
			localeId = result[Const.LocaleID];
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Возвращает или задает адрес сервера доступа.
		/// </summary>
		/// <example>
		/// Примеры значений:
		///		\\server1\pipe\data
		///		\\192.168.0.1\pipe\data
		///		\\hostname\pipe\data
		///		https://server1/registered
		/// </example>
		[ResCategory("Connection")]
		[ResDescription("ConnectionString_ConnectAddress")]
		public string ConnectAddress
		{
			get { return connectAddress; }
			set { connectAddress = value; }
		}

		/// <summary>
		/// Возвращает или задает название базы данных сервера.
		/// </summary>
		[ResCategory("Connection")]
		[ResDescription("ConnectionString_BaseName")]
		public string BaseName
		{
			get { return baseName; }
			set { baseName = value; }
		}

		/// <summary>
		/// Возвращает или задает адрес прокси сервера.
		/// </summary>
		/// <example>Пример: 192.168.0.7:3128</example>
		[ResCategory("Connection")]
		[ResDescription("ConnectionString_ProxyServer")]
		public string ProxyServer
		{
			get { return proxyServer; }
			set { proxyServer = value; }
		}

		/// <summary>
		/// Возвращает или задает список имен сервера когда не использовать прокси.
		/// </summary>
		[ResCategory("Connection")]
		[ResDescription("ConnectionString_ProxyBypass")]
		public string ProxyBypass
		{
			get { return proxyBypass; }
			set { proxyBypass = value; }
		}

		/// <summary>
		/// Возвращает или задает значение, указывающее, нужно ли определять настройки прокси-сервера автоматически.
		/// </summary>
		[ResCategory("Connection")]
		[ResDescription("ConnectionString_AllowAutoProxy")]
		public bool AllowAutoProxy
		{
			get { return allowAutoProxy; }
			set { allowAutoProxy = value; }
		}

		/// <summary>
		/// Возвращает адрес сервера, с которым установлено соединение.
		/// </summary>
		[ResCategory("Connection")]
		[ResDescription("ConnectionString_HostName")]
		public string HostName
		{
			get
			{
				string result = string.Empty;
				if (!string.IsNullOrEmpty(connectAddress))
				{
					// HTTP(S) addresses are tried first; any other form falls through to the pipe
					// pattern.
					Match m = HttpAddress.Match(connectAddress);
					if (m.Success)
					{
						result = m.Result("${host}");
					}
					else
					{
						m = PipeAddress.Match(connectAddress);
						if (m.Success)
						{
							result = m.Groups[1].Value;
							// "." in a pipe address means the local machine, so it is replaced
							// with this machine's name.
							if (result == ".")
								result = Dns.GetHostName();
						}
					}
				}
				// Empty when the address is empty or matches neither pattern.
				return result;
			}
		}
		
		/// <summary>
		/// Возвращает или задает таймаут подключения к серверу. 
		/// </summary>
		/// <remarks>
		/// Параметр актуален только для подключения по HTTP(S) протоколу.
		/// </remarks>
		[ResCategory("Connection")]
		[ResDescription("ConnectionString_TimeOut")]
		public int Timeout
		{
			get { return timeout; }
			set { timeout = value; }
		}

		/// <summary>
		/// Возвращает или задает пароль пользователя для подключения.
		/// </summary>
		/// <remarks>
		/// Параметр может быть без пароля в следующих случаях:
		/// 
		/// <list type="bullet">
		/// <item>При подключении через <see cref="CardManager">объектный менеджер</see>
		/// 	если пользователь является доменным.
		/// 	В этом случае параметр <see cref="ConnectAddress"/> должен ссылаться на но имя компьютера.</item>
		/// 
		/// 	<item>При подключении через <see cref="CardManager">объектный менеджер</see>
		/// 	если пользователь является Windows User.
		/// 	В этом случае устанавливается соединение через именнованный канал (<b>Pipe</b>).</item>
		/// 
		/// 	<item>При подключении через веб-сервис если пользователь
		/// 	является доменным или Windows User и
		/// 	разрешен Pass-Trough в веб-сервисе.</item>
		/// </list>
		/// </remarks>
		[ResCategory("Security")]
		[ResDescription("ConnectionString_Password")]
		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		/// <summary>
		/// Возвращает или задает имя пользователя для подключения.
		/// </summary>
		/// <remarks>
		/// Параметр может быть без пароля в следующих случаях:
		/// 
		/// <list type="bullet">
		/// <item>При подключении через <see cref="CardManager">объектный менеджер</see>
		/// 	если пользователь является доменным.
		/// 	В этом случае параметр <see cref="ConnectAddress"/> должен ссылаться на но имя компьютера.</item>
		/// 
		/// 	<item>При подключении через <see cref="CardManager">объектный менеджер</see>
		/// 	если пользователь является Windows User.
		/// 	В этом случае устанавливается соединение через именнованный канал (<b>Pipe</b>).</item>
		/// 
		/// 	<item>При подключении через веб-сервис если пользователь
		/// 	является доменным или Windows User и
		/// 	разрешен Pass-Trough в веб-сервисе.</item>
		/// </list>
		/// </remarks>
		[ResCategory("Security")]
		[ResDescription("ConnectionString_UserName")]
		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		/// <summary>
		/// Возвращает или задает значение, указывающее необходимость игнорирования неверных SSL-сертификатов.
		/// </summary>
		/// <remarks>
		/// Используется в случаю подключения через COM к веб-сервису по протоколу
		/// HTTPS.
		/// </remarks>
		[ResCategory("Security")]
		[ResDescription("ConnectionString_IgnoreInvalidCert")]
		public bool IgnoreInvalidCert
		{
			get { return ignoreInvalidCert; }
			set { ignoreInvalidCert = value; }
		}

		/// <summary>
		/// Возвращает или задает режим сжатия данных при обмене с сервером.
		/// </summary>
		/// <remarks>
		/// Если на компьютере пользователя вместе с платформой установленна 
		/// программа Internet Explorer версии 6.0 или выше, то сжатие информации 
		/// будет осуществляться с помощью GZip. В противном случае будет использован Deflate.
		/// </remarks>
		[ResCategory("Misc")]
		[ResDescription("ConnectionString_Compression")]
		[DefaultValue(Defaults.Compression)]
		public bool Compression
		{
			get { return compression; }
			set { compression = value; }
		}

		/// <summary>
		/// Возвращает или задает минимальный размер блока данных в килобайтах, разрешенный для сжатия.
		/// </summary>
		/// <remarks>
		/// Сжатие блоков данных, имеющих размер, меньший заданного, не производится.
		/// </remarks>
		[ResCategory("Misc")]
		[ResDescription("ConnectionString_MinCompressSize")]
		[DefaultValue(Defaults.MinCompressSize)]
		public int MinCompressSize
		{
			get { return minCompressSize; }
			set { minCompressSize = value; }
		}

		/// <summary>
		/// Возвращает или задает размер блока данных в килобайтах, используемого при выполнении
		/// операций обмена с сервером файловых данных.
		/// </summary>
		/// <remarks>
		/// Чем выше задаваемое значение данного параметра,
		/// тем быстрее будет проходить обмен с сервером, но
		/// в этом случае более медленные компьютеры можно
		/// перегрузить. Данная проблема может наблюдаться, например,
		/// при работе с Web-серверами.
		/// </remarks>
		[ResCategory("Misc")]
		[ResDescription("ConnectionString_FileBlockSize")]
		[DefaultValue(Defaults.FileBlockSize)]
		public int FileBlockSize
		{
			get { return fileBlockSize; }
			set { fileBlockSize = value; }
		}

		/// <summary>
		/// Возвращает или задает размер пула карточек.
		/// </summary>
		[ResCategory("Misc")]
		[ResDescription("ConnectionString_CardPoolSize")]
		[DefaultValue(Defaults.CardPoolSize)]
		public int CardPoolSize
		{
			get { return cardPoolSize; }
			set { cardPoolSize = value; }
		}

		/// <summary>
		/// Возвращает или задает культуру, используемую для формирования данных.
		/// </summary>
		[ResCategory("Misc")]
		[ResDescription("ConnectionString_LocaleId")]
		public string LocaleId
		{
			get { return localeId; }
			set { localeId = value; }
		}

		#endregion

		#region Методы

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		/// <summary>
		/// Создает копию текущего объекта.
		/// </summary>
		/// <returns>Копия объекта</returns>
		public ConnectionString Clone()
		{
			// Shallow copy; all fields are strings or values, so the copy shares no state that can
			// change.
			return (ConnectionString)MemberwiseClone();
		}

		/// <summary>
		/// Выполняет преобразование текущего объекта к строке.
		/// </summary>
		/// <returns>Текущая строка соединения с сервером</returns>
		public override string ToString()
		{
			// Keys are added in this fixed order, which becomes the order in the output string.
			NameValueCollection values = new NameValueCollection
			{
				{ Const.ConnectAddress, connectAddress },
				{ Const.BaseName, baseName },
				{ Const.ProxyServer, proxyServer },
				{ Const.ProxyBypass, proxyBypass },
				{ Const.AllowAutoProxy, allowAutoProxy.ToString(CultureInfo.InvariantCulture) },
				{ Const.Timeout, timeout.ToString(CultureInfo.InvariantCulture) },
				{ Const.UserName, userName },
				{ Const.Password, password },
				{ Const.IgnoreInvalidCert, ignoreInvalidCert.ToString(CultureInfo.InvariantCulture) },
				{ Const.Compression, compression.ToString(CultureInfo.InvariantCulture) },
				{ Const.MinCompressSize, minCompressSize.ToString(CultureInfo.InvariantCulture) },
				{ Const.FileBlockSize, fileBlockSize.ToString(CultureInfo.InvariantCulture) },
				{ Const.CardPoolSize, cardPoolSize.ToString(CultureInfo.InvariantCulture) },
				{ Const.LocaleID, localeId }
			};

			return CreateConnectionString(values);
		}

		#endregion

		#region Методы: приватные

		/// <summary>
		/// Инициализирует стандартные значения.
		/// </summary>
		private void LoadDefaults()
		{
			CardPoolSize = 30;
			Compression = true;
			FileBlockSize = 64;
			// LCID is formatted with the current culture, unlike the invariant numbers written by
			// ToString.
			LocaleId = CultureInfo.CurrentCulture.LCID.ToString();
			MinCompressSize = 4;
		}

		/// <summary>
		/// Возвращает строку, используемую для сравнения генераторов подключения.
		/// </summary>
		/// <returns>Строка адреса хоста и имени базы</returns>
		public string GetUniqueName()
		{
			// For example host "server1" and base "data" give "server1:data"; the same host and
			// base give the same name whatever the other settings.
			return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", this.HostName, this.BaseName);
		}

		/// <summary>
		/// Выполняет парсинг строки подключения.
		/// </summary>
		/// <param name="connString">Строка подключения</param>
		/// <returns>Коллекция пар свойство/значение</returns>
		private static NameValueCollection ParseConnectionString(string connString)
		{
			NameValueCollection result = new NameValueCollection();
			
			int pos = 0;
			while (pos < connString.Length)
			{
				// Each token must contain '='; text after the last ';' without one throws, but a
				// trailing ';' simply ends the loop.
				int valueSeparatorPos = connString.IndexOf(Const.ValueSeparator, pos);
				if (valueSeparatorPos < 0)
					throw new ArgumentException(Resources.Error_InvalidConnectionString);

				// A value written in double quotes right after the '=' ("" stands for one quote) runs
				// to its closing quote, which must end the token; it may hold ';'.
				int closingQuotePos = -1;
				if (valueSeparatorPos + 1 < connString.Length && connString[valueSeparatorPos + 1] == '"')
				{
					for (int i = valueSeparatorPos + 2; i < connString.Length && closingQuotePos < 0; i++)
					{
						if (connString[i] != '"')
							continue;
						if (i + 1 < connString.Length && connString[i + 1] == '"')
							i++;
						else if (i + 1 == connString.Length || connString[i + 1] == Const.TokenSeparator)
							closingQuotePos = i;
						else
							break;
					}
				}

				// Any other value is searched from the '=' onwards, so it can never contain ';':
				// "Password=a;b" gives "a", then "b" has no '=' and throws.
				int tokenSeparatorPos = connString.IndexOf(Const.TokenSeparator, closingQuotePos < 0 ? valueSeparatorPos : closingQuotePos);
				if (tokenSeparatorPos < 0)
					tokenSeparatorPos = connString.Length;

				// Names and unquoted values are trimmed; an empty name is accepted.
				string name = connString.Substring(pos, valueSeparatorPos - pos).Trim();
				string value = closingQuotePos < 0
					? connString.Substring(valueSeparatorPos + 1, tokenSeparatorPos - valueSeparatorPos - 1).Trim()
					: connString.Substring(valueSeparatorPos + 2, closingQuotePos - valueSeparatorPos - 2).Replace("\"\"", "\"");
				// A repeated key keeps its last value.
				result[name] = value;

				// Skips the ';'; when no ';' was found this moves past the end and ends the loop.
				pos = tokenSeparatorPos + 1;
			}

			return result;
		}

		/// <summary>
		/// Создает строку подключения на основе переданных пар свойств/значений.
		/// </summary>
		/// <param name="values">Коллекция пар свойств/значений</param>
		/// <returns>Строка подключения</returns>
		private static string CreateConnectionString(NameValueCollection values)
		{
			StringBuilder result = new StringBuilder();

			foreach (string propName in values.Keys)
			{
				string propValue = values[propName];
				// Null and empty values are omitted, so parsing again gives null for them, not an
				// empty string.
				if (propValue != null && propValue.Length > 0)
				{
					result.Append(propName);
					result.Append('=');
					// A value containing ';' or starting with '"' is written in double quotes, with
					// its quotes doubled, so that parsing reads it back whole; others as is.
					if (propValue.IndexOf(Const.TokenSeparator) >= 0 || propValue[0] == '"')
						result.Append('"').Append(propValue.Replace("\"", "\"\"")).Append('"');
					else
						result.Append(propValue);
					result.Append(';');
				}
			}

			return result.ToString();
		}

		#endregion
	}

	#endregion
}
