/*
 * Input for CadesBesVerifier: the signer whose signature is checked and an optional certificate to
 * check it against.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace CalleFen.BackOffice.DigitalSignature.CadesBesSignature
{
	internal class CadesBesDataToVerify : IDataToVerify
	{
		public SignerInfo SignerInfo
		{
			get;
			set;
		}

		public X509Certificate2 Certificate
		{
			get;
			set;
		}
	}
}
