/*
 * Maps a partners employee card to PartnersEmployeeCard with one collection, MainInfo, bound to
 * the MainSestion section. A fresh map is built on every GetObjectMap call.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для класса <see cref="PartnersEmployeeCard"/>.
  /// </summary>
  public class PartnersEmployeeCardMapper : BaseCardMapper<PartnersEmployeeCard>
  {
    #region Конструкторы

    public PartnersEmployeeCardMapper(ObjectContext context)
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
      ObjectMap map;

      map = new ObjectMap();

      map.ObjectTypeId = CardPartnersEmployee.ID;

      // MainSestion is also the ObjectTypeId of PartnersEmployeeCardMainInfoMapper, so the two
      // maps agree on the section ID.
      map.Collection(PartnersEmployeeCard.MainInfoProperty, CardPartnersEmployee.MainSestion.ID);

      return map;
    }

    #endregion

    #region Преобразовать данные в объект
    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override PartnersEmployeeCard CreateObject(ObjectInitializationData data)
    {
      return new PartnersEmployeeCard(data);
    }
    #endregion
    #endregion
  }
}
