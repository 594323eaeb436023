/*
 * Maps a row of the Conditions table in the numeration rules dictionary to
 * NumerationRulesRuleItemCondition. Each row holds plain fields for a field name, a value, a
 * section ID and an operation. The map is built once in the static constructor and shared by all
 * instances.
 */
using CalleFen.BackOffice.Localization;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для <see cref="NumerationRulesRuleItemCondition"/>.
  /// </summary>
  /// 
  internal class NumerationRulesRuleItemConditionMapper : DictionaryRowMapper<NumerationRulesRuleItemCondition>
  {

    #region Конструкторы

    static NumerationRulesRuleItemConditionMapper()
    {
      InitializeObjectMap();
    }

    public NumerationRulesRuleItemConditionMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Методы

    #region Protected

    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override NumerationRulesRuleItemCondition CreateObject(ObjectInitializationData data)
    {
      return new NumerationRulesRuleItemCondition(data);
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
      // This table ID is also the one NumerationRulesRuleItemMapper gives its Conditions
      // collection, which is how conditions sit under a rule item.
      map.ObjectTypeId = RefNumerationRules.Conditions.ID;

      map.Field(NumerationRulesRuleItemCondition.FieldNameProperty, "FieldName");
      map.Field(NumerationRulesRuleItemCondition.ValueProperty, "Value");
      // The stored name is spelled SectionID, while the property is SectionIdProperty. The string
      // must match the stored name exactly as written.
      map.Field(NumerationRulesRuleItemCondition.SectionIdProperty, "SectionID");
      map.Field(NumerationRulesRuleItemCondition.OperationProperty, "Operation");
    }

    #endregion

    #endregion

    #region ПОЛЯ ПРИВАТНЫЕ

    private static ObjectMap map;

    #endregion
  }
}
