/*
 * Row type for one link in a reference list. A link points at a card by Guid, at a folder or at a
 * URL, and also holds a type, an author, a creation date and a comment. Every value except
 * CardDescription sits in the property store under a registered ObjectProperty. The Card, Folder
 * and URL setters work together: assigning a non-empty value to any one of them clears the other
 * two. ToString builds one display line from the link type and whichever target is set, turning a
 * URL into an HTML anchor.
 */
using System;
using System.Text;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.SystemCards.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Ссылка на карточку, папку или URL-ссылка
    /// </summary>
    public class ReferenceListReference : BaseCardSectionRow 
    {
        static ReferenceListReference()
        {
            TypeProperty = ObjectProperty.Register("Type", typeof(LinksLinkType), typeof(ReferenceListReference));
            CreationDateProperty = ObjectProperty.Register("CreationDate", typeof(DateTime), typeof(ReferenceListReference));
            AuthorProperty = ObjectProperty.Register("Author", typeof(StaffEmployee), typeof(ReferenceListReference));
            LinkDescriptionProperty = ObjectProperty.Register("LinkDescription", typeof(string), typeof(ReferenceListReference));
            CardProperty = ObjectProperty.Register("Card", typeof(Guid), typeof(ReferenceListReference));
            CardTypeProperty = ObjectProperty.Register("CardType", typeof(Guid), typeof(ReferenceListReference));
            // CardDescription alone is registered with ObjectPropertyOptions.VirtualProperty and a
            // default of string.Empty. Its accessor combines this stored value with the
            // cardDescription field.
            CardDescriptionProperty = ObjectProperty.Register("CardDescription", typeof(string), typeof(ReferenceListReference), ObjectPropertyOptions.VirtualProperty, string.Empty);
            CardHardlinkProperty = ObjectProperty.Register("CardHardlink", typeof(Guid), typeof(ReferenceListReference));
            FolderProperty = ObjectProperty.Register("Folder", typeof(FoldersFolder), typeof(ReferenceListReference));
            URLProperty = ObjectProperty.Register("URL", typeof(string), typeof(ReferenceListReference));
        }

        internal ReferenceListReference()
        {
        }

        internal ReferenceListReference(ObjectInitializationData data) : base(data)
        {
        }

        #region Public members
		public static ObjectProperty TypeProperty;
		public static ObjectProperty CreationDateProperty;
		public static ObjectProperty AuthorProperty;
		public static ObjectProperty LinkDescriptionProperty;
		public static ObjectProperty CardProperty;
		public static ObjectProperty CardTypeProperty;
		public static ObjectProperty CardDescriptionProperty;
		public static ObjectProperty CardHardlinkProperty;
		public static ObjectProperty FolderProperty;
		public static ObjectProperty URLProperty;
		#endregion

        #region Members
        /// <summary>
        /// Тип ссылки
        /// </summary>
        public LinksLinkType Type
        {
            get
            {
                return (LinksLinkType)this.GetValue(TypeProperty);
            }
            set
            {
                this.SetValue(TypeProperty, value);
            }
        }

        /// <summary>
        /// Дата создания ссылки
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                return (DateTime)this.GetValue(CreationDateProperty);
            }
            set
            {
                this.SetValue(CreationDateProperty, value);
            }
        }

        /// <summary>
        /// Автор ссылки
        /// </summary>
        public StaffEmployee Author
        {
            get
            {
                return (StaffEmployee)this.GetValue(AuthorProperty);
            }
            set
            {
                this.SetValue(AuthorProperty, value);
            }
        }

        /// <summary>
        /// Комментарий к ссылке
        /// </summary>
        public string LinkDescription
        {
            get
            {
                return (string)this.GetValue(LinkDescriptionProperty);
            }
            set
            {
                this.SetValue(LinkDescriptionProperty, value);
            }
        }

        /// <summary>
        /// Id связанной карточки
        /// </summary>
        public Guid Card
        {
            get
            {
                return (System.Guid)this.GetValue(CardProperty);
            }
            set
            {
                // Only a non-empty Guid clears the other targets. For example, setting Card to
                // some Guid after URL "x" leaves URL null, while setting Guid.Empty clears Card
                // alone. CardType and CardHardlink are not touched by any of the three setters.
                this.SetValue(CardProperty, value);
                if (value != Guid.Empty)
                {
                    this.SetValue(FolderProperty, null);
                    this.SetValue(URLProperty, null);
                }
            }
        }

        /// <summary>
        /// Тип связанной карточки
        /// </summary>
        public System.Guid CardType
        {
            get
            {
                return (System.Guid)this.GetValue(CardTypeProperty);
            }
            set
            {
                this.SetValue(CardTypeProperty, value);
            }
        }

        /// <summary>
        /// Описание связанной карточки
        /// </summary>
        public string CardDescription
        {
            // A non-empty cached value takes priority. A null or empty cache falls back to the
            // stored CardDescription property, whose registered default is string.Empty.
            get
            {
                //virtual property implementation
                if (string.IsNullOrEmpty(cardDescription))
                    return (string)this.GetValue(CardDescriptionProperty);

                return cardDescription;
            }
            set
            {
                // Only the cache field changes and the property store is left as it was. Assigning
                // null or an empty string therefore makes the getter fall back to the stored value
                // again.
                cardDescription = value;
            }
        }

        /// <summary>
        /// Прямая ссылка на связанную карточку
        /// </summary>
        public System.Guid CardHardlink
        {
            get
            {
                return (System.Guid)this.GetValue(CardHardlinkProperty);
            }
            set
            {
                this.SetValue(CardHardlinkProperty, value);
            }
        }

        /// <summary>
        /// Ссылка на папку в каталоге Windows
        /// </summary>
        public FoldersFolder Folder
        {
            get
            {
                return (FoldersFolder)this.GetValue(FolderProperty);
            }
            set
            {
                // A non-null folder sets Card to Guid.Empty and URL to null directly through
                // SetValue, so the clearing inside the Card and URL setters does not run.
                this.SetValue(FolderProperty, value);
                if (value != null)
                {
                    this.SetValue(CardProperty, Guid.Empty);
                    this.SetValue(URLProperty, null);
                }
            }
        }

        /// <summary>
        /// URL-ссылка
        /// </summary>
        public string URL
        {
            get
            {
                return (string)this.GetValue(URLProperty);
            }
            set
            {
                // A null or empty URL clears only itself. Any other value also resets Card to
                // Guid.Empty and Folder to null.
                this.SetValue(URLProperty, value);
                if (!string.IsNullOrEmpty(value))
                {
                    this.SetValue(CardProperty, Guid.Empty);
                    this.SetValue(FolderProperty, null);
                }
            }
        }
        #endregion

        #region Custom code
        #region Virtual properties' cached values
        /// <summary>
        /// Per-instance cache behind CardDescription; it is never written through SetValue.
        /// </summary>
        private string cardDescription;
        #endregion

        /// <summary>
        /// Переопределение метода получения граф и может быть применения в виде строки
        /// </summary>
        /// <returns>Строку с информацией о ссылке</returns>
        public override string ToString()
        {
            // The link type text is DisplayString when it is non-empty, otherwise LinkName.
            // Without a Type, the LinkTypeNotSpecified resource text is used.
            string linkTypeName = string.Empty;
            if (this.Type != null)
            {
                linkTypeName = !string.IsNullOrEmpty(this.Type.DisplayString) ? this.Type.DisplayString : this.Type.LinkName;
            }
            else
            {
                linkTypeName = Resources.ReferenceListReference_LinkTypeNotSpecified;
            }

            string linkTypeObjectName = string.Empty;
            // Targets are checked in the order Card, then Folder, then URL. A row with both a Card
            // and a URL therefore shows only the card description, and with no target the name
            // stays empty.
            if (this.Card != Guid.Empty)
            {
                linkTypeObjectName = this.CardDescription;
            }
            else if (this.Folder != null)
            {
                linkTypeObjectName = this.Folder.Name;
            }
            else if (!string.IsNullOrEmpty(this.URL))
            {
                // The URL is HTML-encoded before it goes into both the href and the text. For
                // example, a & b becomes a &amp; b in both places.
                string encodedUrl = System.Net.WebUtility.HtmlEncode(this.URL);
                linkTypeObjectName = string.Format("<a href=\"{0}\">{1}</a> ", encodedUrl, encodedUrl);
            }
           
            // The link type text goes into the LinkType resource pattern first; the target part is
            // appended after it.
            var result = new StringBuilder(string.Format(Resources.ReferenceListReference_LinkType, linkTypeName));
            
            // The comma and the LinkName part are added only when a target name was found, so a
            // row with no target yields just the type part.
            if (!string.IsNullOrEmpty(linkTypeObjectName))
            {
                result.Append(",");
                result.Append(string.Format(Resources.ReferenceListReference_LinkName, linkTypeObjectName));
            }

            // Trim strips leading and trailing whitespace, including the space written after the
            // closing </a> when the URL part ends the string.
            return result.ToString().Trim();
        }
        #endregion
    }
}
