namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразовывает информацию о банковском счёте контрагента
    /// </summary>
    [ObjectMapper(typeof(RefPartners.BankAccounts))]
    public class PartnersBankAccountMapper : DictionaryRowMapper<PartnersBankAccount>
    {
        #region Class members
        
        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static PartnersBankAccountMapper()
        {
            // Builds the shared map once per type, before first use.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="PartnersBankAccountMapper"/>.
        /// </summary>
        public PartnersBankAccountMapper(ObjectContext context)
            : base(context)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Возвращает схему объектной модели для динамического отображения
        /// </summary>
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        /// <summary>
        /// Создаёт экземпляр типа
        /// </summary>
        protected override PartnersBankAccount CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new PartnersBankAccount(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = RefPartners.ID;
            // Bank accounts are rows of the partners dictionary, with RefPartners.ID as their
            // parent.
            map.ObjectTypeId = RefPartners.BankAccounts.ID;

            // All account details are plain string-mapped fields; this mapper performs no format
            // check on Account, CorrespondentAccount or BIK.
            map.Field(PartnersBankAccount.BankNameProperty, "BankName");
            map.Field(PartnersBankAccount.AccountProperty, "Account");
            map.Field(PartnersBankAccount.CorrespondentAccountProperty, "CorrespondentAccount");
            map.Field(PartnersBankAccount.BIKProperty, "BIK");
            map.Field(PartnersBankAccount.CommentsProperty, "Comments");
        }
        #endregion
    }
}
