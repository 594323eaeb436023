/*
 * Dictionary card that exposes all signature labels as a single collection property. The static
 * constructor registers the property once, and Labels reads and writes it through the base
 * object's value store.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System.ComponentModel;

    using CalleFen.Platform.ObjectModel;

    /// <summary>
    /// Словарь меток ЭП
    /// </summary>
    public class SignatureLabelsDictionary : BaseDictionaryCard
    {
        /// <summary>
        /// Registered in the static constructor with the type
        /// ObjectCollection&lt;SignatureLabel&gt;, which is the type Labels casts to.
        /// </summary>
        public static ObjectProperty LabelsProperty; 

        /// <summary>
        /// Конструктор класса <see cref="SignatureLabelsDictionary"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal SignatureLabelsDictionary()
        {
        }

        /// <summary>
        /// Конструктор класса <see cref="SignatureLabelsDictionary"/>.
        /// </summary>
        /// <param name="data">Данные для инициализации объекта карточки</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal SignatureLabelsDictionary(ObjectInitializationData data)
            : base(data)
        {
        }

        static SignatureLabelsDictionary()
        {
            LabelsProperty = ObjectProperty.Register("Labels", typeof(ObjectCollection<SignatureLabel>),
                                                     typeof(SignatureLabelsDictionary));
        }
        /// <summary>
        /// Returns whatever collection the store holds; the setter replaces the whole collection
        /// rather than merging entries.
        /// </summary>
        public ObjectCollection<SignatureLabel> Labels
        {
            get { return (ObjectCollection<SignatureLabel>)GetValue(LabelsProperty); }
            set { SetValue(LabelsProperty, value); }
        }
    }
}
