/*
 * Tests a parsed signature against a pattern and packs it into data for verification.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature
{
	internal interface ISignaturePattern
	{
		bool CheckForMatching(SignatureParseResult signatureParseResult);

		IDataToVerify Pack(SignatureParseResult signatureParseResult);
	}
}
