/*
 * Internal contract for signing data into bytes, verifying raw signatures, reading signature
 * details and exposing a timestamp service address.
 */
using CalleFen.Platform.ObjectManager;

using CalleFen.BackOffice.DigitalSignature.ComplexSignature;

namespace CalleFen.BackOffice.DigitalSignature
{
	internal interface IDigitalSignatureService
	{
		byte[] Sign(ISignatureData signatureData);
		VerificationResult Verify(SignatureRawData signatureRawData);


		string TspServiceAddress { get; }

		SignatureInfo GetSignatureInfo(SignatureRawData signatureRawData);
	}
}
