/*
 * Unparsed input for verification and info lookup: signature bytes, the content stream, the hash
 * and detached flags, and services passed on to the parse result. Being a struct, it is copied by
 * value, but the stream and services are shared references.
 */
using System.Security.Cryptography.X509Certificates;
using System.IO;
using CalleFen.BackOffice.ObjectModel.Services;

namespace CalleFen.BackOffice.DigitalSignature
{
	internal struct SignatureRawData
	{
		public bool IsHash { get; set; }

		public X509Certificate2 Certificate { get; set; }

		public Stream Content { get; set; }

		public byte[] Signature { get; set;  }

		public bool Detached { get; set; }

		public ITspService TspService
		{
			get;
			set;
		}

		public ICustomSignatureServices CustomSignatureServices
		{
			get;
			set;
		}

		public IComplexSignatureService ComplexSignatureService
		{
			get;
			set;
		}
	}
}
