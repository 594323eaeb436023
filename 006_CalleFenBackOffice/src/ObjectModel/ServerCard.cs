using CalleFen.BackOffice.ObjectModel.Resources;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.CardLib.BatchOperation.Columns;
using CalleFen.Platform.CardLib.BatchOperation.Descriptors;
using CalleFen.Platform.CardLib.BatchOperation.Descriptors.Settings;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.SystemCards.ObjectModel;
using CalleFen.Platform.Utils;
using CalleFen.Workflow.Objects;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Карточка сервера.
    /// </summary>
    public class ServerCard : BaseCard
    {
        /// <summary>
        /// The parameterless constructor is internal, so only this assembly creates server cards.
        /// </summary>
        internal ServerCard() { }

        internal ServerCard(ObjectInitializationData data)
            : base(data) { }
    }
}
