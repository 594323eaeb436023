/*
 * Maps a department card to DepartmentCard and binds its MainInfo collection to the card's Main
 * section. The map is rebuilt on each GetObjectMap call rather than cached.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для класса <see cref="DepartmentCard"/>.
  /// </summary>
  public class DepartmentCardMapper : BaseCardMapper<DepartmentCard>
  {
    #region Конструкторы
    
    public DepartmentCardMapper(ObjectContext context)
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

      map.ObjectTypeId = CardDepartment.ID;

      // This section ID is the ObjectTypeId that DepartmentCardMainInfoMapper uses, which joins
      // the card map to that row mapper.
      map.Collection(DepartmentCard.MainInfoProperty, CardDepartment.Main.ID);

      return map;
    }

    #endregion

    #region Преобразовать данные в объект
    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override DepartmentCard CreateObject(ObjectInitializationData data)
    {
      return new DepartmentCard(data);
    }
    #endregion
    #endregion
  }
}
