using System;
using System.Linq;

using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.ObjectManager
{
	public sealed partial class CardManager
	{
		/// <summary>
		/// The cards linked with the card: with <see cref="LinkDirection.ToCard"/> the cards whose links
		/// point at it, else the cards its links point at; up to <paramref name="maxDistance"/> links
		/// away (-1: any distance) (LinkGetCardInfo).
		/// </summary>
		public CardDataCollection GetLinksToCard(Guid cardId, LinkDirection direction, int maxDistance)
		{
			bool toCard = direction == LinkDirection.ToCard;
			string xml;
			bool compressed;
			Session.Server.LinkGetCardInfo(Session.Id, cardId, toCard, -1, maxDistance, out xml, out compressed);
			string column = toCard ? "SourceCardID" : "DestinationCardID";
			return new CardDataCollection(ServerXml.Rows(ServerXml.Decompress(xml, compressed))
				.Select(row => ServerXml.GuidValue(row, column))
				.Where(id => id != Guid.Empty && id != cardId)
				.Distinct()
				.Select(id => GetCardData(id)));
		}

		/// <summary>Deletes the card (CardDelete): for good, or into the recycle bin.</summary>
		public void DeleteCard(Guid cardId, bool permanent)
		{
			Session.Server.CardDelete(Session.Id, cardId, permanent);
			cards.Remove(cardId);
		}

		/// <summary>The rows of the request's saved view over its source (ViewGetDataEx).</summary>
		public InfoRowCollection GetViewData(ViewReadRequest request)
		{
			if (request == null)
				throw new ArgumentNullException("request");
			return GetViewData(request, request.ViewId);
		}
	}
}
