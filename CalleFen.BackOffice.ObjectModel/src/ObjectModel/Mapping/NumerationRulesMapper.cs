/*
 * Maps the numeration rules dictionary to NumerationRules. Its two mapped members are collections,
 * rules and numerators, each bound to its own table. The map is a static field that the static
 * constructor fills once, and GetObjectMap returns it to every instance.
 */
using CalleFen.BackOffice.Localization;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectManager;



namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для <see cref="NumerationRules"/>.
  /// </summary>
  /// 
  internal class NumerationRulesMapper : DictionaryMapper<NumerationRules>
  {
    /// <summary>
    /// Declared before the constructors here, but it has no initializer, so its placement has no
    /// effect on when it is set.
    /// </summary>
    private static ObjectMap map;

    #region Конструкторы

    static NumerationRulesMapper()
    {
      InitializeObjectMap();
    }

    public NumerationRulesMapper(ObjectContext context)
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
      return map;
    }

    #endregion

    #region Преобразовать данные в объект
    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary> 
    protected override NumerationRules CreateObject(ObjectInitializationData data)
    {
      return new NumerationRules(data);
    }
    #endregion
    #endregion

    #region Закрытые

    private static void InitializeObjectMap()
    {
      map = new ObjectMap();

      map.ObjectTypeId = RefNumerationRules.ID;

      // Rules and Numerators are sibling tables. Rule items and their conditions are reached
      // further down, through NumerationRulesRuleMapper and NumerationRulesRuleItemMapper.
      map.Collection(NumerationRules.RulesProperty, RefNumerationRules.Rules.ID);
      map.Collection(NumerationRules.NumeratorsProperty, RefNumerationRules.Numerators.ID);
    }

    #endregion
  }
}
