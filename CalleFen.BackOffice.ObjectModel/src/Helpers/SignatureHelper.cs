/*
 * Checks and inspects CMS signatures attached to card signature parts. A signature part is turned
 * into its stored signature bytes through the session access manager. It is flagged as detached
 * when its type differs from the main-file-with-content type, and as a hash signature when its
 * parent signature has no certificate. These values are wrapped in SignatureRawData along with the
 * timestamp and signature services taken from the context. CheckSignature runs a local expiry test
 * with SignedCms, rewinds the content stream, and then hands the data to the digital signature
 * service; other helpers read timestamps from the last signer and load armored or raw signature
 * files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.Helpers
{
	internal static class SignatureHelper
	{
		/// <summary>
		/// These markers delimit a Base64 CMS body in text files read by ReadSignatureFromFile.
		/// </summary>
		private const string StartSignature = "-----BEGIN CMS-----";
		private const string EndSignature = "-----END CMS-----";

		public static CheckSignaturePartResult CheckSignaturePart(ObjectContext objectContext,
			BaseCardSignaturePart signaturePart, Stream contentStream, X509Certificate2 certificate,
			UserSession session)
		{
			if (signaturePart == null)
			{
				throw Error.ArgumentNull("signaturePart");
			}
			// The stored signature passes through the given session's access manager, while the
			// other overload takes UserSession from the context.
			byte[] header = session.AccessManager.GetCryptObject(signaturePart.Signature);
			var isFileSignature = signaturePart.Type != DocumentService.MainFileWithContentSignaturePartType;
			var isHashSignature = string.IsNullOrEmpty(signaturePart.GetParent<BaseCardSignature>().Certificate);
			return CheckSignature(objectContext, header, contentStream, certificate, isFileSignature, isHashSignature);
		}

		public static CheckSignaturePartResult CheckSignature(ObjectContext objectContext, byte[] signature,
			Stream contentStream, X509Certificate2 certificate, bool detached, bool isHash)
		{
			var signatureData = GetSignatureRawData(objectContext, signature, contentStream, certificate, detached, isHash);
			// The expiry test reads the content stream and then rewinds it, so Verify below starts
			// reading from position 0.
			var isExpired = CheckSignatureExpired(signatureData);
			var result = objectContext.FindService<IDigitalSignatureService>().Verify(signatureData);
			// The certificate counts as expired if either the local test or the service reports
			// it. On failure, the result text is followed by the service's message.
			return new CheckSignaturePartResult
			{
				IsExpiredCertificate = isExpired || result.IsCertificateExpired,
				Result =
					result.IsSignatureValid
						? Resources.BaseCardService_SignatureCorrect
						: string.Format("{0} {1}", Resources.BaseCardService_SignatureIncorrect, result.Message),
				ExpireDate = result.ExpireDate
			};
		}

		public static SignatureRawData GetSignatureRawData(ObjectContext objectContext,
			BaseCardSignaturePart signaturePart, Stream contentStream, X509Certificate2 certificate)
		{
			if (signaturePart == null)
			{
				throw Error.ArgumentNull("signaturePart");
			}
			byte[] header = objectContext.GetService<UserSession>().AccessManager.GetCryptObject(signaturePart.Signature);
			var isFileSignature = signaturePart.Type != DocumentService.MainFileWithContentSignaturePartType;
			var isHashSignature = string.IsNullOrEmpty(signaturePart.GetParent<BaseCardSignature>().Certificate);
			return GetSignatureRawData(objectContext, header, contentStream, certificate, isFileSignature, isHashSignature);
		}

		public static SignatureRawData GetSignatureRawData(ObjectContext objectContext, byte[] signature,
			Stream contentStream, X509Certificate2 certificate, bool detached, bool isHash)
		{
			ITspService tspService = objectContext.FindService<ITspService>();
			ICustomSignatureServices customSignatureServices = objectContext.FindService<ICustomSignatureServices>();
			IComplexSignatureService complexSignatureService = objectContext.FindService<IComplexSignatureService>();

			return new SignatureRawData
			{
				Certificate = certificate,
				IsHash = isHash,
				Detached = detached,
				Content = contentStream,
				Signature = signature,
				TspService = tspService,
				CustomSignatureServices = customSignatureServices,
				ComplexSignatureService = complexSignatureService
			};
		}

		/// <summary>
		/// Returns null for hash signatures (no certificate), when no timestamp attribute exists,
		/// when the service is absent, or when decoding or the service fails.
		/// </summary>
		public static DateTime? GetSignatureTimestamp(ObjectContext objectContext, BaseCardSignaturePart signaturePart,
			Stream contentStream)
		{
			var signature = signaturePart.GetParent<BaseCardSignature>();
			if (string.IsNullOrEmpty(signature.Certificate))
			{
				return null;
			}
			// Disposing the BinaryReader also closes the content stream the caller passed in.
			using (var reader = new BinaryReader(contentStream))
			{
				// The whole stream is read into memory. A part is treated as detached by the same
				// type test as in CheckSignaturePart.
				var signedCms = new SignedCms(new ContentInfo(reader.ReadBytes((int) reader.BaseStream.Length)),
					signaturePart.Type != DocumentService.MainFileWithContentSignaturePartType);
				try
				{
					UserSession session = ServiceUtil.GetService<UserSession>(objectContext);
					signedCms.Decode(session.AccessManager.GetCryptObject(signaturePart.Signature));
					byte[] timestampRawData = GetTimestampRawData(SignerInfoWithDateTime.GetLastSignerInfo(signedCms));
					if (timestampRawData != null)
					{
						ITspService tspService = objectContext.FindService<ITspService>();
						if (tspService != null)
						{
							try
							{
								return tspService.GetTimestampDateTime(timestampRawData);
							}
							catch (Exception exception)
							{
								// Timestamp service failures are traced, while decoding failures
								// are swallowed by the outer catch; both lead to the null result.
								Trace.WriteLine(exception.ToString());
							}
						}
					}
				}
				catch
				{
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a new T whose constructor sets the wanted OID. It copies in the first attribute
		/// value whose OID matches case-insensitively, and returns null if none matches or T has no
		/// OID.
		/// </summary>
		public static T GetSignerAttribute<T>(CryptographicAttributeObjectCollection attributes)
			where T : Pkcs9AttributeObject, new()
		{
			T result = new T();
			foreach (var attribute in attributes)
			{
				foreach (var value in attribute.Values)
				{
					var attributeObject = value as Pkcs9AttributeObject;
					if ((attributeObject == null) || (attributeObject.Oid == null) || (result.Oid == null) ||
					    !String.Equals(attributeObject.Oid.Value, result.Oid.Value, StringComparison.OrdinalIgnoreCase))
					{
						continue;
					}
					result.CopyFrom(attributeObject);
					return result;
				}
			}
			return null;
		}

		public static byte[] GetTimestampRawData(SignerInfo signerInfo)
		{
			// Both attributes are looked up, but the Pkcs9SignatureTimestamp data wins when
			// present.
			var time = GetSignerAttribute<Pkcs9SignatureTimestamp>(signerInfo.UnsignedAttributes);
			var tst = GetSignerAttribute<TimeStampTokenAttribute>(signerInfo.UnsignedAttributes);
			if (time != null)
			{
				return time.RawData;
			}
			if (tst != null)
			{
				return tst.RawData;
			}
			return null;
		}

		/// <summary>
		/// If the first line contains the begin marker, the lines up to the end marker are joined
		/// and Base64-decoded. Otherwise, or when reading or decoding throws, the error is traced
		/// and the whole file is returned as raw bytes.
		/// </summary>
		public static byte[] ReadSignatureFromFile(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentNullException("filePath");
			}

			try
			{
				var sb = new StringBuilder();
				using (var reader = new StreamReader(filePath))
				{
					string line = reader.ReadLine();
					if (!string.IsNullOrEmpty(line) && line.IndexOf(StartSignature, StringComparison.Ordinal) >= 0)
					{
						while ((line = reader.ReadLine()) != null)
						{
							if (line.IndexOf(EndSignature, StringComparison.Ordinal) >= 0)
							{
								break;
							}
							sb.Append(line);
						}
					}
				}

				if (sb.Length > 0)
				{
					return Convert.FromBase64String(sb.ToString());
				}
			}
			catch (Exception exception)
			{
				Trace.TraceError(exception.ToString());
			}

			// This is also reached when the armored body is empty.
			return File.ReadAllBytes(filePath);
		}

		/// <summary>
		/// Only non-hash signatures that have content are tested. The last signer is checked
		/// against the given certificate or the embedded ones, with certificate validation included
		/// because verifySignatureOnly is false.
		/// </summary>
		private static bool CheckSignatureExpired(SignatureRawData data)
		{
			var expired = false;
			if (!data.IsHash && (data.Content != null))
			{
				var reader = new BinaryReader(data.Content);
				try
				{
					var signedCms = new SignedCms(new ContentInfo(reader.ReadBytes((int) reader.BaseStream.Length)), data.Detached);
					try
					{
						signedCms.Decode(data.Signature);
						SignerInfo signerInfo = SignerInfoWithDateTime.GetLastSignerInfo(signedCms);
						if (data.Certificate != null)
						{
							signerInfo.CheckSignature(new X509Certificate2Collection(data.Certificate), false);
						}
						else
						{
							signerInfo.CheckSignature(false);
						}
					}
					catch (CryptographicException exception)
					{
						// Only this single HRESULT marks expiry. Any other failure leaves expired
						// false and leaves the verdict to the signature service.
						if (Marshal.GetHRForException(exception) == -2146762495)
						{
							expired = true;
						}
					}
					finally
					{
						// The reader is not disposed, so the stream stays open. This rewind is
						// reached once the content has been read, even when Decode fails.
						data.Content.Position = 0;
					}
				}
				catch
				{
				}
			}
			return expired;
		}
	}
}
