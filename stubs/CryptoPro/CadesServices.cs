// Stand-in for the CryptoPro integration module of part 006's signatures: the assembly that the CryptSettings
// settings OcspAssemblyName and TspAssemblyName name (by default CalleFen.BackOffice.ObjectModel.CryptoPro), with
// CryptoPro CSP and its CAdES library, TSP Client and OCSP Client behind it. 006 finds in it the first class of
// each service contract and makes one with its parameterless constructor: this class for the custom signature
// services (CAdES-X Long Type 1 signing and checking) and the complex signature service (CAdES-A, signature
// type, information and expiry), TspClient for the TSP service and OcspClient for the OCSP service. The
// cryptography is BouncyCastle's over the framework's RSA keys (CadesSignature.cs); the time-stamps come from
// the time-stamping authority whose address the caller gives (for CAdES-A: the CryptSettings setting
// TspServiceAddress of the context that 006 adds the service to), the OCSP answers from the responder that the
// signer's certificate names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.DigitalSignature.ComplexSignature;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform.ObjectModel;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;

namespace CalleFen.Stubs.CryptoPro
{
	public sealed class CadesServices : ContextService, ICustomSignatureServices, IComplexSignatureService
	{
		/// <summary>
		/// The time-stamping authority of the time-stamps that EnhanceSignature adds.
		/// </summary>
		private string TsaAddress
		{
			get
			{
				return Context.GetService<ISettingsCardService>().GetSetting<string>(
					"CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension", "CryptSettings", "TspServiceAddress");
			}
		}

		public bool IsInWorkingState(out string reason)
		{
			reason = null;
			return true;
		}

		public byte[] Sign(X509Certificate2 certificate, IDictionary<string, byte[]> attributes, string tsaAddress, Stream content, bool detached)
		{
			return Sign(certificate, attributes, tsaAddress, content, detached, DigitalSignatureKind.CadesXLongType1Signature);
		}

		/// <summary>
		/// Signs the content with the certificate's key (SHA-256), the attributes signed beside the signing
		/// time, and adds what the kind asks: the signature time-stamp, then the validation data.
		/// </summary>
		public byte[] Sign(X509Certificate2 certificate, IDictionary<string, byte[]> attributes, string tsaAddress, Stream content, bool detached, DigitalSignatureKind signatureKind)
		{
			if (signatureKind != DigitalSignatureKind.CadesBesSignature && signatureKind != DigitalSignatureKind.CadesTSignature && signatureKind != DigitalSignatureKind.CadesXLongType1Signature)
			{
				throw new ArgumentOutOfRangeException(nameof(signatureKind));
			}
			var signed = new Asn1EncodableVector();
			foreach (KeyValuePair<string, byte[]> attribute in attributes ?? new Dictionary<string, byte[]>())
			{
				signed.Add(new Attribute(new DerObjectIdentifier(attribute.Key), new DerSet(Asn1Object.FromByteArray(attribute.Value))));
			}
			var signer = DotNetUtilities.FromX509Certificate(certificate);
			var generator = new CmsSignedDataGenerator();
			generator.AddSigner(DotNetUtilities.GetKeyPair(certificate.PrivateKey).Private, signer, CmsSignedGenerator.DigestSha256, new AttributeTable(signed), null);
			generator.AddCertificates(CollectionUtilities.CreateStore(new[] { signer }));
			byte[] data;
			using (var copy = new MemoryStream())
			{
				content.CopyTo(copy);
				data = copy.ToArray();
			}
			var signature = new CadesSignature(generator.Generate(new CmsProcessableByteArray(data), !detached).GetEncoded(), detached ? data : null);
			if (signatureKind != DigitalSignatureKind.CadesBesSignature)
			{
				signature.AddSignatureTimeStamp(tsaAddress);
			}
			if (signatureKind == DigitalSignatureKind.CadesXLongType1Signature)
			{
				signature.AddValidationData(tsaAddress);
			}
			return signature.Encoded;
		}

		public void VerifyAttached(ISignatureDataAccessor data)
		{
			new CadesSignature(data.DataBytes, null).Check();
		}

		public void VerifyAttached(ISignatureDataAccessor data, DigitalSignatureKind signatureKind)
		{
			Verify(new CadesSignature(data.DataBytes, null), signatureKind);
		}

		public void VerifyDetached(ISignatureDataAccessor data, byte[] signature)
		{
			new CadesSignature(signature, data.DataBytes).Check();
		}

		public void VerifyDetached(ISignatureDataAccessor data, byte[] signature, DigitalSignatureKind signatureKind)
		{
			Verify(new CadesSignature(signature, data.DataBytes), signatureKind);
		}

		public DateTime GetExpirationDate(SignatureActionRequest request)
		{
			return Read(request).ExpireDate;
		}

		public SignatureType GetSignatureType(byte[] signatureBytes)
		{
			return new CadesSignature(signatureBytes, null).Type;
		}

		public VerificationResponse VerifySignature(SignatureActionRequest request)
		{
			CadesSignature signature = Read(request);
			var response = new VerificationResponse { SignatureType = signature.Type, ExpirationDate = signature.ExpireDate };
			try
			{
				signature.Check();
				response.Result = SignatureVerifyResult.Ok | SignatureVerifyResult.SignatureMatchesData;
			}
			catch (Exception e)
			{
				response.Result = SignatureVerifyResult.None;
				response.ErrorDetails = e.Message;
			}
			return response;
		}

		/// <summary>
		/// Adds what the signature lacks up to CAdES-A; the result is not checked.
		/// </summary>
		public SignatureActionResponse EnhanceSignature(SignatureActionRequest request)
		{
			CadesSignature signature = Read(request);
			if (signature.Type == SignatureType.Cades_BES)
			{
				signature.AddSignatureTimeStamp(TsaAddress);
			}
			if (signature.Type == SignatureType.Cades_T)
			{
				signature.AddValidationData(TsaAddress);
			}
			if (signature.Type == SignatureType.Cades_XLT1)
			{
				signature.AddArchiveTimeStamp(TsaAddress);
			}
			return new SignatureActionResponse { SignatureType = signature.Type, ExpireDate = signature.ExpireDate, UpdatedSignature = signature.Encoded };
		}

		public SignatureActionResponse VerifyAndEnhanceSignature(SignatureActionRequest request)
		{
			VerificationResponse verification = VerifySignature(request);
			SignatureActionResponse response = verification.Result.HasFlag(SignatureVerifyResult.Ok)
				? EnhanceSignature(request)
				: new SignatureActionResponse { SignatureType = verification.SignatureType, ErrorDetails = verification.ErrorDetails };
			response.Result = verification.Result;
			return response;
		}

		public SignatureInfo GetSignatureInfo(SignatureActionRequest request)
		{
			return Read(request).GetInfo();
		}

		private static CadesSignature Read(SignatureActionRequest request)
		{
			return new CadesSignature(request.SignatureData, request.SignedData);
		}

		/// <summary>
		/// Checks the signature and that it is at least of the kind.
		/// </summary>
		private static void Verify(CadesSignature signature, DigitalSignatureKind signatureKind)
		{
			signature.Check();
			var kinds = new[] { SignatureType.Cades_BES, SignatureType.Cades_T, SignatureType.Cades_XLT1 };
			int reached = signature.Type == SignatureType.Cades_A ? 2 : signature.Type == SignatureType.Cades_C ? 1 : Array.IndexOf(kinds, signature.Type);
			int asked = signatureKind - DigitalSignatureKind.CadesBesSignature;
			if (reached < asked)
			{
				throw new CryptographicException(string.Format("The signature is {0}, not {1}.", signature.Type, signatureKind));
			}
		}
	}
}
