/*
 * Maps a row of the ViewFields table in the universal dictionary to
 * BaseUniversalItemTypeViewField, with three plain fields that name a field, its section and its
 * order. The ObjectMap is built once by the static constructor and shared by all instances.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для <see cref="CalleFen.BackOffice.ObjectModel.BaseUniversalItemTypeViewField"/>.
  /// </summary>
  /// 
  internal class BaseUniversalItemTypeViewFieldMapper : DictionaryRowMapper<BaseUniversalItemTypeViewField>
  {

    #region Конструкторы

    static BaseUniversalItemTypeViewFieldMapper()
    {
      InitializeObjectMap();
    }

    public BaseUniversalItemTypeViewFieldMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Методы

    #region Protected

    /// <summary>
    /// см. <see cref="ObjectMapper.GetObjectMap"/>
    /// </summary>
    protected override ObjectMap GetObjectMap()
    {
      return map;
    }

    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override BaseUniversalItemTypeViewField CreateObject(ObjectInitializationData data)
    {
      return new BaseUniversalItemTypeViewField(data);
    }

    #endregion

    #region Закрытые

    private static void InitializeObjectMap()
    {
      map = new ObjectMap();

      map.ParentObjectId = RefBaseUniversal.ID;
      // This table ID is the one BaseUniversalItemTypeMapper gives to its ViewFields collection,
      // which links the two maps.
      map.ObjectTypeId = RefBaseUniversal.ViewFields.ID;

      map.Field(BaseUniversalItemTypeViewField.FieldNameProperty, "FieldName");
      map.Field(BaseUniversalItemTypeViewField.SectionFieldProperty, "SectionField");
      map.Field(BaseUniversalItemTypeViewField.OrderProperty, "Order");
    }

    #endregion

    #endregion

    #region ПОЛЯ ПРИВАТНЫЕ

    /// <summary>
    /// The field has no initializer, so declaring it after the static constructor does not undo the
    /// assignment made there.
    /// </summary>
    private static ObjectMap map;

    #endregion
  }
}
