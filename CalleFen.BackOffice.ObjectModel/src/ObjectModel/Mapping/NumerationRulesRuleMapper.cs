/*
 * Maps a row of the Rules table in the numeration rules dictionary to NumerationRulesRule. The row
 * holds a rule name, a card type ID, a leading-zeros setting and a collection of rule items. The
 * static constructor builds the one map that every instance returns.
 */
using CalleFen.BackOffice.Localization;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для <see cref="CalleFen.BackOffice.ObjectModel.NumerationRulesRule"/>.
  /// </summary>
  /// 
  internal class NumerationRulesRuleMapper : DictionaryRowMapper<NumerationRulesRule>
  {

    #region Конструкторы

    static NumerationRulesRuleMapper()
    {
      InitializeObjectMap();
    }

    public NumerationRulesRuleMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Методы

    #region Protected

    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override NumerationRulesRule CreateObject(ObjectInitializationData data)
    {
      return new NumerationRulesRule(data);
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
      map.ObjectTypeId = RefNumerationRules.Rules.ID;

      map.Field(NumerationRulesRule.RuleNameProperty, "RuleName");
      // CardTypeID is registered with Field, not Reference, under the stored name CardTypeID.
      map.Field(NumerationRulesRule.CardTypeIdProperty, "CardTypeID");
      map.Field(NumerationRulesRule.LeadingZerosProperty, "LeadingZeros");
      // Items is bound to the Items table ID, the ObjectTypeId of NumerationRulesRuleItemMapper.
      // This gives the chain rules, then rule items, then conditions.
      map.Collection(NumerationRulesRule.ItemsProperty, RefNumerationRules.Items.ID);
    }

    #endregion

    #endregion

    #region ПОЛЯ ПРИВАТНЫЕ

    private static ObjectMap map;

    #endregion
  }
}
