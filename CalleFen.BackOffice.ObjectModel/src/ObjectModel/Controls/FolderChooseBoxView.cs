/*
 * Single-select box over the folders section of a folder dictionary card that turns a chosen row
 * Guid into display text. The section is fetched from the session on first use and then cached.
 * Deleted folders, and rows whose lookup fails with one of two specific error codes, show the
 * not-available text. Settings are deserialized and passed to an overridable hook.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.StorageServer;
using System;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    public class FolderChooseBoxView : ChooseBoxView
    {
        private static readonly Guid FolderCardId = new Guid("DA86FABF-4DD7-4A86-B6FF-C58C24D12DE2");
        private static readonly Guid FoldersSectionId = new Guid("FE27631D-EEEA-4E2E-A04C-D4351282FB55");

        private static readonly Guid RootFoldersId = new Guid("FFFFFFFF-FFFF-0003-FFFF-000000000000");

        private SectionData refSection;
        public SectionData RefSection
        {
            get
            {
                // The section stays null while there is no session, and the card manager call is
                // repeated on later reads until a session exists.
                if (refSection == null && Session != null)
                {
                    var folderCard = Session.CardManager.GetDictionaryData(FolderCardId, false);
                    refSection = folderCard.Sections[FoldersSectionId];
                }

                return refSection;
            }
        }

        public override string GetDisplayString<T>(T rawData)
        {
            var rowData = rawData as RowData;
            // Only RowData is accepted; any other type raises an argument-null error.
            if (rowData == null)
                throw Error.ArgumentNull("rowData");
            // A null Deleted value counts as not deleted.
            bool? isDeleted = rowData.GetBoolean("Deleted");
            if (isDeleted != null && (bool)isDeleted)
                return Resources.ChooseBox_ValueNotAvailable;
            return base.GetDisplayString(rowData);
        }

        public override string GetTextValue(Guid selectedId)
        {
            // An empty Guid returns an empty string without touching the section.
            if (selectedId != Guid.Empty)
            {
                RowData rowData = null;
                try
                {
                    rowData = RefSection.GetRow(selectedId);
                }
                catch (ObjectManagerException err)
                {
                    // Only error codes 768 and 1376 become the not-available text; any other error
                    // is rethrown.
                    if (err.ErrorCode == 768)
                        return Resources.ChooseBox_ValueNotAvailable;
                    else
                        throw;
                }
                catch (StorageServerException err)
                {
                    if (err.ErrorCode == 1376)
                        return Resources.ChooseBox_ValueNotAvailable;
                    else
                        throw;
                }

                if (rowData != null)
                {
                    return GetDisplayString(rowData);
                }
            }
            return String.Empty;
        }

        public override void LoadSettings(string settings)
        {
            if (!String.IsNullOrEmpty(settings))
            {
                ApplySettings(this.Deserialize<FolderChooseBoxSettings>(settings));
            }
        }

        /// <summary>
        /// Virtual hook with an empty body, which derived views override to read their own
        /// settings.
        /// </summary>
        protected virtual void ApplySettings(FolderChooseBoxSettings folderChooseBoxSettings)
        {
        }
    }
}
