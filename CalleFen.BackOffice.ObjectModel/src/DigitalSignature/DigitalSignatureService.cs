/*
 * Signs and verifies signatures by dispatching on runtime types. Sign picks a signer from the
 * concrete ISignatureData class. Verify and GetSignatureInfo first parse raw bytes into a
 * SignatureParseResult, let a SignatureTypeQualifier pick the matching pattern, then choose a
 * verifier or info provider from the packed result's class. Which patterns are offered depends on
 * whether the timestamp and complex signature services report a working state at call time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using CalleFen.BackOffice.DigitalSignature.CadesASignature;
using CalleFen.BackOffice.DigitalSignature.CadesBesSignature;
using CalleFen.BackOffice.DigitalSignature.CadesTSignature;
using CalleFen.BackOffice.DigitalSignature.CadesXLongType1Signature;
using CalleFen.BackOffice.DigitalSignature.CadesSignatureBase;
using CalleFen.BackOffice.DigitalSignature.ComplexSignature;
using CalleFen.BackOffice.DigitalSignature.HashSignature;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform.IO;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature
{
	internal class DigitalSignatureService : ContextService, IDigitalSignatureService
	{
		/// <summary>
		/// Compared with the HRESULT of a decode failure; a match marks the result as an
		/// unsupported algorithm.
		/// </summary>
		private const int CRYPT_E_UNKNOWN_ALGO = unchecked((int)0x80091002);

		bool settingsLoaded = false;
		string tspServiceAddress;

		/// <summary>
		/// Problems are stored on the result rather than thrown, so callers must check Exception
		/// before using SignedCms or SignerInfo.
		/// </summary>
		private static SignatureParseResult ParseSignature(SignatureRawData signatureRawData)
		{
			var signatureParseResult = new SignatureParseResult
			{
				IsHash = signatureRawData.IsHash,
				Certificate = signatureRawData.Certificate,
				Content = signatureRawData.Content,
				Signature = signatureRawData.Signature,
				TspService = signatureRawData.TspService,
				CustomSignatureServices = signatureRawData.CustomSignatureServices,
				ComplexSignatureService = signatureRawData.ComplexSignatureService,
				Detached = signatureRawData.Detached
			};

			// Hash inputs have no CMS structure and return with only the copied fields.
			if (signatureRawData.IsHash)
				return signatureParseResult;

			SignedCms signedCms = null;

			var dataAccessor = new SignatureDataAccessor(signatureRawData.Content);

			// Detached: the content stream is read whole into the ContentInfo so Decode can bind
			// it to the signature. Attached: SignatureData wraps the signature bytes themselves.
			if (signatureRawData.Detached)
			{
				signatureParseResult.SignatureData = dataAccessor;
				signedCms = new SignedCms(new ContentInfo(signatureParseResult.SignatureData.DataBytes), true);
			}
			else
			{
				signatureParseResult.SignatureData = new SignatureDataAccessor(new MemoryStream(signatureRawData.Signature));
				signedCms = new SignedCms();
			}

			try
			{
				signedCms.Decode(signatureRawData.Signature);
				signatureParseResult.SignedCms = signedCms;
			}
			catch (CryptographicException e)
			{
				// Only the unknown-algorithm code is recorded. Any other CryptographicException is
				// swallowed, leaving SignedCms null, and parsing goes on.
				int hresult = Marshal.GetHRForException(e);
				if (hresult == CRYPT_E_UNKNOWN_ALGO)
				{
					signatureParseResult.IsNotSupportedAlgorythm = true;
					signatureParseResult.Exception = e;
				}
			}

			// Exception is already set here, so Verify reports the signature as invalid.
			if (signatureParseResult.IsNotSupportedAlgorythm)
			{
				return signatureParseResult;
			}

			try
			{
				var signerInfo = SignerInfoWithDateTime.GetLastSignerInfo(signedCms);
				signatureParseResult.SignerInfo = signerInfo;
			}
			catch (Exception e)
			{
				signatureParseResult.Exception = e;
			}
			// Attached signatures only: non-empty embedded content must equal the bytes of the
			// supplied content stream. A mismatch replaces any earlier stored exception.
			if (!signatureRawData.Detached && signedCms != null && signedCms.ContentInfo.Content.Length != 0 && !ByteArrayCompare(dataAccessor.DataBytes, signedCms.ContentInfo.Content))
			{
				signatureParseResult.Exception = new CryptographicException(Localization.Resources.BaseCardService_NonDetachedSignatureIncorrect);
			}

			return signatureParseResult;
		}

		/// <summary>
		/// Types other than the four listed throw, with the object's ToString text put into the
		/// message.
		/// </summary>
		public byte[] Sign(ISignatureData signatureData)
		{
			ISigner signer;

			if (signatureData is HashSignatureData)
			{
				signer = new HashSigner();
			}
			else if (signatureData is CadesBesSignatureData)
			{
				signer = new CadesBesSigner();
			}
			else if (signatureData is CadesTSignatureData)
			{
				signer = new CadesTSigner();
			}
			else if (signatureData is CadesXLongType1SignatureData)
			{
				signer = new CadesXLongType1Signer();
			}
			else
			{
				throw new CryptographicException("Signature type is not supported {0}", signatureData.ToString());
			}

			return signer.Sign(signatureData);
		}

		/// <summary>
		/// Parse errors and exceptions raised inside the verifier become an invalid result carrying
		/// the message. Qualification failures, such as no matching pattern, propagate as
		/// exceptions.
		/// </summary>
		public VerificationResult Verify(SignatureRawData signatureRawData)
		{
			var signatureParseResult = ParseSignature(signatureRawData);

			if (signatureParseResult.Exception != null)
			{
				return new VerificationResult
				{
					IsCertificateExpired = false,
					IsSignatureValid = false,
					Message = signatureParseResult.Exception.Message
				};
			}

			IDataToVerify dataToVerify = GetDataToVerify(signatureParseResult);

			ISignatureVerifier signatureVerifier;

			if (dataToVerify is HashSignatureDataToVerify)
			{
				signatureVerifier = new HashSignatureVerifier();
			}
			else if (dataToVerify is CadesBesDataToVerify)
			{
				signatureVerifier = new CadesBesVerifier();
			}
			else if (dataToVerify is CadesTDataToVerify)
			{
				signatureVerifier = new CadesTVerifier();
			}
			else if (dataToVerify is CadesTDataToVerifyCustomSignature)
			{
				signatureVerifier = new CadesTVerifierCustomSignature();
			}
			else if (dataToVerify is CadesXLongType1DataToVerify)
			{
				signatureVerifier = new CadesXLongType1Verifier();
			}
			else if (dataToVerify is CadesADataToVerify)
			{
				signatureVerifier = new CadesAVerifier();
			}
			else
			{
				throw new CryptographicException("Signature type is not supported {0}", dataToVerify.ToString());
			}

			try
			{
				return signatureVerifier.Verify(dataToVerify);
			}
			catch (Exception e)
			{
				return new VerificationResult
				{
					IsSignatureValid = false,
					Message = e.Message
				};
			}
		}

		/// <summary>
		/// The qualifier keeps the last matching pattern, so order sets priority. XLT1 outranks the
		/// earlier patterns, and CAdES-A, when enabled, outranks all. A missing service counts as
		/// not working.
		/// </summary>
		private IDataToVerify GetDataToVerify(SignatureParseResult signatureParseResult)
		{
			string errorMessage = null;

			bool tspServiceWorking = Context.FindService<ITspService>()?.IsInWorkingState(out errorMessage) ?? false;

			bool cadesASupported = Context.FindService<IComplexSignatureService>()?.IsInWorkingState(out errorMessage) ?? false;

			var signaturePatterns = new List<ISignaturePattern>
			{
				new HashSignaturePattern(),
				new CadesBesSignaturePattern()
			};

			if (tspServiceWorking)
			{
				signaturePatterns.Add(new CadesTSignaturePattern());
			}
			else
			{
				signaturePatterns.Add(new CadesTSignaturePatternCustomSignature());
			}

			signaturePatterns.Add(new CadesXLongType1Pattern());

			if (cadesASupported)
			{
				signaturePatterns.Add(new CadesAPattern());
			}

			var signatureTypeQualifier = new SignatureTypeQualifier
			{
				RegisteredSignaturePatterns = signaturePatterns
			};

			return signatureTypeQualifier.Qualify(signatureParseResult);
		}

		public string TspServiceAddress
		{
			get
			{
				EnsureSettingsLoaded();
				return this.tspServiceAddress;
			}
		}

		/// <summary>
		/// Hash inputs return null. The complex service is tried first, and its exceptions are only
		/// traced. If it gives nothing or Unknown, local parsing decides. If that parse records an
		/// exception, the service's answer is returned, which may be null.
		/// </summary>
		public SignatureInfo GetSignatureInfo(SignatureRawData signatureRawData)
		{
			if (signatureRawData.IsHash)
				return null;

			SignatureInfo signatureInfo = null;
			
			var complexSignatureService = Context.FindService<IComplexSignatureService>();
			if (complexSignatureService?.IsInWorkingState(out _) == true)
			{
				try
				{
					// Only detached signatures need the signed bytes sent separately.
					byte[] signedData = signatureRawData.Detached ? StreamHelper.ReadAll(signatureRawData.Content) : null;
					signatureInfo = complexSignatureService.GetSignatureInfo(new SignatureActionRequest
					{
						SignatureData = signatureRawData.Signature,
						SignedData = signedData
					});
				}
				catch (Exception ex)
				{
					Trace.TraceError(ex.ToString());
				}
			}

			if (signatureInfo == null || signatureInfo.Type == ObjectModel.SignatureType.Unknown)
			{
				var signatureParseResult = ParseSignature(signatureRawData);
				if (signatureParseResult.Exception == null)
				{
					var infoProvider = GetInfoProvider(signatureParseResult);
					return infoProvider.GetInfo(signatureParseResult);
				}
			}

			return signatureInfo;
		}

		/// <summary>
		/// The custom-signature T form gets the BES provider. Hash data reaches the throw, though
		/// GetSignatureInfo returns before then for hashes.
		/// </summary>
		private InfoProviderBase GetInfoProvider(SignatureParseResult signatureParseResult)
		{
			InfoProviderBase infoProvider;
			var dataToVerify = GetDataToVerify(signatureParseResult);

			if (dataToVerify is CadesBesDataToVerify)
			{
				infoProvider = new CadesBesInfoProvider();
			}
			else if (dataToVerify is CadesTDataToVerify)
			{
				infoProvider = new CadesTInfoProvider();
			}
			else if (dataToVerify is CadesTDataToVerifyCustomSignature)
			{
				infoProvider = new CadesBesInfoProvider();
			}
			else if (dataToVerify is CadesXLongType1DataToVerify)
			{
				infoProvider = new CadesXLongType1InfoProvider();
			}
			else if (dataToVerify is CadesADataToVerify)
			{
				infoProvider = new CadesAInfoProvider();
			}
			else
			{
				throw new CryptographicException("Signature type is not supported {0}", dataToVerify.ToString());
			}
			return infoProvider;
		}

		private static bool ByteArrayCompare(byte[] a1, byte[] a2)
		{
			if (a1.Length != a2.Length)
				return false;

			for (int i = 0; i < a1.Length; i++)
				if (a1[i] != a2[i])
					return false;
			return true;
		}

		/// <summary>
		/// The flag is set even when the setting is null, so a null address is cached too.
		/// </summary>
		private void EnsureSettingsLoaded()
		{
			if (!this.settingsLoaded)
			{
				this.tspServiceAddress = Context.GetService<ISettingsCardService>().GetSetting<string>("CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension", "CryptSettings", "TspServiceAddress");

				this.settingsLoaded = true;
			}
		}
	}
}
