namespace CalleFen.BackOffice.ObjectModel
{
    using CalleFen.Platform.ObjectModel;

    #region KindsCardProcessOperation
    
    /// <summary>
    /// Вид карточки (состояние и операция).
    /// </summary>
    public class KindsCardProcessOperation : ObjectBase
    {
        #region Конструкторы

        /// <summary> 
        /// Конструктор класса строки секции вторичной карточки.
        /// </summary>
        internal KindsCardProcessOperation() : base() { }


        /// <summary> 
        /// Конструктор класса строки секции вторичной карточки загруженного из базы данных.
        /// </summary>
        internal KindsCardProcessOperation(ObjectInitializationData data) : base(data) { }
        
        #endregion Конструкторы

        
        /// <summary> 
        /// Метаданные свойства "Operation".
        /// </summary>
        public static ObjectProperty OperationProperty;

        #region Public Свойства
        
        /// <summary>
        /// Операция
        /// </summary>
        public StatesOperation Operation
        {
            get
            {
                // A direct cast; a stored value that is not an operation throws.
                return (StatesOperation)base.GetValue(OperationProperty);
            }
            set
            {
                base.SetValue(OperationProperty, value);
            }
        }
        #endregion Public Свойства
        
        /// <summary> 
        /// Статический конструктор класса.
        /// </summary>
        static KindsCardProcessOperation()
        {
            // Only the operation is registered; the mapper binds it to the OperationId column.
            OperationProperty = ObjectProperty.Register("Operation", typeof(StatesOperation), typeof(KindsCardProcessOperation));
        }
    }

    
    #endregion KindsCardProcessOperation
}
