/*
 * Carries what ParseSignature learns to the patterns, verifiers and info providers: the raw inputs
 * and services copied over, plus the decoded CMS, the last signer, a content accessor and any
 * failure. SignedCms and SignerInfo stay null when decoding did not get that far.
 */
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using CalleFen.BackOffice.ObjectModel.Services;
using System;

namespace CalleFen.BackOffice.DigitalSignature
{
	class SignatureParseResult
	{
		
		public bool IsHash
		{
			get;
			set;
		}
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

		public byte[] Signature
		{
			get;
			set;
		}

		public SignedCms SignedCms
		{
			get;
			set;
		}

		public Exception Exception
		{
			get;
			set;
		}

		public bool IsNotSupportedAlgorythm
		{
			get;
			set;
		}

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

		public ISignatureDataAccessor SignatureData
		{
			get;
			set;
		}
	}
}
