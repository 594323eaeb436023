/*
 * Keeps lists of references to cards, folders or URLs, where each list is itself a card linked
 * from a parent card through a primary-section field with the alias ReferenceList.
 * TryGetReferenceListFromCard finds, or optionally creates, the list for a card, and
 * RemoveReference reuses it to reach the list on the other side of a link. Each CreateReference
 * overload fills a new reference, stamps it with the current employee and local time, appends it
 * and saves the whole list at once. Removal saves the list and then, for link types that have an
 * opposite, removes the matching back reference from the target card's list when the user may
 * write to that list. Session and helper services are looked up from Context on every access and
 * are not cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using FieldType = CalleFen.Platform.ObjectManager.Metadata.FieldType;
using ObjectState = CalleFen.Platform.ObjectManager.ObjectState;
using SectionType = CalleFen.Platform.ObjectManager.Metadata.SectionType;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.SystemCards.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
    /// <summary>
    /// Every method works through Context: objects are added, loaded, saved and resolved to ids
    /// there, so all lists and references handled here belong to that context.
    /// </summary>
    internal sealed class ReferenceListService : ContextService, IReferenceListService
    {
        #region Implementation of IReferenceListService

        /// <summary>
        /// Создаёт список на текущем контексте.
        /// </summary>
        /// <returns>Cписок.</returns>
        public ReferenceList CreateReferenceList()
        {
            // The new list is only registered with the context. Unlike the CreateReference
            // methods, nothing is saved here.
            var references = new ReferenceList();
            Context.AddObject(references);
            return references;
        }

        /// <summary>
        /// Извлекает список ссылок с карточки. Если список не существует, создаёт его.
        /// </summary>
        /// <param name="cardId">Id карточки.</param>
        /// <param name="createNew">Создавать ли пустой список, если он не существует.</param>
        /// <param name="referenceList">Cписок.</param>
        /// <returns>True, если получилось получить список.</returns>
        public bool TryGetReferenceListFromCard(Guid cardId, bool createNew, out ReferenceList referenceList)
        {
            bool result = false;
            // found stops the outer section loop once the matching field has been seen, even when
            // no list was returned. result alone says whether referenceList was assigned.
            bool found = false;
            referenceList = null;
            var session = UserSession;
            // Cards that are not in the Normal state are not inspected, so the method returns
            // false with a null list.
            if (session.CardManager.GetCardState(cardId) == ObjectState.Normal)
            {
                var main = session.CardManager.GetCardData(cardId);
                foreach (var section in main.Sections.Where(item => item.Type.Type == SectionType.Primary))
                {
                    foreach (var field in section.Fields)
                    {
                        // A field counts only if all four checks pass: alias ReferenceList in any
                        // letter case, data type RefCardId, a linked card type that is present,
                        // and a linked type equal to CardReferenceList.ID. Any other field is
                        // skipped.
                        if (!field.Alias.Equals(ReferenceListFieldAlias, StringComparison.OrdinalIgnoreCase) ||
                            field.DataType != FieldType.RefCardId || field.Type.LinkedCardType == null ||
                            field.Type.LinkedCardType.Id != CardReferenceList.ID)
                        {
                            continue;
                        }
                        found = true;
                        // When the section already has rows, only the first row is read or
                        // written.
                        if (section.Rows.Count > 0)
                        {

                            // A null value in the row is treated the same as an empty Guid.
                            Guid referenceListId = section.FirstRow.GetGuid(ReferenceListFieldAlias) ?? Guid.Empty;
                            if (referenceListId != Guid.Empty)
                            {
                                referenceList = Context.GetObject<ReferenceList>(referenceListId);
                                result = true;
                                break;
                            }
                            // The row exists but holds no list id. With createNew false the method
                            // stops here and returns false, and found still ends the outer loop.
                            if (!createNew)
                            {
                                break;
                            }
                            // A new list card is created and its id is written into the existing
                            // first row. The list object is then loaded from the context by that
                            // id.
                            var linkCardData = session.CardManager.CreateCardData(CardReferenceList.ID);
                            section.FirstRow.SetGuid(ReferenceListFieldAlias, linkCardData.Id);
                            referenceList = Context.GetObject<ReferenceList>(linkCardData.Id);
                            result = true;
                            break;
                        }

                        // The section has no rows. Without createNew the search ends with false.
                        if (!createNew)
                        {
                            break;
                        }
                        // Example: a primary section with the matching field but zero rows, called
                        // with createNew true. A list card is created, a new row receives its id,
                        // and the method returns true with that list.
                        var cardData = session.CardManager.CreateCardData(CardReferenceList.ID);
                        section.CreateRow().SetGuid(ReferenceListFieldAlias, cardData.Id);
                        referenceList = Context.GetObject<ReferenceList>(cardData.Id);
                        result = true;
                        break;
                    }
                    if (found)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Resolved from the context on each use. CreateReference calls it twice, once for the
        /// state check and once to read the card description.
        /// </summary>
        private UserSession UserSession
        {
            get { return Context.GetService<UserSession>(); }
        }

        private IStaffService StaffService
        {
            get { return Context.GetService<IStaffService>(); }
        }

        private ILinkService LinkService
        {
            get { return Context.GetService<ILinkService>(); }
        }

        private ILogService LogService
        {
            get { return Context.GetService<ILogService>(); }
        }

        /// <summary>
        /// Used both to recognise the field in the section metadata and to read or write its value
        /// in a row.
        /// </summary>
        private const string ReferenceListFieldAlias = "ReferenceList";


        /// <summary>
        /// Создаёт ссылку из переданных данных.
        /// </summary>
        /// <param name="referenceList">Cписок ссылок.</param>
        /// <param name="linkType">Тип ссылки.</param>
        /// <param name="cardId">Каточка, на которую создаётся ссылка.</param>
        /// <param name="cardTypeId">Тип карточки.</param>
        /// <param name="hardlink">Признак того, что ссылка hardlink.</param>
        /// <returns>Ссылка.</returns>
        public ReferenceListReference CreateReference(ReferenceList referenceList, LinksLinkType linkType, Guid cardId, Guid cardTypeId, bool hardlink)
        {
            if (referenceList == null)
            {
                throw Error.ArgumentNull("referenceList");
            }
            // The target card must be in the Normal state. Otherwise an argument-out-of-range
            // error is raised for cardId.
            if (UserSession.CardManager.GetCardState(cardId) != ObjectState.Normal)
            {
                throw Error.ArgumentOutOfRange("cardId", cardId);
            }
            // CardHardlink repeats cardId only when hardlink is true and is Guid.Empty otherwise.
            // CardDescription is copied from the card data now, so later edits to the card do not
            // change it. CreationDate is local time.
            var reference = new ReferenceListReference
                                {
                                    Author = StaffService.GetCurrentEmployee(),
                                    Card = cardId,
                                    CardType = cardTypeId,
                                    CardHardlink = hardlink ? cardId : Guid.Empty,
                                    CardDescription = UserSession.CardManager.GetCardData(cardId).Description,
                                    CreationDate = DateTime.Now,
                                    Type = linkType
                                };
            // The reference is added and the whole list is saved straight away, so every overload
            // persists the list on each call.
            referenceList.References.Add(reference);
            Context.SaveObject(referenceList);
            return reference;
        }

        /// <summary>
        /// Создаёт ссылку из переданных данных.
        /// </summary>
        /// <param name="referenceList">Cписок ссылок.</param>
        /// <param name="linkType">Тип ссылки.</param>
        /// <param name="cardObject">Каточка, на которую создаётся ссылка.</param>
        /// <param name="cardDescription">Описание ссылки.</param>
        /// <param name="hardlink">Признак того, что ссылка hardlink.</param>
        /// <returns>Ссылка.</returns>
        public ReferenceListReference CreateReference(ReferenceList referenceList, LinksLinkType linkType, BaseCard cardObject, String cardDescription, bool hardlink)
        {
            // Unlike the id-based overload, this one does not check the card state. The card id
            // comes from the context's object reference, and the description is taken from the
            // caller as given.
            if (referenceList == null)
            {
                throw Error.ArgumentNull("referenceList");
            }
            if (cardObject == null)
            {
                throw Error.ArgumentNull("cardObject");
            }
            var reference = new ReferenceListReference
                                {
                                    Author = StaffService.GetCurrentEmployee(),
                                    Card = Context.GetObjectRef(cardObject).Id,
                                    CardType = cardObject.CardType.Id,
                                    CardHardlink = hardlink ? Context.GetObjectRef(cardObject).Id : Guid.Empty,
                                    CardDescription = cardDescription,
                                    CreationDate = DateTime.Now,
                                    Type = linkType
                                };
            referenceList.References.Add(reference);
            Context.SaveObject(referenceList);
            return reference;
        }

        /// <summary>
        /// Создаёт ссылку из переданных данных.
        /// </summary>
        /// <param name="referenceList">Cписок ссылок.</param>
        /// <param name="linkType">Тип ссылки.</param>
        /// <param name="foldersFolder">Папка, на которую создаётся ссылка.</param>
        /// <returns>Ссылка.</returns>
        public ReferenceListReference CreateReference(ReferenceList referenceList, LinksLinkType linkType, FoldersFolder foldersFolder)
        {
            if (referenceList == null)
            {
                throw Error.ArgumentNull("referenceList");
            }
            if (foldersFolder == null)
            {
                throw Error.ArgumentNull("foldersFolder");
            }
            // Only Folder identifies the target here. The card fields and URL are not assigned.
            var reference = new ReferenceListReference
                                {
                                    Author = StaffService.GetCurrentEmployee(),
                                    Folder = foldersFolder,
                                    CreationDate = DateTime.Now,
                                    Type = linkType
                                };
            referenceList.References.Add(reference);
            Context.SaveObject(referenceList);
            return reference;
        }


        /// <summary>
        /// Создаёт ссылку из переданных данных.
        /// </summary>
        /// <param name="referenceList">Cписок ссылок.</param>
        /// <param name="linkType">Тип ссылки.</param>
        /// <param name="url">URL, на который создаётся ссылка.</param>
        /// <returns>Ссылка.</returns>
        public ReferenceListReference CreateReference(ReferenceList referenceList, LinksLinkType linkType, String url)
        {
            if (referenceList == null)
            {
                throw Error.ArgumentNull("referenceList");
            }
            // A null or empty URL is rejected with an out-of-range error, not a null-argument
            // error.
            if (string.IsNullOrEmpty(url))
            {
                throw Error.ArgumentOutOfRange("url", url);
            }
            var reference = new ReferenceListReference
                                {
                                    Author = StaffService.GetCurrentEmployee(),
                                    URL = url,
                                    CreationDate = DateTime.Now,
                                    Type = linkType
                                };
            referenceList.References.Add(reference);
            Context.SaveObject(referenceList);
            return reference;
        }

        /// <summary>
        /// Создаёт ссылку из другой ссылки.
        /// </summary>
        /// <param name="referenceList">Cписок ссылок.</param>
        /// <param name="reference">Ссылка.</param>
        /// <returns>Ссылка.</returns>
        public ReferenceListReference CreateReferenceFromReference(ReferenceList referenceList, ReferenceListReference reference)
        {
            if (referenceList == null)
            {
                throw Error.ArgumentNull("referenceList");
            }
            if (reference == null)
            {
                throw Error.ArgumentNull("reference");
            }
            // All listed fields are copied, including Author and CreationDate. The copy keeps the
            // original author and time instead of the current employee and now.
            var newReference = new ReferenceListReference
                                {
                                    Author = reference.Author,
                                    Card = reference.Card,
                                    CardDescription = reference.CardDescription,
                                    CardHardlink = reference.CardHardlink,
                                    CardType = reference.CardType,
                                    CreationDate = reference.CreationDate,
                                    Folder = reference.Folder,
                                    LinkDescription = reference.LinkDescription,
                                    Type = reference.Type,
                                    URL = reference.URL
                                };
            referenceList.References.Add(newReference);
            Context.SaveObject(referenceList);
            return newReference;
        }

        /// <summary>
        /// Удаляет ссылку из списка ссылок.
        /// </summary>
        /// <param name="referenceList">Список ссылок.</param>
        /// <param name="reference">Удаляемая ссылка.</param>
        /// <returns>True, если удаление прошло успешно.</returns>
        [Obsolete("Use RemoveReference method with parentCard parameter.")]
        public bool RemoveReference(ReferenceList referenceList, ReferenceListReference reference)
        {
            // Passes a null parentCard. The private overload then skips the opposite-reference
            // search, so in practice only this list is changed.
            return RemoveReference(null, referenceList, reference, removeOppositeLink: true);
        }

        /// <summary>
        /// Удаляет ссылку из списка ссылок.
        /// </summary>
        /// <param name="parentCard">Карточка, ссылку на которую удаляем.</param>
        /// <param name="referenceList">Список ссылок.</param>
        /// <param name="reference">Удаляемая ссылка.</param>
        /// <returns>True, если удаление прошло успешно.</returns>
        public bool RemoveReference(BaseCard parentCard, ReferenceList referenceList, ReferenceListReference reference)
        {
            // Requests removal of the opposite reference. The private overload reaches it only
            // when a parent card is supplied.
            return RemoveReference(parentCard, referenceList, reference, removeOppositeLink: true);
        }

        /// <summary>
        /// Возвращает текстовое описание ссылки, исходя из того куда она указывает (папка, карточка, сайт...)
        /// </summary>
        /// <param name="reference">Ссылка.</param>
        /// <returns>Описание.</returns>
        public string GetReferenceDescription(ReferenceListReference reference)
        {
            // Branches are checked in order: card, then folder, then URL. A reference that has
            // none of these gets an empty string.
            string result = string.Empty;
            if (reference.Card != Guid.Empty)
            {
                string description = reference.CardDescription;
                if (string.IsNullOrEmpty(description))
                {
                    // Example: a card reference with an empty CardDescription whose CardType is
                    // not known to the metadata provider. The text becomes the ObjectCard format
                    // filled with the UnknownCardType resource.
                    Card cardType = Context.GetService<IMetadataProvider>().GetCard(reference.CardType);
                    if (cardType != null)
                    {
                        description = cardType.DisplayName.ToString();
                    }
                    else
                    {
                        description = Resources.ReferenceListService_UnknownCardType;
                    }
                }
                result = string.Format(Resources.ReferenceListService_ObjectCard, description);
            }
            else if (reference.Folder != null)
            {
                result = string.Format(Resources.ReferenceListService_ObjectFolder, reference.Folder.Name);
            }
            else if (!string.IsNullOrEmpty(reference.URL))
            {
                result = string.Format(Resources.ReferenceListService_ObjectUrl, reference.URL);
            }
            return result;
        }

        #endregion

        #region Other

        /// <summary>
        /// removeOppositeLink is false only in the recursive call below. This keeps the cleanup of
        /// the back reference from trying to clean up the first side again.
        /// </summary>
        private bool RemoveReference(BaseCard parentCard, ReferenceList referenceList, ReferenceListReference reference, bool removeOppositeLink)
        {
            if (referenceList == null)
            {
                throw Error.ArgumentNull("referenceList");
            }
            if (reference == null)
            {
                throw Error.ArgumentNull("reference");
            }


            // The list is saved even when the reference was not in it and Remove returned false.
            bool result = referenceList.References.Remove(reference);

            Context.SaveObject(referenceList);

            // The opposite side is processed only for a typed reference that points to a card,
            // since the target card is where the other list lives.
            if (removeOppositeLink && reference.Type != null && reference.Card != Guid.Empty)
            {
                LinksLinkType oppositeLinkType = LinkService.FindOppositeLink(reference.Type);
                if (oppositeLinkType != null)
                {
                    ReferenceList referenceList2 = null;
                    // createNew is false, so deleting a link never creates a list on the target
                    // card.
                    if (TryGetReferenceListFromCard(reference.Card, false, out referenceList2))
                    {
                        // Requires the WriteData right on the target list. When it is missing, the
                        // opposite reference is left in place and the list id is only written to
                        // the trace.
                        if (CanModifyReferenceList(Context, referenceList2))
                        {
                            // Without a parent card the back reference cannot be identified, so
                            // nothing more is done.
                            if (parentCard != null)
                            {
                                Guid parentCardId = Context.GetObjectRef(parentCard).Id;
                                // Link types are compared by their context object ids, not by
                                // instance. The back reference must also point to the parent
                                // card's id, and only the first match is removed.
                                ReferenceListReference oppositeReference = referenceList2.References.FirstOrDefault(
                                    item => item.Type != null && Context.GetObjectRef(item.Type).Id == Context.GetObjectRef(oppositeLinkType).Id
                                            && item.Card != Guid.Empty && item.Card == parentCardId);
                                if (oppositeReference != null)
                                {
                                    // The target card becomes the parent for the recursive
                                    // removal, which passes false so it does not come back to this
                                    // list.
                                    var card = Context.GetObject<BaseCard>(reference.Card);
                                    RemoveReference(card, referenceList2, oppositeReference, removeOppositeLink: false);

                                    // The target list is saved again after the recursive call has
                                    // already saved it.
                                    Context.SaveObject(referenceList2);

                                    // Returns whether the reference was removed from the first
                                    // list, not the outcome on the opposite side.
                                    return result;
                                }
                            }
                        }
                        else
                        {
                            Guid referenceListId = Context.GetObjectRef(referenceList2).Id;
                            Trace.WriteLine(string.Format(Resources.ReferenceListService_CanNotDeleteOppositeLink, referenceListId));
                        }
                    }
                }
            }

            return result;
        }

        private static bool CanModifyReferenceList(ObjectContext context, ReferenceList referenceList)
        {
            // The check is made against the list object's own id, using the card security type and
            // the WriteData right cast to int.
            return context.GetService<UserSession>().AccessManager.AccessCheck(SecureObjectType.Card, context.GetObjectRef(referenceList).Id, Guid.Empty, (int)CardDataRights.WriteData);
        }

        #endregion
    }
}
