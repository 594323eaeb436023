/*
 * Maps the main-info row of the universal item card to BaseUniversalItemCardMainInfo and binds its
 * single Item reference. The ObjectMap is built once in the static constructor and shared by every
 * instance, so GetObjectMap does no work per call.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для <see cref="CalleFen.BackOffice.ObjectModel.BaseUniversalItemCardMainInfo"/>.
  /// </summary>
  /// 
  internal class BaseUniversalItemCardMainInfoMapper : BaseCardSectionRowMapper<BaseUniversalItemCardMainInfo>
  {
    #region Конструкторы

    static BaseUniversalItemCardMainInfoMapper()
    {
      InitializeObjectMap();
    }

    public BaseUniversalItemCardMainInfoMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Методы

    #region Protected

    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override BaseUniversalItemCardMainInfo CreateObject(ObjectInitializationData data)
    {
      return new BaseUniversalItemCardMainInfo(data);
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
      // Assigning here replaces the one map that all instances share, so anything registered on it
      // has to happen inside this method.
      map = new ObjectMap();

      map.ObjectTypeId = CardBaseUniversalItem.MainInfo.ID;

      map.Reference(BaseUniversalItemCardMainInfo.ItemProperty, "Item");
    }
    #endregion

    #endregion

    #region ПОЛЯ ПРИВАТНЫЕ

    /// <summary>
    /// Declared after the static constructor but has no initializer, so the map that constructor
    /// assigns is never reset to null.
    /// </summary>
    private static ObjectMap map;

    #endregion
  }
}
