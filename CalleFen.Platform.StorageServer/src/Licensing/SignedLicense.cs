using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalleFen.Platform.StorageServer.Licensing
{
	/// <summary>
	/// Подписанная лицензия сервера. The host puts the licence issued with the product into
	/// <see cref="IApplication.AppState"/> under "SignedLicense"; until it does, every call is refused with
	/// <see cref="ErrorCodeEnum.InvalidLicense"/>. A signed licence is made only by its issuer, from the
	/// licence and its signature: this tree holds no licence and no key, and nothing here makes one.
	/// </summary>
	[Serializable]
	public sealed class SignedLicense
	{
		private readonly License license;

		private SignedLicense(License license)
		{
			this.license = license;
		}

		/// <summary>Допустимое число подключений; -1 -- без ограничения.</summary>
		public int AllowedConnections
		{
			get { return license.AllowedConnections; }
		}

		/// <summary>Дата окончания действия лицензии.</summary>
		public DateTime Expiration
		{
			get { return license.Expiration; }
		}

		/// <summary>Последняя дата выпуска версий, на которые распространяется лицензия.</summary>
		public DateTime UpdateLimit
		{
			get { return license.UpdateLimit; }
		}

		/// <summary>Лицензируемые функции.</summary>
		public ReadOnlyCollection<Feature> Features
		{
			get { return license.Features; }
		}

		/// <summary>Лицензированные языки: код локали и название.</summary>
		public IDictionary<int, string> Languages
		{
			get { return license.Languages; }
		}

		/// <summary>
		/// Число подключений к функции; 0, если лицензия не содержит функцию.
		/// </summary>
		public int GetFeatureConnections(Guid featureId)
		{
			Feature feature = FindFeature(featureId);
			return feature != null ? feature.Connections : 0;
		}

		/// <summary>
		/// Дата окончания действия функции; <see cref="DateTime.MinValue"/>, если лицензия не содержит функцию,
		/// так что функция без лицензии считается истекшей.
		/// </summary>
		public DateTime GetFeatureExpirationDate(Guid featureId)
		{
			Feature feature = FindFeature(featureId);
			return feature != null ? feature.Expiration : DateTime.MinValue;
		}

		/// <summary>Содержание лицензии.</summary>
		public License GetLicense()
		{
			return license;
		}

		private Feature FindFeature(Guid featureId)
		{
			foreach (Feature feature in license.Features)
			{
				if (feature.Id == featureId)
					return feature;
			}
			return null;
		}
	}
}
