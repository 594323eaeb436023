/*
 * Maps a partners department card to PartnersDepartmentCard and binds MainInfo to the card's Main
 * section. GetObjectMap creates a new map on each call instead of keeping a static one.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для класса <see cref="PartnersDepartmentCard"/>.
  /// </summary>
  public class PartnersDepartmentCardMapper : BaseCardMapper<PartnersDepartmentCard>
  {
    #region Конструкторы

    public PartnersDepartmentCardMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Методы

    #region Положить отображение объекта в контейнер

    /// <summary>
    /// см. <see cref="ObjectMapper.GetObjectMap"/>
    /// </summary>
    protected override ObjectMap GetObjectMap()
    {
      // Because the map is a local variable, callers receive a separate instance each time, and no
      // map is shared across mapper instances.
      ObjectMap map;
      
      map = new ObjectMap();

      map.ObjectTypeId = CardPartnersDepartment.ID;

      map.Collection(PartnersDepartmentCard.MainInfoProperty, CardPartnersDepartment.Main.ID);

      return map;
    }

    #endregion

    #region Преобразовать данные в объект
    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override PartnersDepartmentCard CreateObject(ObjectInitializationData data)
    {
      return new PartnersDepartmentCard(data);
    }
    #endregion
    #endregion
  }
}
