using System;

namespace CalleFen.Platform.Tools.CardManager.DatabaseManager
{
    /// <summary>
    /// Holds the name and identifiers of a card, as listed by the database manager.
    /// </summary>
    internal sealed class CardInfo
    {
        public CardInfo()
        {
        }

        /// <summary>
        /// Имя карточки.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// КИД карточки.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// КИД типа карточки.
        /// </summary>
        public Guid LibaryId { get; set; }
    }
}
