using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using CalleFen.BackOffice.DigitalSignature.CadesSignatureBase;
using CalleFen.BackOffice.DigitalSignature.CadesTSignature;
using CalleFen.BackOffice.ObjectModel;
using System.Collections.Generic;
using System.IO;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.BackOffice.Helpers;

namespace CalleFen.BackOffice.DigitalSignature.CadesXLongType1Signature
{
	/// <summary>
	/// Класс, содержащий данные, необходимые для проверки данных типа CAdEs-XLong Type1
	/// </summary>
	internal class CadesXLongType1DataToVerify : CadesCustomSignatureDataToVerify
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public CadesXLongType1DataToVerify()
		{

		}
	}

	/// <summary>
	/// Провайдер информации для подписи типа Cades-XLT1
	/// </summary>
	internal class CadesXLongType1InfoProvider : CadesTInfoProvider
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public CadesXLongType1InfoProvider()
		{

		}

		protected override SignatureType GetSignatureType()
		{
			return SignatureType.Cades_XLT1;
		}

		/// <summary>
		/// Starts from the timestamped details, then adds the signature's stored timestamp, read
		/// through the service when it works. Its expiry replaces the one already set.
		/// </summary>
		protected override void FillInfo(SignatureParseResult signatureParseResult, SignatureInfoBuilder infoBuilder)
		{
			base.FillInfo(signatureParseResult, infoBuilder);

			var tspService = signatureParseResult.TspService;
			var timestamp = SignatureHelper.GetTimestampRawData(signatureParseResult.SignerInfo);

			if (tspService != null && tspService.IsInWorkingState(out _) && timestamp != null)
			{
				var timestampInfo = tspService.GetTimestampInfo(timestamp);

				infoBuilder.ExpireDate = timestampInfo.ExpireDate;

				infoBuilder.Timestamps.Add(timestampInfo);
			}
		}
	}

	/// <summary>
	/// Класс, содержащий реализацию проверки шаблона подписи типа Cades-XLT1
	/// </summary>
	internal class CadesXLongType1Pattern : ISignaturePattern
	{
		/// <summary>
		/// Проверяет, соответствуют ли данные разбора подписи шаблону
		/// </summary>
		/// <param name="signatureParseResult">Данные разбора подписи</param>
		public bool CheckForMatching(SignatureParseResult signatureParseResult)
		{
			// Attributes are collected from all signers; a null message gives an empty set, so no
			// match.
			HashSet<string> unsignedAttributes = GetUnsignedAttributes(signatureParseResult.SignedCms);

			// All six unsigned attribute identifiers must be present on some signer.
			return unsignedAttributes.Contains("1.2.840.113549.1.9.16.2.14") &&
					unsignedAttributes.Contains("1.2.840.113549.1.9.16.2.21") &&
					unsignedAttributes.Contains("1.2.840.113549.1.9.16.2.22") &&
					unsignedAttributes.Contains("1.2.840.113549.1.9.16.2.23") &&
					unsignedAttributes.Contains("1.2.840.113549.1.9.16.2.24") &&
					unsignedAttributes.Contains("1.2.840.113549.1.9.16.2.25");
		}

		/// <summary>
		/// Упаковывает экземпляр класса SignatureParseResult в экземпляр класса DataToVerifyBase
		/// </summary>
		/// <param name="signatureParseResult">Данные результата разбора подписи</param>
		/// <returns>Типизованные данные результата разбора подписи</returns>
		public IDataToVerify Pack(SignatureParseResult signatureParseResult)
		{
			return new CadesXLongType1DataToVerify()
			{
				Certificate = signatureParseResult.Certificate,
				Content = signatureParseResult.SignatureData,
				Signature = signatureParseResult.Signature,
				CustomSignatureServices = signatureParseResult.CustomSignatureServices,
				Detached = signatureParseResult.Detached,
				ComplexSignatureService = signatureParseResult.ComplexSignatureService
			};
		}

		/// <summary>
		/// Gathers unsigned attribute identifiers across every signer, removing duplicates.
		/// </summary>
		private static HashSet<string> GetUnsignedAttributes(SignedCms signedCms)
		{
			HashSet<string> result = new HashSet<string>();

			if (signedCms != null)
			{
				SignerInfoEnumerator signerInfoEnumerator = signedCms.SignerInfos.GetEnumerator();

				while (signerInfoEnumerator.MoveNext())
				{
					CryptographicAttributeObjectEnumerator attributeEnumerator = signerInfoEnumerator.Current.UnsignedAttributes.GetEnumerator();

					while (attributeEnumerator.MoveNext())
					{
						CryptographicAttributeObject attribute = attributeEnumerator.Current;

						result.Add(attribute.Oid.Value);
					}
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Класс, содержащий данные, необходимые для создания подписи типа Cades-XLT1
	/// </summary>
	internal class CadesXLongType1SignatureData : ISignatureData
	{
		/// <summary>
		/// Сертификат, которым будет подписыватся сообщение
		/// </summary>
		public X509Certificate2 Certificate { get; set; }

		/// <summary>
		/// Необходимые атрибуты подписи для добавления к подписи
		/// </summary>
		public IDictionary<string, byte[]> Attributes { get; set; }

		public Stream Content { get; set; }

		public Pkcs9AttributeObject[] SignedAttributes { get; set; }

		public string TsaAddress { get; set; }

		public ICustomSignatureServices CustomSignatureServices
		{
			get;
			set;
		}

		public bool Detached
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Класс, содержащий реализацию создания ЭЦП типа Cades-XLT1
	/// </summary>
	internal class CadesXLongType1Signer : ISigner
	{
		#region ISigner Members
		/// <summary>
		/// Подписывает сообщение с помощью пользовательского сервиса подписи
		/// </summary>
		/// <param name="signatureData">Специализированные данные для создания подписи</param>
		/// <returns>ЭЦП типа XLT1</returns>
		public byte[] Sign(ISignatureData signatureData)
		{
			if (signatureData == null)
				throw new ArgumentNullException("signatureData");
			if (!(signatureData is CadesXLongType1SignatureData))
				throw new ArgumentException("signatureData");

			var casdesTVerifySignatureData = (CadesXLongType1SignatureData)signatureData;

			// All signing is handed to the custom services with the attributes, timestamp address
			// and detached flag; a null service throws.
			return casdesTVerifySignatureData.CustomSignatureServices.Sign(casdesTVerifySignatureData.Certificate, casdesTVerifySignatureData.Attributes, casdesTVerifySignatureData.TsaAddress, casdesTVerifySignatureData.Content, casdesTVerifySignatureData.Detached);
		}
		#endregion
	}
}
