/*
 * Checks the rules the jobs rest on. An editor that refuses its changes keeps the selection, and a
 * command table orders menu items by group and priority. ViewHelper writes SQL text, and
 * ConvertHelper normalizes constants to invariant form.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Tools.CardManager.Extensibility;
using CalleFen.Platform.Tools.CardManager.Extensibility.Commands;
using CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls;
using Xunit;
using Schemas = CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Tools.CardManager.Tests
{
	/// <summary>
	/// The rules the jobs rest on.
	/// </summary>
	public class RuleTests
	{
		[Fact]
		public void NodeWhoseEditorRefusesItsChangesKeepsTheSelection()
		{
			using (var host = new CardManagerHost())
			{
				Control editor = host.Select();
				// An empty alias makes the library editor refuse the change, so the move to Task
				// must not happen.
				CardManagerHost.Find<TextBox>(editor, "txtAlias").Text = string.Empty;
				host.Select("Task");

				Assert.Equal("Sample", host.Hierarchy.Selection.Caption);
				Assert.Equal(new[] { "The card library alias must not be empty." }, host.UI.Errors);
			}
		}

		[Fact]
		public void CommandTableOrdersMenuItemsByGroupAndPriority()
		{
			// Groups First (0x100) and Second (0x200) hang under Root. First holds button A
			// (0x100) and menu Sub (0x200), and Second holds B, so the expected order is A, Sub,
			// B. Popup is a Context menu and is left out when asking for MenuType.Menu. The id of
			// Second is written in decimal as 18.
			const string xml = @"<CommandTable xmlns='http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable'>
  <Commands>
    <Menus>
      <Menu guid='set' id='Sub' priority='0x0200' type='Menu'><Parent guid='set' id='First'/><Strings><ButtonText>Sub</ButtonText></Strings></Menu>
      <Menu guid='set' id='Popup' priority='0x0100' type='Context'><Parent guid='set' id='First'/></Menu>
    </Menus>
    <Groups>
      <Group guid='set' id='Second' priority='0x0200'><Parent guid='set' id='Root'/></Group>
      <Group guid='set' id='First' priority='0x0100'><Parent guid='set' id='Root'/></Group>
    </Groups>
    <Buttons>
      <Button guid='set' id='B' priority='0x0100'><Parent guid='set' id='Second'/><Strings><ButtonText>B</ButtonText></Strings></Button>
      <Button guid='set' id='A' priority='0x0100'><Parent guid='set' id='First'/><Icon guid='set' id='2'/><Strings><ButtonText>A</ButtonText></Strings></Button>
    </Buttons>
  </Commands>
  <Symbols>
    <GuidSymbol name='set' value='{11111111-2222-3333-4444-555555555555}'>
      <IDSymbol name='Root' value='0x10'/><IDSymbol name='First' value='0x11'/><IDSymbol name='Second' value='18'/>
      <IDSymbol name='Sub' value='0x20'/><IDSymbol name='Popup' value='0x21'/><IDSymbol name='A' value='0x30'/><IDSymbol name='B' value='0x31'/>
    </GuidSymbol>
  </Symbols>
</CommandTable>";
			var table = new CommandTable();
			// The XML is first deserialized into the schema classes and then read into the table.
			table.Read((Schemas.CommandTable)new XmlSerializer(typeof(Schemas.CommandTable)).Deserialize(new StringReader(xml)));
			Guid set = new Guid("11111111-2222-3333-4444-555555555555");

			var items = table.GetChildCommandItems(new CommandID(set, 0x10), MenuType.Menu);

			Assert.Equal(new[] { "A", "Sub", "B" }, items.Select(item => item.Text));
			// B's parent is the id of Second, read as decimal 18.
			Assert.Equal(new CommandID(set, 18), items[2].Parent);
			// A's icon is the command id built from the guid and id attributes of its Icon
			// element.
			Assert.Equal(new CommandID(set, 2), ((CommandButton)items[0]).Icon);
		}

		[Fact]
		public void ViewHelperWritesComparisonsAndFunctionsAsSql()
		{
			Assert.Equal(">", ViewHelper.GetDescription(DataConditionOperation.GreaterThan));
			Assert.Equal(">=", ViewHelper.GetDescription(DataConditionOperation.GreaterEqual));
			Assert.Equal("<", ViewHelper.GetDescription(DataConditionOperation.LessThan));
			Assert.Equal("<=", ViewHelper.GetDescription(DataConditionOperation.LessEqual));

			// GETDATE() ignores the section and value it is given.
			Assert.Equal("GETDATE()", ViewHelper.GetDescription(new DataItem { Function = DataItemFunction.GetDate, SectionName = "Main", Value = "Date" }));
			// Negate puts a minus sign before the qualified field.
			Assert.Equal("-Main.Sum", ViewHelper.GetDescription(new DataItem { Function = DataItemFunction.Negate, SectionName = "Main", Value = "Sum" }));
		}

		[Fact]
		public void ConstantsAreNormalizedToTheirInvariantForm()
		{
			// A Bool constant of 1 comes back as true.
			Assert.Equal("true", ConvertHelper.Normalize(DataType.Bool, "1"));
			// A float formatted in the current culture comes back in invariant form.
			Assert.Equal("2.5", ConvertHelper.Normalize(DataType.Float, 2.5.ToString(System.Globalization.CultureInfo.CurrentCulture)));
			// Unicode strings are returned as given, spaces included.
			Assert.Equal(" x ", ConvertHelper.Normalize(DataType.Unistring, " x "));
			Assert.Throws<FormatException>(() => ConvertHelper.Normalize(DataType.Int, "x"));
			// A blank string parses to Guid.Empty instead of failing.
			Assert.Equal(Guid.Empty, ConvertHelper.ParseGuid(" "));
		}
	}
}
