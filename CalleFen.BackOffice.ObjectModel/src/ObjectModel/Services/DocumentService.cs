/*
 * Creates and maintains document cards, and it is one part of a partial class. The CreateDocument
 * overloads fill in a missing kind and versioning type, then the last one unpacks a signed input
 * file, adds the card to the context, initializes its system info, attaches the main file, applies
 * the kind's default files, sets the author and creates the missing list cards. Property sync
 * loads or saves Office document properties through the registered synchronizers. The AddSignature
 * overloads make sure a signature list exists, get a signature entry from the base card service,
 * then call ComputeSignature, and they log and raise an event when it succeeds. Every dependent
 * service is looked up from Context on each access, not cached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.BackOffice.Localization;
using CalleFen.BackOffice.Helpers;
using CalleFen.Platform;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.IO;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using ObjectState = CalleFen.Platform.ObjectManager.ObjectState;
using CalleFen.Platform.ObjectModel;

// ReSharper disable once CheckNamespace
namespace CalleFen.BackOffice.ObjectModel.Services
{
	internal sealed partial class DocumentService : ContextService, IDocumentService
	{
		#region Fields

		/// <summary>
		/// Assembly-qualified extension name, used as the key when GetKindSettings reads the
		/// DocumentSetting object stored on a card kind.
		/// </summary>
		public const string ExtensionName = "CalleFen.BackOffice.Cards.CardDocument.Extensibility.Extension, CalleFen.BackOffice.Cards, Version=5.5.0.0, Culture=neutral, PublicKeyToken=7148afe997f90519";

		/// <summary>
		/// Access mask passed to AccessCheck in ApplyKindSettings. When the check passes, a default
		/// main file is copied inside the file manager. When it fails, the file is downloaded to a
		/// temporary path and attached from there.
		/// </summary>
		private const int FileWriteLinkRight = 0x40000000;

		/// <summary>
		/// Backing store for this service's event handlers, created once in the constructor.
		/// </summary>
		private EventHandlerList eventList;
		/// <summary>
		/// Registered property synchronizers keyed by their concrete runtime type, so at most one
		/// instance of each synchronizer class is kept.
		/// </summary>
		private Dictionary<Type, IDocumentPropertySyncronizer> propertySyncronizers = new Dictionary<Type, IDocumentPropertySyncronizer>();
		private Queue<Guid> documentsInUpdate = new Queue<Guid>();

		#endregion

		#region Constructors

		public DocumentService()
		{
			this.eventList = new EventHandlerList();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Like every service property below, this resolves the service from Context on each read,
		/// so a later call may get a different instance if the context changes.
		/// </summary>
		private IBaseCardService BaseCardService
		{
			get { return Context.GetService<IBaseCardService>(); }
		}

		private IVersionedFileCardService VersionedFileCardService
		{
			get { return Context.GetService<IVersionedFileCardService>(); }
		}

		private IStaffService StaffService
		{
			get { return Context.GetService<IStaffService>(); }
		}

		private IStateService StateService
		{
			get { return Context.GetService<IStateService>(); }
		}

		private ISettingsService SettingsService
		{
			get { return Context.GetService<ISettingsService>(); }
		}

		private ILogService LogService
		{
			get { return Context.GetService<ILogService>(); }
		}

		private IKindService KindService
		{
			get { return Context.GetService<IKindService>(); }
		}

		private UserSession Session
		{
			get { return Context.GetService<UserSession>(); }
		}

		private IFileRestrictionsService FileRestrictionsService
		{
			get { return Context.GetService<IFileRestrictionsService>(); }
		}

		private ITaskListService TaskListService
		{
			get { return Context.GetService<ITaskListService>(); }
		}

		private IReferenceListService ReferenceListService
		{
			get { return Context.GetService<IReferenceListService>(); }
		}

		private ICategoryListService CategoryListService
		{
			get { return Context.GetService<ICategoryListService>(); }
		}

		private ISurveyService SurveyService
		{
			get { return Context.GetService<ISurveyService>(); }
		}

		/// <summary>
		/// Queries the staff service on every read.
		/// </summary>
		private StaffEmployee CurrentEmployee
		{
			get { return StaffService.GetCurrentEmployee(); }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Fills in only those list cards that are still null, so calling this twice creates
		/// nothing the second time. The signature list is saved inside CreateSignatureList, and the
		/// other lists are saved here right after they are created.
		/// </summary>
		public void CreateListCards(Document document)
		{
			if (document.MainInfo.SignatureList == null)
			{
				document.MainInfo.SignatureList = CreateSignatureList();
			}

			if (document.MainInfo.Tasks == null)
			{
				document.MainInfo.Tasks = TaskListService.CreateTaskList();
				Context.SaveObject(document.MainInfo.Tasks);
			}

			if (document.MainInfo.ReferenceList == null)
			{
				document.MainInfo.ReferenceList = ReferenceListService.CreateReferenceList();
				Context.SaveObject(document.MainInfo.ReferenceList);
			}

			if (document.MainInfo.CategoryList == null)
			{
				document.MainInfo.CategoryList = CategoryListService.CreateCategoryList();
				Context.SaveObject(document.MainInfo.CategoryList);
			}

			if (document.MainInfo.Surveys == null)
			{
				document.MainInfo.Surveys = SurveyService.CreateSurveyList();
				Context.SaveObject(document.MainInfo.Surveys);
			}
		}

		public IEnumerable<DocumentFile> GetFiles(Document document)
		{
			// CheckDocument runs before the collection is returned.
			CheckDocument(document);
			return document.Files;
		}

		public void ClearReconciliationList(Document document)
		{
			var reconciliationList = document.GetSection(CardDocument.ReconciliationList.ID);
			// A document without a reconciliation section is left as it is instead of causing an
			// error.
			if (reconciliationList != null)
			{
				reconciliationList.Clear();
			}
		}

		/// <summary>
		/// Create Document.
		/// </summary>
		/// <returns>Document.</returns>
		public Document CreateDocument()
		{
			// Passes an empty path, which the final overload treats as creating a document with no
			// main file.
			return CreateDocument(String.Empty);
		}

		/// <summary>
		/// Creates Document.
		/// </summary>
		/// <param name="filePath">File path.</param>
		/// <returns>Document.</returns>
		public Document CreateDocument(string filePath)
		{
			return CreateDocument(filePath, null);
		}

		/// <summary>
		/// Creates Document.
		/// </summary>
		/// <param name="filePath">File path.</param>
		/// <param name="kind">Card kind.</param>
		/// <returns>Document.</returns>
		public Document CreateDocument(string filePath, KindsCardKind kind)
		{
			// Select stays the versioning type when no kind is found or the kind has no
			// DocumentSetting.
			var versioningType = DocumentVersioningType.Select;

			// With no kind given, the root kind of the document card type is used, so the
			// versioning type can still come from that kind's settings.
			if (kind == null)
			{
				kind = KindService.GetCardType(CardDocument.ID).RootKind;
			}

			if (kind != null)
			{
				var docSettings = GetKindSettings(kind);
				if (docSettings != null)
				{
					versioningType = docSettings.VersioningType;
				}
			}

			return CreateDocument(filePath, kind, versioningType);
		}

		/// <summary>
		/// Creates Document.
		/// </summary>
		/// <param name="filePath">File path.</param>
		/// <param name="kind">Card kind.</param>
		/// <returns>Document.</returns>
		public Document CreateDocument(string filePath, KindsCardKind kind, DocumentVersioningType versioningType)
		{
			SignedCms cms = null;

			if (!String.IsNullOrEmpty(filePath))
			{
				var originalFilePath = filePath;
				// DecodeSignedDocument returns the path of the file to attach and, for signed
				// input, the decoded CMS.
				filePath = DecodeSignedDocument(filePath, out cms);

				// If a CMS was decoded but the returned file has the same name as the input, no
				// content file came out of the container, so creation stops before any card is
				// added.
				if (cms != null && Path.GetFileName(originalFilePath) == Path.GetFileName(filePath))
				{
					throw ServiceError.InvalidOperation(Resources.DocumentService_P7sNotContainsFile);
				}
			}

			var document = new Document { CardType = Context.GetService<IMetadataProvider>().GetCard(CardDocument.ID) };
			document.MainInfo.VersioningType = versioningType;
			// The card is added to the context before system info and files are set, because the
			// later steps work on the registered object.
			Context.AddObject(document);

			BaseCardService.InitializeSystemInfo(document, kind);

			// An empty or missing path fails File.Exists, so the document is created without a
			// main file.
			if (File.Exists(filePath))
			{
				AttachMainFile(document, filePath, cms, false, null);
			}

			// Kind settings are applied after the main file is attached. For example, if the user
			// attached "Report.docx" and the kind lists a default main file named "REPORT.DOCX",
			// the default is skipped, because ApplyKindSettings compares names without regard to
			// case.
			if (document.SystemInfo.CardKind != null)
			{
				var docSettings = GetKindSettings(document.SystemInfo.CardKind);

				if (docSettings != null)
				{
					ApplyKindSettings(document, docSettings);
				}
			}

			document.MainInfo.Author = Context.GetService<IStaffService>().GetCurrentEmployee();

			// List cards are created last, after the author is set.
			CreateListCards(document);

			return document;
		}

		/// <summary>
		/// Creates document from template.
		/// </summary>
		/// <param name="templateId">Template document id.</param>
		/// <returns>Created document.</returns>
		public Document CreateDocumentFromTemplate(Guid templateId)
		{
			// An empty id is rejected with an argument-null error.
			if (templateId == Guid.Empty)
			{
				throw Error.ArgumentNull("templateId");
			}

			// Checks run in this order: the card exists, it is a document card, and it is flagged
			// as a template. Each failure throws its own invalid-operation error.
			if (Session.CardManager.GetCardState(templateId) != ObjectState.Existing)
			{
				throw Error.InvalidOperation(Resources.DocumentService_DocumentTemplateNotFound);
			}

			var document = Session.CardManager.GetCardData(templateId);
			if (document.Type.Id != CardDocument.ID)
			{
				throw Error.InvalidOperation(Resources.DocumentService_WrongDocumentTemplate);
			}

			if (!document.IsTemplate)
			{
				throw Error.InvalidOperation(Resources.DocumentService_DocumentIsNotTemplate);
			}

			// The template stays unchanged and only the copy loses its template flag. The returned
			// object is the copy, fetched through Context by its id.
			var documentCopy = document.Copy();
			documentCopy.IsTemplate = false;

			return Context.GetObject<Document>(documentCopy.Id);
		}

		/// <summary>
		/// Gets Document settings.
		/// </summary>
		/// <param name="kind">Document kind.</param>
		/// <returns>Document settings.</returns>
		public DocumentSetting GetKindSettings(KindsCardKind kind)
		{
			if (kind == null)
			{
				throw ServiceError.ArgumentNull("kind");
			}

			// Settings are read from the preferred kind chosen by the kind service from extended
			// settings, which may not be the kind that was passed in. Callers in this class treat
			// a null result as meaning there are no settings.
			KindsCardKind preferedKind = KindService.GetPreferredCardKindByExtendedSettings(kind);
			return SettingsService.GetKindPropertyObject<DocumentSetting>(preferedKind, ExtensionName);
		}

		/// <summary>
		/// Applies Document settings.
		/// </summary>
		/// <param name="document">Document.</param>
		/// <param name="kind">Kind.</param>
		public void ApplyKindSettings(Document document, KindsCardKind kind)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull("document");
			}

			if (kind == null)
			{
				throw ServiceError.ArgumentNull("kind");
			}

			// A null result from GetKindSettings reaches the overload below, which throws for a
			// null setting.
			ApplyKindSettings(document, GetKindSettings(kind));
		}

		/// <summary>
		/// Applies Document settings.
		/// </summary>
		/// <param name="document">Document.</param>
		/// <param name="documentSetting">Document settings.</param>
		public void ApplyKindSettings(Document document, DocumentSetting documentSetting)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull("document");
			}

			if (documentSetting == null)
			{
				throw ServiceError.ArgumentNull("documentSetting");
			}

			if (documentSetting.DefaultMainFiles.Count > 0)
			{
				foreach (var defaultMainFile in documentSetting.DefaultMainFiles)
				{
					// A default main file is skipped if the document already has a main file with
					// the same name, ignoring case, or if the stored file no longer exists in the
					// file manager.
					if (!document.Files.Any(
						item => item.FileName.Equals(defaultMainFile.FileName, StringComparison.OrdinalIgnoreCase)
							&& item.FileType == DocumentFileType.Main) &&
						Session.FileManager.FileExists(defaultMainFile.File))
					{
						var file = Session.FileManager.GetFile(defaultMainFile.File);
						if (file.AccessCheck(FileWriteLinkRight))
						{
							// The copy becomes the new versioned card. If card creation or
							// attaching fails, the copy is deleted and the error is swallowed, so
							// document creation goes on without that file.
							file = file.Copy();
							try
							{
								var versionedFileCard = this.VersionedFileCardService.CreateCard(file);
								AttachMainFileCore(document, versionedFileCard);
							}
							catch
							{
								Session.FileManager.DeleteFile(file.Id);
							}
						}
						else
						{
							// Without the right checked above, the file is downloaded to the
							// temporary folder and attached from disk. The temporary file is
							// removed in finally, and a failed delete is ignored.
							string tempFileName = Path.Combine(GetTempDir(), file.Name);
							try
							{
								file.Download(tempFileName);
								AttachMainFile(document, tempFileName);
							}
							finally
							{
								try
								{
									File.Delete(tempFileName);
								}
								catch
								{
								}
							}
						}
					}
				}
			}

			if (documentSetting.DefaultAttachedFiles.Count > 0)
			{
				foreach (var defaultAttachedFile in documentSetting.DefaultAttachedFiles)
				{
					// Default attached files follow the same rules as main files but are matched
					// against existing additional files. They are always copied, with no access
					// check, and a failure deletes the copy and is swallowed.
					if (!document.Files.Any(
						item => item.FileName.Equals(defaultAttachedFile.FileName, StringComparison.OrdinalIgnoreCase)
							&& item.FileType == DocumentFileType.Additional) &&
						Session.FileManager.FileExists(defaultAttachedFile.File))
					{
						var file = Session.FileManager.GetFile(defaultAttachedFile.File);
						file = file.Copy();
						try
						{
							var versionedFileCard = this.VersionedFileCardService.CreateCard(file);
							AddAdditionalFileCore(document, versionedFileCard);
						}
						catch
						{
							Session.FileManager.DeleteFile(file.Id);
						}
					}
				}
			}
		}

		public void RegisterPropertySyncronizer(IDocumentPropertySyncronizer syncronizer)
		{
			if (syncronizer == null)
			{
				throw ServiceError.ArgumentNull("syncronizer");
			}

			// A second synchronizer of an already registered type is silently ignored, so the
			// first one stays in use.
			if (!propertySyncronizers.ContainsKey(syncronizer.GetType()))
			{
				propertySyncronizers.Add(syncronizer.GetType(), syncronizer);
			}
		}

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool SyncPropertiesFromFile(Document document, IList<IDocumentPropertySetting> propertySettings)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull("document");
			}

			// This overload throws when there is no main file, while the matching obsolete
			// SyncPropertiesToFile returns false instead. The first main file's checkout path is
			// used, and the overload below throws FileNotFound if nothing is there.
			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
			{
				throw ServiceError.InvalidOperation("Document does not contains main files.");
			}

			return SyncPropertiesFromFile(
				document,
				propertySettings, 
				document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main).VersionedFileCard.CheckoutPath);
		}

		/// <summary>
		/// Runs every file even after one returns true, and the result is true if any file changed
		/// the card. An empty sequence gives false, and an exception from one file stops the
		/// remaining files.
		/// </summary>
		public bool SyncPropertiesFromFiles(Document document, IList<IDocumentPropertySetting> propertySettings, IEnumerable<string> files)
		{
			var result = false;

			foreach (var file in files)
			{
				result |= SyncPropertiesFromFile(document, propertySettings, file);
			}

			return result;
		}

		public bool SyncPropertiesFromFile(Document document, IList<IDocumentPropertySetting> propertySettings, string file)
		{
			// The path is checked before the null checks, so a missing file is reported even when
			// the other arguments are null.
			if (!File.Exists(file))
			{
				throw ServiceError.FileNotFound(file);
			}

			if (document == null)
			{
				throw ServiceError.ArgumentNull("document");
			}

			if (propertySettings == null)
			{
				throw ServiceError.ArgumentNull("propertySettings");
			}

			bool result = false;

			// Files not detected as Office documents are ignored, and the method returns false
			// without loading anything.
			if (DetectOfficeDocument(file))
			{
				DocumentPropertyCollection properties = null;

				try
				{
					properties = new DocumentPropertyCollection();
					properties.Load(file, true);
				}
				catch (Exception ex)
				{
					// A load failure is written to the trace instead of being thrown.
					Trace.WriteLine(ex.ToString());
				}

				if (properties != null && properties.Count > 0)
				{
					foreach (var syncronizer in this.propertySyncronizers.Values)
					{
						// Every synchronizer is called; the result is true if any of them changed
						// the card.
						result = syncronizer.Load(properties, document, propertySettings) || result;
					}
				}

				// The sync log entry and the completion event happen only when at least one
				// synchronizer reported a change.
				if (result)
				{
					LogItemDetailsCollection logData = new LogItemDetailsCollection();
					logData.Add(LocalizationManager.GetLibraryId(), "Document_OperationMainFileSyncPropertiesFromFile");

					LogService.AddLogMessage(document, Document.SynchronizationFromFileOperation, logData, false);
					OnSynchronizationFromFileCompleted(EventArgs.Empty);
				}
			}

			return result;
		}

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool SyncPropertiesToFile(Document document, IList<IDocumentPropertySetting> propertySettings)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull("document");
			}

			// Returns false when there is no main file, and otherwise syncs the first main file.
			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
			{
				return false;
			}

			return SyncPropertiesToFile(
				document,
				document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), 
				propertySettings);
		}

		public bool SyncPropertiesToFile(Document document, DocumentFile file, IList<IDocumentPropertySetting> propertySettings)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull("document");
			}

			if (file == null)
			{
				throw ServiceError.ArgumentNull("file");
			}

			if (propertySettings == null)
			{
				throw ServiceError.ArgumentNull("propertySettings");
			}

			// Nothing is done unless the file is an Office document and at least one property
			// setting is given.
			if (DetectOfficeDocument(file.FileName) && propertySettings.Count > 0)
			{
				string checkedOutFilename = String.Empty;
				bool needToUndoCheckOutIfError = false;

				// A local copy is obtained in one of two ways. The file is checked out when that
				// is allowed, and an undo is planned only if the checkout did not report the file
				// as already locked. Otherwise, if the current user already holds the lock, the
				// existing locked version file is reused, and the user's lock is never undone.
				if (CanCheckOutMainFile(file, false))
				{
					bool fileIsLocked;
					checkedOutFilename = CheckOutMainFile(document, file, true, null, out fileIsLocked);
					needToUndoCheckOutIfError = !fileIsLocked;
				}
				else if (file.VersionedFileCard != null
						&& this.VersionedFileCardService.GetLockStatus(file.VersionedFileCard) == LockStatus.LockedThis)
				{
					string path = this.VersionedFileCardService.FindLockedVersionFileName(file.VersionedFileCard.CurrentVersion.VersionId);

					if (File.Exists(path))
					{
						checkedOutFilename = path;
					}
				}

				// If neither way produced an existing path, properties are not written.
				if (!string.IsNullOrEmpty(checkedOutFilename))
				{
					try
					{
						if (SaveProperties(document, checkedOutFilename, propertySettings))
						{
							// When SaveProperties reports a change, the edited file is checked in
							// from the local path inside an AutoUpdater scope. Then the sync is
							// logged and the unlock event is raised.
							using (new AutoUpdater(document, file, this))
							{
								VersionedFileCardService.MakeLockedInstanceForceChanged(file.VersionedFileCard);
								VersionedFileCardService.CheckIn(file.VersionedFileCard, false, -1, checkedOutFilename);
							}

							LogItemDetailsCollection logData = new LogItemDetailsCollection();
							logData.Add(LocalizationManager.GetLibraryId(), "Document_OperationMainFileSyncPropertiesToFile");

							LogService.AddLogMessage(document, Document.SynchronizationToFileOperation, logData, false);
							OnMainFileUnlocked(new DocumentUnlockedEventArgs(document, file));
						}
						else if (needToUndoCheckOutIfError)
						{
							VersionedFileCardService.UndoCheckOut(file.VersionedFileCard);
						}
					}
					catch (Exception ex)
					{
						// Errors are traced and swallowed. The checkout is undone under the same
						// rule as above.
						Trace.WriteLine(ex.ToString());
						if (needToUndoCheckOutIfError)
						{
							VersionedFileCardService.UndoCheckOut(file.VersionedFileCard);
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The new list is added to the context and saved right away, so callers can link it to a
		/// document without saving it again.
		/// </summary>
		public SignatureList CreateSignatureList()
		{
			SignatureList result = new SignatureList();
			Context.AddObject(result);
			Context.SaveObject(result);
			return result;
		}

		public BaseCardSignature AddSignature(Document document, X509Certificate2 certificate, bool signAttachments, ICollection<CardFieldSetting> fields)
		{
			// Uses automatic signature kind detection and keeps the OCSP check.
			return AddSignature(document, certificate, signAttachments, fields, DigitalSignatureKind.Auto, false);
		}

		public BaseCardSignature AddSignature(Document document, X509Certificate2 certificate, bool signAttachments, ICollection<CardFieldSetting> fields, DigitalSignatureKind signatureKind, bool skipOCSPCheck)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull("document");
			}

			if (document.MainInfo.SignatureList == null)
			{
				document.MainInfo.SignatureList = CreateSignatureList();
			}

			BaseCardSignature signature = this.BaseCardService.AddSignature(
				document.MainInfo.SignatureList,
				certificate,
				document.Description,
				document.SystemInfo.State,
				signatureKind,
				skipOCSPCheck);

			// A false result from ComputeSignature makes the method return null, and no log entry
			// or event is produced.
			if (ComputeSignature(document, signature, certificate, true, signAttachments, fields, signatureKind, skipOCSPCheck))
			{
				LogItemDetailsCollection logData = new LogItemDetailsCollection();
				logData.Add(LocalizationManager.GetLibraryId(), "Document_OperationSign");

				this.LogService.AddLogMessage(document, Document.SignDocumentOperation, logData);
				OnSignatureAdded(new DocumentSignatureEventArgs(document));
			}
			else
			{
				signature = null;
			}

			return signature;
		}

		public BaseCardSignature AddSignature(Document document, X509Certificate2 certificate, SignatureLabel label, StaffEmployee signFrom, string signFromConfirmation, bool signAttachments, ICollection<CardFieldSetting> fields)
		{
			return AddSignature(document, certificate, label, signFrom, signFromConfirmation, signAttachments, fields, DigitalSignatureKind.Auto, false);
		}

		public BaseCardSignature AddSignature(Document document, X509Certificate2 certificate, SignatureLabel label, StaffEmployee signFrom, string signFromConfirmation, bool signAttachments, ICollection<CardFieldSetting> fields, DigitalSignatureKind signatureKind, bool skipOCSPCheck)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull("document");
			}

			if (document.MainInfo.SignatureList == null)
			{
				document.MainInfo.SignatureList = CreateSignatureList();
			}

			BaseCardSignature signature = this.BaseCardService.AddSignature(
				document.MainInfo.SignatureList,
				certificate,
				document.Description,
				document.SystemInfo.State,
				label,
				signFrom,
				signFromConfirmation);

			// Any exception during computation removes the new signature from the list before it
			// is rethrown, so a failed attempt does not leave an entry behind.
			try
			{
				if (ComputeSignature(document, signature, certificate, true, signAttachments, fields, signatureKind, skipOCSPCheck))
				{
					// When a certificate was used, the label is cleared after a successful
					// computation, so the label stays only on signatures made without a
					// certificate.
					if (certificate != null)
					{
						signature.Label = null;
					}

					LogItemDetailsCollection logData = new LogItemDetailsCollection();
					logData.Add(LocalizationManager.GetLibraryId(), "Document_OperationSign");

					this.LogService.AddLogMessage(document, Document.SignDocumentOperation, logData);
					OnSignatureAdded(new DocumentSignatureEventArgs(document));
				}
				else
				{
					signature = null;
				}
			}
			catch
			{
				if (signature != null)
				{
					this.BaseCardService.RemoveSignature(document.MainInfo.SignatureList, signature);
				}

				throw;
			}

			return signature;
		}

		[Obsolete]
		public bool CanAddSignatureWithLabel(Document document, StaffEmployee signFrom)
		{
			// Always returns true and does not read its arguments.
			return true;
		}

		public BaseCardSignature AddSignature(Document document, X509Certificate2 certificate, bool signAttachments, ICollection<CardFieldSetting> fields, bool signDocument, StatesOperation operation, Guid signatureType)
		{
			return AddSignature(document, certificate, signAttachments, fields, signDocument, operation, signatureType, DigitalSignatureKind.Auto, false);
		}

		public BaseCardSignature AddSignature(Document document, X509Certificate2 certificate, bool signAttachments, ICollection<CardFieldSetting> fields, bool signDocument, StatesOperation operation, Guid signatureType, DigitalSignatureKind signatureKind, bool skipOCSPCheck)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull("document");
			}

			if (operation == null)
			{
				throw ServiceError.ArgumentNull("operation");
			}

			if (document.MainInfo.SignatureList == null)
			{
				document.MainInfo.SignatureList = CreateSignatureList();
			}

			BaseCardSignature signature = this.BaseCardService.AddSignature(
				document.MainInfo.SignatureList,
				certificate,
				document.Description,
				document.SystemInfo.State,
				operation,
				signatureKind,
				skipOCSPCheck);

			try
			{
				// The signature type is set before ComputeSignature runs. signDocument is passed
				// through here, while the other overloads always pass true.
				signature.SignatureType = signatureType;
				if (ComputeSignature(document, signature, certificate, signDocument, signAttachments, fields, signatureKind, skipOCSPCheck))
				{
					LogItemDetailsCollection logData = new LogItemDetailsCollection();
					logData.Add(LocalizationManager.GetLibraryId(), "Document_OperationSign");

					this.LogService.AddLogMessage(document, Document.SignDocumentOperation, logData);
					OnSignatureAdded(new DocumentSignatureEventArgs(document));
				}
				else
				{
					signature = null;
				}
			}
			catch
			{
				if (signature != null)
				{
					this.BaseCardService.RemoveSignature(document.MainInfo.SignatureList, signature);
				}

				throw;
			}

			return signature;
		}

		public IEnumerable<BaseCardSignature> AddSignatures(Document document, SignedCms signedCms)
		{
			return AddSignatures(document, signedCms, false);
		}

		public IEnumerable<BaseCardSignature> AddSignatures(Document document, DocumentFile mainFile, SignedCms signedCms)
		{
			return AddSignatures(document, mainFile, signedCms, false);
		}

		public IEnumerable<BaseCardSignature> AddSignatures(Document document, DocumentFile mainFile, SignedCms signedCms, bool verifySignatures)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull("document");
			}

			if (mainFile == null)
			{
				throw ServiceError.ArgumentNull("mainFile");
			}

			if (signedCms == null)
			{
				throw ServiceError.ArgumentNull("signedCms");
			}

			// The internal method gets null for the verification stack, so when verifySignatures
			// is true it verifies every signer itself.
			return AddSignaturesInternal(document, mainFile, signedCms, verifySignatures, null);
		}

		private IEnumerable<BaseCardSignature> AddSignaturesInternal(Document document, DocumentFile mainFile, SignedCms signedCms, bool verifySignatures, Stack<VerificationResult> verificationResults)
		{
			// Verification runs only when asked for and when the caller gave no results. A caller
			// that passes a filled stack has those results used as they are.
			verificationResults = verificationResults ?? new Stack<VerificationResult>();
			if (verifySignatures && verificationResults.Count == 0)
			{
				var enumerator = signedCms.SignerInfos.GetEnumerator();
				while (enumerator.MoveNext())
				{
					var signerInfo = enumerator.Current;
					var result = VerifyMainFileSignature(mainFile, signedCms, signerInfo);
					// Results are pushed in signer order, and the loop below handles signers from
					// the last to the first. For example, with signers A, B and C, C is handled
					// first and pops the result pushed last, which is C's, so each signer gets its
					// own expiry date.
					verificationResults.Push(result);
				}
			}

			var result2 = new List<BaseCardSignature>();

			// If the document has no main file or the CMS has no signers, an empty list is
			// returned and no signature list is created.
			if (document.Files.Any(item => item.FileType == DocumentFileType.Main) && signedCms.SignerInfos.Count > 0)
			{
				if (document.MainInfo.SignatureList == null)
				{
					document.MainInfo.SignatureList = CreateSignatureList();
				}

				// Each pass reads the last signer in the collection and the loop runs until
				// SignerInfos is empty, so AddMainFileSignaturePart removes that signer, and a
				// signer with no file is removed here without a part.
				do
				{
					SignerInfo signerInfo = signedCms.SignerInfos[signedCms.SignerInfos.Count - 1];
					var expireDate = verificationResults.Count > 0 ? verificationResults.Pop().ExpireDate : null;

					// With a null main file, the file is found by the document name stored in the
					// signer's signed attributes, ignoring case. After one is found, it is kept
					// for all the signers that follow.
					if (mainFile == null)
					{
						var fileName2 = SignatureHelper.GetSignerAttribute<Pkcs9DocumentName2>(signerInfo.SignedAttributes);
						if (fileName2 != null && !String.IsNullOrWhiteSpace(fileName2.DocumentName))
						{
							mainFile = document.Files.FirstOrDefault(item =>
								item.FileName.Equals(fileName2.DocumentName, StringComparison.OrdinalIgnoreCase));
						}
					}

					if (mainFile != null)
					{
						// Parts are marked Valid when verification was asked for and Unknown
						// otherwise. Each part is added to result2.
						AddMainFileSignaturePart(document, mainFile, signedCms, signerInfo, expireDate, verifySignatures ? BaseCardSignaturePartStatus.Valid : BaseCardSignaturePartStatus.Unknown, result2);
					}
					else
						signedCms.RemoveSignature(signerInfo);

				} while (signedCms.SignerInfos.Count > 0);
			}

			return result2;
		}

		#endregion
	}
}
