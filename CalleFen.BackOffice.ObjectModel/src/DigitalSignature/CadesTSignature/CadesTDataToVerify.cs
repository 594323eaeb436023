/*
 * Input for CadesTVerifier: the signer to check, an optional certificate, and the TSP service used
 * to verify an embedded timestamp.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

using CalleFen.BackOffice.ObjectModel.Services;

namespace CalleFen.BackOffice.DigitalSignature.CadesTSignature
{
	internal class CadesTDataToVerify : IDataToVerify
	{
		public SignerInfo SignerInfo
		{
			get;
			set;
		}

		public ITspService TspService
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
