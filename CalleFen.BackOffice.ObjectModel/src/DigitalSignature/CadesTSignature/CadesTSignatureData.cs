/*
 * Input for CadesTSigner. The content stream is read both to build the signed content and by the
 * TSP service to obtain a timestamp; TspService must be non-null when signing.
 */
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

using CalleFen.BackOffice.ObjectModel.Services;

namespace CalleFen.BackOffice.DigitalSignature.CadesTSignature
{
	internal class CadesTSignatureData : ISignatureData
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

		public ITspService TspService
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
