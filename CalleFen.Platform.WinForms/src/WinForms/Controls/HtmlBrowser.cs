/*
 * Wraps a WebBrowser that shows one of three kinds of content, chosen by ContentType. The first
 * kind is the XML of a card referenced from the active card, optionally passed through an XSL
 * transform. The second is raw HTML from CustomData, and the third is a page loaded from the URL
 * in CustomData. Each setter that changes a value calls ReflectChanges, which renders again and
 * reports exceptions through the UI service instead of throwing them. The referenced card is
 * loaded lazily and cached, and changing the section or the alias clears that cache.
 */
using System.Windows.Forms;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using System;
using System.Xml.Xsl;
using System.Xml;
using System.Text;
using System.IO;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Управляющий компонент HtmlBrowser
	/// </summary>
	public class HtmlBrowser : Control
	{
		private System.Windows.Forms.WebBrowser webBrowser;
		private HtmlBrowserContentType contentType;
		private XslCompiledTransform compiledTransform;
		private string customData;
		private string xslTransform;
		private CardData cardData;
		private Guid sectionTypeId;
		private string cardIdFieldName;

		#region .ctor
		private void InitializeComponent()
		{
			this.webBrowser = new System.Windows.Forms.WebBrowser();
			this.SuspendLayout();

			this.webBrowser.AllowWebBrowserDrop = false;
			this.webBrowser.Dock = DockStyle.Fill;
			this.webBrowser.Location = new System.Drawing.Point(0, 0);
			this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.Size = new System.Drawing.Size(20, 20);
			this.webBrowser.TabIndex = 0;
			this.Controls.Add(this.webBrowser);

			this.ResumeLayout(false);

		}

		public HtmlBrowser()
			: base()
		{
			InitializeComponent();
		}

		#endregion .ctor

		#region ContentType Property

		/// <summary>
		/// Отображаемый тип данных
		/// </summary>
		[ResDescription("HtmlBrowser_ContentType")]
		[ResCategory("Behavior")]
		public HtmlBrowserContentType ContentType
		{
			get
			{
				return this.contentType;
			}

			set
			{
				if (contentType != value)
				{
					contentType = value;
					ReflectChanges();
				}
			}
		}

		#endregion ContentType Property

		#region CardIdFieldName

		/// <summary>
		/// Строка-алиас поля, содержащего идентификатор карточки
		/// </summary>
		[ResDescription("HtmlBrowser_CardIdFieldName")]
		[ResCategory("Behavior")]
		public string CardIdFieldName
		{
			get
			{
				return this.cardIdFieldName;
			}

			set
			{
				if (cardIdFieldName != value)
				{
					cardIdFieldName = value;
					// The cached card was found through the old alias, so it is dropped and the
					// next render looks it up again.
					cardData = null;
					ReflectChanges();
				}
			}
		}

		#endregion CardIdFieldName

		#region SectionTypeId

		/// <summary>
		/// GUID секции с карточкой
		/// </summary>
		[ResDescription("HtmlBrowser_SectionTypeId")]
		[ResCategory("Behavior")]
		public Guid SectionTypeId
		{
			get
			{
				return this.sectionTypeId;
			}

			set
			{
				if (sectionTypeId != value)
				{
					sectionTypeId = value;
					cardData = null;
					ReflectChanges();
				}
			}
		}

		#endregion SectionTypeId

		#region XslTransform

		/// <summary>
		/// Xsl-преобразование
		/// </summary>
		[ResDescription("HtmlBrowser_XslTransform")]
		[ResCategory("Behavior")]
		public string XslTransform
		{
			get
			{
				return this.xslTransform;
			}

			set
			{
				if (xslTransform != value)
				{
					xslTransform = value;
					// The XSL is compiled right away, so malformed XSL throws from this setter,
					// outside ReflectChanges' error handling. A null or empty string means the
					// card XML is shown untransformed.
					if (!string.IsNullOrEmpty(xslTransform))
					{
						using (StringReader sr = new StringReader(xslTransform))
						{
							using (XmlReader xr = XmlReader.Create(sr))
							{
								this.compiledTransform = new XslCompiledTransform();
								this.compiledTransform.Load(xr);
							}
						}
					}
					else
					{
						this.compiledTransform = null;
					}
					ReflectChanges();
				}
			}
		}

		#endregion XslTransform

		#region CustomData

		/// <summary>
		/// Пользовательские данные
		/// </summary>
		[ResDescription("HtmlBrowser_CustomData")]
		[ResCategory("Behavior")]
		public string CustomData
		{
			get
			{
				return this.customData;
			}

			set
			{
				if (customData != value)
				{
					customData = value;
					ReflectChanges();
				}
			}
		}

		#endregion CustomData

		#region CardData Property

		private CardData CardData
		{
			get
			{
				// The card is loaded only when nothing is cached. A failed lookup leaves the field
				// null, so it is tried again on the next access.
				if (cardData == null)
				{
					CardControl cc = CardControl.GetActiveCard();
					// Needs an active card, a non-empty section GUID and an alias, and the section
					// and field must exist in the active card's type.
					if (cc != null && SectionTypeId != Guid.Empty && !string.IsNullOrEmpty(CardIdFieldName))
					{
						CardType cardType = cc.CardData.Type;
						if (cardType.Sections.Contains(SectionTypeId) && cardType.Sections[SectionTypeId].Fields.Contains(CardIdFieldName))
						{
							// Only the first row is read. Its field must hold the referenced
							// card's id as GUID text, and text that does not parse throws, which
							// ReflectChanges then reports.
							RowData rowData = cc.CardData.Sections[SectionTypeId].FirstRow;
							if (rowData != null)
							{
								string cardStringId = rowData[CardIdFieldName] as string;
								if (!string.IsNullOrEmpty(cardStringId))
								{
									Guid cardId = new Guid(cardStringId);
									if (cardId != Guid.Empty)
									{
										cardData = cc.Session.CardManager.GetCardData(cardId);
									}
								}
							}
						}
					}
				}

				return cardData;
			}
		}

		#endregion CardData Property

		#region Methods

		private void ReflectChanges()
		{
			try
			{
				// Any other ContentType value leaves the browser content unchanged.
				switch (ContentType)
				{
					case HtmlBrowserContentType.CardDataXml:
						GetDataFromCard();
						break;
					case HtmlBrowserContentType.CustomHtml:
						GetDataFromHtml();
						break;
					case HtmlBrowserContentType.CustomUrl:
						GetDataFromUrl();
						break;
				}
			}
			catch (Exception ex)
			{
				UIServiceHelper.ShowError(Site, ex);
			}
		}

		private void GetDataFromCard()
		{
			if (CardData != null)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					// The card is serialized to memory so the same bytes can feed either the
					// transform or an XmlDocument.
					cardData.SaveXml(ms);
					// The XML is read back from the start of what was written.
					ms.Position = 0;
					if (compiledTransform != null)
					{
						using (XmlReader xr = XmlReader.Create(ms))
						{
							StringBuilder sb = new StringBuilder();
							// The transform output is collected as a string and shown as the
							// document text.
							using (XmlWriter xw = XmlWriter.Create(sb))
							{
								compiledTransform.Transform(xr, xw);
								webBrowser.DocumentText = sb.ToString();
							}
						}
					}
					else
					{
						XmlDocument xDoc = new XmlDocument();
						xDoc.Load(ms);
						webBrowser.DocumentText = xDoc.OuterXml;
					}
				}
			}
			else
			{
				// This message is shown when no card can be resolved, with the alias inserted into
				// it.
				webBrowser.DocumentText = string.Format(Resources.Error_HtmlBrowser_CardNotFound, CardIdFieldName);
			}
		}

		private void GetDataFromHtml()
		{
			webBrowser.DocumentText = CustomData;
		}

		private void GetDataFromUrl()
		{
			// Empty CustomData shows a blank page. Otherwise the text must be an absolute URI, or
			// the Uri constructor throws and ReflectChanges reports it.
			webBrowser.Url = string.IsNullOrEmpty(CustomData) ? new Uri("about:blank") : new Uri(CustomData);
		}

		#endregion Methods
	}
}
