/*
 * Builds typed settings objects from group data, taken either from a card kind's extended settings
 * or from the global settings card. The group is found by the ExtensionSettingGroupAttribute name
 * on the object type, or else by the type name. The object is created by reflection, non-public
 * constructors included, with the group and sometimes the context. The two Get methods then fill
 * it by calling Deserialize. The settings card data is read once through the user session and
 * cached in the instance.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.Platform.Cards.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using SettingsCard = CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	internal sealed class SettingsService : ContextService, ISettingsService
	{
		/// <summary>
		/// Null until first read, and it stays null while no UserSession is available, so the read
		/// is retried on the next access.
		/// </summary>
		private ReadOnlyCollection<SettingsCard.ExtensionInfo> settings;

		private ReadOnlyCollection<SettingsCard.ExtensionInfo> Settings
		{
			get
			{
				if (settings == null)
				{
					var session = Context.GetService<UserSession>();
					if (session != null)
						settings = SettingsCard.ExtensionInfo.FromSettingsCard(session.CardManager.GetDictionaryData(CalleFen.Platform.Cards.Constants.SettingsCard.ID));
				}
				return settings;
			}
		}

		private IKindService KindService
		{
			get
			{
				return Context.GetService<IKindService>();
			}
		}

		#region ISettingsService Members

		/// <summary>
		/// Passes the group and the context to the constructor. Unlike the Get methods, it needs
		/// the group to exist, returning default(T) otherwise, and does not call Deserialize.
		/// </summary>
		T ISettingsService.CreateKindPropertyObject<T>(KindsCardExtendedSettingGroupCollection groups)
		{
			Type type = typeof(T);
			var groupName = GetGroupName(typeof(T));

			var group = groups.GetGroup(groupName);
			if (group != null)
			{
				return (T)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, new object[] { group, Context }, CultureInfo.InvariantCulture);
			}
			return default(T);
		}

		T ISettingsService.GetKindPropertyObject<T>(KindsCardKind kind, string extensionTypeName)
		{
			if (kind == null)
			{
				throw CalleFen.Platform.Error.ArgumentNull("kind");
			}
			if (string.IsNullOrEmpty(extensionTypeName))
			{
				throw CalleFen.Platform.Error.ArgumentNull("extensionTypeName");
			}

			var groupName = GetGroupName(typeof(T));

			// Settings are read from the kind that the kind service prefers, which may differ from
			// the kind passed in.
			kind = this.KindService.GetPreferredCardKindByExtendedSettings(kind);

			// Extension type names are compared case-insensitively by upper-casing both sides.
			var extendedSetting = kind.ExtendedSettings.FirstOrDefault(s => s.Extension != null && s.Extension.TypeName.ToUpperInvariant().Equals(extensionTypeName.ToUpperInvariant()));

			if (extendedSetting != null)
			{
				var group = extendedSetting.Groups.FirstOrDefault(g => g.Name == groupName);
				// A missing group is replaced by a new empty group with the expected name, so an
				// object is still built.
				if (group == null)
				{
					group = new KindsCardExtendedSettingGroup() { Name = groupName };
				}
				if (group != null)
				{
					// Types derived from ContextualPropertyObject get the context as a second
					// constructor argument. A type that is not a PropertyObject yields null, so
					// default(T) is returned.
					var result = ((typeof(ContextualPropertyObject).IsAssignableFrom(typeof(T))
						? Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, new object[] { group, Context }, CultureInfo.InvariantCulture)
						: Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, new object[] { group }, CultureInfo.InvariantCulture)) as PropertyObject);
					if (result != null)
					{
						result.Deserialize();

						return (T)(object)(result);
					}
				}

			}

			return default(T);
		}

		T ISettingsService.GetPropertyObject<T>(string extensionTypeName, string groupName)
		{
			// Uses the cached settings card. Unlike the kind variant, a missing extension or a
			// missing group yields default(T).
			var extension = Settings.FirstOrDefault(e => e.TypeName.ToUpperInvariant() == extensionTypeName.ToUpperInvariant());
			if (extension != null)
			{
				var group = extension.SettingGroups.FirstOrDefault(g => g.Name == groupName);
				if (group != null)
				{
					var result = Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, new object[] { group }, CultureInfo.InvariantCulture) as SettingsCard.PropertyObject;
					if (result != null)
					{
						result.Deserialize();

						return (T)(object)(result);
					}
				}
			}
			return default(T);
		}

		#endregion

		/// <summary>
		/// Without the attribute, a class named FooSettings reads the group named FooSettings.
		/// </summary>
		private string GetGroupName(Type propertyObjectType)
		{
			var attribute = Attribute.GetCustomAttribute(propertyObjectType, typeof(ExtensionSettingGroupAttribute)) as ExtensionSettingGroupAttribute;
			if (attribute != null)
				return attribute.Name;
			return propertyObjectType.Name;
		}
	}
}
