using CalleFen.BackOffice.ObjectModel.Controls;
using CalleFen.BackOffice.ObjectModel.Mapping;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.SystemCards.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel
{
    using System.Xml.Serialization;
    using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;
    using CalleFen.BackOffice.Helpers;
    using CalleFen.BackOffice.Xml.Schemas;
    
    /// <summary>
    /// Статический класс для взаимодействия с объектной моделью BackOffice.
    /// </summary>
    /// <remarks>
    /// Объектная модель BackOffice представляет собой набор открытых классов
    /// и интерфейсов, которые предназначены для управления объектами системы
    /// на сервере. 
    /// 
    /// Несмотря на то, что большинство классов объектной модели как кода
    /// представлены серверной библиотекой, ни одна задача не может быть
    /// выполнена при помощи только серверной библиотеки. Любые задачи,
    /// связанные с управлением объектами системы, требуют наличия 
    /// активного пользовательского сеанса. Доступ к нему можно получить,
    /// используя свойство <see cref="StaticObjectContext.Current"/> класса <see cref="StaticObjectContext"/>.
    /// </remarks>
    public static class BackOffice
    {
        /// <summary>
        /// Словарь "Схемы карточек".
        /// </summary>
        public static Layouts Layouts
        {
            // Each property lists a system dictionary in the current session, looked up by the
            // card's fixed identifier. StaticObjectContext.Current must be set, so these
            // properties work only inside an active user session.
            get { return StaticObjectContext.Current.GetObject<Layouts>(CardDefs.RefLayouts.ID); }
        }

        /// <summary>
        /// Справочник видов документов.
        /// </summary>
        public static Kinds Kinds
        {
            get { return StaticObjectContext.Current.GetObject<Kinds>(CardDefs.RefKinds.ID); }
        }

        /// <summary>
        /// Словарь "Правила нумерации".
        /// </summary>
        public static NumerationRules NumerationRules
        {
            get { return StaticObjectContext.Current.GetObject<NumerationRules>(CardDefs.RefNumerationRules.ID); }
        }

        /// <summary>
        /// Модель ролей.
        /// </summary>
        public static RoleModel RoleModel
        {
            get { return StaticObjectContext.Current.GetObject<RoleModel>(CardDefs.RefRoleModel.ID); }
        }

        /// <summary>
        /// Задачи.
        /// </summary>
        public static Scripting Scripting
        {
            get { return StaticObjectContext.Current.GetObject<Scripting>(CardDefs.RefScripting.ID); }
        }

        /// <summary>
        /// Словарь "Состояния".
        /// </summary>
        public static StatesDictionary States
        {
            get { return StaticObjectContext.Current.GetObject<StatesDictionary>(CardDefs.RefStates.ID); }
        }

        /// <summary>
        /// Словарь "Категории документов".
        /// </summary>
        public static Categories Categories
        {
            get { return StaticObjectContext.Current.GetObject<Categories>(CardDefs.RefCategories.ID); }
        }

        /// <summary>
        /// Словарь "Типы связей документов".
        /// </summary>
        public static LinksDictionary Links
        {
            get { return StaticObjectContext.Current.GetObject<LinksDictionary>(CardDefs.RefLinks.ID); }
        }

        /// <summary>
        /// Регистрирует фабрики объектов.
        /// </summary>
        /// <param name="context">Контекст регистрации.</param>
        public static void Register(ObjectContext context)
        {
            // Both mapper factories are registered on the context that is passed in. The system
            // card factory is registered first, ahead of the BackOffice one.
            context.GetService<IObjectMapperFactoryRegistry>().RegisterFactory(typeof(SystemCardsMapperFactory));
            context.GetService<IObjectMapperFactoryRegistry>().RegisterFactory(typeof(BackOfficeMapperFactory));
        }
        
        /// <summary>
        /// Инициализирует сериализаторы для улучшения производительности.
        /// <remarks>
        /// В строчках инициализации сериализаторов не возникает "мертвая" переменная, так как объекты сериализаторов сохраняются в статику классов.
        /// </remarks>
        /// </summary>
        public static void InitSerializers()
        {
            // public
            var _ = AccessInfo.Serializer;
            // Each line reads a static serializer property, which creates and caches that
            // serializer. This moves the cost of building it from the first real call to startup.
            // The variables themselves are not used.
            var __ = LayoutsLayoutAttribute.FontSerializer;
            var ___ = LayoutsLayoutAttribute.ColorSerializer;
            var ____ = ServerExtensionProxy.TaskInfoSerializer;
            var _____ = Services.Entities.CardViewRequest.Serializer;
            var ______ = Services.Entities.CardViewResponse.Serializer;
            var _______ = XmlHelper<ReferenceControlViewSettings>.Serializer;
            var ________ = XmlHelper<CardLinksControlViewSettings>.Serializer;
            var _________ = XmlHelper<CategoryControlViewSettings>.Serializer;
            var __________ = XmlHelper<CommentsControlViewSettings>.Serializer;
            var ___________ = XmlHelper<FileControlViewSettings>.Serializer;
            var ____________ = XmlHelper<FolderChooseBoxSettings>.Serializer;
            var _____________ = XmlHelper<HtmlControlViewSettings>.Serializer;
            var ______________ = XmlHelper<RowChooseBoxSettings>.Serializer;
            var _______________ = XmlHelper<RowMultiChooseBoxSettings>.Serializer;
            var ________________ = XmlHelper<TableControlViewSettings>.Serializer;
            var _________________ = XmlHelper<ReferenceControlContent>.Serializer;
            var __________________ = XmlHelper<FileControlContent>.Serializer;
            var ___________________ = XmlHelper<TableControlContent>.Serializer;
            var ____________________ = XmlHelper<CommunicativeChooseBoxSettings>.Serializer;
            // internal
            var _____________________ = new XmlSerializer(typeof (LogItemDetailsCollection));
        }
    }
}
