using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
  /// <summary>
  /// Подключаемая сборка.
  /// </summary>
  public class ScriptingAssembly : ObjectBase, ICloneable
  {
    public static readonly ObjectProperty PathProperty;

    static ScriptingAssembly()
    {
      // The path is the only state, so cloning it is enough to make an independent copy.
      PathProperty = ObjectProperty.Register(nameof(Path), typeof(string), typeof(ScriptingAssembly));
    }

    /// <summary>
    /// Создает объект <see cref="T:ScriptingAssembly"/>.
    /// </summary>
    public ScriptingAssembly() { }

    /// <summary>
    /// Создает объект <see cref="T:ScriptingAssembly"/> на основе данных, переданных в конструктор.
    /// </summary>
    /// <param name="data">Данные объекта.</param>
    internal ScriptingAssembly(ObjectInitializationData data) : base(data) { }

    /// <summary>
    /// Возвращает или задает полный путь к файлу подключаемой сборки.
    /// </summary>
    public string Path
    {
      get { return (string) GetValue(PathProperty); }
      set { SetValue(PathProperty, value); }
    }

    #region ICloneable Members

    object ICloneable.Clone()
    {
      return Clone();
    }

    /// <summary>
    /// Создает полную копию объектов <see cref="ScriptingAssembly"/>.
    /// </summary>
    /// <returns>Копия объекта.</returns>
    public ScriptingAssembly Clone()
    {
      // A new instance is created with no initialization data, so only Path carries over.
      return new ScriptingAssembly
      {
        Path = this.Path
      };
    }

    #endregion
  }
}
