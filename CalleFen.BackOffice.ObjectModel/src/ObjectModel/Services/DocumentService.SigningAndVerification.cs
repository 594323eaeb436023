using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.Helpers;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager.SystemCards;

using Path = System.IO.Path;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	internal sealed partial class DocumentService : ContextService, IDocumentService
	{
		#region Внутренние методы

		#region Подписание документов

		/// <summary>
		/// Добавляет подписи к документу
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="signedCms">Объекта с информацией о подписи</param>
		/// <param name="verifySignatures">Сигнализирует о необходимости верификации подписей</param>
		/// <returns></returns>
		public IEnumerable<BaseCardSignature> AddSignatures(Document document, SignedCms signedCms, bool verifySignatures)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");
			
			if (signedCms == null)
				throw ServiceError.ArgumentNull("signedCms");


			// A stack, not a list, because the adding loop below walks signers in reverse order
			// and has to receive the dates in reverse too.
			Stack<DateTime?> expireDateTimeStack = new Stack<DateTime?>();

			if (verifySignatures)
			{
				// Верификация подписей (проверка сертификата и срока действия)
				foreach (SignerInfo signerInfo in signedCms.SignerInfos)
				{
					Pkcs9DocumentName2 documentNamePkcs = SignatureHelper.GetSignerAttribute<Pkcs9DocumentName2>(signerInfo.SignedAttributes);

					if (documentNamePkcs != null && !string.IsNullOrWhiteSpace(documentNamePkcs.DocumentName))
					{
						DocumentFile mainFile = document.Files.FirstOrDefault(item => item.FileName.Equals(documentNamePkcs.DocumentName, StringComparison.OrdinalIgnoreCase));

						if (mainFile != null)
						{
							// This throws CryptographicException on the first invalid signature,
							// so nothing is added to the document unless every matched signer
							// verifies.
							var verificationResult = VerifyMainFileSignature(mainFile, signedCms, signerInfo);

							expireDateTimeStack.Push(verificationResult.ExpireDate);
						}
					}
				}
			}

			var addedSignatures = new List<BaseCardSignature>();

			// Signatures are attached only when the document has at least one main file. Without
			// one, the method returns an empty list and signedCms keeps its signers.
			if (document.Files.Any(item => item.FileType == DocumentFileType.Main) && signedCms.SignerInfos.Count > 0)
			{
				if (document.MainInfo.SignatureList == null)
					document.MainInfo.SignatureList = CreateSignatureList();

				while (signedCms.SignerInfos.Count > 0)
				{
					// SignerInfos is read from the end, so the signer added earliest is processed
					// first. Each pass must shrink the collection: a signer named after a file is
					// removed inside AddMainFileSignaturePart, any other one here, without a part.
					var signerInfo = signedCms.SignerInfos[signedCms.SignerInfos.Count - 1]; // Самая первая добавленная подпись
					Pkcs9DocumentName2 documentNamePkcs = SignatureHelper.GetSignerAttribute<Pkcs9DocumentName2>(signerInfo.SignedAttributes);

					if (documentNamePkcs != null && !string.IsNullOrWhiteSpace(documentNamePkcs.DocumentName))
					{
						DocumentFile mainFile = document.Files.FirstOrDefault(item => item.FileName.Equals(documentNamePkcs.DocumentName, StringComparison.OrdinalIgnoreCase));

						if (mainFile != null)
						{
							// The verification loop pushed expiry dates in SignerInfos order, and
							// this loop walks that order backwards, so popping pairs each signer
							// with its own date. The pairing holds only when both loops skip the
							// same signers. With no verification the stack is empty and the expiry
							// is null.
							var expireDate = expireDateTimeStack.Count <= 0 ? null : expireDateTimeStack.Pop();
							AddMainFileSignaturePart(document, mainFile, signedCms, signerInfo, expireDate, verifySignatures ? BaseCardSignaturePartStatus.Valid : BaseCardSignaturePartStatus.Unknown, addedSignatures);
						}
						else
							signedCms.RemoveSignature(signerInfo);
					}
					else
						signedCms.RemoveSignature(signerInfo);
				}
			}

			return addedSignatures;
		}

		/// <summary>
		/// Добавляет подпись для переданной основнйо версии файла
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="mainFile">Основной файл, для которого выполняется подписание</param>
		/// <param name="signedCms"></param>
		/// <param name="signerInfo"></param>
		/// <param name="expireDate"></param>
		/// <param name="status"></param>
		/// <param name="addedSignatures"></param>
		private void AddMainFileSignaturePart(Document document, DocumentFile mainFile, SignedCms signedCms, SignerInfo signerInfo, DateTime? expireDate, BaseCardSignaturePartStatus status, List<BaseCardSignature> addedSignatures)
		{
			BaseCardSignature signature = BaseCardService.AddSignature(document.MainInfo.SignatureList, signerInfo.Certificate, document.Description, document.SystemInfo.State);
			signature.Certificate = signerInfo.Certificate.Thumbprint;
            signature.Imported = true;
			SetSignatureTimestamp(signerInfo, signature);

			var signerAttribute = SignatureHelper.GetSignerAttribute<Pkcs9Employee>(signerInfo.SignedAttributes);
			if (signerAttribute != null)
			{
				var employee = StaffService.Get(signerAttribute.EmployeeId);
				if (employee != null)
					signature.Signer = employee;
			}
			
			var documentVersionAttribute = SignatureHelper.GetSignerAttribute<Pkcs9DocumentVersion>(signerInfo.SignedAttributes);
			// A version named in the signature is used only if the file card still holds it.
			// Otherwise the part is tied to the current version.
			Guid versionId = documentVersionAttribute != null && mainFile.VersionedFileCard.Versions.Contains(documentVersionAttribute.VersionId) ?
				documentVersionAttribute.VersionId :
				mainFile.VersionedFileCard.CurrentVersion.VersionId;

			// The whole current SignedCms is encoded into this part, so it still holds signers
			// that have not been removed yet. The first signer's part therefore carries all of
			// them, and the last one carries only itself.
			BaseCardService.AddSignaturePart(signature, signedCms.Detached ? MainFileSignaturePartType : MainFileWithContentSignaturePartType, signedCms.Encode(), string.Format(Resources.DocumentService_MainFileSignature, mainFile.FileName), mainFile.FileId, versionId, document, expireDate, status);
			addedSignatures.Add(signature);
			// Removing the signer here is what lets the loop in AddSignatures advance; it must
			// happen after Encode so the stored part still contains this signer.
			signedCms.RemoveSignature(signerInfo);
			OnSignatureAdded(new DocumentSignatureEventArgs(document));
		}

		/// <summary>
		/// Выполнение верификации подписи для переданной основнйо версии карточки документа
		/// </summary>
		/// <param name="mainFile">Основной файл, для которого выполняется верификация подписи</param>
		/// <param name="signedCms">Объекта с информацией о подписи</param>
		/// <param name="signerInfo">Информация о подписывающем</param>
		private VerificationResult VerifyMainFileSignature(DocumentFile mainFile, SignedCms signedCms, SignerInfo signerInfo)
		{
			var documentVersionAttribute = SignatureHelper.GetSignerAttribute<Pkcs9DocumentVersion>(signerInfo.SignedAttributes);
			// The version is chosen by the same rule as in AddMainFileSignaturePart, so
			// verification checks the very content the stored part will point to.
			var fileVersionId = documentVersionAttribute != null && mainFile.VersionedFileCard.Versions.Contains(documentVersionAttribute.VersionId) ?
				documentVersionAttribute.VersionId :
				mainFile.VersionedFileCard.CurrentVersion.VersionId;

			var content = GetFileStream(mainFile, fileVersionId);

			return VerifyFileSignature(signedCms, signerInfo, content, mainFile.FileName);
		}

		/// <summary>
		/// Выполнение верификации подписи для основнйо версии переданного файла
		/// </summary>
		/// <param name="signedCms">Объекта с информацией о подписи</param>
		/// <param name="signerInfo">Информация о подписывающем</param>
		/// <param name="content">Содержимое файла</param>
		/// <param name="fileName">Имя файла</param>
		private VerificationResult VerifyFileSignature(SignedCms signedCms, SignerInfo signerInfo, Stream content, string fileName)
		{
			var data = SignatureHelper.GetSignatureRawData(Context, signedCms.Encode(), content, signerInfo.Certificate, signedCms.Detached, false);
			VerificationResult verificationResult = Context.GetService<IDigitalSignatureService>().Verify(data);

			if (!verificationResult.IsSignatureValid)
			{
				throw new CryptographicException(@"Signature for file " + fileName + " not valid");
			}

			return verificationResult;
		}

		#endregion Подписание документов

		#region Подписание файлов карточки документа

		/// <summary>
		/// Выполняет подписание основных файлов документа переданной подписью
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="signature">Подпись</param>
		/// <param name="cert">Сертификат, которым выполняется подписание</param>
		public void ComputeMainFileSignature(Document document, BaseCardSignature signature, X509Certificate2 cert)
		{
			this.ComputeMainFileSignature(document, signature, cert, DigitalSignatureKind.Auto, false);
		}

		/// <summary>
		/// Выполняет подписание основных файлов документа переданной подписью
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="signature">Подпись</param>
		/// <param name="cert">Сертификат, которым выполняется подписание</param>
		/// <param name="signatureKind">Вид подписи</param>
		/// <param name="skipOCSPCheck">Флаг, сигнализирующий о необходимости выключить проверку OCSP-сервера</param>
		public void ComputeMainFileSignature(Document document, BaseCardSignature signature, X509Certificate2 cert, DigitalSignatureKind signatureKind, bool skipOCSPCheck)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			foreach (DocumentFile file in document.Files.Where(item => item.FileType == DocumentFileType.Main))
			{
				if (this.IsFileNotEmpty(document, file))
				{
					// Guid.Empty is passed as the version id, and both signatures below read from
					// this one stream.
					using (Stream fileStream = GetFileStream(file, Guid.Empty))
					{
						List<Pkcs9AttributeObject> attributes = new List<Pkcs9AttributeObject>();
						attributes.Add(new Pkcs9DocumentName(file.VersionedFileCard.Name));
						attributes.Add(new Pkcs9DocumentFile(file.VersionedFileCard.Id));
						attributes.Add(new Pkcs9DocumentVersion(file.VersionedFileCard.CurrentVersion.VersionId));
						attributes.Add(new Pkcs9Employee(Context.GetObjectRef(this.CurrentEmployee).Id));

						AddSignatureLabelAttribute(signature, attributes);

						// The first signature is detached (true) and always computed, even when
						// cert is null. The attached one below is made only when there is a
						// certificate.
						byte[] detachedSignature = this.BaseCardService.ComputeSignature(fileStream, cert, attributes.ToArray(), true, signatureKind, skipOCSPCheck);
						// The expiry stored on the part is the certificate's NotAfter, or null
						// when no certificate is given.
						this.BaseCardService.AddSignaturePart(signature, MainFileSignaturePartType, detachedSignature, string.Format(Resources.DocumentService_MainFileSignature, file.FileName), file.FileId, file.FileVersionId, document, cert?.NotAfter, BaseCardSignaturePartStatus.Valid);

						if (cert != null)
						{
							// The detached call above has already read the stream, so this second
							// read depends on how ComputeSignature positions the stream.
							byte[] attachedSignature = this.BaseCardService.ComputeSignature(fileStream, cert, attributes.ToArray(), false, signatureKind, skipOCSPCheck);
							this.BaseCardService.AddSignaturePart(signature, MainFileWithContentSignaturePartType, attachedSignature, string.Format(Resources.DocumentService_MainFileSignature, file.FileName), file.FileId, file.FileVersionId, document, cert?.NotAfter, BaseCardSignaturePartStatus.Valid);
						}
					}
				}
			}
		}

		/// <summary>
		/// Выполняет подписание полей документа переданной подписью
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="signature">Подпись</param>
		/// <param name="cert">Сертификат, которым выполняется подписание</param>
		/// <param name="properties">Свойства для подписания</param>
		public void ComputeFieldsSignature(Document document, BaseCardSignature signature, X509Certificate2 cert, ICollection<CardFieldSetting> properties)
		{
			this.ComputeFieldsSignature(document, signature, cert, properties, DigitalSignatureKind.Auto, false);
		}

		/// <summary>
		/// Выполняет подписание полей документа переданной подписью
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="signature">Подпись</param>
		/// <param name="cert">Сертификат, которым выполняется подписание</param>
		/// <param name="properties">Свойства для подписания</param>
		/// <param name="signatureKind">Вид подписи</param>
		/// <param name="skipOCSPCheck">Флаг, сигнализирующий о необходимости выключить проверку OCSP-сервера</param>
		public void ComputeFieldsSignature(Document document, BaseCardSignature signature, X509Certificate2 cert, ICollection<CardFieldSetting> properties, DigitalSignatureKind signatureKind, bool skipOCSPCheck)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			using (Stream fieldsStream = this.GetFieldsStream(document, properties))
			{
				// An empty fields stream means nothing is selected for signing, and no fields part
				// is added.
				if (fieldsStream.Length != 0)
				{
					var attributes = new List<Pkcs9AttributeObject>();
					AddSignatureLabelAttribute(signature, attributes);

					byte[] detachedSignature = this.BaseCardService.ComputeSignature(fieldsStream, cert, attributes.ToArray(), signatureKind, skipOCSPCheck);
					this.BaseCardService.AddSignaturePart(signature, FieldsSignaturePartType, detachedSignature, Resources.DocumentService_FieldsSignature, Guid.Empty, Guid.Empty, document, cert?.NotAfter, BaseCardSignaturePartStatus.Valid);
				}
			}
		}

		/// <summary>
		/// Выполняет подписание вложений документа переданной подписью
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="signature">Подпись</param>
		/// <param name="cert">Сертификат, которым выполняется подписание</param>
		public void ComputeAttachmentSignature(Document document, BaseCardSignature signature, X509Certificate2 cert)
		{
			this.ComputeAttachmentSignature(document, signature, cert, DigitalSignatureKind.Auto, false);
		}

		/// <summary>
		/// Выполняет подписание вложений документа переданной подписью
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="signature">Подпись</param>
		/// <param name="cert">Сертификат, которым выполняется подписание</param>
		/// <param name="signatureKind">Вид подписи</param>
		/// <param name="skipOCSPCheck">Флаг, сигнализирующий о необходимости выключить проверку OCSP-сервера</param>
		public void ComputeAttachmentSignature(Document document, BaseCardSignature signature, X509Certificate2 cert, DigitalSignatureKind signatureKind, bool skipOCSPCheck)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			// All additional files are signed together as one stream. With none present, no
			// attachments part is created.
			if (document.Files.Any(item => item.FileType == DocumentFileType.Additional))
			{
				using (Stream attachmentStream = GetAttachmentStream(document))
				{
					var attributes = new List<Pkcs9AttributeObject>();
					AddSignatureLabelAttribute(signature, attributes);

					byte[] detachedSignature = this.BaseCardService.ComputeSignature(attachmentStream, cert, attributes.ToArray(), signatureKind, skipOCSPCheck);
					this.BaseCardService.AddSignaturePart(signature, AttachmentsSignaturePartType, detachedSignature, Resources.DocumentService_AttachmentSignature, Guid.Empty, Guid.Empty, document, cert?.NotAfter, BaseCardSignaturePartStatus.Valid);
				}
			}
		}

		#endregion Подписание файлов карточки документа

		/// <summary>
		/// Выполняет верификацию подписей для документа
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="signature">Подпись</param>
		/// <param name="certificate">Сертификат, которым выполняется подписание</param>
		/// <param name="signDocument">Флаг, необходимости верифицировать подпись основного файла</param>
		/// <param name="signAttachments">Флаг, необходимости верифицировать подпись вложений</param>
		/// <param name="fields">Полей документа, подписанных пользователем</param>
		public BaseCardSignatureVerification VerifySignature(Document document, BaseCardSignature signature, X509Certificate2 certificate, bool signDocument, bool signAttachments, ICollection<CardFieldSetting> fields)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (signature == null)
				throw ServiceError.ArgumentNull("signature");

			IDictionary<BaseCardSignaturePart, Stream> contentStreams = new Dictionary<BaseCardSignaturePart, Stream>();
			foreach (BaseCardSignaturePart signaturePart in signature.Parts)
			{
				var stream = GetSignaturePartStream(document, signaturePart, signDocument, signAttachments, fields);
				// Parts whose content cannot be produced, for example because the flag for them is
				// off, are left out of the dictionary passed to BaseCardService.VerifySignature.
				if (stream != null)
				{
					contentStreams.Add(signaturePart, stream);
				}
			}

			BaseCardSignatureVerification signatureVerification = this.BaseCardService.VerifySignature(signature, contentStreams, certificate);
			// Matching content does not make the signature complete; this flags any main file that
			// lacks a part.
			signatureVerification.IsNotAllMainFilesSigned = !this.CheckAllMainFilesSigned(document, signature);

			return signatureVerification;
		}

        /// <summary>
        /// Получить дату и время подписания из датагамы подписи
        /// </summary>
        public DateTime? GetSignatureTimestamp(Document document, BaseCardSignaturePart signaturePart, bool signDocument, bool signAttachments, IEnumerable<CardFieldSetting> fields)
        {
            if (document == null)
                throw Error.ArgumentNull("document");

            if (signaturePart == null)
                throw Error.ArgumentNull("signaturePart");

            var content = GetSignaturePartStream(document, signaturePart, signDocument, signAttachments, fields);

            return SignatureHelper.GetSignatureTimestamp(Context, signaturePart, content);
        }

		public DigitalSignature.SignatureInfo GetPartSignatureInfo(Document document, BaseCardSignaturePart signaturePart, X509Certificate2 certificate)
		{
			if (document == null)
				throw Error.ArgumentNull("document");

			if (signaturePart == null)
				throw Error.ArgumentNull("signaturePart");

			Stream content = GetSignaturePartContentStream(document, signaturePart);
			return BaseCardService.GetPartSignatureInfo(signaturePart, content, certificate);
		}

		public Stream GetSignaturePartContentStream(Document document, BaseCardSignaturePart signaturePart)
		{
			BaseCardSignature signature = signaturePart.GetParent<BaseCardSignature>();
			Stream content;

			// The part that holds content is checked against the stream built for the detached
			// main-file part when one exists, because both were signed from the same file.
			if (signaturePart.Type == MainFileWithContentSignaturePartType)
			{
				var parentPart = signature.Parts.FirstOrDefault(x => x.Type == MainFileSignaturePartType);
				if (parentPart != null)
				{
					content = GetSignaturePartStream(document, signature.Parts.First(x => x.Type == MainFileSignaturePartType), true, true, GetKindSettings(document.SystemInfo.CardKind).DocumentSignature.Fields);
				}
				else
				{
					content = GetSignaturePartStream(document, signaturePart, true, true, GetKindSettings(document.SystemInfo.CardKind).DocumentSignature.Fields);
				}
			}
			else
			{
				content = GetSignaturePartStream(document, signaturePart, true, true, GetKindSettings(document.SystemInfo.CardKind).DocumentSignature.Fields);
			}

			return content;
		}

		/// <summary>
		/// Проверка актуальности подписи
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="fields">Отображаемые поля документа</param>
		/// <param name="signature">Подпись</param>
		/// <returns></returns>
		public bool CheckActualSignature(Document document, ICollection<CardFieldSetting> fields, BaseCardSignature signature)
		{
			// Starts false, so a signature whose parts reference no file counts as not actual.
			// Otherwise every file part must point at a file that still exists and at its current
			// version.
			Boolean actual = false;
			foreach (var partFile in signature.Parts.Where(item => item.File != Guid.Empty))
			{
				var file = document.Files.FirstOrDefault(item => item.FileId == partFile.File);
				if (file != null && file.FileVersionId == partFile.FileVersion)
				{
					actual = true;
				}
				else
				{
					actual = false;
					break;
				}
			}
			return actual;
		}

		/// <summary>
		/// Проверка наличия подписей для всех основных файлов
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="signature">Подпись</param>
		public bool CheckAllMainFilesSigned(Document document, BaseCardSignature signature)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (signature == null)
				throw ServiceError.ArgumentNull("signature");

			// Если нет основных файлов, проверку считаем пройденной
			if (document.Files.All(item => item.FileType != DocumentFileType.Main))
				return true;
			
			foreach (var mainFile in document.Files.Where(item => item.FileType == DocumentFileType.Main))
			{
				// Either main-file part type counts as signing the file. The file version is not
				// compared here.
				if (!signature.Parts.Any(item => (item.Type == MainFileSignaturePartType || item.Type == MainFileWithContentSignaturePartType) && item.File == mainFile.FileId))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Проверка наличия подписи для конкретной версии основного файла
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="mainFile">Основной файл</param>
		public bool CheckMainFileSigned(Document document, DocumentFile mainFile)
		{
			bool mainFileSigned = false;

			if (document.MainInfo.SignatureList == null)
				return mainFileSigned;

			// Only signatures with a null Operation are considered, and the one with the latest
			// TimeStamp wins. Older signatures of the current version are ignored.
			BaseCardSignature lastSignature = document.MainInfo.SignatureList.Signatures
				.Where(item => item.Operation == null)
				.OrderByDescending(item => item.TimeStamp)
				.FirstOrDefault();

			if (lastSignature == null)
				return mainFileSigned;

			// Both the file and its exact current version must match a part of that latest
			// signature.
			if (lastSignature.Parts.FirstOrDefault(item => item.File == mainFile.FileId && item.FileVersion == mainFile.FileVersionId) != null)
				mainFileSigned = true;

			return mainFileSigned;
		}

		public void PrepareToVerifySignature(Document document, IDictionary<BaseCardSignaturePart, Stream> contentStreams, IEnumerable<BaseCardSignaturePart> parts, bool signDocument, bool signAttachments, ICollection<CardFieldSetting> fields)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (parts == null)
				throw ServiceError.ArgumentNull("parts");

			if (contentStreams == null)
				throw ServiceError.ArgumentNull("contentStreams");

			foreach (BaseCardSignaturePart signaturePart in parts)
			{
				// Only detached main-file parts get a stream, always of the current version. Parts
				// of the type that holds content are skipped, because they carry their own
				// content.
				if (signaturePart.Type == MainFileSignaturePartType && signDocument)
				{
					DocumentFile mainFile = document.Files.FirstOrDefault(item => item.FileId == signaturePart.File);
					// A missing file or file card leaves the part without content instead of
					// throwing.
					if (mainFile != null && mainFile.VersionedFileCard != null)
						contentStreams.Add(signaturePart, GetFileStream(mainFile, mainFile.VersionedFileCard.CurrentVersion.VersionId));
				}
				else if (signaturePart.Type == AttachmentsSignaturePartType && signAttachments)
				{
					if (document.Files.Any(item => item.FileType == DocumentFileType.Additional))
					{
						contentStreams.Add(signaturePart, GetAttachmentStream(document));
					}
				}
				else if (signaturePart.Type == FieldsSignaturePartType && fields != null && fields.Count > 0)
				{
					// Add throws on a duplicate key, so a dictionary that already holds any of
					// these parts must not be passed in.
					contentStreams.Add(signaturePart, GetFieldsStream(document, fields));
				}
			}
		}

		/// <summary>
		/// Проверяет, хранит часть подписи содержимое или только подпись
		/// </summary>
		/// <param name="part">Часть подписи</param>
		public bool IsDocumentSignaturePartMainFile(BaseCardSignaturePart part)
		{
			if (part == null)
				throw ServiceError.ArgumentNull("part");

			return part.Type == MainFileSignaturePartType;
		}

		/// <summary>
		/// Проверяет, хранит часть подписи содержимое или только подпись
		/// </summary>
		/// <param name="part">Часть подписи</param>
		public bool IsDocumentSignaturePartMainFileWithContent(BaseCardSignaturePart part)
		{
			if (part == null)
				throw ServiceError.ArgumentNull("part");

			return part.Type == MainFileWithContentSignaturePartType;
		}

		/// <summary>
		/// Проверяет, является ли подпись подписью для вложений
		/// </summary>
		/// <param name="part">Часть подписи</param>
		public bool IsDocumentSignaturePartAttachments(BaseCardSignaturePart part)
		{
			if (part == null)
				throw ServiceError.ArgumentNull("part");

			return part.Type == AttachmentsSignaturePartType;
		}

		/// <summary>
		/// Проверяет, является ли подпись подписью для измененных текстовых полей карточки
		/// </summary>
		/// <param name="part">Часть подписи</param>
		public bool IsDocumentSignaturePartFields(BaseCardSignaturePart part)
		{
			if (part == null)
				throw ServiceError.ArgumentNull("part");

			return part.Type == FieldsSignaturePartType;
		}

		/// <summary>
		/// Получает основной файл документа из подписи
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="signedCms">Объект с информацией о подписи</param>
		/// <param name="mainFile">Основной файл документа, в основе подписи</param>
		public bool TryGetMainFileFromSignature(Document document, SignedCms signedCms, out DocumentFile mainFile)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (signedCms == null)
				throw ServiceError.ArgumentNull("signedCms");

			mainFile = null;

			// The file name is taken only from the signer chosen by GetLastSignerInfo, and only
			// files of main type are matched.
			SignerInfo mainSignerInfo = SignerInfoWithDateTime.GetLastSignerInfo(signedCms);
			Pkcs9DocumentName2 fileNamePkcs9 = SignatureHelper.GetSignerAttribute<Pkcs9DocumentName2>(mainSignerInfo.SignedAttributes);
			if (fileNamePkcs9 != null)
			{
				mainFile = document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main && item.FileName.Equals(fileNamePkcs9.DocumentName, StringComparison.OrdinalIgnoreCase));
			}

			return mainFile != null;
		}

		/// <summary>
		/// Проверяет, является ли документ кодированным документом с подписью PKCS#7
		/// </summary>
		/// <param name="filePath">Путь к файлу для проверки</param>
		public bool IsEncodedSignedDocument(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
				throw ServiceError.ArgumentNull("filePath");

			// The type is decided by extension alone, compared in lower case; the content is not
			// inspected.
			string ext = Path.GetExtension(filePath).ToLowerInvariant();
			return ext == ".p7s" || ext == ".sig" || ext == ".sgn" || ext == ".sign";
		}

		/// <summary>
		/// Кодирует документ с подписями
		/// </summary>
		/// <param name="document">Карточкадокумента</param>
		/// <param name="file">Файл в карточке документа</param>
		/// <param name="content">Содержимое документа</param>
		/// <param name="detached">Нужно ли кодировать только подпись или совмещенный формат</param>
		[Obsolete]
		public byte[] EncodeSignedDocument(Document document, DocumentFile file, Stream content, bool detached)
		{
			// Always returns null whatever the arguments.
			return null;
		}

		/// <summary>
		/// Декодирует документ с подписями
		/// </summary>
		/// <param name="filePath">Путь к файлу для декодирования</param>
		/// <param name="signedCms">Подписанный документ для сохранения</param>
		public string DecodeSignedDocument(string filePath, out SignedCms signedCms)
		{
			return this.DecodeSignedDocument(filePath, null, out signedCms);
		}

		/// <summary>
		/// Декодирует документ с подписями
		/// </summary>
		/// <param name="filePath">Путь к файлу для декодирования</param>
		/// <param name="document">Карточка документа, откуда взято содержимое документа</param>
		/// <param name="signedCms">Подписанный документ для сохранения</param>
		public string DecodeSignedDocument(string filePath, Document document, out SignedCms signedCms)
		{
			signedCms = null;

			string fileName = filePath;

			if (this.IsEncodedSignedDocument(filePath))
			{
				try
				{
					// Создаем объект, куда декодировать
					SignedCms signedCmsCollected = new SignedCms();

					// Получаем инлайн документ из укказанного файла		
					byte[] encodedCollectedDocument = SignatureHelper.ReadSignatureFromFile(filePath);

					// Декодируем
					signedCmsCollected.Decode(encodedCollectedDocument);

					// Non-empty content means the signature is attached. That content is written
					// to a temporary file, and the returned path points to it instead of the input
					// path.
					if (signedCmsCollected.ContentInfo.Content.Length != 0)
					{
						String realFileName = Path.GetFileNameWithoutExtension(filePath);
						Pkcs9DocumentName2 fileNamePkcs9 = SignatureHelper.GetSignerAttribute<Pkcs9DocumentName2>(SignerInfoWithDateTime.GetLastSignerInfo(signedCmsCollected).SignedAttributes);
						// Path.GetFileName strips any directory parts from the name stored in the
						// signature, and "." or ".." fall back to the input file name, so the
						// temporary path stays a plain file name.
						String documentName = fileNamePkcs9 == null || fileNamePkcs9.DocumentName == null ? null : Path.GetFileName(fileNamePkcs9.DocumentName);
						if (string.IsNullOrWhiteSpace(documentName) || documentName == "." || documentName == "..")
							documentName = realFileName;
						fileName = GetTempPath(documentName);

						// Получаем содержимое из инлайн документа и записываем его в файл
						File.WriteAllBytes(fileName, signedCmsCollected.ContentInfo.Content);

						// Для добавление подписи в карточки
						signedCms = signedCmsCollected;
					}
					else
					{
						if (document != null)
						{
							// Detached signature: the stripped input name, for example
							// "report.docx" from "report.docx.sig", is tried first as the main
							// file name.
							String encodedFileName = Path.GetFileNameWithoutExtension(filePath);
							// Возможно файл закодированный. Попытка взять файл с карточки документа
							DocumentFile file = document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main && item.FileName.Equals(encodedFileName, StringComparison.OrdinalIgnoreCase));
							if (file == null)
							{
								// Имя не совпало, попробуем взять файл по данным из подписи
								Pkcs9DocumentName2 fileNamePkcs9 = SignatureHelper.GetSignerAttribute<Pkcs9DocumentName2>(SignerInfoWithDateTime.GetLastSignerInfo(signedCmsCollected).SignedAttributes);
								if (fileNamePkcs9 != null)
								{
									encodedFileName = fileNamePkcs9.DocumentName;
									if (!string.IsNullOrEmpty(encodedFileName))
									{
										file = document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main && item.FileName.Equals(encodedFileName, StringComparison.OrdinalIgnoreCase));
									}
								}
							}

							if (file != null)
							{
								using (BinaryReader br = new BinaryReader(GetFileStream(file, Guid.Empty)))
								{
									// В файле нет содержимого. Получаем содержимое из карточки документа, и формируем подписанный документ.
									ContentInfo contentInfo = new ContentInfo(br.ReadBytes((int)br.BaseStream.Length));
									signedCms = new SignedCms(contentInfo, true);
									// Decoding into a detached SignedCms built with the card's
									// file content makes later verification check against that
									// content.
									signedCms.Decode(encodedCollectedDocument);
								}
							}
						}

						if (signedCms == null)
						{
							// With no file content to attach, an empty ContentInfo is used, so
							// signedCms is never null on this path. The returned file name stays
							// the input path.
							ContentInfo contentInfo = new ContentInfo(new byte[] { });
							signedCms = new SignedCms(contentInfo, true);
							signedCms.Decode(encodedCollectedDocument);
						}
					}
				}
				catch (CryptographicException ex)
				{
					// Decoding failures are logged with a time stamp and then thrown again
					// unchanged.
					Trace.WriteLine(String.Format("{0}: {1}", DateTime.Now, ex.ToString()));
					throw;
				}
			}

			return fileName;
		}

		#endregion Внутренние методы
	}
}
