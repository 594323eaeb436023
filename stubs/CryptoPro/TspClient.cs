// Part of the stand-in for the CryptoPro integration module of part 006's signatures (CadesServices.cs): its
// TSP service (ITspService, which the CryptSettings setting TspAssemblyName names the assembly of). It stamps a
// content stream at the time-stamping authority of ServiceAddress with the hash algorithm of AlgorithmInfo, the
// two values that 006's TspService base class reads from the CryptSettings settings (TspServiceAddress;
// CryptProviderType, CryptEncryptionAlgId or CryptSignatureAlgId), which waits for the settings card service.
using System;
using System.IO;
using System.Security.Cryptography;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform.Security.CryptUtil;

namespace CalleFen.Stubs.CryptoPro
{
	public sealed class TspClient : ITspService
	{
		public string ServiceAddress { get; set; }

		public CryptAlgorithmInfo AlgorithmInfo { get; set; }

		/// <summary>
		/// Stamps the whole content: a seekable stream is read from its start.
		/// </summary>
		public byte[] GetSignatureTimestamp(Stream contentStream)
		{
			if (!IsInWorkingState(out string reason))
			{
				throw new InvalidOperationException(reason);
			}
			if (contentStream.CanSeek)
			{
				contentStream.Position = 0;
			}
			using (HashAlgorithm hash = HashAlgorithm.Create(AlgorithmInfo.Name))
			{
				return TimeStamps.Request(ServiceAddress, CryptoConfig.MapNameToOID(AlgorithmInfo.Name), hash.ComputeHash(contentStream));
			}
		}

		public DateTime GetTimestampDateTime(byte[] timestamp)
		{
			return TimeStamps.Read(timestamp).TimeStampInfo.GenTime;
		}

		public void Verify(byte[] timestamp)
		{
			TimeStamps.Check(timestamp, null);
		}

		public DateTime GetTimestampExpireDate(byte[] timestamp)
		{
			return TimeStamps.Certificate(TimeStamps.Read(timestamp)).NotAfter;
		}

		public TimestampInfo GetTimestampInfo(byte[] timestamp)
		{
			return CadesSignature.GetTimestampInfo(timestamp, TimestampType.Cades_T);
		}

		public bool IsInWorkingState(out string reason)
		{
			reason = string.IsNullOrEmpty(ServiceAddress) ? "No time-stamping authority address is set."
				: AlgorithmInfo == null ? "No hash algorithm is set." : null;
			return reason == null;
		}
	}
}
