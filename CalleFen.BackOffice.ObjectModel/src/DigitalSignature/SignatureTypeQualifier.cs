/*
 * Decides the signature type by asking every registered pattern whether it matches and packing the
 * data with the last one that does, so registration order sets priority.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using CalleFen.BackOffice.DigitalSignature.HashSignature;

namespace CalleFen.BackOffice.DigitalSignature
{
	internal class SignatureTypeQualifier
	{
		public IEnumerable<ISignaturePattern> RegisteredSignaturePatterns { get; set; }

		public SignatureTypeQualifier()
		{
			this.RegisteredSignaturePatterns = new List<ISignaturePattern>();
		}

		public IDataToVerify Qualify(SignatureParseResult signatureParseResult)
		{
			// Every pattern is evaluated, not just up to the first hit; no match at all throws.
			ISignaturePattern pattern = this.RegisteredSignaturePatterns.Where(pattern1 => pattern1.CheckForMatching(signatureParseResult)).ToArray().LastOrDefault();
			if (pattern == null)
				throw new CryptographicException("Signature type not recognized.");
			return pattern.Pack(signatureParseResult);
		}
	}
}
