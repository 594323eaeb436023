using System.Globalization;

using CalleFen.Platform;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.BackOffice.Helpers
{
    /// <summary>
    /// Хелпер для локализации.
    /// </summary>
	public static class LocalizationHelper
    {
        /// <summary>
        /// Возвращает локализованную на заданный язык строчку.
        /// </summary>
        /// <param name="text">Текст.</param>
        /// <returns>Локализованная строка.</returns>
        public static LocalizedString GetLocalization(string text)
        {
            // Stores the text under the neutral parent of the UI culture, for example "ru" for
            // "ru-RU". If no neutral culture is found, the UI culture itself is used.
            LocalizedString retval = new LocalizedString();

            CultureInfo currCulture = CultureInfo.CurrentUICulture;
            while ((currCulture != null) &&
                (!currCulture.IsNeutralCulture))
            {
                // Stops at the invariant culture, whose Parent is itself, to avoid looping
                // forever.
                currCulture = currCulture.Equals(CultureInfo.InvariantCulture) ? null : currCulture.Parent;
            }
            if (currCulture == null)
                currCulture = CultureInfo.CurrentUICulture;

            retval.AddLocalization(currCulture, text);

            return retval;
        }

        /// <summary>
        /// Возвращает отображаемое имя из контекста карточки.
        /// </summary>
        /// <param name="cardObject">Карточечный объект.</param>
        /// <returns>Отображаемое имя.</returns>
        public static string GetDisplayString(CardNamedObject cardObject)
        {
            if (cardObject == null)
                throw Error.ArgumentNull("cardObject");

            // Falls back to Name when the display name is missing or resolves to an empty string.
            if (cardObject.DisplayName == null)
                return cardObject.Name;
            else
            {
                string result = GetDisplayString(cardObject.DisplayName);
                return string.IsNullOrEmpty(result) ? cardObject.Name : result;
            }            
        }
         
        /// <summary>
        /// Возвращает отображаемое имя для перечислимых значений информационного поля.
        /// </summary>
        /// <param name="enumValue">Перечислимое значение информационного поля.</param>
        /// <returns>Отображаемое имя.</returns>
        public static string GetDisplayString(FieldEnumValue enumValue)
        {
            if (enumValue == null)
                throw Error.ArgumentNull("enumValue");

            if (enumValue.DisplayName != null)
            {
                string result = GetDisplayString(enumValue.DisplayName);
                if (!string.IsNullOrEmpty(result))
                    return result;
            }

            return enumValue.Name;
        }

        /// <summary>
        /// Возвращает строчку из локализации с проверкой на пустоту.
        /// </summary>
        /// <param name="localizedString">Локализуемая строка.</param>
        /// <param name="defaultValue">Значение по умолчанию.</param>
        /// <returns>Строчка.</returns> 
        public static string GetDisplayString(LocalizedString localizedString, string defaultValue)
        {
            return GetDisplayString(localizedString, CultureInfo.CurrentUICulture, defaultValue);
        }

        /// <summary>
        /// Возвращает строчку из локализации с проверкой на пустоту.
        /// </summary>
        /// <param name="localizedString">Локализуемая строка.</param>
        /// <param name="cultureInfo">Информация о языке пользователя.</param>
        /// <param name="defaultValue">Значение по умолчанию.</param>
        /// <returns>Строчка.</returns> 
        public static string GetDisplayString(LocalizedString localizedString, CultureInfo cultureInfo, string defaultValue)
        {
            string result = GetDisplayString(localizedString, cultureInfo);
            return string.IsNullOrEmpty(result) ? defaultValue : result;
        }

        /// <summary>
        /// Возвращает локализованную строку на текущем языке.
        /// </summary>
        /// <param name="localizedString">Локализованная строка.</param>
        /// <returns>Локализованная строка.</returns>
        public static string GetDisplayString(LocalizedString localizedString)
        {
            return GetDisplayString(localizedString, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Возвращает локализованную строку на указанном языке.
        /// </summary>
        /// <param name="localizedString">Локализованная строка.</param>
        /// <param name="cultureInfo">Культура.</param>
        /// <returns>Локализованная строка.</returns>
        public static string GetDisplayString(LocalizedString localizedString, CultureInfo cultureInfo)
        {
            if (localizedString == null)
                throw Error.ArgumentNull("localizedString");

            if (cultureInfo == null)
                throw Error.ArgumentNull("cultureInfo");

            var localesArray = localizedString.GetLocalizations();
            if (localesArray == null)
                return string.Empty;

            var hasLocale = false;
            foreach (var locale in localesArray)
            {
                var currCulture = cultureInfo;
                do
                {
                    if (locale.Key.Equals(currCulture))
                    {
                        var result = localizedString.GetLocalization(currCulture);
                        if (!string.IsNullOrEmpty(result))
                            return result;
                        // A matching locale with empty text ends the whole search; no other
                        // cultures are tried.
                        hasLocale = true;
                        break;
                    }
                    currCulture = currCulture.Parent;
                } while (!currCulture.Equals(CultureInfo.InvariantCulture));

                if (hasLocale)
                    break;
            }

            return string.Empty;
        }
    }
}
