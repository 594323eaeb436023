/*
 * Picks the most recently signed signer of a SignedCms: each SignerInfo is wrapped, its signing
 * time is read lazily from the signed attributes, and the wrappers are sorted newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	sealed class SignerInfoWithDateTime
	{
		public SignerInfoWithDateTime(SignerInfo signerInfo)
		{
			this.signerInfo = signerInfo;
			this.signingTime = DateTime.MinValue;
		}

		private SignerInfo signerInfo;

		public SignerInfo SignerInfo
		{
			get { return signerInfo; }
		}

		private DateTime signingTime;

		public DateTime SigningTime
		{
			get 
            {
				// MinValue marks "not read yet", so a signer without a Pkcs9SigningTime attribute
				// is rescanned on every read and keeps MinValue.
				if (signingTime == DateTime.MinValue)
				{
					CryptographicAttributeObjectEnumerator enumerator = SignerInfo.SignedAttributes.GetEnumerator();
					while (enumerator.MoveNext())
					{
						CryptographicAttributeObject obj = enumerator.Current;
						if (obj.Values.Count > 0)
						{
							// Only the first value of each attribute is checked.
							Pkcs9SigningTime time = obj.Values[0] as Pkcs9SigningTime;
							if (time != null)
							{
								signingTime = time.SigningTime;
								break;
							}
						}
					}
				}
				return signingTime; 
            }
		}

		public static SignerInfo GetLastSignerInfo(SignedCms signedCms)
		{
			List<SignerInfoWithDateTime> temp = new List<SignerInfoWithDateTime>();
			SignerInfoEnumerator enumerator = signedCms.SignerInfos.GetEnumerator();
			while (enumerator.MoveNext())
			{
				SignerInfo signerInfo = enumerator.Current;
				temp.Add(new SignerInfoWithDateTime(signerInfo));
			}
			// Signers lacking a signing time keep MinValue and sort last; with no signers at all,
			// temp[0] throws.
			temp = temp.OrderByDescending(item => item.SigningTime).ToList();

			return temp[0].SignerInfo;
		}
	}
}
