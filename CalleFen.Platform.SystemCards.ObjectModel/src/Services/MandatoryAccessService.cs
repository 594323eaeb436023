/*
 * Reads and extends the employee entries of the mandatory access object held in the object
 * context: one method appends a new entry for an account name, the other finds an entry by account
 * name with a query.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.Platform.SystemCards.ObjectModel.Services
{
	internal sealed class MandatoryAccessService : ContextService, IMandatoryAccessService
	{
		#region Private fields

		/// <summary>
		/// Fetched from the context by the card id on every access; nothing is cached in this
		/// service.
		/// </summary>
		private MandatoryAccess MandatoryAccess
		{
            get { return Context.GetObject<MandatoryAccess>(CalleFen.Platform.Cards.Constants.MandatoryAccessCard.ID); }
		}

		#endregion

		#region Public methods

		/// <summary>Создать и получить запись мандатного доступа.</summary>
		/// <param name="accountName">Имя пользователя.</param>
		/// <returns>Созданная запись.</returns>
		public MandatoryAccessEmployeeAccess AddNewEmployeeAccess(string accountName)
		{
			// No lookup is made first, so calling this twice with the same account name adds two
			// entries.
			MandatoryAccessEmployeeAccess access = new MandatoryAccessEmployeeAccess();
			access.AccountName = accountName;
			MandatoryAccess.EmployeesAccess.Add(access);
			return access;
		}

		/// <summary>Получить запись мандатного доступа по имени пользователя.</summary>
		/// <param name="accountName">Имя пользователя.</param>
		/// <returns>Найденная запись.</returns>
		public MandatoryAccessEmployeeAccess FindEmployeeAccess(string accountName)
		{
			QueryObject queryObject = new QueryObject();
			// The query has a single criterion, on the account-name property, so the result
			// depends only on accountName.
			queryObject.AddCriterion(MandatoryAccessEmployeeAccess.AccountNameProperty.Name, accountName);
			return Context.FindObject<MandatoryAccessEmployeeAccess>(queryObject);
		}

		#endregion
	}
}
