/*
 * Keeps a tree of item types under one BaseUniversal object, which is fetched from the context by
 * RefBaseUniversal.ID. Item types nest through their ItemTypes collections, and each type holds
 * Items and ViewFields. Add, move, copy and delete operations put data into the root collection
 * when the target is null, and into the target's own collection otherwise. CanMoveItemType and
 * CanCopyItemType walk parent chains with ObjectsEquals so that a type cannot be placed under its
 * own descendants. The card kind of an item is inherited from the nearest ancestor type that
 * specifies one, and OpenOrCreateItemCard uses it to set up the item's card. Field paths are
 * resolved through the metadata provider, and values are turned into display strings by a helper
 * service, or by a local fallback when that service is absent.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.Helpers;
using CalleFen.Platform;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;
using ObjectState = CalleFen.Platform.ObjectModel.ObjectState;
using CalleFen.Platform.Security.AccessControl;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	internal sealed class BaseUniversalService : ContextService, IBaseUniversalService
	{
		/// <summary>
		/// Fetched from the context on every access and never cached here, so each call to the root
		/// collection goes back through Context.GetObject.
		/// </summary>
		private BaseUniversal BaseUniversal
		{
			get
			{
				return this.Context.GetObject<BaseUniversal>(RefBaseUniversal.ID);
			}
		}

		private IMetadataProvider MetadataProvider
		{
			get
			{
				return this.Context.GetService<IMetadataProvider>();
			}
		}

		private IObjectStateService StateService
		{
			get
			{
				return this.Context.GetService<IObjectStateService>();
			}
		}

		/// <summary>
		/// A null parent places the new type at root level. Otherwise the child gets an explicit
		/// ItemKind copied from the kind resolved up the parent's chain, so it no longer depends on
		/// inheritance after it is moved or copied.
		/// </summary>
		public BaseUniversalItemType AddNewItemType(BaseUniversalItemType parentItemType)
		{
			BaseUniversalItemType newItemType = new BaseUniversalItemType();
			if (parentItemType == null)
			{
				this.BaseUniversal.ItemTypes.Add(newItemType);
			}
			else
			{
				// Устанавливается тип подбираемых карточек, т.к. при копировании
				// элементов с одного типа на другой отображение полей элементов
				// разных типов может быть неодежно
				newItemType.ItemKind = this.GetItemTypeCardKind(parentItemType);
				parentItemType.ItemTypes.Add(newItemType);
			}
			return newItemType;
		}

		/// <summary>
		/// Gives false for a move that would change nothing or would create a cycle. A root type
		/// moved to null gives false, as does a target that is already the parent or is the moved
		/// type itself. Example: with the chain A→B→C, moving A under C gives false, because the
		/// walk from C finds that B's parent is A.
		/// </summary>
		public bool CanMoveItemType(BaseUniversalItemType movedItemType, BaseUniversalItemType targetItemType)
		{
			if (movedItemType == null)
				throw Error.ArgumentNull("movedItemType");
			if (targetItemType == null && movedItemType.ParentItemType == null)
				return false;
			if (ObjectsEquals(targetItemType, movedItemType.ParentItemType))
				return false;
			if (ObjectsEquals(targetItemType, movedItemType))
				return false;
			// The target itself was checked above, so this loop only tests the parents of each
			// ancestor, up to the root.
			while (targetItemType != null)
			{
				if (ObjectsEquals(targetItemType.ParentItemType, movedItemType))
					return false;
				targetItemType = targetItemType.ParentItemType;
			}
			return true;
		}

		public bool CanCopyItemType(BaseUniversalItemType copiedItemType, BaseUniversalItemType targetItemType)
		{
			if (copiedItemType == null)
				throw Error.ArgumentNull("copiedItemType");
			// Rejects only when copiedItemType is an ancestor of targetItemType. Example: with
			// A→B→C, copying A into C stops at B, whose parent is A, and gives false. Copying C
			// into A gives true. A null target gives true at once.
			for (BaseUniversalItemType type = targetItemType; type != null; type = type.ParentItemType)
			{
				if (ObjectsEquals(type.ParentItemType, copiedItemType))
					return false;
			}
			return true;
		}

		public BaseUniversalItemType CopyItemType(BaseUniversalItemType copiedItemType, BaseUniversalItemType targetItemType)
		{
			if (copiedItemType == null)
				throw Error.ArgumentNull("copiedItemType");
			// A forbidden copy returns null instead of throwing, so callers must check the result.
			if (!this.CanCopyItemType(copiedItemType, targetItemType))
				return null;

			// The callback passed to CopyObject is empty, so no extra change is made to the copy
			// here.
			var target = (targetItemType == null ? this.BaseUniversal.ItemTypes : targetItemType.ItemTypes);
			return this.Context.CopyObject<BaseUniversalItemType>(copiedItemType, target,
				(type) =>
				{
				});
		}

		public void DeleteItemType(BaseUniversalItemType itemType)
		{
			if (itemType == null)
				throw Error.ArgumentNull("itemType");
			// The owning collection is found through ObjectHelper.GetParent. A type without such a
			// parent, or one not contained in it, is left as it is without an error.
			var parent = ObjectHelper.GetParent<ObjectCollection<BaseUniversalItemType>>(itemType);
			if (parent != null)
				if (parent.Contains(itemType))
					parent.Remove(itemType);
		}

		/// <summary>
		/// No null checks: a null itemType throws NullReferenceException when ViewFields is read.
		/// </summary>
		public void DeleteViewField(BaseUniversalItemTypeViewField viewField, BaseUniversalItemType itemType)
		{
			itemType.ViewFields.Remove(viewField);
        }

		public BaseUniversalItemType FindItemTypeWithSameName(string searchedName, BaseUniversalItemType targetItemType)
		{
			if (searchedName == null)
				throw Error.ArgumentNull("searchedName");

			// Name and parent id are combined with AND, so only same-named types under the given
			// parent match. A null target sends Guid.Empty as the ParentTreeRowID value.
			var query = new QueryObject(BaseUniversalItemType.NameProperty.Name, searchedName);
			query.Operation = QueryOperation.AND;
			query.AddCriterion("ParentTreeRowID", 
				targetItemType == null ? Guid.Empty : this.Context.GetObjectRef<BaseUniversalItemType>(targetItemType).Id);

			return this.Context.FindObject<BaseUniversalItemType>(query);
		}

		/// <summary>
		/// Recurses up the chain and returns the first explicitly specified ItemKind, or null when
		/// no ancestor has one. Example: root (none) → B (kind K) → C (none) gives K for C.
		/// </summary>
		public KindsCardKind GetItemTypeCardKind(BaseUniversalItemType itemType)
		{
			if (itemType.ItemKindSpecified)
				return itemType.ItemKind;

			if (itemType.ParentItemType == null)
				return null;

			return this.GetItemTypeCardKind(itemType.ParentItemType);
		}

		/// <summary>
		/// Returns false, without moving, whenever CanMoveItemType rejects the move. A null target
		/// moves the type to the root collection.
		/// </summary>
		public bool MoveItemType(BaseUniversalItemType movedItemType, BaseUniversalItemType targetItemType)
		{
			if (movedItemType == null)
				throw Error.ArgumentNull("movedItemType");

			if (!this.CanMoveItemType(movedItemType, targetItemType))
				return false;

			var target = (targetItemType == null ? this.BaseUniversal.ItemTypes : targetItemType.ItemTypes);
			this.Context.MoveObject<BaseUniversalItemType>(movedItemType, target);

			return true;
		}

		/// <summary>
		/// An item already in the type's Items gives null, so a duplicate add can be told apart
		/// from a successful one, which returns the same instance.
		/// </summary>
		public BaseUniversalItem AddItem(BaseUniversalItemType itemType, BaseUniversalItem item)
		{
			if (itemType == null)
				throw Error.ArgumentNull("itemType");
			if (item == null)
				throw Error.ArgumentNull("item");

			if (itemType.Items.Contains(item))
				return null;

			itemType.Items.Add(item);

			return item;
		}

		public BaseUniversalItem AddNewItem(BaseUniversalItemType itemType)
		{
			if (itemType == null)
				throw Error.ArgumentNull("itemType");

			var newItem = new BaseUniversalItem();
			itemType.Items.Add(newItem);
			return newItem;
		}

		public BaseUniversalItem CopyItem(BaseUniversalItem copiedItem, BaseUniversalItemType targetItemType)
		{
			if (copiedItem == null)
				throw Error.ArgumentNull("copiedItem");
			if (targetItemType == null)
				throw Error.ArgumentNull("targetItemType");

			var target = targetItemType.Items;
			return this.Context.CopyObject<BaseUniversalItem>(copiedItem, target,
				(item) =>
				{
				});
		}

		public void DeleteItem(BaseUniversalItem item)
		{
			if (item == null)
				throw Error.ArgumentNull("item");

			// Relies on ParentItemType being set. An item that was never added to a type throws
			// here.
			item.ParentItemType.Items.Remove(item);
		}

		public BaseUniversalItem FindItemWithSameName(string searchedName, BaseUniversalItemType targetItemType)
		{
			if (searchedName == null)
				throw Error.ArgumentNull("searchedName");

			if (targetItemType == null)
				throw Error.ArgumentNull("targetItemType");

			// Works like FindItemTypeWithSameName, but the parent criterion is ParentRowID and the
			// target is required.
			var query = new QueryObject(BaseUniversalItem.NameProperty.Name, searchedName);
			query.Operation = QueryOperation.AND;
			query.AddCriterion("ParentRowID",
				targetItemType == null ? Guid.Empty : this.Context.GetObjectRef<BaseUniversalItemType>(targetItemType).Id);

			return this.Context.FindObject<BaseUniversalItem>(query);
		}

		public void MoveItem(BaseUniversalItem movedItem, BaseUniversalItemType targetItemType)
		{
			if (movedItem == null)
				throw Error.ArgumentNull("movedItem");
			if (targetItemType == null)
				throw Error.ArgumentNull("targetItemType");

			this.Context.MoveObject<BaseUniversalItem>(movedItem, targetItemType.Items);
		}

		/// <summary>
		/// Items are moved one at a time. An exception from one item, such as a null entry, stops
		/// the loop and leaves the earlier moves in place. A null sequence throws in foreach.
		/// </summary>
		public void MoveItems(IEnumerable<BaseUniversalItem> movedItems, BaseUniversalItemType targetItemType)
		{
			foreach (var item in movedItems)
				this.MoveItem(item, targetItemType);
		}

		/// <summary>
		/// Returns null when no type in the parent chain specifies a kind. An existing card has its
		/// kind overwritten and its state reset. A new card is created only when the item is
		/// attached or the access check passes. Otherwise ItemCard stays null and that null is
		/// returned.
		/// </summary>
		public BaseUniversalItemCard OpenOrCreateItemCard(BaseUniversalItem item)
		{
			if (item == null)
				throw Error.ArgumentNull("item");

			KindsCardKind cardKind = null;

			// значение ItemType.ItemKind будет равно null, если тип элементов
			// наследуется от родительского, который может не иметь значения ItemKind
			BaseUniversalItemType itemType = item.ParentItemType;
			// The same lookup as GetItemTypeCardKind, done as a loop that starts from the item's
			// own type.
			while (itemType != null)
			{
				if (itemType.ItemKindSpecified)
				{
					cardKind = itemType.ItemKind;
					break;
				}
				itemType = itemType.ParentItemType;
			}

			if (cardKind != null)
			{
				// When no preferred setting exists, the kind is still set but the card's State is
				// left unchanged.
				var cardKindSettings = this.Context.GetService<IStateService>().GetPreferredCardKindSetting(cardKind);

				if (item.ItemCard != null)
				{
					item.ItemCard.SystemInfo.CardKind = cardKind;
					if (cardKindSettings != null)
					{
						item.ItemCard.SystemInfo.State = cardKindSettings.FirstState;
					}
				}
				else
				{
					ObjectState state = ServiceUtil.GetService<IObjectStateService>(Context).GetObjectState(item);
					Guid itemRef = Context.GetObjectRef(item).Id;
					UserSession userSession = ServiceUtil.GetService<UserSession>(Context);
					//Если объект на сервере, то проверяем права на создание, если на клиенте, то - нет
					if ((state.Flags & ObjectStateFlags.Attached) == ObjectStateFlags.Attached ||
						userSession.AccessManager.AccessCheck(SecureObjectType.Card, itemRef, RefBaseUniversal.Items.ID, 2))
					{
						// The card is added to the context and saved before it is linked to the
						// item. Its kind and state are set after linking, and AcceptChanges is
						// then called on the context.
						BaseUniversalItemCard card = new BaseUniversalItemCard();
						Context.AddObject(card);
						Context.SaveObject(card);
						item.ItemCard = card;
						item.ItemCard.SystemInfo.CardKind = cardKind;
						if (cardKindSettings != null)
						{
							item.ItemCard.SystemInfo.State = cardKindSettings.FirstState;
						}
						Context.AcceptChanges();
					}
				}


				return item.ItemCard;
			}
			return null;
		}

		/// <summary>
		/// Stores only field.Id, so a null field throws. The caller-supplied fieldName is kept as
		/// the path that GetItemSectionField later parses.
		/// </summary>
		public BaseUniversalItemTypeViewField AddNewViewField(string fieldName, SectionField field, BaseUniversalItemType itemType)
		{
			BaseUniversalItemTypeViewField viewField = new BaseUniversalItemTypeViewField();
			viewField.FieldName = fieldName;
			viewField.SectionField = field.Id;
			itemType.ViewFields.Add(viewField);
			return viewField;
		}

        /// <summary>
        /// A null view field or an empty path gives null. A single segment is a field name in the
        /// Items section. With more segments, the second-to-last is a section GUID and the last is
        /// the field name. Example: "a/b/c" looks up section new Guid("b") and then field "c". A
        /// segment that is not a GUID throws FormatException.
        /// </summary>
        public SectionField GetItemSectionField(BaseUniversalItemTypeViewField viewField)
        {
            var path = viewField?.FieldName;
            if (!string.IsNullOrEmpty(path))
            {
				var s = path.Split('/');
				if (s.Length == 1)
				{
					return this.MetadataProvider.GetSection(RefBaseUniversal.Items.ID).FindField(s[0]);
				}
				if (s.Length > 1)
				{
					var section = this.MetadataProvider.GetSection(new Guid(s[s.Length - 2]));
					if (section != null)
						return section.FindField(s[s.Length - 1]);
				}
			}
            return null;
        }

        /// <summary>
        /// One segment returns the SectionField itself. More segments return the field's value from
        /// the card, with the section GUID taken from the second segment. That card section must
        /// hold exactly one row, or the result is null.
        /// </summary>
        public object GetItemSectionField(string path, BaseUniversalItemCard card)
		{
			var s = path.Split('/');
			if (s.Length == 1)
			{
				return this.MetadataProvider.GetSection(RefBaseUniversal.Items.ID).FindField(s[0]);
			}
			if (s.Length > 1)
			{
				var rows = card.GetSection(new Guid(s[1]));
				if (rows == null || rows.Count != 1)
					return null;

				var baseRow = rows[0] as BaseCardSectionRow;
				if (baseRow == null)
					return null;

				var section = this.MetadataProvider.GetSection(new Guid(s[1]));
				if (section == null)
					return null;

				var field = section.FindField(s[s.Length - 1]);
				if (field == null)
					return null;

                // The raw row value is returned unless the field type calls for a lookup below.
                var value = baseRow[field.Name];

                // Reference-to-row fields need both a linked card type and a linked section. A
                // missing link or an unparsable id gives an empty string, and any exception during
                // the lookup gives Resources.Common_ValueUnavailable.
                if (field.FieldType == FieldType.RefId)
                {
                    if (field.LinkedCardTypeId == System.Guid.Empty || field.LinkedSectionId == System.Guid.Empty)
                        return string.Empty;
                    var guid = GetGuid(value);
                    if (guid == System.Guid.Empty)
                        return string.Empty;
                    UserSession userSession = this.Context.GetService<UserSession>();
                    try
                    {
                        var cardData = userSession.CardManager.GetCardData(field.LinkedCardTypeId, false);
                        if (cardData.Sections.Contains(field.LinkedSectionId))
                        {
                            var rd = cardData.Sections[field.LinkedSectionId];
                            return GetDisplayString(rd.GetRow(guid));
                        }
                    }
                    catch { }
                    return Resources.Common_ValueUnavailable;
                }
                // Reference-to-card fields show the description of the referenced card. Failures
                // are handled as in the RefId case.
                if (field.FieldType == FieldType.RefCardId)
                {
                    var guid = GetGuid(value);
                    if (guid == System.Guid.Empty)
                        return string.Empty;

                    UserSession userSession = this.Context.GetService<UserSession>();
                    try
                    {
                        return GetDisplayString(userSession.CardManager.GetCardData(guid, false));
                    }
                    catch { }
                    return Resources.Common_ValueUnavailable;
                }
                // An int value is matched against EnumValues and shown by name. A value with no
                // match, a non-int value or a failure returns the raw value.
                if (field.FieldType == FieldType.Enum)
                {
                    try
                    {
                        if (value != null && value is int)
                        {
                            int enumNumericValue = (int)value;
                            var v = field.EnumValues.FirstOrDefault(x => x.Value == enumNumericValue);

                            if (v != null)
                                return GetDisplayString(v);
                        }
                    }
                    catch { }
                    return value;
                }
                return value;


			}
			return null;
		}


        /// <summary>
        /// Prefers IObjectInfoHelperService when the context has one, and otherwise falls back to
        /// GetDisplayStringCore.
        /// </summary>
        private string GetDisplayString(object source)
        {
            if (Context == null)
            {
                return GetDisplayStringCore(source);
            }

            IObjectInfoHelperService helperService = Context.GetService<IObjectInfoHelperService>();
            if (helperService == null)
            {
                return GetDisplayStringCore(source);
            }

            return helperService.GetDisplayString(new[] { source });
        }

        /// <summary>
        /// Handles CardData, RowData, FieldEnumValue and CardNamedObject, tried in that order. Any
        /// other type throws NotImplementedException, and a null source throws
        /// NullReferenceException from GetType.
        /// </summary>
        private string GetDisplayStringCore(object source)
        {
            CardData cd = source as CardData;
            if (cd != null)
            {
                return cd.Description;
            }

            RowData rd = source as RowData;
            if (rd != null)
            {
                return rd.DisplayString;
            }

            FieldEnumValue fev = source as FieldEnumValue;
            if (fev != null)
            {
                return LocalizationHelper.GetDisplayString(fev);
            }

            CardNamedObject cno = source as CardNamedObject;
            if (cno != null)
            {
                return LocalizationHelper.GetDisplayString(cno);
            }

            throw new NotImplementedException("Can not get display string for type \"" + source.GetType() + "\"");
        }

		public string GetFieldDisplayName(SectionField field)
		{
			if (field == null)
				throw Error.ArgumentNull("field");

			return this.GetDisplayString(field);
		}

		private bool NeedLock<T>(T obj) where T : ObjectBase
		{
			if ((this.StateService.GetObjectState(obj).Flags & ObjectStateFlags.Attached) != 0)
				return false;

			return true;
		}

		/// <summary>
		/// Compares by object reference Id rather than by instance. Two nulls count as equal, and
		/// one null against a non-null counts as unequal.
		/// </summary>
		private bool ObjectsEquals<T>(T obj1, T obj2) where T : ObjectBase
		{
			if (obj1 == null && obj2 == null)
				return true;
			if (obj1 == null || obj2 == null)
				return false;

			return (this.Context.GetObjectRef<T>(obj1).Id == this.Context.GetObjectRef<T>(obj2).Id);
		}

		/// <summary>
		/// A boxed Guid is returned as is. A non-empty string is parsed, and a parse failure gives
		/// Guid.Empty. Null, empty strings and every other type also give Guid.Empty.
		/// </summary>
		private static Guid GetGuid(object value)
		{
			if (value is Guid)
				return (Guid)value;
			if (!(value is string) || string.IsNullOrEmpty((string) value))
				return Guid.Empty;
			try
			{
				return new Guid((string) value);
			}
			catch
			{
			}
			return Guid.Empty;
		}
	}
}
