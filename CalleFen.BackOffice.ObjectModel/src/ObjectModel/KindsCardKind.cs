/*
 * Describes one card kind as a node in a tree of kinds. Each value lives in the ObjectBase
 * property store under an ObjectProperty handle that the static constructor registers once, and
 * the public properties only cast and forward to GetValue and SetValue. Child kinds sit in the
 * Kinds collection. The parent kind and the owning card type are found through
 * ObjectHelper.GetParent when read, not stored as values. Processes, extended settings, creation
 * settings and security hang off each kind as collections or objects exposed through getter-only
 * properties.
 */
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using System;
using System.Xml.Serialization;

namespace CalleFen.BackOffice.ObjectModel
{
public class KindsCardKind : ObjectBase
{
    #region Поля

    /// <summary>
    /// These static handles are shared by every instance. GetValue and SetValue need them, so all
    /// of them must be assigned before any instance reads or writes a value.
    /// </summary>
    public static readonly ObjectProperty NameProperty;
    public static readonly ObjectProperty NotAvailableProperty;
    public static readonly ObjectProperty NotCreatableProperty;
    public static readonly ObjectProperty UseOwnLayoutsProperty;
    public static readonly ObjectProperty UseOwnSettingsProperty;
    public static readonly ObjectProperty KindsProperty;
    public static readonly ObjectProperty ProcessesProperty;
    public static readonly ObjectProperty ExtendedSettingsProperty;
    public static readonly ObjectProperty ScriptProperty;
    public static readonly ObjectProperty ScriptProtectProperty;
    public static readonly ObjectProperty UseOwnExtendedSettingsProperty;
    public static readonly ObjectProperty DigestProperty;
    public static readonly ObjectProperty CreationSettingsProperty;
    public static readonly ObjectProperty SecurityProperty;
    public static readonly ObjectProperty UniqueAttributesSearchQueryProperty;

    #endregion //Поля

    #region Конструктор и инициализация

    /// <summary>
    /// Creates an empty kind. KindsCardType.RootKind uses this constructor when it builds a default
    /// root kind.
    /// </summary>
    internal KindsCardKind()
        : base() { }

    /// <summary>
    /// Passes the initialization data straight to ObjectBase, which fills the store from it.
    /// </summary>
    internal KindsCardKind(ObjectInitializationData data)
        : base(data) { }

    /// <summary>
    /// Runs once, before the type is first used, so every handle is set before any instance touches
    /// the store. The string given to each Register call is the key the value is stored under, not
    /// the C# field name.
    /// </summary>
    static KindsCardKind()
    {
        NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(KindsCardKind));
        NotAvailableProperty = ObjectProperty.Register("NotAvailable", typeof(bool), typeof(KindsCardKind));
        NotCreatableProperty = ObjectProperty.Register("NotCreatable", typeof(bool), typeof(KindsCardKind));
        UseOwnLayoutsProperty = ObjectProperty.Register("UseOwnLayouts", typeof(bool), typeof(KindsCardKind));
        UseOwnSettingsProperty = ObjectProperty.Register("UseOwnSettings", typeof(bool), typeof(KindsCardKind));
        KindsProperty = ObjectProperty.Register("Kinds", typeof(ObjectCollection<KindsCardKind>), typeof(KindsCardKind));
        ProcessesProperty = ObjectProperty.Register("Processes", typeof(ObjectCollection<KindsCardProcess>), typeof(KindsCardKind));
        ExtendedSettingsProperty = ObjectProperty.Register("ExtendedSettings", typeof(KindsCardExtendedSettingCollection), typeof(KindsCardKind));
        ScriptProperty = ObjectProperty.Register("Script", typeof(ScriptingScript), typeof(KindsCardKind));
        ScriptProtectProperty = ObjectProperty.Register("ScriptProtect", typeof(string), typeof(KindsCardKind));
        UseOwnExtendedSettingsProperty = ObjectProperty.Register("UseOwnExtendedSettings", typeof(bool), typeof(KindsCardKind));
        DigestProperty = ObjectProperty.Register("Digest", typeof(string), typeof(KindsCardKind));
        CreationSettingsProperty = ObjectProperty.Register("CreationSettings", typeof(ObjectCollection<KindsCardCreationSetting>), typeof(KindsCardKind));
        // Security is the only registration here with an explicit default value:
        // ObjectBaseSecurity.GetDefaultValue with DenyByDefault, passed together with
        // ObjectPropertyOptions.None.
        SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(KindsCardKind), ObjectPropertyOptions.None, ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.DenyByDefault));
        UniqueAttributesSearchQueryProperty = ObjectProperty.Register("UniqueAttributesSearchQuery", typeof(Guid), typeof(KindsCardKind));
    }

    #endregion //Конструктор и инициализация

    #region Методы свойств

    /// <summary>
    ///	Имя
    /// </summary>
    public string Name
    {
        get { return (string)GetValue(NameProperty); }
        set { SetValue(NameProperty, value); }
    }

    /// <summary>
    ///	Признак недоступности 
    /// </summary>
    public bool NotAvailable
    {
        // The cast unboxes whatever the store returns, so a value kept under NotAvailableProperty
        // must be a bool, matching the type it was registered with.
        get { return (bool)GetValue(NotAvailableProperty); }
        set { SetValue(NotAvailableProperty, value); }
    }

    /// <summary>
    ///	Признак того, что нельзя создавать
    /// </summary>
    public bool NotCreatable
    {
        get { return (bool)GetValue(NotCreatableProperty); }
        set { SetValue(NotCreatableProperty, value); }
    }

    /// <summary>
    ///	Признак использования собственных разметок
    /// </summary>
    public bool UseOwnLayouts
    {
        get { return (bool)GetValue(UseOwnLayoutsProperty); }
        set { SetValue(UseOwnLayoutsProperty, value); }
    }

    /// <summary>
    ///	Признак использования собственных настроек
    /// </summary>
    public bool UseOwnSettings
    {
        get { return (bool)GetValue(UseOwnSettingsProperty); }
        set { SetValue(UseOwnSettingsProperty, value); }
    }

    /// <summary>
    /// Признак использования собственных EA-настроек
    /// </summary>
    public bool UseOwnExtendedSettings
    {
        get { return (bool)GetValue(UseOwnExtendedSettingsProperty); }
        set { SetValue(UseOwnExtendedSettingsProperty, value); }
    }

    /// <summary>
    /// дайджест списка
    /// </summary>
    public string Digest
    {
        get { return (string)GetValue(DigestProperty); }
        set { SetValue(DigestProperty, value); }
    }

    /// <summary>
    ///	Вид карточки, частью которого является данный вид
    /// </summary>
    public KindsCardType KindsCardType => ObjectHelper.GetParent<KindsCardType>(this);

    /// <summary>
    ///	Материнский вид карточки
    /// </summary>
    public KindsCardKind ParentCardKind => ObjectHelper.GetParent<KindsCardKind>(this);

    /// <summary>
    ///	Дочерние виды карточки
    /// </summary>
    [XmlArray(IsNullable = false), XmlArrayItem(typeof(KindsCardKind))]
    public ObjectCollection<KindsCardKind> Kinds
    {
        // The property has a getter only, so callers add or remove child kinds in the returned
        // collection instead of replacing it. With IsNullable = false on XmlArray, XmlSerializer
        // leaves the element out rather than writing a nil element when the collection is null.
        get { return (ObjectCollection<KindsCardKind>)GetValue(KindsProperty); }
    }

    /// <summary>
    ///	Бизнес-процессы, действующие в данном виде карточки
    /// </summary>
    public ObjectCollection<KindsCardProcess> Processes
    {
        // Getter only: processes are changed inside the returned collection.
        get { return (ObjectCollection<KindsCardProcess>)GetValue(ProcessesProperty); }
    }

    /// <summary>
    /// Дополнительные настроки
    /// </summary>
    public KindsCardExtendedSettingCollection ExtendedSettings
    {
        // Getter only, returning the registered KindsCardExtendedSettingCollection type.
        get { return (KindsCardExtendedSettingCollection)GetValue(ExtendedSettingsProperty); }
    }

    /// <summary>
    ///	Скрипт параметров вида карточки
    /// </summary>
    public ScriptingScript Script
    {
        get { return (ScriptingScript)GetValue(ScriptProperty); }
        set { SetValue(ScriptProperty, value); }
    }

    /// <summary>
    ///	Защита скрипта параметров вида карточки
    /// </summary>
    public string ScriptProtect
    {
        get { return (string)GetValue(ScriptProtectProperty); }
        set { SetValue(ScriptProtectProperty, value); }
    }

    /// <summary>
    /// Параметры создания
    /// </summary>
    public ObjectCollection<KindsCardCreationSetting> CreationSettings
    {
        // Getter only: creation settings are edited inside the returned collection.
        get { return (ObjectCollection<KindsCardCreationSetting>)GetValue(CreationSettingsProperty); }
    }
    
    /// <summary>
    ///	Разрешения на чтение и изменение
    /// </summary>
    public ObjectBaseSecurity Security
    {
        // Getter only, so the security object held in the store is changed in place, starting from
        // the DenyByDefault default set at registration.
        get { return (ObjectBaseSecurity)GetValue(SecurityProperty); }
    }

    /// <summary>
    /// Запрос, для поиска по уникальным атрибутам 
    /// </summary>
    public Guid UniqueAttributesSearchQuery
    {
        get { return (Guid)GetValue(UniqueAttributesSearchQueryProperty); }
        set { SetValue(UniqueAttributesSearchQueryProperty, value); }
    }

    #endregion //Методы свойств

    /// <summary>
    /// WithChildren is an ordinary auto-property that is not registered with ObjectProperty. Its
    /// value sits in a compiler-generated field outside the GetValue/SetValue store.
    /// </summary>
    public bool WithChildren { get; set; }

    #region PublicMethods

    public override string ToString()
    {
        // Falls back to ObjectBase's text when Name is null or empty. A kind with Name "" shows
        // base.ToString(), while one with Name "Contract" shows "Contract".
        if (string.IsNullOrEmpty(this.Name))
            return base.ToString();
        return this.Name;
    }

    #endregion
}
}
