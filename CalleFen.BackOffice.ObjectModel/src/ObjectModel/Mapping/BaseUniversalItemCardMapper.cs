/*
 * Maps the universal item card itself to BaseUniversalItemCard and ties its MainInfo property to
 * the card's main-info section. Unlike the section-row mappers beside it, this mapper keeps no
 * static map.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для <see cref="CalleFen.BackOffice.ObjectModel.BaseUniversalItemCard"/>.
  /// </summary>
  /// 
  internal class BaseUniversalItemCardMapper : BaseCardMapper<BaseUniversalItemCard>
  {
    #region Конструкторы

    public BaseUniversalItemCardMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Методы

    #region Protected

    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override BaseUniversalItemCard CreateObject(ObjectInitializationData data)
    {
      return new BaseUniversalItemCard(data);
    }

    /// <summary>
    /// см. <see cref="ObjectMapper.GetObjectMap"/>
    /// </summary>
    protected override ObjectMap GetObjectMap()
    {
      // A new ObjectMap is built on every call, so callers never share one instance, at the cost
      // of an allocation each time the map is requested.
      ObjectMap map;

      map = new ObjectMap();

      map.ObjectTypeId = CardBaseUniversalItem.ID;

      map.Collection(BaseUniversalItemCard.MainInfoProperty, CardBaseUniversalItem.MainInfo.ID);

      return map;
    }

    #endregion

    #endregion
  }
}
