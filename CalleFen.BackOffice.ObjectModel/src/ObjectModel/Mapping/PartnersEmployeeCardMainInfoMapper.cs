/*
 * Maps the main section row of a partners employee card to PartnersEmployeeCardMainInfo. Its map
 * is static, built once by the static constructor, and sets only the section type ID,
 * CardPartnersEmployee.MainSestion.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для класса <see cref="PartnersEmployeeCardMainInfo"/>.
  /// </summary>
  public class PartnersEmployeeCardMainInfoMapper : BaseCardSectionRowMapper<PartnersEmployeeCardMainInfo>
  {
    #region Конструкторы

    static PartnersEmployeeCardMainInfoMapper()
    {
      InitializeObjectMap();
    }

    public PartnersEmployeeCardMainInfoMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Поля

    /// <summary>
    /// Shared by all instances, so modifying it after initialization would change the map that
    /// every one of them returns.
    /// </summary>
    private static ObjectMap map;

    #endregion

    #region Методы

    #region Положить отображение объекта в контейнер

    /// <summary>
    /// см. <see cref="ObjectMapper.GetObjectMap"/>
    /// </summary>
    protected override ObjectMap GetObjectMap()
    {
      return map;
    }

    #endregion

    #region Преобразовать данные в объект
    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override PartnersEmployeeCardMainInfo CreateObject(ObjectInitializationData data)
    {
      // No checks are made on data; the object is built directly from it.
      return new PartnersEmployeeCardMainInfo(data);
    }
    #endregion

    #region Закрытые

    private static void InitializeObjectMap()
    {
      map = new ObjectMap();

      map.ObjectTypeId = CardPartnersEmployee.MainSestion.ID;
    }

    #endregion

    #endregion
  }
}
