using System;
using System.Collections.Generic;
using System.Globalization;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Security.Configuration
{
	/// <summary>
	/// Converts between the security-configuration schema types and the configuration model; each
	/// pair of overloads maps one concept in both directions.
	/// </summary>
	internal static class SchemaHelper
	{
		/// <summary>
		/// Null or empty text gives Guid.Empty; any other text must be a valid GUID string.
		/// </summary>
		public static Guid GetGuid(string s)
		{
			return string.IsNullOrEmpty(s) ? Guid.Empty : new Guid(s);
		}

		public static string GetGuid(Guid g)
		{
			return g.ToString("D").ToUpper();
		}

		public static LocalizedString GetLocalizedString(LocalizedStringsLocalizedString[] localizations)
		{
			var localizedString = new LocalizedString();
			if (localizations != null)
				foreach (var l in localizations)
					localizedString.AddLocalization(new CultureInfo(l.Language), l.Value);
			return localizedString;
		}

		public static LocalizedStringsLocalizedString[] GetLocalizedString(LocalizedString localizedString)
		{
			if (localizedString == null)
				return new LocalizedStringsLocalizedString[0];

			var localizations = localizedString.GetLocalizations();
			var localizationsSchema = new LocalizedStringsLocalizedString[localizations.Length];
			for (var i = 0; i < localizations.Length; i++)
				localizationsSchema[i] = new LocalizedStringsLocalizedString { Language = localizations[i].Key.Name, Value = localizations[i].Value };
			return localizationsSchema;
		}

		/// <summary>
		/// A null list gives no flags, and no flags give a null list, so that the attribute is left
		/// out (an empty list attribute does not read back).
		/// </summary>
		public static InheritTypeFlags GetInheritTypeFlags(configurationSecurityClassInheritTypeFlag[] flags)
		{
			var result = InheritTypeFlags.None;
			if (flags != null)
				foreach (var flag in flags)
					switch (flag)
					{
						case configurationSecurityClassInheritTypeFlag.ObjectInheritAce:
							result |= InheritTypeFlags.ObjectInherit;
							break;
						case configurationSecurityClassInheritTypeFlag.ContainerInheritAce:
							result |= InheritTypeFlags.ContainerInherit;
							break;
						case configurationSecurityClassInheritTypeFlag.InheritOnlyAce:
							result |= InheritTypeFlags.InheritOnly;
							break;
					}
			return result;
		}

		public static configurationSecurityClassInheritTypeFlag[] GetInheritTypeFlags(InheritTypeFlags flags)
		{
			var result = new List<configurationSecurityClassInheritTypeFlag>();
			if ((flags & InheritTypeFlags.ObjectInherit) != 0)
				result.Add(configurationSecurityClassInheritTypeFlag.ObjectInheritAce);
			if ((flags & InheritTypeFlags.ContainerInherit) != 0)
				result.Add(configurationSecurityClassInheritTypeFlag.ContainerInheritAce);
			if ((flags & InheritTypeFlags.InheritOnly) != 0)
				result.Add(configurationSecurityClassInheritTypeFlag.InheritOnlyAce);
			return result.Count == 0 ? null : result.ToArray();
		}

		private static readonly KeyValuePair<configurationSecurityClassAccessRightAccessFlag, AccessRightFlags>[] accessFlags =
		{
			new KeyValuePair<configurationSecurityClassAccessRightAccessFlag, AccessRightFlags>(configurationSecurityClassAccessRightAccessFlag.ObjectInheritAce, AccessRightFlags.ObjectInherit),
			new KeyValuePair<configurationSecurityClassAccessRightAccessFlag, AccessRightFlags>(configurationSecurityClassAccessRightAccessFlag.ContainerInheritAce, AccessRightFlags.ContainerInherit),
			new KeyValuePair<configurationSecurityClassAccessRightAccessFlag, AccessRightFlags>(configurationSecurityClassAccessRightAccessFlag.InheritOnlyAce, AccessRightFlags.InheritOnly),
			new KeyValuePair<configurationSecurityClassAccessRightAccessFlag, AccessRightFlags>(configurationSecurityClassAccessRightAccessFlag.AccessSpecific, AccessRightFlags.AccessSpecific),
			new KeyValuePair<configurationSecurityClassAccessRightAccessFlag, AccessRightFlags>(configurationSecurityClassAccessRightAccessFlag.AccessGeneral, AccessRightFlags.AccessGeneral),
			new KeyValuePair<configurationSecurityClassAccessRightAccessFlag, AccessRightFlags>(configurationSecurityClassAccessRightAccessFlag.AccessContainer, AccessRightFlags.AccessContainer),
			new KeyValuePair<configurationSecurityClassAccessRightAccessFlag, AccessRightFlags>(configurationSecurityClassAccessRightAccessFlag.AccessProperty, AccessRightFlags.AccessProperty),
			new KeyValuePair<configurationSecurityClassAccessRightAccessFlag, AccessRightFlags>(configurationSecurityClassAccessRightAccessFlag.AccessDefault, AccessRightFlags.AccessDefault),
		};

		public static AccessRightFlags GetAccessRightFlags(configurationSecurityClassAccessRightAccessFlag[] flags)
		{
			var result = AccessRightFlags.None;
			if (flags != null)
				foreach (var flag in flags)
					foreach (var pair in accessFlags)
						if (pair.Key == flag)
							result |= pair.Value;
			return result;
		}

		public static configurationSecurityClassAccessRightAccessFlag[] GetAccessRightFlags(AccessRightFlags flags)
		{
			var result = new List<configurationSecurityClassAccessRightAccessFlag>();
			foreach (var pair in accessFlags)
				if ((flags & pair.Value) != 0)
					result.Add(pair.Key);
			return result.Count == 0 ? null : result.ToArray();
		}

		private static readonly KeyValuePair<configurationSecurityClassAccessRightAccessMapping, AccessRightMappings>[] accessMappings =
		{
			new KeyValuePair<configurationSecurityClassAccessRightAccessMapping, AccessRightMappings>(configurationSecurityClassAccessRightAccessMapping.GenericRead, AccessRightMappings.GenericRead),
			new KeyValuePair<configurationSecurityClassAccessRightAccessMapping, AccessRightMappings>(configurationSecurityClassAccessRightAccessMapping.GenericWrite, AccessRightMappings.GenericWrite),
			new KeyValuePair<configurationSecurityClassAccessRightAccessMapping, AccessRightMappings>(configurationSecurityClassAccessRightAccessMapping.GenericExecute, AccessRightMappings.GenericExecute),
			new KeyValuePair<configurationSecurityClassAccessRightAccessMapping, AccessRightMappings>(configurationSecurityClassAccessRightAccessMapping.GenericAll, AccessRightMappings.GenericAll),
		};

		public static AccessRightMappings GetAccessRightMappings(configurationSecurityClassAccessRightAccessMapping[] mappings)
		{
			var result = AccessRightMappings.None;
			if (mappings != null)
				foreach (var mapping in mappings)
					foreach (var pair in accessMappings)
						if (pair.Key == mapping)
							result |= pair.Value;
			return result;
		}

		public static configurationSecurityClassAccessRightAccessMapping[] GetAccessRightMappings(AccessRightMappings mappings)
		{
			var result = new List<configurationSecurityClassAccessRightAccessMapping>();
			foreach (var pair in accessMappings)
				if ((mappings & pair.Value) != 0)
					result.Add(pair.Key);
			return result.Count == 0 ? null : result.ToArray();
		}
	}
}
