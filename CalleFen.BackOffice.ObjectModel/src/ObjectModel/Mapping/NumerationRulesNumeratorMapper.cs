/*
 * Maps a row of the Numerators table in the numeration rules dictionary to
 * NumerationRulesNumerator, with five plain fields: four zone settings and a numerator ID. The
 * static constructor builds the map once, and every instance returns that same map.
 */
using CalleFen.BackOffice.Localization;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для <see cref="CalleFen.BackOffice.ObjectModel.NumerationRulesNumerator"/>.
  /// </summary>
  /// 
  internal class NumerationRulesNumeratorMapper : DictionaryRowMapper<NumerationRulesNumerator>
  {

    #region Конструкторы

    static NumerationRulesNumeratorMapper()
    {
      InitializeObjectMap();
    }

    public NumerationRulesNumeratorMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Методы

    #region Protected

    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override NumerationRulesNumerator CreateObject(ObjectInitializationData data)
    {
      return new NumerationRulesNumerator(data);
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
      map = new ObjectMap();

      map.ParentObjectId = RefNumerationRules.ID;
      map.ObjectTypeId = RefNumerationRules.Numerators.ID;

      map.Field(NumerationRulesNumerator.ZoneTypeProperty, "ZoneType");
      map.Field(NumerationRulesNumerator.ZoneIntervalProperty, "ZoneInterval");
      map.Field(NumerationRulesNumerator.ZoneDayProperty, "ZoneDay");
      map.Field(NumerationRulesNumerator.ZoneDateProperty, "ZoneDate");
      // The property name and the stored name differ here: NumeratorProperty is stored as
      // NumeratorID, so renaming either side means changing this string.
      map.Field(NumerationRulesNumerator.NumeratorProperty, "NumeratorID");
    }

    #endregion

    #endregion

    #region ПОЛЯ ПРИВАТНЫЕ

    /// <summary>
    /// Stays null until the static constructor assigns it, and the field has no initializer that
    /// could overwrite that value.
    /// </summary>
    private static ObjectMap map;

    #endregion
  }
}
