using System;
using System.Globalization;

namespace CalleFen.Platform.ObjectManager.SystemCards
{
	/// <summary>
	/// A card of a system card type, as the typed object that <see cref="CardManager.GetCard"/>,
	/// <see cref="CardManager.GetDictionary(Guid)"/> and <see cref="CardManager.CreateCard"/> give for it:
	/// its members read and write the rows of the card's data.
	/// </summary>
	public abstract class SystemCard : IDisposable
	{
		protected SystemCard(CardData cardData)
		{
			if (cardData == null)
				throw new ArgumentNullException("cardData");
			CardData = cardData;
		}

		/// <summary>The card's data.</summary>
		public CardData CardData { get; private set; }

		public Guid Id
		{
			get { return CardData.Id; }
		}

		public UserSession Session
		{
			get { return CardData.Session; }
		}

		public bool InUpdate
		{
			get { return CardData.InUpdate; }
		}

		public LockStatus LockStatus
		{
			get { return CardData.LockStatus; }
		}

		public string LockOwner
		{
			get { return CardData.LockOwner; }
		}

		public void BeginUpdate()
		{
			CardData.BeginUpdate();
		}

		public void EndUpdate()
		{
			CardData.EndUpdate();
		}

		public void CancelUpdate()
		{
			CardData.CancelUpdate();
		}

		/// <summary>
		/// Lets the session read the card from the server again the next time it is asked for
		/// (a card in update keeps its data).
		/// </summary>
		public void Dispose()
		{
			if (!CardData.InUpdate)
				Session.CardManager.Release(CardData.Id);
		}

		public override string ToString()
		{
			return CardData.ToString();
		}

		/// <summary>
		/// Makes the changes and saves them in one batch (BatchUpdate); a card in update keeps them
		/// with its other changes. When a change fails, none is saved.
		/// </summary>
		internal void Update(Action change)
		{
			if (InUpdate)
			{
				change();
				return;
			}
			BeginUpdate();
			try
			{
				change();
			}
			catch
			{
				CancelUpdate();
				throw;
			}
			EndUpdate();
		}

		/// <summary>The row of a struct section, made when the card has none yet.</summary>
		internal RowData MainRow(Guid sectionId)
		{
			SectionData section = CardData.Sections[sectionId];
			return section.FirstRow ?? section.Rows.AddNew();
		}
	}

	/// <summary>
	/// Field values of system card rows in the types their members give: a missing (null) value
	/// reads as the type's default.
	/// </summary>
	internal static class RowValues
	{
		public static Guid Guid(RowData row, string field)
		{
			return row.GetGuid(field) ?? System.Guid.Empty;
		}

		public static int Int32(RowData row, string field)
		{
			return row.GetInt32(field) ?? 0;
		}

		public static bool Boolean(RowData row, string field)
		{
			return row.GetBoolean(field) ?? false;
		}

		public static string String(RowData row, string field)
		{
			return row.GetString(field) ?? System.String.Empty;
		}

		public static DateTime DateTime(RowData row, string field)
		{
			return row.GetDateTime(field) ?? System.DateTime.MinValue;
		}

		/// <summary>A Guid field written as null when empty (no reference).</summary>
		public static void SetGuid(RowData row, string field, Guid value)
		{
			row.SetGuid(field, value == System.Guid.Empty ? (Guid?)null : value);
		}

		public static string Text(object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
