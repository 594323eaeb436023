using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
  /// <summary>
  /// Подпрограмма библиотеки подпрограмм.
  /// </summary>
  public class ScriptingScript : ObjectBase, ICloneable
  {
    public static readonly ObjectProperty CodeProperty;
    public static readonly ObjectProperty LanguageProperty;
    public static readonly ObjectProperty AssembliesProperty;

    /// <summary>
    /// The collection is registered so that Assemblies has a value to add to, both on fresh
    /// instances and on clones.
    /// </summary>
    static ScriptingScript()
    {
      CodeProperty = ObjectProperty.Register(nameof(Code), typeof(ScriptingScriptCode), typeof(ScriptingScript));
      LanguageProperty = ObjectProperty.Register(nameof(Language), typeof(ScriptingLanguage), typeof(ScriptingScript));
      AssembliesProperty = ObjectProperty.Register(nameof(Assemblies), typeof(ObjectCollection<ScriptingAssembly>), typeof(ScriptingScript));
    }

    /// <summary>
    /// Создает объект <see cref="T:ScriptingScript"/>.
    /// </summary>
    internal ScriptingScript() { }

    /// <summary>
    /// Создает объект <see cref="T:ScriptingScript"/> на основе данных, переданных в конструктор.
    /// </summary>
    /// <param name="data">Данные объекта.</param>
    internal ScriptingScript(ObjectInitializationData data) : base(data) { }

    /// <summary>
    /// Возвращает или устанавливает код на заданном языке.
    /// </summary>
    /// <remarks>
    /// Код и язык должны устанавливаться единовременно.
    /// </remarks>
    public ScriptingScriptCode Code
    {
      get { return (ScriptingScriptCode) GetValue(CodeProperty); }
      set { SetValue(CodeProperty, value); }
    }

    /// <summary>
    /// Возвращает или устанавливает язык кода.
    /// </summary>
    /// <remarks>
    /// Код и язык должны устанавливаться единовременно.
    /// </remarks>
    public ScriptingLanguage Language
    {
      get { return (ScriptingLanguage) GetValue(LanguageProperty); }
      set { SetValue(LanguageProperty, value); }
    }

    /// <summary>
    /// Возвращает коллекцию объектов <see cref="ScriptingAssembly"/>.
    /// </summary>
    public ObjectCollection<ScriptingAssembly> Assemblies
    {
      get { return (ObjectCollection<ScriptingAssembly>) GetValue(AssembliesProperty); }
    }

    #region ICloneable Members

    object ICloneable.Clone()
    {
      return Clone();
    }

    /// <summary>
    /// Создает копию объекта <see cref="ScriptingScript"/>.
    /// </summary>
    /// <returns>Копия объекта.</returns>
    public ScriptingScript Clone()
    {
      var clone = new ScriptingScript();
      // Language is copied together with Code, because the two must be set as a pair.
      clone.Language = this.Language;

      if (this.Code != null)
        clone.Code = this.Code.Clone();

      // Each assembly entry is cloned, so the clone's entries are its own.
      foreach (ScriptingAssembly assembly in this.Assemblies)
      {
        clone.Assemblies.Add(assembly.Clone());
      }
      return clone;
    }

    #endregion
  }
}
