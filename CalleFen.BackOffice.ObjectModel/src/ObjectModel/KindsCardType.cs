/*
 * Describes the kinds setup of one card type, identified by CardTypeId. Its tree of kinds hangs
 * under a single root kind, which is the first item of the registered CardKinds collection. Kinds,
 * Processes and ExtendedSettings keep no values of their own and forward to that root kind, so
 * reading any of them goes through RootKind. When the collection is empty, RootKind creates the
 * root on read and names it after the card found through the metadata provider reachable from the
 * object's state. If that lookup yields nothing, the name is the CardTypeId text. HasRootKind
 * tests for the root without creating it.
 */
using CalleFen.Platform.ObjectModel;
using System;
using System.Reflection;
using System.Xml.Serialization;

using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel
{
    public class KindsCardType : ObjectBase
    {
        #region Поля

        public static readonly ObjectProperty CardTypeIdProperty;
        public static readonly ObjectProperty KindsProperty;
        public static readonly ObjectProperty HelpUrlProperty;
        public static readonly ObjectProperty HelpTopicProperty;
        public static readonly ObjectProperty SecurityProperty;

        #endregion //Поля

        #region Конструктор и инициализация

        internal KindsCardType()
            : base() { }

        internal KindsCardType(ObjectInitializationData data)
            : base(data) { }

        static KindsCardType()
        {
            CardTypeIdProperty = ObjectProperty.Register("CardTypeId", typeof(Guid), typeof(KindsCardType));
            // This collection is stored under the key "CardKinds" even though the field is named
            // KindsProperty. The public Kinds property does not return it; Kinds returns the root
            // kind's own child collection.
            KindsProperty = ObjectProperty.Register("CardKinds", typeof(ObjectCollection<KindsCardKind>), typeof(KindsCardType));
            HelpUrlProperty = ObjectProperty.Register("HelpUrl", typeof(string), typeof(KindsCardType));
            HelpTopicProperty = ObjectProperty.Register("HelpTopic", typeof(string), typeof(KindsCardType));
            // Like KindsCardKind, the security value starts from
            // ObjectBaseSecurity.GetDefaultValue with DenyByDefault.
            SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(KindsCardType), ObjectPropertyOptions.None, ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.DenyByDefault));
        }

        #endregion //Конструктор и инициализация

        #region Методы свойств

        /// <summary>
        ///	Идентификатор типа карточки
        /// </summary>
        public Guid CardTypeId
        {
            get { return (Guid)GetValue(CardTypeIdProperty); }
            set { SetValue(CardTypeIdProperty, value); }
        }

        /// <summary>
        ///	Адрес документации по карточке
        /// </summary>
        public string HelpUrl
        {
            get { return (string)GetValue(HelpUrlProperty); }
            set { SetValue(HelpUrlProperty, value); }
        }

        /// <summary>
        ///	Помощь
        /// </summary>
        public string HelpTopic
        {
            get { return (string)GetValue(HelpTopicProperty); }
            set { SetValue(HelpTopicProperty, value); }
        }

        /// <summary>
        /// Описывает карту подвидов карточки
        /// </summary>
        public ObjectCollection<KindsCardKind> Kinds
        {
            // Forwards to the root kind, so reading this on a type with no kinds first appends a
            // default root kind.
            get { return RootKind.Kinds; }
        }

        /// <summary>
        ///	Бизнес-процессы, действующие в данном виде карточки
        /// </summary>
        public ObjectCollection<KindsCardProcess> Processes
        {
            // Forwards to RootKind and can therefore create the root kind as a side effect.
            get { return RootKind.Processes; }
        }

        /// <summary>
        ///	Дополнительные настройки
        /// </summary>
        public KindsCardExtendedSettingCollection ExtendedSettings
        {
            // Forwards to RootKind, with the same side effect on an empty collection.
            get { return RootKind.ExtendedSettings; }
        }

        /// <summary>
        ///	Корневой подвид карточки
        /// </summary>
        public KindsCardKind RootKind
        {
            get
            {
                var collection = (ObjectCollection<KindsCardKind>)GetValue(KindsProperty);
                // Reading this getter can change the object. When there are no kinds yet, a
                // default root is built and appended, so every later read finds it and returns it.
                if (collection.Count == 0)
                {
                    // This is the fallback name, CardTypeId in Guid.ToString's default hyphenated
                    // form. It is kept whenever any of the lookups below fails.
                    string name = this.CardTypeId.ToString();
                    // The interface is looked up by its full name on the runtime type through
                    // reflection. If the concrete object does not implement an interface with
                    // exactly that name, state is null and the fallback name stays.
                    Type state = this.GetType().GetInterface("CalleFen.Platform.ObjectModel.IObjectWithState");
                    if (state != null)
                    {
                        PropertyInfo pi = state.GetProperty("ObjectState");
                        if (pi != null)
                        {
                            var objectState = pi.GetValue(this, null) as ObjectState;
                            // Asking for IMetadataProvider needs both an ObjectState and its
                            // Context. The null-conditional operator stops at a missing state, and
                            // the as cast leaves objectState null when the property holds another
                            // type.
                            if (objectState?.Context != null)
                            {
                                IMetadataProvider metadata = objectState.Context.GetService(typeof(IMetadataProvider)) as IMetadataProvider;
                                if (metadata != null)
                                {
                                    // Looks up the card metadata by CardTypeId. A null card leaves
                                    // the fallback name unchanged.
                                    var card = metadata.GetCard(this.CardTypeId);
                                    if (card != null)
                                    {
                                        name = card.Name;
                                    }
                                }
                            }
                        }
                    }

                    // The new root is marked to use its own layouts, settings and extended
                    // settings.
                    collection.Add(
                        new KindsCardKind()
                        {
                            Name = name,
                            UseOwnLayouts = true,
                            UseOwnSettings = true,
                            UseOwnExtendedSettings = true
                        });
                }
                // Reads the collection again and returns its first item. When kinds already exist,
                // the root is simply whatever sits at index 0.
                return ((ObjectCollection<KindsCardKind>)GetValue(KindsProperty)).First();
            }
        }

        /// <summary>
        /// Определяет наличие корневого вида
        /// </summary>
        public bool HasRootKind
        {
            // Unlike RootKind, this only counts the items and never adds one, so it can be checked
            // without side effects.
            get { return ((ObjectCollection<KindsCardKind>)GetValue(KindsProperty)).Count > 0; }
        }

        /// <summary>
        ///	Разрешения на чтение и изменение
        /// </summary>
        public ObjectBaseSecurity Security
        {
            get { return (ObjectBaseSecurity)GetValue(SecurityProperty); }
        }

        #endregion //Методы свойств

        /// <summary>
        /// A plain auto-property, held outside the registered property store.
        /// </summary>
        public bool WithChildren { get; set; }
    }
}
