using System.Collections.Generic;

using CalleFen.BackOffice.Attributes;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Workflow.Enums;
using CalleFen.Workflow.Attributes;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Управляет свойствами <see cref="BaseUniversalCard"/> и карточек на основе и на основе <see cref="BaseUniversalItemCard"/>.
	/// </summary>
	[ResDescription("IBaseUniversalService"), ResName("IBaseUniversalService")]
	public interface IBaseUniversalService
	{
		#region BaseUniversalItemType

		/// <summary>
		/// Добавляет новую запись (подразделы, справочники, группы).
		/// </summary>
		/// <param name="parentItemType">Родительская папка.</param>
		/// <returns>Возвращает новый элемент.</returns>
		/// <exception cref="BaseUniversalItemTypeBudnleException">При попытке добавить раздел в справочник из комплекта Пакетной обработки, либо наоборот.</exception>
		/// <exception cref="System.ArgumentNullException">При попытке добавления раздела к родителю с типом - null.</exception>
		/// <exception cref="BaseUniversalItemTypeException">При попытке добавления раздела к родителю с типом - справочник.</exception>
		/// <exception cref="BaseUniversalItemTypeException">При попытке добавить элемент в родительский элемент с типом - группа.</exception>
		/// <exception cref="BaseUniversalItemTypeException">При попытке добавить раздел в комплект Пакетной обработки.</exception>
		/// <exception cref="BaseUniversalItemTypeException">При попытке записать пустые типы.</exception>
		[ResDescription("AddNewItemType"), ResName("AddNewItemType")]
		[return: ResDescription("AddNewItemType_BaseUniversalItemType"), ResName("AddNewItemType_BaseUniversalItemType")]
		BaseUniversalItemType AddNewItemType([ResDescription("AddNewItemType_BaseUniversalItemType"), ResName("AddNewItemType_BaseUniversalItemType")] BaseUniversalItemType parentItemType);

		/// <summary>
		/// Adds a view field with the given name, bound to a section field, to the item type and
		/// returns the new field. It is the counterpart of DeleteViewField.
		/// </summary>
		BaseUniversalItemTypeViewField AddNewViewField(string fieldName, SectionField sectionField, BaseUniversalItemType itemType);

		/// <summary>
		/// Определяет, можно ли перемещать группу или раздел.
		/// </summary>
		/// <param name="movedItemType">Перемещаемый элемент.</param>
		/// <param name="targetItemType">Родительская папка.</param>
		/// <returns>Возвращает true, если можно перемещать группу или раздел.</returns>
		[ResDescription("CanMoveItemType"), ResName("CanMoveItemType")]
		[return: ResDescription("CanMoveItemType_Boolean"), ResName("CanMoveItemType_Boolean")]
		bool CanMoveItemType([ResDescription("CanMoveItemType_MovedItemType"), ResName("CanMoveItemType_MovedItemType")] BaseUniversalItemType movedItemType,
																[ResDescription("CanMoveItemType_TargetItemType"), ResName("CanMoveItemType_TargetItemType")] BaseUniversalItemType targetItemType);

        /// <summary>
        /// Определяет, возможно ли скопировать тип.
        /// </summary>
        /// <param name="copiedItemType">Тип, который будет скопирован.</param>
        /// <param name="targetItemType">Родительский тип, куда будет скопирован тип.</param>
        [ResDescription("CanCopyItemType"), ResName("CanCopyItemType")]
        [return: ResDescription("CanCopyItemType_Boolean"), ResName("CanCopyItemType_Boolean")]
        bool CanCopyItemType([ResDescription("CopyItemType_CopiedItemType"), ResName("CopyItemType_CopiedItemType")] BaseUniversalItemType copiedItemType,
                                                                [ResDescription("CopyItemType_TargetItemType"), ResName("CopyItemType_TargetItemType")] BaseUniversalItemType targetItemType);

        /// <summary> 
        /// Копирует тип.
        /// </summary>
        /// <param name="copiedItemType">Тип, который будет скопирован.</param>
        /// <param name="targetItemType">Родительский тип, куда будет скопирован тип.</param>
        [ResDescription("CopyItemType"), ResName("CopyItemType")]
        [return: ResDescription("CopyItemType_BaseUniversalItemType"), ResName("CopyItemType_BaseUniversalItemType")]
        BaseUniversalItemType CopyItemType([ResDescription("CopyItemType_CopiedItemType"), ResName("CopyItemType_CopiedItemType")] BaseUniversalItemType copiedItemType,
                                                               [ResDescription("CopyItemType_TargetItemType"), ResName("CopyItemType_TargetItemType")] BaseUniversalItemType targetItemType);

        /// <summary>
        /// Удаляет группу или раздел.
        /// </summary>
        /// <param name="itemType">Удаляемая группа или раздел.</param>
        /// <exception cref="BaseUniversalItemTypeException">При попытке удалить комплект Пакетной обработки.</exception>
        /// <exception cref="BaseUniversalItemTypeBudnleException">При попытке удалить раздел из справочника из комплекта Пакетной обработки.</exception>
        /// <exception cref="System.ArgumentNullException">При попытке удаления типа из типа - null.</exception>
        void DeleteItemType(BaseUniversalItemType itemType);

		/// <summary>
		/// Удаляет поле из атрибутов карточки
		/// </summary>
		/// <param name="viewField">Удаляемое поле.</param>
		/// <param name="itemType">Тип.</param>
		void DeleteViewField(BaseUniversalItemTypeViewField viewField, BaseUniversalItemType itemType);

		/// <summary>
		/// Находит подраздел с тем же именем или возвращает null.
		/// </summary>
		/// <param name="searchedName">Имя искомого подраздела.</param>
		/// <param name="targetItemType">Родительская папка.</param>
		/// <returns>Возвращает найденный в папке элемент с таким же именем или null, если не нашел.</returns>
		BaseUniversalItemType FindItemTypeWithSameName(string searchedName, BaseUniversalItemType targetItemType);

		/// <summary>
		/// Получает вид карточки для группы (подраздела или справочника). 
		/// </summary>
		/// <param name="itemType">Тип элемента.</param>
		/// <returns>Возвращает вид или NULL при настройках общего универсального справочника.</returns>
		KindsCardKind GetItemTypeCardKind(BaseUniversalItemType itemType);

		/// <summary>
		/// Перемещает групп (подраздел или справочник) в другую группу (подраздел или справочник).
		/// </summary>
		/// <param name="movedItemType">Перемещаемый тип.</param>
		/// <param name="targetItemType">Родительская папка.</param>
		bool MoveItemType(BaseUniversalItemType movedItemType, BaseUniversalItemType targetItemType);

		#endregion

		#region BaseUniversalItem

		/// <summary>
		/// Добавляет новый элемент.
		/// </summary>
		/// <param name="itemType">Родительская папка.</param>
		/// <param name="item">Копируемый элемент.</param>
		BaseUniversalItem AddItem(BaseUniversalItemType itemType, BaseUniversalItem item);

		/// <summary>
		/// Создает новый элемент.
		/// </summary>
		/// <param name="itemType">Родительская папка.</param>
		BaseUniversalItem AddNewItem(BaseUniversalItemType itemType);

		/// <summary>
		/// Копирует карточку элемент.
		/// </summary>
		/// <param name="copiedItem">Копируемый элемент.</param>
		/// <param name="targetItemType">Родительская папка.</param>
		BaseUniversalItem CopyItem(BaseUniversalItem copiedItem, BaseUniversalItemType targetItemType);

		/// <summary>
		/// Удаляет элемент.
		/// </summary>
		/// <param name="item">Удаляемый элемент.</param>
		/// <exception cref="BaseUniversalItemException">При попытке удаления элемента из комплекта Пакетной обработки.</exception>
		/// <exception cref="System.ArgumentNullException">При попытке удаления элемента - null.</exception>
		void DeleteItem(BaseUniversalItem item);

		/// <summary>
		/// Находит элемент с таким же именем или возвращает null.
		/// </summary>
		/// <param name="searchedName">Имя искомого элемента.</param>
		/// <param name="targetItemType">Родительский элемент.</param>
		BaseUniversalItem FindItemWithSameName(string searchedName, BaseUniversalItemType targetItemType);

		/// <summary>
		/// Перемещает элемент.
		/// </summary>
		/// <param name="movedItem">Перемещаемый элемент.</param>
		/// <param name="targetItemType">Родительская папка.</param>
		/// <exception cref="BaseUniversalItemBundleException">При попытке переместить из комплекта Пакетной обработки.</exception>
		void MoveItem(BaseUniversalItem movedItem, BaseUniversalItemType targetItemType);

		/// <summary>
		/// Перемещает элементы.
		/// </summary>
		/// <param name="movedItems">Перемещаемые элементы.</param>
		/// <param name="targetItemType">Родительская папка.</param>
		/// <exception cref="BaseUniversalItemException">При попытке перемещения элементов комплекта Пакетной обработки.</exception>
		void MoveItems(IEnumerable<BaseUniversalItem> movedItems, BaseUniversalItemType targetItemType);

		/// <summary>
		/// Открывает или создает карточку элемента.
		/// </summary>
		/// <param name="item">Элемент.</param>
		BaseUniversalItemCard OpenOrCreateItemCard(BaseUniversalItem item);

		#endregion

		/// <summary>
		/// Resolves the section field that a view field is bound to, as set by AddNewViewField.
		/// </summary>
		SectionField GetItemSectionField(BaseUniversalItemTypeViewField viewField);

		/// <summary>
		/// Reads the value at the given field path from the item card. Despite the shared name,
		/// this overload returns the field value as an object, not a SectionField.
		/// </summary>
		object GetItemSectionField(string path, BaseUniversalItemCard card);

		/// <summary>
		/// Returns the name under which the section field is shown to the user.
		/// </summary>
		string GetFieldDisplayName(SectionField field);
	}
}
