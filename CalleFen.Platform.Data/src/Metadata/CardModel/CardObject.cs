using System.Collections;
using System.Collections.Specialized;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    /// <summary>
    /// Представляет элемент объектной модели карточки.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public abstract class CardObject
    {
        private CardObject parent;
        private IDictionary userData;

		/// <summary>
		/// Передает интерфейсу <see cref="CardObjectVisitor"/> объект, предоставляющий
		/// доступ к составу данного объекта.
		/// </summary>
		/// <param name="visitor">Объект <see cref="CardObjectVisitor"/>, через который
		/// осуществляется доступ к данному объекту.</param>
		/// <exception cref="ArgumentNullException">Объект <paramref name="visitor"/> не задан (равен
		/// <b>null</b> в .NET, или <b>Nothing</b> в Visual Basic .NET).</exception>
		public abstract void Accept(CardObjectVisitor visitor);

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="CardObject"/>.
        /// </summary>
        protected CardObject()
        {
        }

        /// <summary>
        /// Получает или задает родительский объект данной единицы карточки.
        /// </summary>
        public CardObject Parent
        {
            get { return parent; }
            internal set { parent = value; }
        }

        /// <summary>
        /// Получает или задает карту пользователя.
        /// </summary>
        public IDictionary UserData
        {
            // The dictionary is created on first read, so UserData never returns null, even after
            // a clone has reset it.
            get
            {
                if( userData == null )
                    userData = new HybridDictionary();

                return userData;
            }
            // Setting null is allowed; the next read creates a new empty dictionary.
            internal set
            {
                userData = value;
            }
        }

        /// <summary>
        /// Ищет заданный родительский объект модели и возвращает его.
        /// </summary>
        /// <typeparam name="T">Тип родительского объекта.</typeparam>
        /// <returns>Родительский объект типа <typeparamref name="T"/>. Если объект данного
        /// типа в иерархии не найден, то возвращается значение <b>null</b> в .NET, либо
        /// <b>Nothing</b> в Visual Basic .NET.</returns>
        /// <remarks>
        /// Если необходимо принудительно и сгенерировать исключение при отсутствии
        /// родительского объекта, то используйте перегрузку с параметрами этого метода.
        /// </remarks>
        public T GetParent<T>() where T : CardObject
        {
            return GetParent<T>(false);
        }

        /// <summary>
        /// Ищет заданный родительский объект модели и возвращает его.
        /// </summary>
        /// <typeparam name="T">Тип родительского объекта.</typeparam>
        /// <param name="throwIfMissing">Если <b>True</b>, то при отсутствии объекта <typeparamref name="T"/>
        /// в родительской иерархии генерируется исключение. Если <b>False</b>, то исключение не
        /// генерируется, а в случае отсутствия родительского элемента возвращается значение
        /// <b>null</b> в .NET, либо <b>Nothing</b> в Visual Basic .NET.</param>
        /// <returns>Родительский объект типа <typeparamref name="T"/>.</returns>
        /// <remarks>
        /// Данный метод следует использовать, если отсутствие конкретного родителя является
        /// недопустимым. В этом случае родительский объект всегда возвращается как некоторое
        /// ненулевое (<b>не Null/Nothing</b>) значение.
        /// </remarks>
        /// <exception cref="InvalidOperationException">Соответствующий родительский объект не был
        /// найден, и в методе передано значение <paramref name="throwIfMissing"/>, равное <b>True</b>.</exception>
        public T GetParent<T>(bool throwIfMissing) where T : CardObject
        {
            // The walk starts at the direct parent, so this object itself never counts as a match
            // even when it is of type T.
            for( CardObject c = parent; c != null; c = c.Parent )
            {
                T result = c as T;
                // The "c is T" check only matters when the cast fails on a non-null object, so a
                // match always returns a non-null result.
                if( result != null || c is T )
                    return result;
            }

            // Reaching here means no ancestor up to the root was of type T.
            if( throwIfMissing )
                throw MetdataError.MissingParent(null, typeof(T));

            return null;
        }
    }
}
