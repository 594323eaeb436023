using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalleFen.Platform.ObjectManager.SystemCards
{
	/// <summary>
	/// A numerator card: a range of numbers (section Numerator: FirstNumber, LastNumber) given out
	/// in zones (section Zones: ZoneName; the numbers taken are the rows of its subsection
	/// BusyNumbers), and ranges set aside for owners (section Ranges: FirstNumber, LastNumber,
	/// OwnerID). Numbers are taken and given back by the server (Num* methods).
	/// </summary>
	public sealed class NumeratorCard : SystemCard
	{
		internal NumeratorCard(CardData cardData)
			: base(cardData)
		{
		}

		public int EndNumber
		{
			get
			{
				RowData numerator = CardData.Sections[SystemCardIds.NumeratorCard.Numerator].FirstRow;
				return numerator == null ? 0 : RowValues.Int32(numerator, "LastNumber");
			}
		}

		public NumeratorZoneCollection Zones
		{
			get { return new NumeratorZoneCollection(this); }
		}

		public NumeratorRangeCollection Ranges
		{
			get { return new NumeratorRangeCollection(CardData.Sections[SystemCardIds.NumeratorCard.Ranges].Rows); }
		}

		/// <summary>
		/// Moves the first number of the range (NumChangeLeftBound); with <paramref name="force"/>
		/// numbers given out outside the new range do not stop it.
		/// </summary>
		public void ChangeStartNumber(int number, bool force)
		{
			Session.Server.NumChangeLeftBound(Session.Id, Id, number, force);
			CardData.Sections[SystemCardIds.NumeratorCard.Numerator].Refresh();
		}

		/// <summary>Moves the last number of the range (NumChangeRightBound).</summary>
		public void ChangeEndNumber(int number, bool force)
		{
			Session.Server.NumChangeRightBound(Session.Id, Id, number, force);
			CardData.Sections[SystemCardIds.NumeratorCard.Numerator].Refresh();
		}
	}

	/// <summary>A zone of a numerator: the numbers of one period or kind, given out one by one.</summary>
	public sealed class NumeratorZone
	{
		private readonly NumeratorCard card;
		private readonly RowData row;

		internal NumeratorZone(NumeratorCard card, RowData row)
		{
			this.card = card;
			this.row = row;
		}

		public Guid Id
		{
			get { return row.Id; }
		}

		public string Name
		{
			get { return RowValues.String(row, "ZoneName"); }
		}

		/// <summary>
		/// Takes a free number of the zone for the user (NumGetFirstFree: the smallest;
		/// with <paramref name="first"/> false NumGetLastFree: the largest).
		/// </summary>
		/// <param name="numberId">The id of the number taken, which gives it back.</param>
		public int GetNumber(Guid userId, bool first, out Guid numberId)
		{
			int number;
			if (first)
				card.Session.Server.NumGetFirstFree(card.Session.Id, card.Id, Name, userId, out number, out numberId);
			else
				card.Session.Server.NumGetLastFree(card.Session.Id, card.Id, Name, userId, out number, out numberId);
			return number;
		}

		/// <summary>Gives a number taken before back to the zone (NumReleaseNumberByID).</summary>
		public void ReleaseNumber(Guid numberId)
		{
			card.Session.Server.NumReleaseNumberByID(card.Session.Id, card.Id, numberId);
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>The zones of a numerator, by id, name or position.</summary>
	public sealed class NumeratorZoneCollection : IEnumerable<NumeratorZone>
	{
		private readonly NumeratorCard card;

		internal NumeratorZoneCollection(NumeratorCard card)
		{
			this.card = card;
		}

		private RowDataCollection Rows
		{
			get { return card.CardData.Sections[SystemCardIds.NumeratorCard.Zones].Rows; }
		}

		public int Count
		{
			get { return Rows.Count; }
		}

		public NumeratorZone this[int index]
		{
			get { return new NumeratorZone(card, Rows[index]); }
		}

		public NumeratorZone this[Guid zoneId]
		{
			get { return new NumeratorZone(card, Rows[zoneId]); }
		}

		/// <summary>The zone of that name.</summary>
		/// <exception cref="ObjectManagerException">The numerator has no such zone.</exception>
		public NumeratorZone this[string name]
		{
			get
			{
				NumeratorZone zone = this.FirstOrDefault(z => z.Name == name);
				if (zone == null)
					throw new ObjectManagerException(ObjectManagerException.InvalidRow, "The numerator has no zone " + name + ".");
				return zone;
			}
		}

		public NumeratorZone AddNew(string name)
		{
			RowData row = Rows.AddNew();
			row.SetString("ZoneName", name);
			return new NumeratorZone(card, row);
		}

		public void Remove(Guid zoneId)
		{
			Rows.Remove(zoneId);
		}

		public IEnumerator<NumeratorZone> GetEnumerator()
		{
			return Rows.Select(r => new NumeratorZone(card, r)).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>A range of a numerator's numbers set aside for an owner.</summary>
	public sealed class NumeratorRange
	{
		private readonly RowData row;

		internal NumeratorRange(RowData row)
		{
			this.row = row;
		}

		public Guid Id
		{
			get { return row.Id; }
		}
	}

	public sealed class NumeratorRangeCollection
	{
		private readonly RowDataCollection rows;

		internal NumeratorRangeCollection(RowDataCollection rows)
		{
			this.rows = rows;
		}

		public NumeratorRange AddNew(int firstNumber, int lastNumber, Guid ownerId)
		{
			RowData row = rows.AddNew();
			row.SetInt32("FirstNumber", firstNumber);
			row.SetInt32("LastNumber", lastNumber);
			RowValues.SetGuid(row, "OwnerID", ownerId);
			return new NumeratorRange(row);
		}

		public void Remove(Guid rangeId)
		{
			rows.Remove(rangeId);
		}
	}
}
