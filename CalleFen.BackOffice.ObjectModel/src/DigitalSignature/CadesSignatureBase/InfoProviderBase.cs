/*
 * Builds the SignatureInfo for a parsed signature in a fixed order. The subclass supplies the
 * signature type, certificate details and expiry come from the parse result's certificate when
 * present, and the FillInfo hook then adds anything type-specific.
 */
using System;
using System.Security.Cryptography.X509Certificates;

using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature.CadesSignatureBase
{
	internal abstract class InfoProviderBase
	{
		public SignatureInfo GetInfo(SignatureParseResult signatureParseResult)
		{
			var builder = new SignatureInfoBuilder();
			var signatureType = GetSignatureType();
			builder.Type = signatureType;
			if (signatureParseResult.Certificate != null)
			{
				builder.Certificate = GetCertificateInfo(signatureParseResult.Certificate);
				builder.ExpireDate = signatureParseResult.Certificate.NotAfter;
			}
			// FillInfo runs after the defaults are set, so an override can replace the certificate
			// or expiry date.
			FillInfo(signatureParseResult, builder);
			return builder.ToSignatureInfo();
		}

		protected virtual void FillInfo(SignatureParseResult signatureParseResult, SignatureInfoBuilder infoBuilder)
		{
		}

		/// <summary>
		/// Copies serial number, subject, validity period and issuer into a CertificateInfo.
		/// </summary>
		protected static CertificateInfo GetCertificateInfo(X509Certificate2 certificate)
		{
			return new CertificateInfo(certificate.SerialNumber, certificate.Subject, certificate.NotBefore, certificate.NotAfter, certificate.Issuer);
		}

		protected abstract SignatureType GetSignatureType();
	}
}
