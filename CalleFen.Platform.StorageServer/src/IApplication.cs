using System;
using System.Collections;
using System.Collections.Specialized;
using System.Security.Principal;

namespace CalleFen.Platform.StorageServer
{
	/// <summary>
	/// Хост сервера хранилища: общее состояние, настройки, базы данных, расширения и текущий пользователь.
	/// </summary>
	public interface IApplication
	{
		/// <summary>Состояние, общее для всех запросов (параметры баз и сессий, подписанная лицензия).</summary>
		IDictionary AppState { get; }

		/// <summary>Настройки сервера.</summary>
		NameValueCollection AppSettings { get; }

		/// <summary>Базы данных: имя базы и зашифрованная строка соединения.</summary>
		NameValueCollection Databases { get; }

		/// <summary>Расширения сервера: имя и тип.</summary>
		NameValueCollection Extensions { get; }

		/// <summary>Пользователь, от имени которого выполняется запрос.</summary>
		IPrincipal User { get; }

		/// <summary>Возвращает объект расширения по имени или null.</summary>
		Object GetExtension(string name);
	}
}
