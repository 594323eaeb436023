using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
  /// <summary>
  /// Библиотека подпрограмм.
  /// </summary>
  public sealed class Scripting : BaseDictionaryCard
  {
    /// <summary>
    /// The collections are read-only properties: callers change their contents but never replace
    /// them.
    /// </summary>
    public static readonly ObjectProperty ScriptsProperty;
    public static readonly ObjectProperty ScriptCodesProperty;

    /// <summary>
    /// Both collections are registered on this type so that GetValue can return them for every
    /// instance.
    /// </summary>
    static Scripting()
    {
      ScriptsProperty = ObjectProperty.Register(nameof(Scripts), typeof(ObjectCollection<ScriptingScript>), typeof(Scripting));
      ScriptCodesProperty = ObjectProperty.Register(nameof(ScriptCodes), typeof(ObjectCollection<ScriptingScriptCode>), typeof(Scripting));
    }

    /// <summary>
    /// Создает объект <see cref="T:Scripting"/>.
    /// </summary>
    internal Scripting() { }

    /// <summary>
    /// Создает объект <see cref="T:Scripting"/> на основе данных, переданных в конструктор.
    /// </summary>
    /// <param name="data">Данные объекта.</param>
    internal Scripting(ObjectInitializationData data) : base(data) { }

    /// <summary>
    /// Возвращает коллекцию объектов <see cref="T:ScriptingScript"/>.
    /// </summary>
    public ObjectCollection<ScriptingScript> Scripts

    {
      get { return (ObjectCollection<ScriptingScript>) GetValue(ScriptsProperty); }
    }

    /// <summary>
    /// Возвращает коллекцию объектов <see cref="T:ScriptingScriptCode"/>.
    /// </summary>
    public ObjectCollection<ScriptingScriptCode> ScriptCodes
    {
      get { return (ObjectCollection<ScriptingScriptCode>)GetValue(ScriptCodesProperty); }
    }

  }
}
