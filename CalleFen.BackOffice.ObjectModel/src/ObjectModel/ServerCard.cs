/*
 * Declares the server card type with no members of its own; both internal constructors defer
 * entirely to BaseCard.
 */
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.StorageServer;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Карточка сервера.
    /// </summary>
    public class ServerCard : BaseCard
    {
        internal ServerCard() { }

        internal ServerCard(ObjectInitializationData data)
            : base(data) { }
    }
}
