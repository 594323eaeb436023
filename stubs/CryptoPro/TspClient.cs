// Part of the stand-in for the CryptoPro integration module of part 006's signatures (CadesServices.cs): its
// TSP service (ITspService, which the CryptSettings setting TspAssemblyName names the assembly of). It stamps a
// content stream at the time-stamping authority of ServiceAddress with the hash algorithm of AlgorithmInfo, the
// two values that 006's TspService base class reads from the CryptSettings settings of its context
// (TspServiceAddress; CryptProviderType, CryptEncryptionAlgId or CryptSignatureAlgId).
using System;
using System.IO;
using System.Security.Cryptography;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.ObjectModel.Services;

namespace CalleFen.Stubs.CryptoPro
{
	public sealed class TspClient : TspService
	{
		/// <summary>
		/// Stamps the whole content: a seekable stream is read from its start.
		/// </summary>
		public override byte[] GetSignatureTimestamp(Stream contentStream)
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

		public override DateTime GetTimestampDateTime(byte[] timestamp)
		{
			return TimeStamps.Read(timestamp).TimeStampInfo.GenTime;
		}

		public override void Verify(byte[] timestamp)
		{
			TimeStamps.Check(timestamp, null);
		}

		public override DateTime GetTimestampExpireDate(byte[] timestamp)
		{
			return TimeStamps.Certificate(TimeStamps.Read(timestamp)).NotAfter;
		}

		public override TimestampInfo GetTimestampInfo(byte[] timestamp)
		{
			return CadesSignature.GetTimestampInfo(timestamp, TimestampType.Cades_T);
		}

		public override bool IsInWorkingState(out string reason)
		{
			// The base class's properties throw when the settings give no address or no known algorithm.
			try
			{
				reason = null;
				return ServiceAddress != null && AlgorithmInfo != null;
			}
			catch (InvalidOperationException e)
			{
				reason = e.Message;
				return false;
			}
		}
	}
}
