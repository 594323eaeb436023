/*
 * Copies the settings of an extended folder type onto an existing folder. The type is looked up by
 * id in a folder-types dictionary card, and the folder is loaded from the folders dictionary card.
 * ApplyExtTypeToRegularFolder is the single entry point. It loads the folder and the type, then
 * sets the digest style and the behaviour flags. When a type is found, it also sets the icon,
 * defaults, URL and ids, and then brings the folder's allowed views, card types and templates in
 * line with the type's lists. Both dictionary cards are fetched lazily from the user session and
 * cached for the life of the service instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager.SystemCards;
using System.Diagnostics;
using CalleFen.Platform.Cards.Constants;

using CardCtorType = CalleFen.Platform.Cards.ObjectModel.FolderTypesCard;
using ObjectManagerCard = CalleFen.Platform.ObjectManager.SystemCards.FolderCard;

namespace CalleFen.Platform.SystemCards.ObjectModel.Services
{
	internal sealed class FolderPropertiesService : ContextService, IFolderPropertiesService
	{
		#region Submined types

		/// <summary>
		/// Holds the view ids the service treats specially; either digest id counts as the digest
		/// view, which restriction syncing never adds or removes.
		/// </summary>
		private static class ViewsConstants
		{
			#region Static members

			#region Internal static fields

			/// <summary>Id представления дайджеста.</summary>
			/// <remarks>В старых папках было значение Guid.Empty (00000000-0000-...).</remarks>
			public static readonly Guid ViewDigestId = new Guid("03000000-0000-0000-0000-000000000000");
            /// <summary>Id прежнего представления.</summary>
            public static readonly Guid ViewOldDigestId = Guid.Empty;
			/// <summary>Id представления группы.</summary>
			public static readonly Guid ViewsGroupId = new Guid("dddddddd-dddd-0001-dddd-000000000000");

			#endregion
			
			#region Internal static methods / properties

			public static bool IsDigest(Guid viewId)
			{
				return viewId == ViewDigestId || viewId == ViewOldDigestId;
			}

			#endregion

			#endregion
		}

		#endregion

		#region Private properties / methods

		/// <summary>
		/// Cached folders dictionary card, filled on the first read of FolderCard and reused by
		/// GetFolder and ChangeFolderIcon.
		/// </summary>
		private ObjectManagerCard folderCard;
		/// <summary>Получить карточку "Папки".</summary>
		private ObjectManagerCard FolderCard
		{
			get
			{
				if (folderCard == null)
				{
					// Resolved through the session's card manager only once per service instance;
					// later reads return the cached card.
					folderCard = (ObjectManagerCard)Context.GetService<Platform.ObjectManager.UserSession>().CardManager.GetDictionary(FoldersCard.ID);
				}
				return folderCard;
			}
		}

		/// <summary>
		/// Cached wrapper over the folder-types dictionary data, built on the first read of
		/// FolderTypesCard and used by GetFolderType.
		/// </summary>
		private CardCtorType folderTypesCard;
		/// <summary>Получить карточку "Тип папок расширенный".</summary>
		private CardCtorType FolderTypesCard
		{
			get
			{
				if (folderTypesCard == null)
				{
                    folderTypesCard = new CardCtorType(Context.GetService<Platform.ObjectManager.UserSession>().CardManager.GetDictionaryData(CalleFen.Platform.Cards.Constants.FolderTypesCard.ID, false));
				}
				return folderTypesCard;
			}
		}

		#region Private methods

		/// <summary>Применить свойства типа папки.</summary>
		private void ApplyTemplatesRestrictions(Folder folder, CardCtorType.FolderType folderTypeExt)
		{
			// RestrictTemplates is compared to true, so null or false clears the Templates flag
			// and only true sets it; other restriction flags are kept.
			folder.Restrictions = folderTypeExt.RestrictTemplates == true ? folder.Restrictions | FolderRestrictions.Templates : folder.Restrictions & ~(FolderRestrictions.Templates);
			// Changes are collected first and applied afterwards, so the folder's collection is
			// not modified while it is being enumerated.
			List<Guid> templatesToRemove = new List<Guid>();
			List<Guid> templatesToAdd = new List<Guid>();

			// Определяем, какие шаблоны нужно удалить из папки
			foreach (FolderTemplate folderTemplate in folder.AllowedTemplates)
			{
				// A type entry with a null TemplateId matches everything, so if the type has one,
				// no folder template is removed; e.g. a type with {null, A} and a folder with {B}
				// keeps B and adds A.
				if (!folderTypeExt.AllowedTemplates.Any(folderTypeTemplate => folderTypeTemplate.TemplateId == null || folderTypeTemplate.TemplateId == folderTemplate.TemplateId))
				{
					templatesToRemove.Add(folderTemplate.TemplateId);
				}
			}

			// Определяем, какие шаблоны нужно добавить в папку
			foreach (CardCtorType.AllowedTemplate folderTypeTemplate in folderTypeExt.AllowedTemplates)
			{
				// Null entries are skipped here because they name no template to add, and
				// templates already in the folder are not added twice.
				if (folderTypeTemplate.TemplateId != null && !folder.AllowedTemplates.Any(folderTemplate => folderTemplate.TemplateId == folderTypeTemplate.TemplateId))
				{
					templatesToAdd.Add(folderTypeTemplate.TemplateId.Value);
				}
			}

			// Удаляем шаблоны из папки
			foreach (Guid templateId in templatesToRemove)
			{
				folder.AllowedTemplates.Remove(templateId);
			}

			// Добавляем шаблоны в папку
			foreach (Guid templateId in templatesToAdd)
			{
				folder.AllowedTemplates.AddNew(templateId);
			}
		}

		/// <summary>Применить свойства типа папки.</summary>
		private void ApplyTypesRestrictions(Folder folder, CardCtorType.FolderType folderTypeExt)
		{
			// Same rule as for templates: only RestrictCardTypes == true sets the CardTypes flag.
			folder.Restrictions = folderTypeExt.RestrictCardTypes == true ? folder.Restrictions | FolderRestrictions.CardTypes : folder.Restrictions & ~(FolderRestrictions.CardTypes);
			List<Guid> typesToRemove = new List<Guid>();
			List<Guid> typesToAdd = new List<Guid>();

			// Определяем, какие типы карточек нужно удалить из папки
			foreach (FolderCardType folderCardType in folder.AllowedCardTypes)
			{
				// As with templates, a null TypeId entry in the type keeps every card type the
				// folder already has.
				if (!folderTypeExt.AllowedCardTypes.Any(folderTypeCardType => folderTypeCardType.TypeId == null || folderTypeCardType.TypeId == folderCardType.CardTypeId))
				{
					typesToRemove.Add(folderCardType.CardTypeId);
				}
			}

			// Определяем, какие типы карточек нужно добавить в папку
			foreach (CardCtorType.AllowedCardType folderTypeCardType in folderTypeExt.AllowedCardTypes)
			{
				if (folderTypeCardType.TypeId != null && !folder.AllowedCardTypes.Any(folderCardType => folderCardType.CardTypeId == folderTypeCardType.TypeId))
				{
					typesToAdd.Add(folderTypeCardType.TypeId.Value);
				}
			}

			// Удаляем типы карточек из папки
			foreach (Guid cardTypeId in typesToRemove)
			{
				// Each id came from the folder's own list, so the helper is expected to find it;
				// it removes the first entry with that id.
				RemoveCardTypesFromFolder(folder.AllowedCardTypes, cardTypeId);
			}

			// Добавляем типы карточек в папку
			foreach (Guid cardTypeId in typesToAdd)
			{
				folder.AllowedCardTypes.AddNew(cardTypeId);
			}
		}

		/// <summary>Применить свойства типа папки.</summary>
		private void ApplyViewRestrictions(Folder folder, CardCtorType.FolderType folderTypeExt)
		{
			// Only RestrictViews == true sets the Views flag; null or false clears it.
			folder.Restrictions = folderTypeExt.RestrictViews == true ? folder.Restrictions | FolderRestrictions.Views : folder.Restrictions & ~(FolderRestrictions.Views);
			List<Guid> viewsToRemove = new List<Guid>();
			List<Guid> viewsToAdd = new List<Guid>();

			// Определяем, какие представления нужно удалить из папки
			foreach (FolderView folderView in folder.AllowedViews)
			{
				// A null ViewId entry in the type keeps all of the folder's views.
				if (!folderTypeExt.AllowedViews.Any(folderTypeView => folderTypeView.ViewId == null || folderTypeView.ViewId == folderView.ViewId))
				{
					viewsToRemove.Add(folderView.ViewId);
				}
			}

			// Определяем, какие представления нужно добавить в папку
			foreach (CardCtorType.AllowedView folderTypeView in folderTypeExt.AllowedViews)
			{
				if (folderTypeView.ViewId != null && !folder.AllowedViews.Any(folderView => folderView.ViewId == folderTypeView.ViewId))
				{
					viewsToAdd.Add(folderTypeView.ViewId.Value);
				}
			}

			// Удаляем представления из папки
			foreach (Guid viewId in viewsToRemove)
			{
				// NOTE: Из папки нельзя удалить представление с Id = ViewDigestId.
				if (!ViewsConstants.IsDigest(viewId))
				{
					folder.AllowedViews.Remove(viewId);
				}
			}

			// Добавляем представления в папку
			foreach (Guid viewId in viewsToAdd)
			{
				// Digest ids are also filtered on the add side, so whatever digest entries the
				// folder has stay as they are, regardless of the type's view list.
				if (!ViewsConstants.IsDigest(viewId))
				{
					folder.AllowedViews.AddNew(viewId);
				}
			}
		}

		/// <summary>Изменить иконку папки.</summary>
		private void ChangeFolderIcon(Folder folder, CardCtorType.FolderType folderTypeExt)
		{
			// A type without icon bytes leaves the folder's current icon unchanged.
			if (folderTypeExt.Icon == null)
			{
				return;
			}

			// The bytes are read as an icon; the stream is disposed once the icon row has been
			// created from it.
			using (Stream stream = new MemoryStream(folderTypeExt.Icon))
			{
				Icon iconFolder = new Icon(stream);
				// A new icon row is created in the folders card each time this runs, and the
				// folder is pointed at its id.
				CardFilesIconRow iconFolderRow = FolderCard.CreateIcon(iconFolder, String.Empty);
				folder.IconId = iconFolderRow.Id;
			}
		}

		/// <summary>Получить конфигурацию типа папки.</summary>
		private CardCtorType.FolderType GetFolderType(Guid folderTypeExtId)
		{
			// An empty id returns null without touching the folder-types card, which makes the
			// caller apply the no-type defaults.
			if (folderTypeExtId == Guid.Empty)
			{
				return null;
			}

			// Lookup failures are logged and turned into null, so a bad type id is handled like no
			// type rather than failing the call.
			try
			{
				return FolderTypesCard.FolderTypes.FindByRowId(folderTypeExtId);
			}
			catch (Exception e)
			{
				Trace.WriteLine(String.Format("{0}: Fail to get FolderTypesCard.FolderType by id: {1}", GetType().Name, e.ToString()));
				return null;
			}
		}

		/// <summary>Получить папку по её Id.</summary>
		private Folder GetFolder(Guid folderId)
		{
			// Unlike the type lookup, a failure to load the folder is logged and rethrown, ending
			// the caller's work.
			try
			{
				return FolderCard.GetFolder(folderId);
			}
			catch (Exception e)
			{
				Trace.WriteLine(String.Format("{0}: Fail to get Folder {1} by id: {2}", GetType().Name, folderId, e.ToString()));
				throw;
			}
		}

		private void RemoveCardTypesFromFolder(FolderCardTypeCollection folderCardTypes, Guid cardTypeId)
		{
			// Removes by index the first entry whose CardTypeId matches and stops; an id with no
			// matching entry raises ArgumentOutOfRangeException.
			for (int i = 0; i < folderCardTypes.Count; i++)
			{
				if (folderCardTypes[i].CardTypeId == cardTypeId)
				{
					folderCardTypes.Remove(i);
					return;
				}
			}
			throw new ArgumentOutOfRangeException();
		}
		#endregion

		#endregion

		#region Public methods

		/// <summary>Добавить свойства типа папки на обычную папку</summary>
		///<param name="folderTypeExtId">Id конфигурации папки.</param>
		///<param name="folderId">Id папки.</param>
		public void ApplyExtTypeToRegularFolder(Guid folderTypeExtId, Guid folderId)
		{
			// Checked before the try block, so this error is not traced by the catch below.
			if (folderId == Guid.Empty)
			{
				throw Error.ArgumentOutOfRange("folderId", Guid.Empty);
			}

			try
			{
				Folder folder = GetFolder(folderId);
				// A null result (empty, unknown or failing id) enables the digest style in the
				// next step; with a type, only EnableDigest == true enables it.
				CardCtorType.FolderType folderTypeExt = GetFolderType(folderTypeExtId);

				// Применяем правильные стили
				folder.AllowedStyles = folderTypeExt == null || folderTypeExt.EnableDigest == true
					? folder.AllowedStyles | FolderStyles.Digest
					: folder.AllowedStyles & ~(FolderStyles.Digest);

				// Дополнительные  настройки поведения папки
				ApplyAdditionalPropertiesFromFolderType(folder, folderTypeExt);

				// With no type, only the digest style, restrictions and default view change; icon,
				// defaults, URL, ids and the allowed lists keep their values.
				if (folderTypeExt == null)
				{
					folder.Restrictions = FolderRestrictions.None;
					// The default view falls back to the digest view; the current view is not
					// touched in this branch.
					folder.DefaultViewId = ViewsConstants.ViewDigestId;
					return;
				}

				// изменяем иконку папки
				ChangeFolderIcon(folder, folderTypeExt);

				// Используемые представления
				folder.DefaultViewId = folder.CurrentViewId = folderTypeExt.DefaultViewId.GetValueOrDefault();

				// Используемые шаблоны
				folder.DefaultTemplateId = folderTypeExt.DefaultTemplateId.GetValueOrDefault();
				
				// Используемые стили
				folder.DefaultStyle = folder.CurrentStyle = folderTypeExt.DefaultStyle.GetValueOrDefault();

				// Url
				folder.Url = folderTypeExt.URL;

				// Id конфигурации папки
				folder.PropCardId = folderTypeExt.PropCardId.GetValueOrDefault();

				// Id конфигурации мандантного доступа
				folder.ExtTypeId = folderTypeExtId;

				// Ограничения
				ApplyViewRestrictions(folder, folderTypeExt);
				// Each restriction call toggles only its own flag in folder.Restrictions and works
				// on its own collection, so flags set by the earlier calls survive.
				ApplyTypesRestrictions(folder, folderTypeExt);
				ApplyTemplatesRestrictions(folder, folderTypeExt);
			}
			catch (Exception e)
			{
				// Logged with the type name and rethrown, so callers still see the original
				// exception.
				Trace.WriteLine(String.Format("{0} ApplyFolderType exception: {1}", GetType().Name, e.ToString()));
				throw;
			}
		}

		#endregion

		/// <summary>Применить свойства типа папки.</summary>
		private static void ApplyAdditionalPropertiesFromFolderType(Folder folder, CardCtorType.FolderType folderType)
		{
			// Nothing is changed when either argument is null; ApplyExtTypeToRegularFolder calls
			// this before its own null-type check.
			if (folder == null || folderType == null)
				return;

			// Cycling is on only for a non-null, non-zero count; a null or zero count turns it off
			// but leaves the stored ViewCycleCount as it was.
			folder.ViewCyclingEnabled = folderType.ViewCycleCount.HasValue && folderType.ViewCycleCount.Value != 0 ? true : false;
			if (folderType.ViewCycleCount != null && folderType.ViewCycleCount.Value != 0)
			{
				folder.ViewCycleCount = folderType.ViewCycleCount.Value;
			}

			// With EnableAutorefresh == true, a timeout of 30 gives RefreshTimeout 30, clears
			// NoAutorefresh and sets RefreshOnViewIn, while a null or 0 timeout clears both flags
			// and keeps the old RefreshTimeout; null or false sets NoAutorefresh and clears
			// RefreshOnViewIn.
			if (folderType.EnableAutorefresh == true)
			{
				if (folderType.AutorefreshTimeout.HasValue && folderType.AutorefreshTimeout.Value != 0)
				{
					folder.RefreshTimeout = folderType.AutorefreshTimeout.Value;
					folder.Flags &= ~(FolderFlags.NoAutorefresh);
					folder.Flags |= FolderFlags.RefreshOnViewIn;
				}
				else
				{
					folder.Flags &= ~(FolderFlags.NoAutorefresh);
					folder.Flags &= ~(FolderFlags.RefreshOnViewIn);
				}

			}
			else
			{
				folder.Flags |= FolderFlags.NoAutorefresh;
				folder.Flags &= ~(FolderFlags.RefreshOnViewIn);
			}

			// Null counts as false here, clearing the flag.
			if (folderType.NoClientSortOnFirstOpen == true)
			{
				folder.Flags |= FolderFlags.NoClientSortOnFirstOpen;
			}
			else
			{
				folder.Flags &= ~(FolderFlags.NoClientSortOnFirstOpen);
			}

			// The folder flag is the inverse of the type setting: only HighlightUnread == true
			// clears NoHighlightUnread, so null or false turns highlighting off.
			if (folderType.HighlightUnread == true)
			{
				folder.Flags &= ~(FolderFlags.NoHighlightUnread);
			}
			else
			{
				folder.Flags |= FolderFlags.NoHighlightUnread;
			}
		}
	}
}
