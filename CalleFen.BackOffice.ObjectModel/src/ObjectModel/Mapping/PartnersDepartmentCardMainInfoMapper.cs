/*
 * Maps the main section row of a partners department card to PartnersDepartmentCardMainInfo. The
 * static map only names the section type and registers no properties of its own, and every
 * instance returns it.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для класса <see cref="PartnersDepartmentCardMainInfo"/>.
  /// </summary>
  public class PartnersDepartmentCardMainInfoMapper : BaseCardSectionRowMapper<PartnersDepartmentCardMainInfo>
  {
    #region Конструкторы

    static PartnersDepartmentCardMainInfoMapper()
    {
      InitializeObjectMap();
    }

    public PartnersDepartmentCardMainInfoMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Поля

    /// <summary>
    /// Assigned once by the static constructor before first use and shared by every instance,
    /// whatever ObjectContext that instance was given.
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
    protected override PartnersDepartmentCardMainInfo CreateObject(ObjectInitializationData data)
    {
      return new PartnersDepartmentCardMainInfo(data);
    }
    #endregion

    #region Закрытые

    private static void InitializeObjectMap()
    {
      map = new ObjectMap();

      // This ID is the section that PartnersDepartmentCardMapper binds its MainInfo collection to.
      map.ObjectTypeId = CardPartnersDepartment.Main.ID;
    }

    #endregion

    #endregion
  }
}
