/*
 * Keeps an in-memory registry of card libraries, cards, sections and fields, indexed by GUID, by
 * acting as a visitor over the card object model. Load, CreateLibrary and LoadCard build an object
 * and call Accept on it. The Visit overloads reached by that traversal add each object to the ID
 * index, and they also add libraries and cards to their own lists. DeleteLibrary and DeleteCard
 * set isDeletingMode around the same Accept call, so the same overloads remove entries instead.
 * The Get methods look an ID up in the shared index and cast the result to the requested kind.
 */
#region Using directives

using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

using CalleFen.Platform.Data;
using CalleFen.Platform.ObjectManager;


using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using System.Xml.Schema;
using CalleFen.Platform.Xml.Schemas;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CardLibrary = CalleFen.Platform.Data.Metadata.CardModel.CardLibrary;
using SectionField = CalleFen.Platform.Data.Metadata.CardModel.SectionField;


#endregion

namespace CalleFen.Platform.StorageServer.Metadata
{
    internal sealed class MetadataProvider : CardObjectVisitor, IMetadataProvider
    {
        /// <summary>
        /// Libraries and cards in the order they were visited; exposed through the read-only
        /// properties.
        /// </summary>
        List<CardLibrary> libraries;
        List<Card> cards;
        /// <summary>
        /// A single index for every kind of named object, so an ID must be unique across libraries,
        /// cards, sections and fields together.
        /// </summary>
        Dictionary<Guid, CardNamedObject> namedObjects;
        /// <summary>
        /// Switches every Visit overload from registering to unregistering. It is set only for the
        /// duration of DeleteLibrary and DeleteCard.
        /// </summary>
        bool isDeletingMode;

        public MetadataProvider()
        {
            libraries = new List<CardLibrary>( );
            cards = new List<Card>( );
            namedObjects = new Dictionary<Guid, CardNamedObject>( );
        }

        /// <summary>
        /// Returns list of all loaded libraries.
        /// </summary>
        public ReadOnlyCollection<CardLibrary> Libraries
        {
            get
            {
                // AsReadOnly wraps the live list, so later loads and deletions show through a
                // collection that was obtained earlier.
                return libraries.AsReadOnly( );
            }
        }

        /// <summary>
        /// Returns list of all loaded cards.
        /// </summary>
        public ReadOnlyCollection<Card> Cards
        {
            get
            {
                return cards.AsReadOnly( );
            }
        }

        /// <summary>
        /// Loads the metadata library from the specified URL.
        /// </summary>
        /// <param name="fileName">The library URL.</param>
        /// <returns>The loaded library.</returns>
        /// <exception cref="ArgumentNullException">The fileName is a null reference.</exception>
        /// <example>
        /// <code>
        /// metadataProvider.Load(@"C:\MyCompany\MyApplication\Library.xml");
        /// </code>
        /// </example>
        public CardLibrary Load(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }

            CardLibrary result = new CardLibrary( );

            // The file name is passed to XmlReader.Create as a URI.
            using (XmlReader reader = XmlReader.Create( fileName ))
            {
                // Files referenced from inside the library are resolved relative to the library
                // file's directory; for a library at dir\Library.xml, a reference "Card.xml" opens
                // dir\Card.xml.
                string basePath = Path.GetDirectoryName( fileName );
                result.Load(reader, new FileReferenceResolver( delegate(string name, FileAccess access) {
                    // FileMode.Open requires each referenced file to exist already.
                    return new FileStream( Path.Combine(basePath, name), FileMode.Open, access );
                }));
            }

            // Registration happens only after the whole library has loaded. A duplicate ID throws
            // ArgumentException from AddNamedObject, and the objects visited before the duplicate
            // stay registered.
            result.Accept( this );

            return result;
        }

        /// <summary>
        /// Creates a new metadata library.
        /// </summary>
        /// <returns>The created library.</returns>
        public CardLibrary CreateLibrary( )
        {
            CardLibrary result = new CardLibrary( );
            // A fresh GUID keeps the new library from colliding with any ID already in the index.
            result.Id = Guid.NewGuid( );

            result.Accept( this );

            return result;
        }

        public Card LoadCard(XmlReader reader)
        {
            Card card = new Card( );
            card.Load(reader);

            // The card is registered on its own, with no owning library.
            card.Accept( this );

            return card;
        }

        /// <summary>
        /// Saves the specified library to the specified URL.
        /// </summary>
        /// <param name="fileName">The target URL.</param>
        /// <param name="libraryId">The extension object ID.</param>
        /// <exception cref="ArgumentNullException">The fileName is null reference.</exception>
        /// <exception cref="ArgumentException">The library could not be found.</exception>
        /// <example>
        /// <code>
        /// metadataProvider.SaveLibrary(@"C:\MyCompany\MyApplication\Library.xml", libraryId);
        /// </code>
        /// </example>
        public void SaveLibrary(string fileName, Guid libraryId)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }

            // Only libraries registered in this provider can be saved; an unknown ID results in
            // ArgumentException.
            CardLibrary library = GetLibrary(libraryId);
            if (library == null)
            {
                throw new ArgumentException(String.Format("Could not find library with guid {0}", libraryId),
                    "libraryId");
            }

            using (XmlWriter writer = XmlWriter.Create( fileName ))
            {
                string basePath = Path.GetDirectoryName( fileName );
                library.Save(writer, new FileReferenceResolver(delegate(string name, FileAccess access) {
                    // FileMode.Create overwrites any existing referenced file next to the target.
                    return new FileStream( Path.Combine(basePath, name), FileMode.Create, access );
                }
                ));
            }
        }

        /// <summary>
        /// Removes the library from cache.
        /// </summary>
        /// <param name="libraryID">The library ID.</param>
        public void DeleteLibrary(Guid libraryID)
        {
            // An unknown library ID is ignored without raising an error.
            CardLibrary library = GetLibrary( libraryID );
            if (library != null)
            {
                // The same traversal as loading is reused, with the flag making each Visit
                // overload remove what it previously added.
                isDeletingMode = true;
                library.Accept(this);
                isDeletingMode = false;
            }
        }

        public void DeleteCard(Guid cardID)
        {
            // An unknown card ID is ignored without raising an error.
            Card card = GetCard(cardID);
            if (card != null)
            {
                isDeletingMode = true;
                card.Accept(this);
                isDeletingMode = false;
            }   
        }

        /// <summary>
        /// Returns the library by ID.
        /// </summary>
        /// <param name="libraryId">The library ID.</param>
        /// <returns>The library or null.</returns>
        public CardLibrary GetLibrary(Guid libraryId)
        {
            // Returns null for an unknown ID. If the ID belongs to another kind of object, the
            // cast throws InvalidCastException; for example, passing a section's ID here fails.
            return (CardLibrary)FindNamedObject( libraryId );
        }

        public Card GetCard(Guid cardId)
        {
            // The same lookup and cast rules apply as in GetLibrary.
            return (Card)FindNamedObject( cardId );
        }

        public CardSection GetSection(Guid sectionId)
        {
            return (CardSection)FindNamedObject( sectionId );
        }

        public SectionField GetField(Guid fieldId)
        {
            return (SectionField)FindNamedObject( fieldId );
        }

        /// <summary>
        /// The list is updated before the index in both modes.
        /// </summary>
        public override void Visit(CardLibrary cardLibrary)
        {
            if (isDeletingMode == false)
            {
                libraries.Add( cardLibrary );

                AddNamedObject( cardLibrary );
            }
            else
            {
                libraries.Remove( cardLibrary );

                DeleteNamedObject( cardLibrary );
            }
        }

        public override void Visit(Card card)
        {
            if (isDeletingMode == false)
            {
                cards.Add( card );

                AddNamedObject( card );
            }
            else
            {
                cards.Remove( card );

                DeleteNamedObject( card );
            }
        }

        /// <summary>
        /// Sections and fields go only into the ID index; there is no separate list for them.
        /// </summary>
        public override void Visit(CardSection cardSection)
        {
            if (isDeletingMode == false)
            {
                AddNamedObject( cardSection );
            }
            else
            {
                DeleteNamedObject( cardSection );
            }
        }

        public override void Visit(SectionField sectionField)
        {
            if (isDeletingMode == false)
            {
                AddNamedObject( sectionField );
            }
            else
            {
                DeleteNamedObject( sectionField );
            }
        }

        /// <summary>
        /// Throws ArgumentException naming the existing object when the ID is already taken,
        /// whatever kind of object holds it.
        /// </summary>
        private void AddNamedObject(CardNamedObject obj)
        {
            CardNamedObject found;
            if (namedObjects.TryGetValue( obj.Id, out found ))
            {
                string message = string.Format("Object with specified ID already exists. Existing object: (ID = '{0}', Name = '{1}'",
                    found.Id, found.Name);
                throw new ArgumentException( message, "obj" );
            }

            namedObjects.Add( obj.Id, obj );
        }

        private void DeleteNamedObject(CardNamedObject obj)
        {
            // Dictionary.Remove on a missing key is a no-op, so deleting an object that was never
            // registered does not throw.
            namedObjects.Remove( obj.Id );
        }

        private CardNamedObject FindNamedObject(Guid id)
        {
            CardNamedObject result;
            if(namedObjects.TryGetValue( id, out result))
            {
                return result;
            }

            return null;
        }

    }
}
