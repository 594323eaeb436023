/*
 * Maps rows of the Items table inside the universal dictionary to BaseUniversalItem, with four
 * plain fields plus an ItemCard reference. A static constructor builds the map once, and every
 * instance hands out that same object from GetObjectMap.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для <see cref="CalleFen.BackOffice.ObjectModel.BaseUniversalItem"/>.
  /// </summary>
  /// 
  internal class BaseUniversalItemMapper : DictionaryRowMapper<BaseUniversalItem>
  {

    #region Конструкторы

    static BaseUniversalItemMapper()
    {
      InitializeObjectMap();
    }

    public BaseUniversalItemMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Методы

    #region Protected

    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override BaseUniversalItem CreateObject(ObjectInitializationData data)
    {
      return new BaseUniversalItem(data);
    }

    /// <summary>
    /// см. <see cref="ObjectMapper.GetObjectMap"/>
    /// </summary>
    protected override ObjectMap GetObjectMap()
    {
      return map;
    }

    #endregion

    #region Закрытые

    private static void InitializeObjectMap()
    {
      map = new ObjectMap();

      // Both IDs are set here: ParentObjectId points to the whole universal dictionary and
      // ObjectTypeId to its Items table. The card mappers set only ObjectTypeId.
      map.ParentObjectId = RefBaseUniversal.ID;
      map.ObjectTypeId = RefBaseUniversal.Items.ID;

      map.Field(BaseUniversalItem.NameProperty, "Name");
      map.Field(BaseUniversalItem.DescriptionProperty, "Description");
      map.Field(BaseUniversalItem.NotAvailableProperty, "NotAvailable");
      map.Field(BaseUniversalItem.OrderProperty, "Order");
      // ItemCard goes through Reference rather than Field, the same call the card section mappers
      // use for members such as Signer.
      map.Reference(BaseUniversalItem.ItemCardProperty, "ItemCard");
    }

    #endregion

    #endregion

    #region ПОЛЯ ПРИВАТНЫЕ

    private static ObjectMap map;

    #endregion
  }
}
