using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.ObjectModel.Search;
using CalleFen.Platform.SystemCards.ObjectModel;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Служба работы с настройками пользователя.
	/// </summary>
	internal class UserProfileCardService : SessionContextService, IUserProfileCardService
	{
		#region Методы IUserProfileCardService

		/// <summary>
		/// Конструктор. Сохранен для совместимости.
		/// </summary>
		public UserProfileCardService()
		{
		}

		/// <summary>
		/// Получить значение настройки.
		/// </summary>
		/// <param name="settingId">Код настройки.</param>
		/// <returns>Значение настройки.</returns>
		/// <remarks>Метод с учетом прав пользователя.</remarks>
		public object GetSetting(Int32 settingId)
		{
			return GetUserProfileCard().Settings.GetValue(settingId);
		}

		/// <summary>
		/// Получить значение настройки.
		/// </summary>
		/// <param name="settingId">Код настройки.</param>
		/// <param name="defaultValue">Значение по умолчанию.</param>
		/// <returns>Значение настройки.</returns>
		/// <remarks>Метод с учетом прав пользователя.</remarks>
		public object GetSetting(Int32 settingId, object defaultValue)
		{
			return GetUserProfileCard().Settings.GetValue(settingId, defaultValue);
		}

		/// <summary>
		/// Получить значение настройки.
		/// </summary>
		/// <param name="settingId">Код настройки.</param>
		/// <param name="defaultValue">Значение по умолчанию.</param>
		/// <param name="objectId">Идентификатор объекта.</param>
		/// <returns>Значение настройки.</returns>
		/// <remarks>Метод с учетом прав пользователя.</remarks>
		public object GetSetting(Int32 settingId, object defaultValue, Guid objectId)
		{
			return GetUserProfileCard().Settings.GetValue(settingId, defaultValue, objectId);
		}

		/// <summary>
		/// Установить значение настройки.
		/// </summary>
		/// <param name="settingId">Код настройки.</param>
		/// <param name="newValue">Значение настройки.</param>
		/// <remarks>Метод с учетом прав пользователя.</remarks>
		/// <exception cref="System.InvalidOperationException">Нет прав на карточку и пользовательскую настройку.</exception>
		public void SetSetting(Int32 settingId, object newValue)
		{
			GetUserProfileCard().Settings.SetValue(settingId, newValue);
		}

		/// <summary>
		/// Установить значение настройки.
		/// </summary>
		/// <param name="settingId">Код настройки.</param>
		/// <param name="objectId">Идентификатор объекта.</param>
		/// <param name="newValue">Значение настройки.</param>
		/// <remarks>Метод с учетом прав пользователя.</remarks>
		/// <exception cref="System.InvalidOperationException">Нет прав на карточку и пользовательскую настройку.</exception>
		public void SetSetting(Int32 settingId, Guid objectId, object newValue)
		{
			GetUserProfileCard().Settings.SetValue(settingId, newValue, objectId);
		}

		/// <summary>
		/// Получить сертификат.
		/// </summary>
		/// <param name="accountName">Имя аккаунта.</param>
		/// <returns>Сертификат пользователя или null, если профиля не существует или с него не заполнен сертификат.</returns>
		public X509Certificate2 GetCertificate(string accountName)
		{
			if (String.IsNullOrEmpty(accountName))
				throw Error.InvalidOperation("accountName");

			accountName = NormalizeCacheKey(accountName);
			X509Certificate2 certificate = null;

			lock (userCertificateCache)
			{
				if (!userCertificateCache.TryGetValue(accountName, out certificate))
				{
					var userProfileCard = GetUserProfileCard(accountName);
					if ((userProfileCard != null) && (userProfileCard.Certificate != null))
						certificate = new X509Certificate2((byte[])userProfileCard.Certificate);

					if (certificate != null)
						userCertificateCache.Add(accountName, certificate);
				}
			}

			return certificate;
		}

		/// <summary>
		/// Установить сертификат.
		/// </summary>
		/// <param name="accountName">Имя аккаунта.</param>
		/// <param name="certificate">Сертификат пользователя.</param>
		public void SetCertificate(string accountName, X509Certificate2 certificate)
		{
			if (String.IsNullOrEmpty(accountName))
				throw Error.InvalidOperation("accountName");

			accountName = NormalizeCacheKey(accountName);
			var userProfileCard = GetUserProfileCard(accountName);
			if (userProfileCard != null)
			{
				userProfileCard.Certificate = certificate == null ? null : certificate.Export(X509ContentType.Cert);
				lock (userCertificateCache)
				{
					if (userCertificateCache.ContainsKey(accountName))
						userCertificateCache.Remove(accountName);
				}
			}
		}

		/// <summary>
		/// Установить личное хранилище.
		/// </summary>
		/// <param name="accountName">Имя аккаунта.</param>
		/// <param name="folder">Личное хранилище пользователя.</param>
		public void SetPersonalFolder(string accountName, FoldersFolder folder)
		{
			if (String.IsNullOrEmpty(accountName))
				throw Error.InvalidOperation("accountName");

			accountName = NormalizeCacheKey(accountName);
			var userProfileCard = GetUserProfileCard(accountName);
			if (userProfileCard != null)
				userProfileCard.DefaultFolderId = folder == null ? Guid.Empty : Context.GetObjectRef(folder).Id;
		}

		/// <summary>
		/// Переименовать профиль пользователя.
		/// </summary>
		/// <param name="oldAccountName">Текущее имя аккаунта.</param>
		/// <param name="newAccountName">Новое имя аккаунта.</param>
		public void ChangeAccountName(string oldAccountName, string newAccountName)
		{
			if (String.IsNullOrEmpty(oldAccountName))
				throw Error.InvalidOperation("oldAccountName");

			Session.ProfileManager.ChangeProfile(oldAccountName, newAccountName);
			lock (userProfileIdCache)
			{
				userProfileIdCache.Remove(NormalizeCacheKey(oldAccountName));
				userProfileIdCache.Remove(NormalizeCacheKey(newAccountName));
			}
		}

		/// <summary>
		/// Удалить профиль пользователя.
		/// </summary>
		/// <param name="accountName">Имя аккаунта.</param>
		public void DeleteProfile(string accountName)
		{
			if (String.IsNullOrEmpty(accountName))
				throw Error.InvalidOperation("accountName");

			Session.ProfileManager.DeleteProfile(accountName);
			lock (userProfileIdCache)
			{
				userProfileIdCache.Remove(NormalizeCacheKey(accountName));
			}
			lock (userCertificateCache)
			{
				userCertificateCache.Remove(NormalizeCacheKey(accountName));
			}
        }
		#endregion

		#region Вспомогательные методы

		private UserProfileCard GetUserProfileCard()
		{
			if (userProfileCard == null)
			{
				string accountName = NormalizeCacheKey((string)Session.Properties["AccountName"].Value);
				userProfileCard = (UserProfileCard)Session.CardManager.GetCard(GetProfileId(accountName), false);
			}

			return userProfileCard;
		}

		private UserProfileCard GetUserProfileCard(string accountName)
		{
			return (UserProfileCard)Session.CardManager.GetCard(GetProfileId(accountName));
		}

		private static string NormalizeCacheKey(string key)
		{
			if (key == null)
				throw Error.ArgumentNull("key");

			return key.ToUpperInvariant();
		}

		private Guid GetProfileId(string accountName)
		{
			lock (userProfileIdCache)
			{
				Guid profileId;

				if (!userProfileIdCache.TryGetValue(accountName, out profileId))
				{
					profileId = Session.ProfileManager.GetProfileId(accountName);
					if (profileId != Guid.Empty)
						userProfileIdCache.Add(accountName, profileId);
				}

				return profileId;
			}
		}

		#endregion

		#region Закрытые поля

		private static SortedList<string, Guid> userProfileIdCache = new SortedList<string, Guid>();
		private static SortedList<string, X509Certificate2> userCertificateCache = new SortedList<string, X509Certificate2>();

		#endregion

		#region Закрытые поля экземпляра класса

		private UserProfileCard userProfileCard;

		#endregion
	}

}
