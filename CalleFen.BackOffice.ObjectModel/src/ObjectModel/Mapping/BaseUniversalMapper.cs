/*
 * Maps the universal dictionary as a whole to BaseUniversal. Its only mapped member is the
 * collection of item types. The static constructor fills a shared map once, and GetObjectMap
 * returns it to every instance.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для <see cref="BaseUniversal"/>.
  /// </summary>
  /// 
  internal class BaseUniversalMapper : DictionaryMapper<BaseUniversal>
  {

    #region Конструкторы

    static BaseUniversalMapper()
    {
      InitializeObjectMap();
    }

    public BaseUniversalMapper(ObjectContext context)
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
    protected override BaseUniversal CreateObject(ObjectInitializationData data)
    {
      return new BaseUniversal(data);
    }
    #endregion

    #region Закрытые

    private static void InitializeObjectMap()
    {
      map = new ObjectMap();

      // No ParentObjectId is set here, unlike the row mappers of this dictionary, which name it as
      // their parent.
      map.ObjectTypeId = RefBaseUniversal.ID;

      // Only the top-level ItemTypes table is bound here. Items and view fields are reached
      // through the collections of BaseUniversalItemTypeMapper.
      map.Collection(BaseUniversal.ItemTypesProperty, RefBaseUniversal.ItemTypes.ID);
    }

    #endregion

    #endregion

    #region ПОЛЯ ПРИВАТНЫЕ

    private static ObjectMap map;

    #endregion
  }
}
