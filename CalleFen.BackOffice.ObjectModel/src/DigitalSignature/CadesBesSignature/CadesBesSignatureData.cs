/*
 * Input for CadesBesSigner: signing certificate, content stream to read fully, extra signed
 * attributes (may be null) and whether the signature is detached.
 */
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace CalleFen.BackOffice.DigitalSignature.CadesBesSignature
{
	internal class CadesBesSignatureData : ISignatureData
	{
		public X509Certificate2 Certificate
		{
			get;
			set;
		}

		public Stream Content
		{
			get;
			set;
		}

		public Pkcs9AttributeObject[] SignedAttributes
		{
			get;
			set;
		}

		public bool Detached
		{
			get;
			set;
		}
	}
}
