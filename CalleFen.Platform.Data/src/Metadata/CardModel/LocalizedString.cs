using System;
using System.Collections.Generic;
using System.Globalization;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
	/// <summary>
	/// Локализованная строка с возможностью работы с алиасами (для исключения повторного создания экземпляров)
	/// </summary>
	public sealed class LocalizedString : ICloneable
	{
		/// <summary>
		/// Keyed by CultureInfo, whose equality is by culture name, so separately created instances
		/// for the same culture share one entry.
		/// </summary>
		private readonly Dictionary<CultureInfo, string> localizations = new Dictionary<CultureInfo, string>();

		/// <summary>
		/// Создает экземпляр локализованной строки без локалей
		/// </summary>
		public LocalizedString()
		{
		}

		/// <summary>
		/// Добавляет локаль
		/// </summary>
		/// <remarks>В случае, если такая локаль уже добавлялась, будет произведена перезапись значения</remarks>
		/// <param name="culture">Информация о языке</param>
		/// <param name="s">Значение для языка</param>
		public void AddLocalization(CultureInfo culture, string s)
		{
			if (culture == null)
			{
				throw Error.ArgumentNull("culture");
			}

			// Setting a culture again overwrites its value.
			localizations[culture] = s;
			// A specific culture also fills its neutral parent if that is not yet set, so adding
			// "en-US" makes the text available for "en"; a parent set earlier is kept, so the
			// first specific culture added wins for it.
			if (!culture.IsNeutralCulture)
			{
				CultureInfo parent = culture.Parent;
				if (!localizations.ContainsKey(parent))
				{
					localizations[parent] = s;
				}
			}
		}

		/// <summary>
		/// Возвращает локализованную строку для определенной культуры
		/// </summary>
		/// <param name="culture">Информация о языке</param>
		/// <returns>Локализованная строка или null - если данная культура (язык) не поддерживается и родительская культура не определена</returns>
		public string GetLocalization(CultureInfo culture)
		{
			if (culture == null)
			{
				throw Error.ArgumentNull("culture");
			}

			// Walks up the parent chain, such as "en-US" then "en", stopping before the invariant
			// culture, whose own entry is therefore never checked here.
			do
			{
				string result;
				if (localizations.TryGetValue(culture, out result))
				{
					return result;
				}

				culture = culture.Parent;
			} while (!culture.Equals(CultureInfo.InvariantCulture));

			// если же не найдена ни по имени, ни по родительской культуре, то берем первую строку
            foreach (KeyValuePair<CultureInfo, string> kvp in localizations)
                return kvp.Value;

            // Reached only when the dictionary is empty; otherwise an arbitrary first entry is
            // returned as the fallback.
            return null;
		}

		/// <summary>
		/// Возвращает все локализации
		/// </summary>
		public KeyValuePair<CultureInfo, string>[] GetLocalizations()
		{
			// Returns a snapshot array, so callers can change the result without touching the
			// stored localizations.
			KeyValuePair<CultureInfo, string>[] result = new KeyValuePair<CultureInfo, string>[localizations.Count];
			int i = 0;
			foreach (KeyValuePair<CultureInfo, string> kvp in localizations)
			{
				result[i++] = kvp;
			}

			return result;
		}

		/// <summary>
		/// Возвращает локализованную строку для текущего язка
		/// </summary>
		/// <returns>Локализованная строка</returns>
		public override string ToString()
		{
			return GetLocalization(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Создает копию
		/// </summary>
		public LocalizedString Clone()
		{
			LocalizedString result = new LocalizedString();
			foreach (KeyValuePair<CultureInfo, string> kvp in localizations)
			{
				// Re-adding through AddLocalization keeps the parent-fill rule, but the pairs are
				// already present, so existing values are not replaced.
				result.AddLocalization((CultureInfo) kvp.Key.Clone(), kvp.Value);
			}

			return result;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}
	}
}
