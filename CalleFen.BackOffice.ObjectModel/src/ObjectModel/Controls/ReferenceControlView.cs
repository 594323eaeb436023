/*
 * Builds the XML view model for a reference-list control whose stored value is the list's Guid.
 * The list is refreshed from the database, then each reference becomes one item with a
 * description, or, in files mode, each file of every referenced document becomes an item carrying
 * its file details. References or files that throw while being converted are skipped silently, so
 * the view shows whatever could be built. ReferenceControlViewSettings holds the files-mode switch
 * and is read and written through LoadSettings and SaveSettings.
 */
using System;
using System.Collections.Generic;
using CalleFen.BackOffice.Helpers;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    public class ReferenceControlView : BaseControlView
    {
        public ReferenceControlViewSettings ViewSettings { get; private set; } = new ReferenceControlViewSettings();

        public override void LoadSettings(string settings)
        {
            if (string.IsNullOrEmpty(settings))
            {
                return;
            }
            ViewSettings = XmlHelper<ReferenceControlViewSettings>.Deserialize(settings);
        }

        public override string SaveSettings()
        {
            return XmlHelper<ReferenceControlViewSettings>.Serialize(ViewSettings);
        }

        public override string GetViewData(string controlValue)
        {
            // An empty or unparseable value returns null, while a valid list with no references
            // returns serialized empty content.
            var referenceListId = ConvertHelper.StringToGuid(controlValue) ?? Guid.Empty;
            if (referenceListId == Guid.Empty)
            {
                return null;
            }
            var referenceControlContent = new ReferenceControlContent();

            var refList = ObjectContext.GetObject<ReferenceList>(referenceListId);
            if (refList != null)
            {
                //Для перечитывания данных из БД
                ObjectContext.RefreshObject(ref refList);

                if (refList.References != null && refList.References.Count > 0)
                {
                    // Settings that were never loaded leave IsFilesMode false, which means card
                    // mode.
                    if (ViewSettings.IsFilesMode)
                    {
                        FillFileModeReferences(referenceControlContent, refList);
                    }
                    else
                    {
                        FillCardModeReferences(referenceControlContent, refList);
                    }
                }
            }
            return XmlHelper<ReferenceControlContent>.Serialize(referenceControlContent);
        }

        private void FillCardModeReferences(ReferenceControlContent referenceControlContent, ReferenceList referenceList)
        {
            var referenceListService = ObjectContext.GetService<IReferenceListService>();

            // Descriptions for the whole list come from one call; a reference missing from that
            // dictionary gets its description from the service one at a time.
            Dictionary<Guid, string> refsDescriptions = ReferencesHelper.GetReferencesDescriptions(ObjectContext, referenceList.GetObjectId());

            foreach (var reference in referenceList.References)
            {
                var referenceId = reference.GetObjectId();
                // A missing author or link type becomes an empty string instead of failing the
                // item.
                var author = reference.Author == null ? string.Empty : reference.Author.DisplayName;
                var type = reference.Type == null ? string.Empty : reference.Type.DisplayName;
                // Any exception while building an item drops only that reference.
                try
                {
                    string referenceDescription;
                    if (!refsDescriptions.TryGetValue(referenceId, out referenceDescription))
                    {
                        referenceDescription = referenceListService.GetReferenceDescription(reference);
                    }

                    var fileListItem = new ReferenceControlItem()
                    {
                        Id = referenceId,
                        CardId = reference.Card,
                        AuthorName = author,
                        CreationDate = reference.CreationDate,
                        LinkTypeName = type,
                        ReferenceDescription = referenceDescription
                    };

                    referenceControlContent.References.Add(fileListItem);
                }
                catch {}
            }
        }

        private void FillFileModeReferences(ReferenceControlContent referenceControlContent, ReferenceList referenceList)
        {
            // One creator serves every file, so the services are resolved once per call.
            var fileItemCreator = new FileControlItemCreator(ObjectContext);
            foreach (var reference in referenceList.References)
            {
                var author = reference.Author == null ? string.Empty : reference.Author.DisplayName;
                var type = reference.Type == null ? string.Empty : reference.Type.DisplayName;
                // Only references to document cards with a non-empty card Guid are expanded; other
                // references produce no items in files mode.
                if (reference.CardType == CardDocument.ID && reference.Card != Guid.Empty)
                {
                    var parentDocument = ObjectContext.GetObject<Document>(reference.Card);
                    if (parentDocument != null)
                    {
                        var parentCardName = string.Empty;
                        // The parent name falls back in order to the main info name, then the
                        // description, then the card type name with the creation date in general
                        // format; if all of these are missing, it stays empty.
                        if (parentDocument.MainInfo != null && !String.IsNullOrEmpty(parentDocument.MainInfo.Name))
                        {
                            parentCardName = parentDocument.MainInfo.Name;
                        }
                        else if (!String.IsNullOrEmpty(parentDocument.Description))
                        {
                            parentCardName = parentDocument.Description;
                        }
                        else if (parentDocument.CardType != null && parentDocument.CardType.DisplayName != null)
                        {
                            parentCardName = string.Format(Resources.ReferenceListViewFileItem_ParentCard, parentDocument.CardType.DisplayName, parentDocument.CreateDate.ToString("G"));
                        }
                        if (parentDocument.Files != null)
                        {
                            foreach (var file in parentDocument.Files)
                            {
                                // A failing file drops only that file, not the rest of the
                                // document.
                                try
                                {
                                    // Every file of the same reference gets the same Id, the
                                    // reference's object id, so the file itself is identified
                                    // through LinkedFileItem.
                                    var fileItem = new ReferenceControlItem()
                                    {
                                        Id = ObjectContext.GetObjectRef(reference).Id,
                                        CardId = reference.Card,
                                        AuthorName = author,
                                        CreationDate = reference.CreationDate,
                                        LinkTypeName = type,
                                        ParentCardName = parentCardName,
                                        ReferenceDescription = file.FileName,
                                        LinkedFileItem = fileItemCreator.CreateFileControlItem(file)
                                    };
                                    referenceControlContent.References.Add(fileItem);
                                }
                                catch {}
                            }
                        }
                    }
                }
            }
        }

        public override string SerializeData(object data)
        {
            if (data == null)
            {
                return null;
            }

            if (!(data is Guid))
            {
                // Non-Guid values are parsed from their ToString text, and text that is not a
                // valid Guid throws FormatException.
                data = new Guid(data.ToString());
            }

            // формат guid, используемый в events.xml
            return ConvertHelper.GuidToString((Guid) data);
        }

        public override object DeserializeData(string data)
        {
            return ConvertHelper.StringToGuid(data);
        }

        /// <summary>
        /// Null or empty text gives null rather than an empty content object.
        /// </summary>
        public static ReferenceControlContent DeserializeViewData(string viewData)
        {
            if (string.IsNullOrEmpty(viewData))
            {
                return null;
            }

            return XmlHelper<ReferenceControlContent>.Deserialize(viewData);
        }
    }

    /// <summary>
    /// When false, each reference is shown as one card item; when true, each file of each
    /// referenced document is shown as its own item.
    /// </summary>
    [Serializable]
    public class ReferenceControlViewSettings
    {
        public bool IsFilesMode { get; set; }
    }
}
