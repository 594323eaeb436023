/*
 * Turns a document file into the FileControlItem shown by the files and reference controls. It
 * copies the file's identity and current-version details and fills in the lock and checkout
 * information. The versioned file card, staff and document services are resolved once from the
 * object context in the constructor and reused for every file.
 */
using System;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    internal class FileControlItemCreator
    {
        private readonly ObjectContext objectContext;

        private readonly IVersionedFileCardService versionedFileCardService;

        private readonly IStaffService staffService;

        private readonly IDocumentService documentService;

        public FileControlItemCreator(ObjectContext objectContext)
        {
            this.objectContext = objectContext;
            versionedFileCardService = this.objectContext.GetService<IVersionedFileCardService>();
            staffService = this.objectContext.GetService<IStaffService>();
            documentService = this.objectContext.GetService<IDocumentService>();
        }

        public FileControlItem CreateFileControlItem(DocumentFile documentFile)
        {
            // VersionedFileCard and its CurrentVersion are read without null checks, so callers
            // need them present; FilesControlView checks this before calling.
            var versionedFileCard = documentFile.VersionedFileCard;
            var fileControlItem = new FileControlItem
            {
                Id = objectContext.GetObjectRef(documentFile).Id,
                FileId = documentFile.FileId,
                FileName = documentFile.FileName,
                FileType = documentFile.FileType,
                FileVersionRowId = documentFile.FileVersionRowId,
                IsEncrypted = versionedFileCard.CurrentVersion.Encrypted,
                ChangeDate = versionedFileCard.CurrentVersion.ChangeDate,
                LongFileSize = versionedFileCard.CurrentVersion.LongSize,
                LockStatus = versionedFileCardService.GetLockStatus(versionedFileCard),
                LockOwner = versionedFileCardService.GetLockOwner(versionedFileCard)
            };

            // Checkout details are filled only for locked files; an unlocked file keeps the
            // default checkout name and date.
            if (fileControlItem.LockStatus != CalleFen.Platform.ObjectManager.LockStatus.NotLocked)
            {
                if (documentFile.FileCheckoutUser != Guid.Empty)
                {
                    // A recorded checkout user is resolved to a display name, or to the
                    // not-available text when no employee is found.
                    var staffEmployee = staffService.Get(documentFile.FileCheckoutUser);
                    fileControlItem.CheckOutUserName = staffEmployee != null ? staffEmployee.DisplayName : Resources.ChooseBox_ValueNotAvailable;
                    fileControlItem.CheckOutDate = documentFile.FileCheckoutDate;
                }
                else
                {
                    CalleFen.Platform.ObjectManager.LockStatus lockStatus;
                    string lockOwner;
                    // Without a recorded checkout user, only the lock owner's account is known,
                    // taken from the main file lock status, and CheckOutUserAccountOnly marks the
                    // name as an account.
                    documentService.GetMainFileLockStatus(documentFile, out lockStatus, out lockOwner);
                    fileControlItem.CheckOutUserAccountOnly = true;

                    // The account comparison ignores case; when the current user holds the lock,
                    // their employee display name is shown, falling back to the account if no
                    // employee is found.
                    if (string.Equals(objectContext.UserAccount, lockOwner, StringComparison.OrdinalIgnoreCase))
                    {
                        var employee = staffService.GetCurrentEmployee();
                        fileControlItem.CheckOutUserName = employee != null ? employee.DisplayName : lockOwner;
                    }
                    else
                    {
                        fileControlItem.CheckOutUserName = lockOwner;
                    }
                }
            }

            return fileControlItem;
        }
    }
}
