/*
 * Maps a row of the Items table in the numeration rules dictionary to NumerationRulesRuleItem. The
 * row holds prefix and suffix settings, an order, a link to a numerator row and a nested
 * collection of conditions. GetObjectMap returns one static map, which the static constructor
 * builds before any instance exists.
 */
using CalleFen.BackOffice.Localization;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для <see cref="CalleFen.BackOffice.ObjectModel.NumerationRulesRuleItem"/>.
  /// </summary>
  /// 
  internal class NumerationRulesRuleItemMapper : DictionaryRowMapper<NumerationRulesRuleItem>
  {

    #region Конструкторы

    static NumerationRulesRuleItemMapper()
    {
      InitializeObjectMap();
    }

    public NumerationRulesRuleItemMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Методы

    #region Protected

    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override NumerationRulesRuleItem CreateObject(ObjectInitializationData data)
    {
      return new NumerationRulesRuleItem(data);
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
      map.ObjectTypeId = RefNumerationRules.Items.ID;

      map.Field(NumerationRulesRuleItem.PrefixTypeProperty, "PrefixType");
      map.Field(NumerationRulesRuleItem.PrefixProperty, "Prefix");
      map.Field(NumerationRulesRuleItem.SuffixTypeProperty, "SuffixType");
      map.Field(NumerationRulesRuleItem.SuffixProperty, "Suffix");
      map.Field(NumerationRulesRuleItem.OrderProperty, "Order");
      // NumeratorRefProperty is stored under NumeratorRowID and is registered with Field rather
      // than Reference.
      map.Field(NumerationRulesRuleItem.NumeratorRefProperty, "NumeratorRowID");
      // Conditions uses the Conditions table ID, which is the ObjectTypeId of
      // NumerationRulesRuleItemConditionMapper.
      map.Collection(NumerationRulesRuleItem.ConditionsProperty, RefNumerationRules.Conditions.ID);
    }

    #endregion

    #endregion

    #region ПОЛЯ ПРИВАТНЫЕ

    /// <summary>
    /// The field has no initializer, so the value the static constructor assigns is kept.
    /// </summary>
    private static ObjectMap map;

    #endregion
  }
}
