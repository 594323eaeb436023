using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Составная часть документа, необходимая для проверки зарегистрированным сертификатом.
    /// </summary>
    public class BaseCardSignaturePart : BaseCardSectionRow
    {
        /// <summary>
        /// Описание характеристик проверки. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty DescriptionProperty =
            ObjectProperty.Register("Description", typeof(string), typeof(BaseCardSignaturePart));

        /// <summary>
        /// Тип проверки. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty TypeProperty =
            ObjectProperty.Register("Type", typeof(Guid), typeof(BaseCardSignaturePart));

        /// <summary>
        /// Идентификатор карточки. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty ObjectProperty =
            ObjectProperty.Register("Object", typeof(Guid), typeof(BaseCardSignaturePart));

        /// <summary>
        /// Идентификатор типа вложения. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty SignatureProperty =
            ObjectProperty.Register("Signature", typeof(Guid), typeof(BaseCardSignaturePart));

        /// <summary>
        /// Идентификатор объекта. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty FileProperty =
            ObjectProperty.Register("FileId", typeof(Guid), typeof(BaseCardSignaturePart));

        /// <summary>
        /// Идентификатор версии объекта. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty FileVersionProperty =
            ObjectProperty.Register("FileVersion", typeof(Guid), typeof(BaseCardSignaturePart));

        /// <summary>
        /// Срок действия проверки. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty ExpireDateProperty =
            ObjectProperty.Register("ExpireDate", typeof(DateTime?), typeof(BaseCardSignaturePart));

        /// <summary>
        /// Статус проверки. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty StatusProperty =
            ObjectProperty.Register("Status", typeof(BaseCardSignaturePartStatus), typeof(BaseCardSignaturePart));

        /// <summary>
        /// Тип проверки. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty SignatureTypeProperty =
            ObjectProperty.Register("SignatureType", typeof(SignatureType), typeof(BaseCardSignaturePart));

        internal BaseCardSignaturePart()
        {
        }

        internal BaseCardSignaturePart(ObjectInitializationData data) : base(data)
        {
        }

        /// <summary>
        /// Описание характеристик проверки.
        /// </summary>
        public string Description
        {
            // Values are stored in the platform property store through the ObjectProperty
            // descriptors that are registered above. Each getter casts the stored value to its
            // declared type, so the stored value must match the type it was registered with.
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        /// <summary>
        /// Тип проверки.
        /// </summary>
        public Guid Type
        {
            get => (Guid)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        /// <summary>
        /// Идентификатор карточки.
        /// </summary>
        public Guid Object
        {
            // The public member is named Object, but the descriptor is registered under the name
            // "Object" and held in the field ObjectProperty.
            get => (Guid)GetValue(ObjectProperty);
            set => SetValue(ObjectProperty, value);
        }

        /// <summary>
        /// Идентификатор типа вложения.
        /// </summary>
        public Guid Signature
        {
            get => (Guid)GetValue(SignatureProperty);
            set => SetValue(SignatureProperty, value);
        }

        /// <summary>
        /// Идентификатор объекта.
        /// </summary>
        public Guid File
        {
            // The descriptor for File is registered under the name "FileId", not "File".
            get => (Guid)GetValue(FileProperty);
            set => SetValue(FileProperty, value);
        }

        /// <summary>
        /// Идентификатор версии объекта.
        /// </summary>
        public Guid FileVersion
        {
            get => (Guid)GetValue(FileVersionProperty);
            set => SetValue(FileVersionProperty, value);
        }

        /// <summary>
        /// Срок действия проверки.
        /// </summary>
        public DateTime? ExpireDate
        {
            // ExpireDate is registered as DateTime?, so the cast allows null when no expiry date
            // has been set.
            get => (DateTime?)GetValue(ExpireDateProperty);
            set => SetValue(ExpireDateProperty, value);
        }

        /// <summary>
        /// Статус проверки.
        /// </summary>
        public BaseCardSignaturePartStatus Status
        {
            // The enum casts assume that the stored value is already of the enum type.
            get => (BaseCardSignaturePartStatus)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }

        /// <summary>
        /// Тип проверки.
        /// </summary>
        public SignatureType SignatureType
        {
            get => (SignatureType)GetValue(SignatureTypeProperty);
            set => SetValue(SignatureTypeProperty, value);
        }
    }
}
