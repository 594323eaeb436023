/*
 * Maps a child-kind setting row of a task card to TaskPresetChildKindSetting, with a Creatable
 * field, a Kind reference and a KindSettings collection. The static constructor builds one map
 * that all instances share, and GetObjectMap returns it unchanged.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectManager;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для <see cref="TaskPresetChildKindSetting"/>.
  /// </summary>
  public class TaskPresetChildKindSettingMapper : BaseCardSectionRowMapper<TaskPresetChildKindSetting>
  {

    #region Конструкторы
    static TaskPresetChildKindSettingMapper()
    {
      InitializeObjectMap();
    }

    public TaskPresetChildKindSettingMapper(ObjectContext context)
        : base(context)
    {
    }

    #endregion

    #region Поля

    /// <summary>
    /// Assigned only in InitializeObjectMap; no instance code writes it.
    /// </summary>
    private static ObjectMap map;

    #endregion

    #region Свойства

    /// <summary>
    /// см. <see cref="ObjectMapper.GetObjectMap"/>
    /// </summary>
    protected override ObjectMap GetObjectMap()
    {
      return map;
    }

    #endregion

    #region Методы

    /// <summary>
    /// см. <see cref="ObjectMapper.CreateObject"/>
    /// </summary>
    protected override TaskPresetChildKindSetting CreateObject(ObjectInitializationData data)
    {
      return new TaskPresetChildKindSetting(data);
    }

    #endregion

    #region Закрытые методы

    private static void InitializeObjectMap()
    {
      map = new ObjectMap();

      // This section ID is the one TaskPresetChildKindMapper binds its ChildKindSettings
      // collection to.
      map.ObjectTypeId = CardTask.ChildKindSettings.ID;

      map.Field(TaskPresetChildKindSetting.CreatableProperty, "Creatable");
      // The stored name for the Kind reference is Kind, so renaming the stored name means changing
      // this string.
      map.Reference(TaskPresetChildKindSetting.KindProperty, "Kind");
      map.Collection(TaskPresetChildKindSetting.KindSettingsProperty, CardTask.ChildKindSettings.ID);
    }

    #endregion
  }
}
