/*
 * Forwards card-view requests to the server-side extension named by ExtensionName. Each public
 * method looks up its extension method on the session, attaches the XML-serialized request as one
 * Data parameter named Request, runs it, and deserializes the returned string into the matching
 * response type. The three methods differ only in the method name and the request and response
 * classes, so a new call should keep the same order: look up, add the parameter, execute,
 * deserialize.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    internal sealed class CardViewService : SessionContextService, ICardViewService
    {
        const string ExtensionName = "BackOfficeExtension";
        const string GetCardViewMethod = "GetCardView";
        const string GetCardSystemViewMethod = "GetCardSystemView";
        const string GetObjectsViewMethod = "GetObjectsView";
        const string RequestParameter = "Request";
        const string CardIdParameter = "CardId";

        /// <summary>
        /// Получает информацию для инициализации содержимого карточки.
        /// </summary>
        /// <param name="cardViewRequest">Информация о запросе для получения содержимого карточки.</param>
        /// <returns>Информация для инициализации содержимого карточки.</returns>
        public CardViewResponse GetCardView(CardViewRequest cardViewRequest)
        {
            // A null request makes Serialize throw ArgumentNullException before the extension
            // runs.
            ExtensionMethod extMethod = this.Session.ExtensionManager.GetExtensionMethod(ExtensionName, GetCardViewMethod);
            extMethod.Parameters.AddNew(RequestParameter, ParameterValueType.Data, CardViewRequest.Serialize(cardViewRequest));
            // The result must be a string, since any other type fails the cast with
            // InvalidCastException. A null result reaches Deserialize, where StringReader throws
            // ArgumentNullException.
            return CardViewResponse.Deserialize((string)extMethod.Execute());
        }

        public CardSystemViewResponse GetCardSystemView(CardSystemViewRequest cardSystemViewRequest)
        {
            // The steps match GetCardView, using the system-view request and response types.
            ExtensionMethod extMethod = this.Session.ExtensionManager.GetExtensionMethod(ExtensionName, GetCardSystemViewMethod);
            extMethod.Parameters.AddNew(RequestParameter, ParameterValueType.Data, CardSystemViewRequest.Serialize(cardSystemViewRequest));
            return CardSystemViewResponse.Deserialize((string)extMethod.Execute());
        }

        public ObjectsViewResponse GetObjectsView(ObjectsViewRequest objectsViewRequest)
        {
            // The steps match GetCardView, using the objects-view request and response types.
            ExtensionMethod extMethod = this.Session.ExtensionManager.GetExtensionMethod(ExtensionName, GetObjectsViewMethod);
            extMethod.Parameters.AddNew(RequestParameter, ParameterValueType.Data, ObjectsViewRequest.Serialize(objectsViewRequest));
            return ObjectsViewResponse.Deserialize((string)extMethod.Execute());
        }
    }
}
