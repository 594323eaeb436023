/*
 * Maps the main section row of an employee card to EmployeeCardMainInfo. Its static map only names
 * the section type, CardEmployee.MainSestion, and registers no properties of its own. All
 * instances share this map.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для класса <see cref="EmployeeCardMainInfo"/>.
  /// </summary>
  public class EmployeeCardMainInfoMapper : BaseCardSectionRowMapper<EmployeeCardMainInfo>
  {
    #region Конструкторы

    static EmployeeCardMainInfoMapper()
    {
      InitializeObjectMap();
    }

    public EmployeeCardMainInfoMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Поля

    /// <summary>
    /// Null until the static constructor runs InitializeObjectMap, which the runtime does before
    /// the first instance is created.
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
    protected override EmployeeCardMainInfo CreateObject(ObjectInitializationData data)
    {
      // This only wraps the data; no validation happens here.
      return new EmployeeCardMainInfo(data);
    }
    #endregion

    #region Закрытые

    private static void InitializeObjectMap()
    {
      map = new ObjectMap();

      map.ObjectTypeId = CardEmployee.MainSestion.ID;
    }

    #endregion

    #endregion
  }
}
