/*
 * User profile contract: reads and writes settings keyed by an integer id, optionally per object
 * Guid, and by account name stores certificates and personal folders, renames accounts and deletes
 * profiles.
 */
using System.Security.Cryptography.X509Certificates;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.SystemCards.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	public interface IUserProfileCardService
	{
		object GetSetting(int settingId);
		object GetSetting(int settingId, object defaultValue);
		object GetSetting(int settingId, object defaultValue, System.Guid objectId);
		void SetSetting(int settingId, object newValue);
		/// <summary>
		/// SetSetting places objectId before newValue, while GetSetting places it after
		/// defaultValue.
		/// </summary>
		void SetSetting(int settingId, System.Guid objectId, object newValue);

		X509Certificate2 GetCertificate(string accountName);
		void SetCertificate(string accountName, X509Certificate2 certificate);

		void SetPersonalFolder(string accountName, FoldersFolder folder);

		void ChangeAccountName(string oldAccountName, string newAccountName);

		void DeleteProfile(string accountName);
	}
}
