/*
 * Gathers the settings of a document kind card: scalar options stored as extension settings, three
 * plain collections and one contextual collection each bound to a named subgroup of the given
 * group, and three nested setting objects produced by the settings service. The constructor first
 * assigns three defaults, then builds every child from group.Groups, so all children exist as soon
 * as the object is created and each getter returns that same instance for the object's lifetime.
 * The context kept by the base class is passed to the operation signature collection and is also
 * where the settings service is looked up.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.Data.Metadata.CardModel;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using CalleFen.BackOffice.ObjectModel.Services;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
    /// <summary>
    /// Параметры карточки вида документов.
    /// </summary>
    [ExtensionSettingGroup("DocumentKindSettings")]
    public sealed class DocumentSetting : ContextualPropertyObject
    {
        /// <summary>
        /// The first three collections are plain PropertyObjectCollection instances whose items get
        /// no context, while operationSignatures is contextual and hands the context to each of its
        /// items.
        /// </summary>
        private PropertyObjectCollection<DocumentMainFileSetting> defaultMainFiles;
        private PropertyObjectCollection<DocumentAttachedFileSetting> defaultAttachedFiles;
        private PropertyObjectCollection<DocumentPropertySetting> properties;
        private ContextualPropertyObjectCollection<DocumentOperationSignatureSetting> operationSignatures;
        /// <summary>
        /// These three nested objects come from ISettingsService.CreateKindPropertyObject rather
        /// than from a constructor call in this class.
        /// </summary>
        private DocumentSignatureSetting documentSignature;
        private DocumentExportSetting export;
        private DocumentUniqueAttributesSetting uniqueAttributes;

        /// <summary>
        /// The context is null-checked and stored by the base constructor before this body runs,
        /// which is what lets SettingsService work inside the constructor.
        /// </summary>
        internal DocumentSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
            : base(group, context)
        {
            // These three assignments match the DefaultValue attributes on their properties;
            // DefaultValue itself only describes a value for designers and serializers and assigns
            // nothing, so this is where the start values come from.
            this.VersioningType = DocumentVersioningType.Auto;
            this.DocumentLoadSource = DocumentLoadSource.Manual;
            this.DefaultMainFileIsTemplate = false;
            // Each collection is bound to the subgroup whose name matches its property's
            // ExtensionSettingGroup attribute: DefaultMainFiles, DefaultAttachedFiles, Properties
            // and OperationSignatures.
            this.defaultMainFiles = new PropertyObjectCollection<DocumentMainFileSetting>(group.Groups.GetGroup("DefaultMainFiles").Groups);
            this.defaultAttachedFiles = new PropertyObjectCollection<DocumentAttachedFileSetting>(group.Groups.GetGroup("DefaultAttachedFiles").Groups);
            this.properties = new PropertyObjectCollection<DocumentPropertySetting>(group.Groups.GetGroup("Properties").Groups);
            // Only this collection receives the context; the constructor argument used here is the
            // same reference as this.Context.
            this.operationSignatures = new ContextualPropertyObjectCollection<DocumentOperationSignatureSetting>(group.Groups.GetGroup("OperationSignatures").Groups, context);
            // The nested objects are given the whole subgroup collection rather than one named
            // subgroup, and each of these three lines resolves the settings service again through
            // SettingsService.
            this.documentSignature = this.SettingsService.CreateKindPropertyObject<DocumentSignatureSetting>(group.Groups);
            this.export = this.SettingsService.CreateKindPropertyObject<DocumentExportSetting>(group.Groups);
            this.uniqueAttributes = this.SettingsService.CreateKindPropertyObject<DocumentUniqueAttributesSetting>(group.Groups);
        }

        /// <summary>
        /// Resolved from the context on each access and not cached; within this class only the
        /// constructor uses it.
        /// </summary>
        private ISettingsService SettingsService { get { return this.Context.GetService<ISettingsService>(); } }

        /// <summary>
        /// Тип версионности для всех документов заданного вида.
        /// </summary>
        [ExtensionSetting("VersioningType")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("VersioningType")]
        [ResDescription("VersioningType")]
        [DefaultValue(DocumentVersioningType.Auto)]
        public DocumentVersioningType VersioningType
        {
            // Starts as Auto, assigned in the constructor.
            get;
            set;
        }

        /// <summary>
        /// Режим отображения карточки основных файлов.
        /// </summary>
        [ExtensionSetting("MainFilesViewMode")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("MainFilesViewMode")]
        [ResDescription("MainFilesViewMode")]
        [DefaultValue(DocumentFilesViewMode.List)]
        public DocumentFilesViewMode MainFilesViewMode
        {
            // Not assigned in the constructor, so despite the DefaultValue of List it starts at
            // the enum's zero value.
            get;
            set;
        }

        /// <summary>
        /// Режим отображения карточки дополнительных файлов.
        /// </summary>
        [ExtensionSetting("AdditionalFilesViewMode")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("AdditionalFilesViewMode")]
        [ResDescription("AdditionalFilesViewMode")]
        [DefaultValue(DocumentFilesViewMode.List)]
        public DocumentFilesViewMode AdditionalFilesViewMode
        {
            // Like MainFilesViewMode, not assigned in the constructor; it starts at the enum's
            // zero value.
            get;
            set;
        }

        /// <summary>
        /// Источник загрузки карточки документа.
        /// </summary>
        [ExtensionSetting("DocumentLoadSource")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("DocumentLoadSource")]
        [ResDescription("DocumentLoadSource")]
        [DefaultValue(DocumentLoadSource.Manual)]
        public DocumentLoadSource DocumentLoadSource
        {
            // Starts as Manual, assigned in the constructor.
            get;
            set;
        }

        /// <summary>
        /// Тип сортировки основных файлов.
        /// </summary>
        [ExtensionSetting("MainFilesSorting")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("MainFilesSorting")]
        [ResDescription("MainFilesSorting")]
        [DefaultValue(DocumentFilesSorting.WithoutSorting)]
        public DocumentFilesSorting MainFilesSorting
        {
            // Not assigned in the constructor; it starts at the enum's zero value whatever
            // DefaultValue declares.
            get;
            set;
        }

        /// <summary>
        /// Тип сортировки дополнительных файлов.
        /// </summary>
        [ExtensionSetting("AdditionalFilesSorting")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("AdditionalFilesSorting")]
        [ResDescription("AdditionalFilesSorting")]
        [DefaultValue(DocumentFilesSorting.WithoutSorting)]
        public DocumentFilesSorting AdditionalFilesSorting
        {
            // Like MainFilesSorting, it starts at the enum's zero value.
            get;
            set;
        }

        /// <summary>
        /// Идентификатор основного файла (версии), выбираемого по умолчанию.
        /// </summary>
        [ExtensionSetting("DefaultMainFile", ExtensionSettingType.File)]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("DefaultMainFile")]
        [ResDescription("DefaultMainFile")]
        public Guid DefaultMainFile
        {
            // Starts as Guid.Empty until assigned; stored with ExtensionSettingType.File.
            get;
            set;
        }

        /// <summary>
        /// Наименование основного файла - версии по умолчанию.
        /// </summary> 
        [ExtensionSetting("DefaultMainFileName")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("DefaultMainFileName")]
        [ResDescription("DefaultMainFileName")]
        [DefaultValue("")]
        public string DefaultMainFileName
        {
            // Not assigned in the constructor, so it starts as null even though DefaultValue
            // declares an empty string.
            get;
            set;
        }

        /// <summary>
        /// Основной файл по умолчанию является шаблоном.
        /// </summary>
        [ExtensionSetting("DefaultMainFileIsTemplate")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("DefaultMainFileIsTemplate")]
        [ResDescription("DefaultMainFileIsTemplate")]
        [DefaultValue(false)]
        public bool DefaultMainFileIsTemplate
        {
            // Set to false in the constructor, which matches both its DefaultValue and the bool
            // default.
            get;
            set;
        }

        /// <summary>
        /// Запрет предпросмотра основных файлов.
        /// </summary>
        [ExtensionSetting("PreviewDisabled")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("PreviewDisabled")]
        [ResDescription("PreviewDisabled")]
        [DefaultValue(false)]
        public bool PreviewDisabled
        {
            // Not assigned in the constructor; it starts false, matching its DefaultValue.
            get;
            set;
        }

        /// <summary>
        /// Рубрика, в которой будет сохранен документ после создания.
        /// </summary>
        [ExtensionSetting("RootCategory")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("RootCategory")]
        [ResDescription("RootCategory")]
        public Guid RootCategory
        {
            // Starts as Guid.Empty until assigned.
            get;
            set;
        }

        /// <summary>
        /// Основные файлы документа по умолчанию.
        /// </summary>
        [ExtensionSettingGroup("DefaultMainFiles")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("DefaultMainFiles")]
        [ResDescription("DefaultMainFiles")]
        public PropertyObjectCollection<DocumentMainFileSetting> DefaultMainFiles
        {
            // Returns the collection built in the constructor; the field is never reassigned, so
            // all callers share one instance.
            get { return this.defaultMainFiles; }
        }

        /// <summary>
        /// Файлы, прилагаемые к документу по умолчанию.
        /// </summary>
        [ExtensionSettingGroup("DefaultAttachedFiles")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("DefaultAttachedFiles")]
        [ResDescription("DefaultAttachedFiles")]
        public PropertyObjectCollection<DocumentAttachedFileSetting> DefaultAttachedFiles
        {
            // Same instance for the object's lifetime, bound to the DefaultAttachedFiles subgroup.
            get { return this.defaultAttachedFiles; }
        }

        /// <summary>
        /// Поля и секции карточки документа.
        /// </summary>
        [ExtensionSettingGroup("Properties")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("Properties")]
        [ResDescription("Properties")]
        public PropertyObjectCollection<DocumentPropertySetting> Properties
        {
            // Same instance for the object's lifetime, bound to the Properties subgroup.
            get { return this.properties; }
        }

        /// <summary>
        /// Настройки электронной подписи документа.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("DocumentSignature")]
        [ResDescription("DocumentSignature")]
        public DocumentSignatureSetting DocumentSignature
        {
            // Unlike the collections, this property has no ExtensionSettingGroup attribute; the
            // object comes from the settings service.
            get { return this.documentSignature; }
        }

        /// <summary>
        /// Параметры электронной подписи при операции с документом.
        /// </summary>
        [ExtensionSettingGroup("OperationSignatures")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("OperationSignatures")]
        [ResDisplayName("OperationSignatures")]
        [ResDescription("OperationSignatures")]
        public ContextualPropertyObjectCollection<DocumentOperationSignatureSetting> OperationSignatures
        {
            // The contextual collection built in the constructor, bound to the OperationSignatures
            // subgroup.
            get { return this.operationSignatures; }
        }

        /// <summary>
        /// Настройки преобразования при выгрузке.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("Export")]
        [ResDescription("Export")]
        public DocumentExportSetting Export
        {
            // Object created by the settings service in the constructor; not reassigned.
            get { return this.export; }
        }

        /// <summary>
        /// Настройки установки уникальных атрибутов.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [ResCategory("DocumentKindSettings")]
        [ResDisplayName("UniqueAttributes")]
        [ResDescription("UniqueAttributes")]
        public DocumentUniqueAttributesSetting UniqueAttributes
        {
            // Object created by the settings service in the constructor; not reassigned.
            get { return this.uniqueAttributes; }
        }
    }
}
