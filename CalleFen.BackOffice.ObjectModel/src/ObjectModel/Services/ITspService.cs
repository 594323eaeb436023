/*
 * Timestamp service with working state: gets timestamp bytes for a content stream, then reads its
 * date, expiry and info, or verifies it.
 */
using System;
using System.IO;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.BackOffice.DigitalSignature;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	public interface ITspService : IServiceWithWorkingState
	{
		byte[] GetSignatureTimestamp(Stream contentStream);
		DateTime GetTimestampDateTime(byte[] timestamp);
		void Verify(byte[] timestamp);
		DateTime GetTimestampExpireDate(byte[] timestamp);
		TimestampInfo GetTimestampInfo(byte[] timestamp);
	}
}
