using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Карточка "Список подписей": подписи документа или задания с их частями.
    /// </summary>
    public class SignatureList : BaseCard
    {
        static SignatureList()
        {
            SignaturesProperty = ObjectProperty.Register("Signatures", typeof(ObjectCollection<BaseCardSignature>), typeof(SignatureList));
        }

        internal SignatureList()
        {
        }

        internal SignatureList(ObjectInitializationData data) : base(data)
        {
        }

        public static ObjectProperty SignaturesProperty;

        /// <summary>
        /// Подписи, строки секции Signatures.
        /// </summary>
        public ObjectCollection<BaseCardSignature> Signatures
        {
            get
            {
                return (ObjectCollection<BaseCardSignature>)this.GetValue(SignaturesProperty);
            }
        }
    }
}
