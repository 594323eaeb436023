using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using CalleFen.Platform.IO;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
	/// <summary>
	/// The card library. Card library is a complex of cards, reports and installers.
	/// </summary>
	public sealed class CardLibrary : CardNamedObject, ICloneable
	{
		/// <summary>
		/// XmlSerializer builds costly generated code, so one static instance is shared; Serialize
		/// and Deserialize may be called from several threads.
		/// </summary>
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(Xml.Schemas.CardLibrary));

		private CardNamedObjectCollection<Card> cards;
		private CardNamedObjectCollection<Report> reports;
		private CardObjectCollection<Installer> installers;

		/// <summary>
		/// Initializes a new instance of the <see cref="CardLibrary"/> class.
		/// </summary>
		public CardLibrary()
		{
			cards = new CardNamedObjectCollection<Card>(this);
			reports = new CardNamedObjectCollection<Report>(this);
			installers = new CardObjectCollection<Installer>(this);
		}

		/// <summary>
		/// Gets a collection of the library's cards.
		/// </summary>
		/// <value>The collection of the library's cards.</value>
		public CardNamedObjectCollection<Card> Cards
		{
			get { return cards; }
		}

		/// <summary>
		/// Gets the collection of the library's reports.
		/// </summary>
		/// <value>The collection of the library's reports.</value>
		public CardNamedObjectCollection<Report> Reports
		{
			get { return reports; }
		}

		/// <summary>
		/// Gets a collection of the library's installers.
		/// </summary>
		/// <value>The collection of the library's installers.</value>
		public CardObjectCollection<Installer> Installers
		{
			get { return installers; }
		}

		/// <summary>
		/// Gets or sets the library control info.
		/// </summary>
		/// <value>The library control info in the XML format.</value>
		/// <remarks>May be <c>null</c>.</remarks>
		public string ControlInfo
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the library icon file.
		/// </summary>
		/// <value>The library icon file.</value>
		/// <remarks>May be <c>null</c>.</remarks>
		public string IconFile
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the library icon.
		/// </summary>
		/// <value>The library icon as a byte array.</value>
		/// <remarks>May be <c>null</c>.</remarks>
		public byte[] Icon
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the library version.
		/// </summary>
		/// <value>The library version.</value>
		public int Version
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Microsoft Windows installer product code.
		/// </summary>
		/// <value>The Microsoft Windows installer product code.</value>
		/// <remarks>May be <c>null</c>.</remarks>
		public string MsiProductCode
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Microsoft Windows installer package name.
		/// </summary>
		/// <value>The Microsoft Windows installer package name.</value>
		/// <remarks>May be <c>null</c>.</remarks>
		public string MsiPackageName
		{
			get;
			set;
		}

		/// <summary>
		/// When overridden in a derived class, accepts the specified visitor.
		/// </summary>
		/// <param name="visitor">The visitor to accept.</param>
		public override void Accept(CardObjectVisitor visitor)
		{
			if (visitor == null)
			{
				throw Error.ArgumentNull("visitor");
			}

			if (visitor.PreVisit(this))
			{
				// Children are visited before Visit(this), so a visitor sees the whole library
				// content before the library node; a false PreVisit skips the subtree as well.
				cards.Accept(visitor);
				reports.Accept(visitor);
				installers.Accept(visitor);
				visitor.Visit(this);
			}
		}

		/// <summary>
		/// Loads a card library from the XML file.
		/// </summary>
		/// <param name="reader">An XML reader to read an XML card library file from.</param>
		public void Load(XmlReader reader)
		{
			Load(reader, null);
		}

		/// <summary>
		/// Loads a card library from the XML file.
		/// </summary>
		/// <param name="reader">An XML reader to read an XML card library file from.</param>
		/// <param name="resolver">A reference resolver to resolve references to external XML schemes.</param>
		public void Load(XmlReader reader, FileReferenceResolver resolver)
		{
			if (reader == null)
			{
				throw Error.ArgumentNull("reader");
			}

			// Throws InvalidOperationException when the XML does not match the schema; in that
			// case nothing has been loaded.
			Xml.Schemas.CardLibrary cardLib = (Xml.Schemas.CardLibrary)serializer.Deserialize(reader);
			LoadSchema(cardLib, resolver);
		}

		/// <summary>
		/// Saves a card library to the XML file.
		/// </summary>
		/// <param name="writer">An XML writer to write the card library in.</param>
		public void Save(XmlWriter writer)
		{
			Save(writer, null);
		}

		/// <summary>
		/// Saves a card library to the XML file.
		/// </summary>
		/// <param name="writer">An XML writer to write the card library in.</param>
		/// <param name="resolver">A reference resolver to resolve references to external XML schemes.</param>
		public void Save(XmlWriter writer, FileReferenceResolver resolver)
		{
			if (writer == null)
			{
				throw Error.ArgumentNull("writer");
			}

			Xml.Schemas.CardLibrary cardLib = SaveSchema(resolver);
			serializer.Serialize(writer, cardLib);
		}

		/// <summary>
		/// Creates a duplicate of the card library.
		/// </summary>
		/// <returns>Duplicate of the card library.</returns>
		public CardLibrary Clone()
		{
			// The collections are rebuilt below with result as owner, so cloned items have the
			// copy as their parent.
			CardLibrary result = (CardLibrary)MemberwiseClone();

			result.UserData = null;
			result.Parent = null;
			if (DisplayName != null)
			{
				result.DisplayName = DisplayName.Clone();
			}

			result.cards = new CardNamedObjectCollection<Card>(result);
			foreach (Card item in Cards)
			{
				result.Cards.Add(item.Clone());
			}

			result.reports = new CardNamedObjectCollection<Report>(result);
			foreach (Report item in Reports)
			{
				result.Reports.Add(item.Clone());
			}

			result.installers = new CardObjectCollection<Installer>(result);
			foreach (Installer item in Installers)
			{
				result.Installers.Add(item.Clone());
			}

			// Icon is copied because MemberwiseClone would otherwise share the byte array.
			if (Icon != null)
			{
				result.Icon = new byte[Icon.Length];
				Array.Copy(Icon, result.Icon, Icon.Length);
			}

			return result;
		}


		internal void LoadSchema(Xml.Schemas.CardLibrary cardLib, FileReferenceResolver resolver)
		{
			Id = SchemaHelper.GetGuid(cardLib.ID);
			Name = cardLib.Alias;
			DisplayName = SchemaHelper.GetLocalizedString(cardLib.Name);
			ControlInfo = cardLib.ControlInfo;
			// Version is left unchanged when the XML omits it; SaveSchema writes 0 as absent, so
			// the two round-trip.
			if (cardLib.VersionSpecified)
			{
				Version = cardLib.Version;
			}
			MsiPackageName = cardLib.MsiPackageName;
			MsiProductCode = cardLib.MsiProductCode;
			IconFile = cardLib.IconFile;

			// Without a resolver, card definitions and the icon are not loaded at all, so Cards
			// stays empty while Reports and Installers still load.
			if (resolver != null)
			{
				LoadIcon(resolver, cardLib.IconFile);

                if (cardLib.Definitions != null)
                {
                    foreach (string definition in cardLib.Definitions)
                    {
                        // A resolver may return null for a file it cannot find; that card is
                        // skipped with no error.
                        using (Stream defsStream = resolver(definition, FileAccess.Read))
                        {
                            if (defsStream != null)
                            {
                                using (XmlReader defsReader = XmlReader.Create(defsStream))
                                {
                                    // cards
                                    Card card = new Card();
                                    // The original file name is kept so SaveSchema writes the same
                                    // reference back.
                                    card.FileName = definition;
                                    card.Load(defsReader, resolver);
                                    cards.Add(card);
                                }
                            }
                        }
                    }
				}
            }

			if (cardLib.Reports != null)
			{
				foreach (Xml.Schemas.ReportType reportDef in cardLib.Reports)
				{
					Report report = new Report();
					report.LoadSchema(reportDef, resolver);
					reports.Add(report);
				}
			}

			if (cardLib.Installers != null)
			{
				foreach (Xml.Schemas.InstallersTypeInstaller installerDef in cardLib.Installers)
				{
					Installer installer = new Installer();
					installer.LoadSchema(installerDef);
					installers.Add(installer);
				}
			}
		}

		internal Xml.Schemas.CardLibrary SaveSchema(FileReferenceResolver resolver)
		{
			Xml.Schemas.CardLibrary cardLib = new Xml.Schemas.CardLibrary();
			cardLib.ID = SchemaHelper.GetGuid(Id);
			cardLib.Alias = Name;
			cardLib.Name = SchemaHelper.GetLocalizedString(DisplayName);
			cardLib.ControlInfo = ControlInfo;
			cardLib.MsiPackageName = MsiPackageName;
			cardLib.MsiProductCode = MsiProductCode;
			cardLib.IconFile = IconFile;
			if (Version != 0)
			{
				cardLib.Version = Version;
				cardLib.VersionSpecified = true;
			}

			if (resolver != null)
			{
				SaveIcon(resolver, IconFile);
			}

			if (cards.Count > 0)
			{
				cardLib.Definitions = new string[cards.Count];
				for (int i = 0; i < cards.Count; i++)
				{
					// A card without a file name is written as Name plus ".xml"; for example, card
					// "Task" becomes "Task.xml".
					if (!string.IsNullOrEmpty(cards[i].FileName))
						cardLib.Definitions[i] = (string)cards[i].FileName;
					else
						cardLib.Definitions[i] = cards[i].Name + ".xml";
				}

			}

			if (reports.Count > 0)
			{
				cardLib.Reports = new Xml.Schemas.ReportType[reports.Count];
				for (int i = 0; i < reports.Count; i++)
				{

					cardLib.Reports[i] = reports[i].SaveSchema(resolver);
				}
			}

			if (installers.Count > 0)
			{
				cardLib.Installers = new Xml.Schemas.InstallersTypeInstaller[installers.Count];
				for (int i = 0; i < installers.Count; i++)
				{
					cardLib.Installers[i] = installers[i].SaveSchema();
				}
			}

			return cardLib;
		}

		void LoadIcon(FileReferenceResolver resolver, string iconFile)
		{
			if (!String.IsNullOrEmpty(iconFile))
			{
				using (Stream iconStream = resolver(iconFile, System.IO.FileAccess.Read))
				{
					if (iconStream != null)
					{
						Icon = StreamHelper.ReadAll(iconStream);
					}
				}
			}
		}

		void SaveIcon(FileReferenceResolver resolver, string iconFile)
		{
			// The icon is written only when both a file name and data are present.
			if (!String.IsNullOrEmpty(iconFile) && Icon != null)
			{
				using (Stream iconStream = resolver(iconFile, System.IO.FileAccess.Write))
				{
					if (iconStream != null)
					{
						iconStream.Write(Icon, 0, Icon.Length);
					}
				}
			}
		}

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion
	}
}
