using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Platform.WinForms.Controls;
using CalleFen.Stubs.Navigator;
using Xunit;

namespace CalleFen.Platform.WinForms.Tests
{
	/// <summary>
	/// The HTML view of a card that the active card names.
	/// </summary>
	public class HtmlBrowserTests
	{
		/// <summary>
		/// Mono's WebBrowser shows a document through a browser engine (Mono.WebBrowser.IWebBrowser); with
		/// none on this machine (Mono's NullBrowser) a document is dropped. This engine keeps the HTML of
		/// its document element and answers every other call with nothing.
		/// </summary>
		private sealed class RecordingEngine : RealProxy
		{
			private readonly RecordingEngine owner;
			private string html;

			public RecordingEngine(string typeName, RecordingEngine owner)
				: base(Type.GetType(typeName + ", Mono.WebBrowser", true))
			{
				this.owner = owner ?? this;
			}

			public string Html
			{
				get { return owner.html; }
			}

			public override IMessage Invoke(IMessage message)
			{
				IMethodCallMessage call = (IMethodCallMessage)message;
				Type returns = ((MethodInfo)call.MethodBase).ReturnType;
				object result = returns.IsValueType && returns != typeof(void) ? Activator.CreateInstance(returns) : null;
				if (call.MethodName == "get_Document")
					result = new RecordingEngine("Mono.WebBrowser.DOM.IDocument", owner).GetTransparentProxy();
				else if (call.MethodName == "get_DocumentElement")
					result = new RecordingEngine("Mono.WebBrowser.DOM.IElement", owner).GetTransparentProxy();
				else if (call.MethodName == "set_OuterHTML")
					owner.html = (string)call.GetArg(0);
				else if (call.MethodName == "get_OuterHTML")
					result = owner.html;
				return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
			}
		}

		private static readonly Guid DeliveryNote = new Guid("{A0070000-0000-4000-8000-000000000051}");
		private static readonly Guid MainInfo = new Guid("{A0070000-0000-4000-8000-000000000010}");

		private const string Transform =
			"<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>" +
			"<xsl:output method='html' omit-xml-declaration='yes' />" +
			"<xsl:template match='/CardData'><p><b><xsl:value-of select='@Description' /></b>: " +
			"<xsl:value-of select=\"SectionData[@Alias='MainInfo']/Data/row/@Subject\" /></p></xsl:template>" +
			"</xsl:stylesheet>";

		[Fact]
		public void HtmlBrowserTransformsTheXmlOfTheCardTheActiveCardNames()
		{
			using (ServerSession server = new ServerSession("WinFormsDB"))
			using (CategoryCard note = new CategoryCard())
			using (Form form = new Form())
			{
				// The test is the host of a card whose data is the delivery note, which names the invoice.
				((ICardInitialize)note).Init(server.Session, server.Session.CardManager.GetCardData(DeliveryNote));
				((ICardUI)note).QueryActivate(new Navigator(server.Session), ActivateMode.Edit, ActivateFlags.None, Guid.Empty, Guid.Empty, Guid.Empty, null);
				try
				{
					HtmlBrowser browser = new HtmlBrowser { Dock = DockStyle.Fill };
					WebBrowser page = browser.Controls.OfType<WebBrowser>().Single();
					RecordingEngine engine = new RecordingEngine("Mono.WebBrowser.IWebBrowser", null);
					typeof(WebBrowserBase).GetField("webHost", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, engine.GetTransparentProxy());
					form.Controls.Add(browser);
					form.Show();
					browser.XslTransform = Transform;
					browser.SectionTypeId = MainInfo;
					browser.CardIdFieldName = "Document";
					browser.ContentType = HtmlBrowserContentType.CardDataXml;

					// The browser writes the result with the settings of an XML writer (a declaration first).
					Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-16\"?><p><b>Invoice 7</b>: Payment due in April</p>", engine.Html);
					Assert.Equal(engine.Html, page.DocumentText);
				}
				finally
				{
					((ICardUI)note).Close();
				}
			}
		}
	}
}
