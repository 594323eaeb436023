using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Представляет строку из таблицы подписей.
    /// </summary>
    public class BaseCardSignature : BaseCardSectionRow
    {
        internal BaseCardSignature()
        {
        }

        internal BaseCardSignature(ObjectInitializationData data)
            : base(data)
        {
        }

        #region Properties

        #region SignatureType

        /// <summary>
        /// Описывает свойство "тип подписи".
        /// </summary>
        public static readonly ObjectProperty SignatureTypeProperty =
            ObjectProperty.Register("SignatureType", typeof(Guid), typeof(BaseCardSignature));

        /// <summary>
        /// Возвращает или задает тип подписи.
        /// </summary>
        public Guid SignatureType
        {
            get
            {
                return (Guid)this.GetValue(SignatureTypeProperty);
            }
            set
            {
                this.SetValue(SignatureTypeProperty, value);
            }
        }

        #endregion

        #region Signer

        /// <summary>
        /// Описывает свойство "подписант".
        /// </summary>
        public static readonly ObjectProperty SignerProperty =
            ObjectProperty.Register("Signer", typeof(StaffEmployee), typeof(BaseCardSignature));

        /// <summary>
        /// Возвращает или задает подписанта
        /// </summary>
        public StaffEmployee Signer
        {
            get
            {
                return (StaffEmployee)this.GetValue(SignerProperty);
            }
            set
            {
                this.SetValue(SignerProperty, value);
            }
        }

        #endregion

        #region State

        /// <summary>
        /// Описывает свойство "состояние".
        /// </summary>
        public static readonly ObjectProperty StateProperty =
            ObjectProperty.Register("State", typeof(StatesState), typeof(BaseCardSignature));

        /// <summary>
        /// Возвращает или задает состояние карточки во время подписания документа.
        /// </summary>
        public StatesState State
        {
            get
            {
                return (StatesState)this.GetValue(StateProperty);
            }
            set
            {
                this.SetValue(StateProperty, value);
            }
        }

        #endregion

        #region TimeStamp

        /// <summary>
        /// Описывает свойство "дата и время выполнения операции".
        /// </summary>
        public static readonly ObjectProperty TimeStampProperty =
            ObjectProperty.Register("TimeStamp", typeof(DateTime), typeof(BaseCardSignature));

        /// <summary>
        /// Возвращает или задает дату и время выполнения операции.
        /// </summary>
        public DateTime TimeStamp
        {
            get
            {
                return (DateTime)this.GetValue(TimeStampProperty);
            }
            set
            {
                this.SetValue(TimeStampProperty, value);
            }
        }

        #endregion

        #region Certificate

        /// <summary>
        /// Описывает свойство "сертификат".
        /// </summary>
        public static readonly ObjectProperty CertificateProperty =
            ObjectProperty.Register("Certificate", typeof(string), typeof(BaseCardSignature));

        /// <summary>
        /// Возвращает или задает сертификат.
        /// </summary>
        public string Certificate
        {
            get
            {
                return (string)this.GetValue(CertificateProperty);
            }
            set
            {
                this.SetValue(CertificateProperty, value);
            }
        }

        #endregion

        #region Operation

        /// <summary>
        /// Описывает свойство "операция".
        /// </summary>
        public static readonly ObjectProperty OperationProperty =
            ObjectProperty.Register("Operation", typeof(StatesOperation), typeof(BaseCardSignature));

        /// <summary>
        /// Возвращает или задает операцию подписания документа.
        /// </summary>
        public StatesOperation Operation
        {
            get
            {
                return (StatesOperation)this.GetValue(OperationProperty);
            }
            set
            {
                this.SetValue(OperationProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// A fixed signature-type id marks an imported signature. It must match whatever writes
        /// this type.
        /// </summary>
        private static readonly Guid ImportedSignatureType = new Guid("8E9E07FF-13F3-4bc0-B1E1-12D426938E4F");

        /// <summary>
        /// Флаг "Импортированная".
        /// </summary>
        public bool Imported
        {
            // Imported is derived only from SignatureType and is not a separate stored flag.
            get { return SignatureType == ImportedSignatureType; }
            // Setting true marks the signature as imported, overwriting the previous SignatureType;
            // setting false leaves SignatureType as it is.
            set { if (value) SignatureType = ImportedSignatureType; }
        }

        #region Label

        /// <summary>
        /// Описывает свойство "Надпись" подписи.
        /// </summary>
        public static readonly ObjectProperty LabelProperty =
            ObjectProperty.Register("Label", typeof(SignatureLabel), typeof(BaseCardSignature));

        /// <summary>
        /// Надпись подписи.
        /// </summary>
        [Obsolete("Signature label is included in the signature attributes.")] 
        public SignatureLabel Label
        {
            get { return (SignatureLabel)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        #endregion


        #region SignedFrom

        /// <summary>
        /// Описывает свойство "Подписант от".
        /// </summary>
        public static readonly ObjectProperty SignedFromProperty =
            ObjectProperty.Register("SignedFrom", typeof(StaffEmployee), typeof(BaseCardSignature));

        /// <summary>
        /// Подписант от.
        /// </summary>
        public StaffEmployee SignedFrom
        {
            get { return (StaffEmployee)GetValue(SignedFromProperty); }
            set { SetValue(SignedFromProperty, value); }
        }

        #endregion

        #region SignedFromConfirmation

        /// <summary>
        /// Описывает свойство "Основание (Подписа от)".
        /// </summary>
        public static readonly ObjectProperty SignedFromConfirmationProperty =
            ObjectProperty.Register("SignedFromConfirmation", typeof(string), typeof(BaseCardSignature));

        /// <summary>
        /// Основание (Подписа от).
        /// </summary>
        public string SignedFromConfirmation
        {
            get { return (string)GetValue(SignedFromConfirmationProperty); }
            set { SetValue(SignedFromConfirmationProperty, value); }
        }

        #endregion

        #region Parts

        /// <summary>
        /// Описывает свойство "Составные части".
        /// </summary>
        public static readonly ObjectProperty PartsProperty =
            ObjectProperty.Register("Parts", typeof(ObjectCollection<BaseCardSignaturePart>), typeof(BaseCardSignature));

        /// <summary>
        /// Составные части.
        /// </summary>
        public virtual ObjectCollection<BaseCardSignaturePart> Parts
        {
            // Parts has no setter, so the returned collection is changed in place. Derived classes
            // may override this.
            get { return (ObjectCollection<BaseCardSignaturePart>)GetValue(PartsProperty); }
        }

        #endregion

        #endregion
    }
}
