/*
 * Shared input for verifiers that check signatures through external signature services rather than
 * the framework's CMS classes. Packing patterns fill it from a parse result; CAdES-A and CAdES-T
 * subtypes exist so each verifier can recognise its own input by type.
 */
using System.Security.Cryptography.X509Certificates;

using CalleFen.BackOffice.ObjectModel.Services;

namespace CalleFen.BackOffice.DigitalSignature.CadesSignatureBase
{
	internal class CadesCustomSignatureDataToVerify : IDataToVerify
	{
		public X509Certificate2 Certificate
		{
			get;
			set;
		}

		public ISignatureDataAccessor Content
		{
			get;
			set;
		}

		public byte[] Signature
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

		public bool Detached
		{
			get;
			set;
		}
	}
}
