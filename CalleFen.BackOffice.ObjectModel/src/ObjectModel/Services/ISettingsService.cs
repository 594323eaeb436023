/*
 * Creates and reads typed property objects for card kind extended settings and for extension
 * setting groups.
 */
using System.Diagnostics.CodeAnalysis;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for working with settings of extensions.</summary>
	public interface ISettingsService
	{
		/// <summary>
		/// The attribute only quiets a code-analysis naming warning.
		/// </summary>
		[SuppressMessage(
			"Microsoft.Naming", 
			"CA1716:IdentifiersShouldNotMatchKeywords", 
			MessageId = "Return", 
			Justification = "Invalid StyleCop rule")]
		T CreateKindPropertyObject<T>(KindsCardExtendedSettingGroupCollection groups) where T : PropertyObject;

		T GetKindPropertyObject<T>(KindsCardKind kind, string extensionTypeName) where T : PropertyObject;

		/// <summary>
		/// The constraint names the settings-card PropertyObject by its qualified name, unlike the
		/// first two methods, which resolve PropertyObject through this file's usings and
		/// namespace.
		/// </summary>
		T GetPropertyObject<T>(string extensionTypeName, string groupName) where T : Platform.Cards.ObjectModel.SettingsCard.PropertyObject;
	}
}
