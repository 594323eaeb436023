/*
 * Maps a row of the ItemTypes table in the universal dictionary to BaseUniversalItemType. Besides
 * seven plain fields and an ItemKind reference, the map ties three child collections to tables of
 * the same dictionary and declares row-level security. The map is static: the static constructor
 * builds it once, and GetObjectMap returns it unchanged to every instance.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для <see cref="CalleFen.BackOffice.ObjectModel.BaseUniversalItemType"/>.
  /// </summary>
  /// 
  internal class BaseUniversalItemTypeMapper : DictionaryRowMapper<BaseUniversalItemType>
  {

    #region Конструкторы

    static BaseUniversalItemTypeMapper()
    {
      InitializeObjectMap();
    }

    public BaseUniversalItemTypeMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Методы

    #region Protected

    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override BaseUniversalItemType CreateObject(ObjectInitializationData data)
    {
      return new BaseUniversalItemType(data);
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

      map.ParentObjectId = RefBaseUniversal.ID;
      map.ObjectTypeId = RefBaseUniversal.ItemTypes.ID;

      map.Field(BaseUniversalItemType.NameProperty, "Name");
      map.Field(BaseUniversalItemType.DescriptionProperty, "Description");
      map.Field(BaseUniversalItemType.NotAvailableProperty, "NotAvailable");
      map.Field(BaseUniversalItemType.LockedProperty, "Locked");
      map.Field(BaseUniversalItemType.UseOrderProperty, "UseOrder");
      map.Field(BaseUniversalItemType.UserSettingsProperty, "UserSettings");
      map.Field(BaseUniversalItemType.ItemKindSpecifiedProperty, "ItemKindSpecified");
      map.Reference(BaseUniversalItemType.ItemKindProperty, "ItemKind");
      // Items, nested ItemTypes and ViewFields are each bound to a table ID of the same
      // dictionary. The ItemTypes collection points at the table this map itself describes, so
      // item types can hold item types.
      map.Collection(BaseUniversalItemType.ItemsProperty, RefBaseUniversal.Items.ID);
      map.Collection(BaseUniversalItemType.ItemTypesProperty, RefBaseUniversal.ItemTypes.ID);
      map.Collection(BaseUniversalItemType.ViewFieldsProperty, RefBaseUniversal.ViewFields.ID);
      // Security is declared with ObjectAccessControlType.Row. This is the only map in this group
      // that sets Security at all.
      map.Security(BaseUniversalItemType.SecurityProperty, ObjectAccessControlType.Row);
    }

    #endregion

    #endregion

    #region ПОЛЯ ПРИВАТНЫЕ

    private static ObjectMap map;

    #endregion
  }
}
