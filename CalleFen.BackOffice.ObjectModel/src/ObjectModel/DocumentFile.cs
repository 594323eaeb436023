/*
 * Wraps a document's file row: the file id and type are stored as registered object properties,
 * and everything else about the file is read from a versioned file card that is loaded lazily. The
 * card comes from FileCardGetter, which is called with FileId on first need, or it is assigned
 * directly through the internal setter. The size, name and change date getters trace any exception
 * from the card and fall back to zero, empty or DateTime.MinValue. The checkout and version
 * getters use the same fallbacks when no card exists.
 */
using System;
using System.Diagnostics;
using CalleFen.BackOffice.ObjectModel.Mapping;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class DocumentFile : BaseCardSectionRow
	{
        public static readonly ObjectProperty FileIdProperty =
			ObjectProperty.Register("FileId", typeof(Guid), typeof(DocumentFile));

        public static readonly ObjectProperty FileTypeProperty =
			ObjectProperty.Register("FileType", typeof(DocumentFileType), typeof(DocumentFile));

        /// <summary>
        /// Floor for non-empty files: any positive size up to 1024 bytes is reported as 1 KB rather
        /// than 0.
        /// </summary>
        private const int MinimumFileSizeInKb = 1;
        private const int FileSizeOneKb = 1024;

        /// <summary>
        /// Cached card; it stays null when FileCardGetter is missing or returns null.
        /// </summary>
        private VersionedFileCard versionedFileCard;
        /// <summary>
        /// Set once a load has been tried or a card has been assigned, so a null result is not
        /// fetched again and FileVersionRowId stops answering from CurrentFileId.
        /// </summary>
        private bool versionedFileCardAccessed;

        internal DocumentFile() { }
        internal DocumentFile(ObjectInitializationData data)
            : base(data) { }

        public Guid FileId
        {
            get => (Guid)(GetValue(FileIdProperty));
            set => SetValue(FileIdProperty, value);
        }

        public DocumentFileType FileType
        {
            get => (DocumentFileType)(GetValue(FileTypeProperty));
            set => SetValue(FileTypeProperty, value);
        }

        [Obsolete("Use LongFileSize.")]
        public int FileSize
        {
            get
            {
                // Clamps the long KB size, so sizes above int.MaxValue KB report int.MaxValue
                // instead of wrapping to a negative number.
                var value = LongFileSize;

                return value > int.MaxValue
                    ? int.MaxValue
                    : (int)value;
            }
        }

        public long LongFileSize
        {
            get
            {
                if (VersionedFileCard == null)
                {
                    return 0;
                }

                long result = 0;

                try
                {
                    // Bytes are integer-divided into KB and round down. For example, 5000 bytes
                    // gives 4 and 1536 gives 1, and 1024 gives 1 through the minimum branch. Zero
                    // or negative sizes leave the result at 0.
                    if (VersionedFileCard.CurrentVersion.LongSize > 0)
                    {
                        result = (VersionedFileCard.CurrentVersion.LongSize > FileSizeOneKb)
                                     ? VersionedFileCard.CurrentVersion.LongSize / FileSizeOneKb
                                     : MinimumFileSizeInKb;
                    }
                }
                catch (Exception e)
                {
                    // A failure reading the current version is only traced, and the getter then
                    // returns 0.
                    Trace.WriteLine(e.ToString());
                }

                return result;
            }
        }

        public string FileName
        {
            get
            {
                if (VersionedFileCard == null)
                {
                    return string.Empty;
                }

                string result = string.Empty;

                try
                {
                    result = VersionedFileCard.CurrentVersion.Name;
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                }

                return result;
            }
        }

        public DateTime FileChangeDate
        {
            get
            {
                if (VersionedFileCard == null)
                {
                    return DateTime.MinValue;
                }

                DateTime result = DateTime.MinValue;

                try
                {
                    result = VersionedFileCard.CurrentVersion.ChangeDate;
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                }

                return result;
            }
        }

        public DateTime FileCheckoutDate =>
            VersionedFileCard?.CheckoutDate ?? DateTime.MinValue;

        public Guid FileCheckoutUser =>
            VersionedFileCard?.CheckoutUser ?? Guid.Empty;

        public Guid FileVersionId =>
            VersionedFileCard?.CurrentVersion.VersionId ?? Guid.Empty;

        public Guid FileVersionRowId
        {
            get
            {
                // Until the card is loaded or assigned, a non-empty CurrentFileId answers directly
                // and avoids triggering the card fetch.
                if (!versionedFileCardAccessed && CurrentFileId != Guid.Empty)
                {
                    return CurrentFileId;
                }
                return VersionedFileCard?.CurrentVersion.Id ?? Guid.Empty;
            }
        }

        public bool IsEncrypted =>
            VersionedFileCard != null && VersionedFileCard.CurrentVersion.Encrypted;

        internal VersionedFileCard VersionedFileCard
        {
            get
            {
                if (versionedFileCard != null)
                {
                    return versionedFileCard;
                }

                lock (this)
                {
                    // Checked inside the lock, so concurrent first reads call FileCardGetter at
                    // most once; the flag is set even when the getter is absent or returns null.
                    if (!versionedFileCardAccessed)
                    {
                        if (FileCardGetter != null)
                        {
                            versionedFileCard =
                                (VersionedFileCard) FileCardGetter.Invoke(FileId);
                        }
                        versionedFileCardAccessed = true;
                    }

                    return versionedFileCard;
                }
            }
            set
            {
                // Assigning the same instance, or assigning null while nothing is cached, changes
                // nothing, including the flags. A different card is marked as accessed and clears
                // VersionedFileCardChanged.
                if (!ReferenceEquals(value, versionedFileCard))
                {
                    versionedFileCard = value;
                    versionedFileCardAccessed = true;
                    VersionedFileCardChanged = false;
                }
            }
        }

        internal bool VersionedFileCardChanged { get; set; }

        internal DocumentFileMapper.GetCardDelegate FileCardGetter { get; set; }

        /// <summary>
        /// Version row id used by FileVersionRowId before the card is loaded; Guid.Empty turns that
        /// shortcut off.
        /// </summary>
        internal Guid CurrentFileId { get; set; }
    }
}
