/*
 * Keeps a registry of card libraries, cards, sections and fields keyed by Guid, filled and emptied
 * by visiting object trees with this instance as the visitor. Load, CreateLibrary and LoadCard
 * call Accept(this) so each Visit override adds the object; DeleteLibrary and DeleteCard set
 * isDeletingMode first so the same overrides remove it instead. IDs must be unique across all four
 * kinds, since they share one dictionary and a duplicate throws ArgumentException. Load undoes its
 * partial registration if visiting fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.StorageServer.Metadata
{
	/// <summary>
	/// Represents cards data parameters 
	/// </summary>
	internal sealed class MetadataProvider : CardObjectVisitor, IMetadataProvider
	{
		public MetadataProvider()
		{
			libraries = new List<CardLibrary>();
			cards = new List<Card>();
			namedObjects = new Dictionary<Guid,CardNamedObject>();
		}

		public ReadOnlyCollection<CardLibrary> Libraries
		{
			get { return libraries.AsReadOnly(); }
		}

		public ReadOnlyCollection<Card> Cards
		{
			get { return cards.AsReadOnly(); }
		}

		public CardLibrary Load(string fileName)
		{
			if (fileName == null)
				throw new ArgumentNullException("fileName");

			CardLibrary lObj = new CardLibrary();
			// Files referenced inside the library are opened relative to the library file's
			// directory.
			using (XmlReader reader = XmlReader.Create(fileName))
			{
				string basePath = Path.GetDirectoryName(fileName);
				lObj.Load(reader,
					delegate(string name, FileAccess access)
					{
						return new FileStream(Path.Combine(basePath, name), FileMode.Open, access);
					});
			}

			// Lists are only appended to while visiting, so trimming them back to these counts and
			// restoring the copied dictionary returns the registry to its state before this call.
			int libraryCount = libraries.Count;
			int cardCount = cards.Count;
			Dictionary<Guid, CardNamedObject> savedObjects = new Dictionary<Guid, CardNamedObject>(namedObjects);
			try
			{
				lObj.Accept(this);
			}
			catch
			{
				libraries.RemoveRange(libraryCount, libraries.Count - libraryCount);
				cards.RemoveRange(cardCount, cards.Count - cardCount);
				namedObjects = savedObjects;
				throw;
			}

			return lObj;
		}

		public CardLibrary CreateLibrary()
		{
			// A fresh Guid keeps the empty library from colliding with registered IDs when Accept
			// registers it.
			CardLibrary lObj = new CardLibrary {Id = Guid.NewGuid()};

			lObj.Accept(this);

			return lObj;
		}

		public Card LoadCard(XmlReader reader)
		{
			Card card = new Card();
			card.Load(reader);
			card.Accept(this);

			return card;
		}

		public void SaveLibrary(string fileName, Guid libraryId)
		{
			if (fileName == null)
				throw new ArgumentNullException("fileName");

			CardLibrary lObj = GetLibrary(libraryId);
			// An unknown ID, or one mapping to a non-library object, fails here or in the cast
			// inside GetLibrary.
			if (lObj == null)
				throw new ArgumentException(string.Format("Could not find library with guid {0}", libraryId), "libraryId");

			using (XmlWriter writer = XmlWriter.Create(fileName))
			{
				string basePath = Path.GetDirectoryName(fileName);
				lObj.Save(writer,
					delegate(string name, FileAccess access)
					{
						// FileMode.Create overwrites any existing referenced files next to the
						// target.
						return new FileStream(Path.Combine(basePath, name), FileMode.Create, access);
					});
			}
		}

		public void DeleteLibrary(Guid libraryID)
		{
			CardLibrary lObj = GetLibrary(libraryID);
			if (lObj != null)
			{
				// The flag turns every Visit override into a removal for the whole tree walk, then
				// it is reset so later loads register again.
				isDeletingMode = true;
				lObj.Accept(this);
				isDeletingMode = false;
			}
		}

		public void DeleteCard(Guid cardID)
		{
			// An unknown card ID is ignored without error.
			Card card = GetCard(cardID);
			if (card != null)
			{
				isDeletingMode = true;
				card.Accept(this);
				isDeletingMode = false;
			}
		}

		public CardLibrary GetLibrary(Guid libraryId)
		{
			// An unknown ID returns null; an ID belonging to another kind of object makes the cast
			// throw InvalidCastException.
			return (CardLibrary) FindNamedObject(libraryId);
		}

		public Card GetCard(Guid cardId)
		{
			return (Card) FindNamedObject(cardId);
		}

		public CardSection GetSection(Guid sectionId)
		{
			return (CardSection) FindNamedObject(sectionId);
		}

		public SectionField GetField(Guid fieldId)
		{
			return (SectionField) FindNamedObject(fieldId);
		}

		/// <summary>
		/// To initialize/update metadata collection members on adding new metadata 
		/// object of corresponding type. Also performed on such metadata object deleting.
		/// </summary>
		#region CardObjectVisitor overrides

		public override void Visit(CardLibrary cardLibrary)
		{
			if (!isDeletingMode)
			{
				libraries.Add(cardLibrary);
				AddNamedObject(cardLibrary);
			}
			else
			{
				libraries.Remove(cardLibrary);
				DeleteNamedObject(cardLibrary);
			}
		}

		public override void Visit(Card card)
		{
			if (!isDeletingMode)
			{
				cards.Add(card);
				AddNamedObject(card);
			}
			else
			{
				cards.Remove(card);
				DeleteNamedObject(card);
			}
		}

		public override void Visit(CardSection cardSection)
		{
			if (!isDeletingMode)
				AddNamedObject(cardSection);
			else
				DeleteNamedObject(cardSection);
		}

		public override void Visit(SectionField sectionField)
		{
			if (!isDeletingMode)
				AddNamedObject(sectionField);
			else
				DeleteNamedObject(sectionField);
		}

		#endregion

		/// <summary>
		/// Add metadata object in the collection
		/// </summary>
		private void AddNamedObject(CardNamedObject obj)
		{
			CardNamedObject duplicate;
			// Checked before adding so the message can name the object already holding the ID.
			if (namedObjects.TryGetValue(obj.Id, out duplicate))
			{
				string message = string.Format(
					"Object with specified ID already exists. Existing object: (ID = '{0}', Name = '{1}'",
					duplicate.Id, duplicate.Name);
				throw new ArgumentException(message, "obj");
			}

			namedObjects.Add(obj.Id, obj);
		}

		/// <summary>
		/// Delete metadata object in the collection
		/// </summary>
		private void DeleteNamedObject(CardNamedObject obj)
		{
			// Removing an ID that is not registered does nothing.
			namedObjects.Remove(obj.Id);
		}

		#region Private members

		private List<CardLibrary> libraries;
		private List<Card> cards;
		private Dictionary<Guid, CardNamedObject> namedObjects;
		/// <summary>
		/// When true, Visit overrides remove objects instead of adding them.
		/// </summary>
		private bool isDeletingMode;

		#endregion

		private CardNamedObject FindNamedObject(Guid id)
		{
			CardNamedObject obj;
			if (namedObjects.TryGetValue(id, out obj))
				return obj;

			return null;
		}
	}
}
