/*
 * Maps a child-kind preset row of a task card to TaskPresetChildKind. The row has one plain field
 * for the child task kind type and a collection of kind settings. The map is static, built once in
 * the static constructor, and returned by every instance.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectManager;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Маппер для вида дочерних задач
  /// </summary>
  public class TaskPresetChildKindMapper : BaseCardSectionRowMapper<TaskPresetChildKind>
  {

    #region Конструкторы
    static TaskPresetChildKindMapper()
    {
      InitializeObjectMap();
    }

    public TaskPresetChildKindMapper(ObjectContext context)
        : base(context)
    {
    }

    #endregion

    #region Поля

    /// <summary>
    /// Null until InitializeObjectMap runs from the static constructor, which the runtime does
    /// before first use of the type.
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
    protected override TaskPresetChildKind CreateObject(ObjectInitializationData data)
    {
      return new TaskPresetChildKind(data);
    }

    #endregion

    #region Закрытые методы

    private static void InitializeObjectMap()
    {
      map = new ObjectMap();

      map.ObjectTypeId = CardTask.ChildKindPresets.ID;

      map.Field(TaskPresetChildKind.ChildTaskKindTypeProperty, "ChildTaskKindType");
      // ChildKindSettings uses the section ID that TaskPresetChildKindSettingMapper takes as its
      // ObjectTypeId.
      map.Collection(TaskPresetChildKind.ChildKindSettingsProperty, CardTask.ChildKindSettings.ID);
    }

    #endregion
  }
}
