using CalleFen.BackOffice.Attributes;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Workflow.Enums;
using CalleFen.Workflow.Attributes;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Runs view requests against cards and returns the responses. There are three requests: a card
	/// view, a system view of a card, and a view over a set of objects.
	/// </summary>
	public interface ICardViewService
	{
		///<summary>
		/// Выполняет указанный запрос к карточке
		///</summary>
		///<param name="cardViewRequest">Запрос к карточке</param>
		///<returns>Возвращает результат запроса</returns>
		CardViewResponse GetCardView(CardViewRequest cardViewRequest);

		/// <summary>
		/// Runs a request for the system view of a card, separate from the ordinary view that
		/// GetCardView returns.
		/// </summary>
		CardSystemViewResponse GetCardSystemView(CardSystemViewRequest cardSystemViewRequest);

		/// <summary>
		/// Runs a view request over a set of objects rather than a single card.
		/// </summary>
		ObjectsViewResponse GetObjectsView(ObjectsViewRequest objectsViewRequest);
	}
}
