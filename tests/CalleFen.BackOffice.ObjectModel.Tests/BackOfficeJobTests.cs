/*
 * Runs the BackOffice object model's jobs against a server built anew for each test, loading cards
 * and reference books by fixed ids through its ObjectContext. Read checks compare loaded values
 * and object identity, while write checks call Context.AcceptChanges and then look up the
 * stored-procedure calls the server recorded, by the procedure name plus a section id in the
 * braced upper-case form that Braced produces. Control views are driven through a settings round
 * trip, SaveSettings then LoadSettings, before GetViewData is read. Text that depends on the UI
 * culture is read inside InCulture, which restores the thread's previous UI culture even when the
 * action throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel.Controls;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.Platform.IO;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

namespace CalleFen.BackOffice.ObjectModel.Tests
{
	/// <summary>
	/// The jobs of the BackOffice object model on the context that ContextFactory builds over a session of the
	/// storage server (BackOfficeServer), against the SQL Server stand-in's BackOffice test database.
	/// </summary>
	public sealed class BackOfficeJobTests : IDisposable
	{
		/// <summary>
		/// Objects are fetched by these ids with GetObject, so each id must match a record the
		/// server's data holds; Head and Sales serve both as staff unit ids and as kind ids in the
		/// nested-kind checks.
		/// </summary>
		private static readonly Guid Contract = new Guid("{B0FF1CE0-0208-4000-8000-000000000001}");
		private static readonly Guid Head = new Guid("{B0FF1CE0-0511-4000-8000-000000000001}");
		private static readonly Guid Sales = new Guid("{B0FF1CE0-0511-4000-8000-000000000002}");
		private static readonly Guid Ivan = new Guid("{B0FF1CE0-0512-4000-8000-000000000001}");
		private static readonly Guid Anna = new Guid("{B0FF1CE0-0512-4000-8000-000000000002}");
		private static readonly Guid ReceiversProperty = new Guid("{B0FF1CE0-0562-4000-8000-000000000001}");

		/// <summary>
		/// xUnit builds a new instance of the class for each test, so each test has its own server,
		/// and the calls it inspects come only from that test's own saves.
		/// </summary>
		private readonly BackOfficeServer server = new BackOfficeServer();

		/// <summary>
		/// The property reads through to the server on each use instead of caching a context of its
		/// own.
		/// </summary>
		private ObjectContext Context => server.Context;

		/// <summary>
		/// xUnit calls this after each test, so every server created by the field initializer is
		/// disposed.
		/// </summary>
		public void Dispose()
		{
			server.Dispose();
		}

		[Fact]
		public void DocumentIsReadWithItsSectionsAndItsChangeIsSaved()
		{
			Document document = Context.GetObject<Document>(Contract);
			Assert.Equal("Supply contract", document.MainInfo.Name);
			Assert.Equal("Smirnova A.", document.MainInfo.Author.DisplayName);
			// Rows come back in section order, so the expected ids are compared in that order, not
			// as a set.
			var receivers = document.GetSection(CardDocument.ReceiversStaff.ID).Cast<BaseCardSectionRow>();
			Assert.Equal(new object[] { Ivan, Anna }, receivers.Select(r => r[CardDocument.ReceiversStaff.ReceiverStaff]));

			document.MainInfo.Name = "Supply contract 2";
			Context.AcceptChanges();
			// Assert.Single makes the test fail if the changed row is written twice or not at all;
			// the procedure name joins the fixed prefix to the braced upper-case section id.
			string call = Assert.Single(server.Server.Calls("dvsp_row_set_data_" + Braced(CardDocument.MainInfo.ID)));
			// Parameters show up in the recorded call text as @Name=value, so a plain substring
			// check is enough.
			Assert.Contains("@Name=Supply contract 2", call);
		}

		[Fact]
		public void MappingRebuiltForAnotherCardTypeHoldsOnlyTheSectionsOfThatType()
		{
			// As the mapper does when a card of another type than its mapping's is loaded.
			var mapper = new Mapping.DocumentMapper(Context);
			// The mapping is first built for the staff card type, so the rebuild for the document
			// type must drop the staff sections; the DoesNotContain check fails if any Units
			// collection is left over.
			mapper.RebuildMapping(RefStaff.ID);
			var mapping = mapper.RebuildMapping(CardDocument.ID);
			Assert.Contains(mapping.Collections, c => c.SectionId == CardDocument.ReceiversStaff.ID);
			Assert.DoesNotContain(mapping.Collections, c => c.SectionId == RefStaff.Units.ID);
		}

		[Fact]
		public void StaffUnitHasItsEmployeesAndItsParent()
		{
			Staff staff = Context.GetObject<Staff>(RefStaff.ID);
			// Single() also asserts that there is exactly one root unit and, below, exactly one
			// child unit.
			StaffUnit head = staff.Units.Single();
			StaffUnit sales = head.Units.Single();
			Assert.Equal("Sales", sales.Name);
			Assert.Equal(new[] { "Petrov I.", "Smirnova A." }, sales.Employees.Select(e => e.DisplayName));
			Assert.Same(head, sales.ParentUnit);
			// Assert.Same checks identity, so the manager must be the very instance already held
			// in the Employees list, not a second copy of the same row.
			Assert.Same(sales.Employees[1], sales.Manager);

			// An employee loaded by its id knows its unit, and the unit its parent.
			StaffEmployee ivan = Context.GetObject<StaffEmployee>(Ivan);
			// The employee is loaded on its own by id, yet its Unit must be the sales object
			// reached through the staff tree above, so the context hands back the one instance it
			// already has.
			Assert.Same(sales, ivan.Unit);
		}

		[Fact]
		public void KindIsReadWithItsExtendedSettings()
		{
			Kinds kinds = Context.GetObject<Kinds>(RefKinds.ID);
			KindsCardType documentType = kinds.CardTypes.Single();
			Assert.Equal("Document", documentType.RootKind.Name);
			KindsCardKind contract = documentType.Kinds.Single();
			Assert.Equal("Contract", contract.Name);
			Assert.Same(documentType.RootKind, contract.ParentCardKind);
			Assert.Same(documentType, contract.KindsCardType);

			// The extension is the single one the kinds card defines; its setting for this kind
			// holds a group tree in which "Main" is looked up by name.
			KindsCardExtendedSettingGroup group = contract.ExtendedSettings.GetExtendedSetting(kinds.Extensions.Single()).Groups.FindGroup("Main");
			// The Folder setting is compared as a Guid, so the stored value must come back typed,
			// not as text.
			Assert.Equal(Head, group.Settings.GetSetting("Folder"));
			Assert.Equal("CT-", group.Settings.GetSetting("Prefix"));

			// The kind a document names is the same object.
			Assert.Same(contract, Context.GetObject<Document>(Contract).SystemInfo.CardKind);
		}

		[Fact]
		public void SettingsAddedToTheDocumentSettingsOfAKindAreWrittenOnceEach()
		{
			// The group is new and tied to no card, so everything checked below comes only from
			// what Serialize writes into it.
			KindsCardExtendedSettingGroup extension = new KindsCardExtendedSettingGroup();
			DocumentSetting settings = Context.GetService<Services.ISettingsService>().CreateKindPropertyObject<DocumentSetting>(extension.Groups);
			DocumentPropertySetting title = settings.Properties.AddNew();
			title.PropertyName = "Title";
			title.FieldAlias = CardDocument.MainInfo.Name;
			DocumentExportTransformSetting transform = settings.Export.Transformations.AddNew();
			transform.OutputFileName = "Card.html";

			// AddNew both creates the item and adds it to its collection; Single proves that it
			// was added exactly once.
			Assert.Same(title, settings.Properties.Single());
			Assert.Same(transform, settings.Export.Transformations.Single());
			settings.Serialize();
			// Serialize nests the output as DocumentKindSettings, then Properties, then one group
			// per property; Single fails if the property is written twice.
			KindsCardExtendedSettingGroup property = extension.Groups.FindGroup("DocumentKindSettings").Groups.FindGroup("Properties").Groups.Single();
			Assert.Equal(new object[] { "Title", CardDocument.MainInfo.Name }, new[] { "PropertyName", "FieldAlias" }.Select(name => property.Settings.GetSetting(name)));
		}

		[Fact]
		public void NestedKindsAreReadFromTheGroupTheirCollectionIsStoredAs()
		{
			// All three settings classes read the same two-level shape that NestedKinds builds,
			// but under their own group and setting names; in each, the outer kind is Head and its
			// one nested kind is Sales.
			TaskChildKindSetting child = Assert.Single(new TaskChildKindSettings(NestedKinds("KindSettings", "Kind"), Context).Kinds);
			Assert.Equal(new[] { Head, Sales }, new[] { child.KindId, Assert.Single(child.Kinds).KindId });
			TaskGroupChildKindSetting groupChild = Assert.Single(new TaskGroupChildKindSettings(NestedKinds("KindSettings", "Kind"), Context).Kinds);
			Assert.Equal(new[] { Head, Sales }, new[] { groupChild.KindId, Assert.Single(groupChild.Kinds).KindId });
			TaskGroupReferenceAllowedCardKindSetting allowed = Assert.Single(new TaskGroupReferenceAllowedCardTypeSetting(NestedKinds("CardKinds", "CardKind"), Context).Kinds);
			Assert.Equal(new[] { Head, Sales }, new[] { allowed.KindId, Assert.Single(allowed.Kinds).KindId });
		}

		/// <summary>A group holding, under <paramref name="name"/>, the kind Head, which holds the kind Sales under its own group of that name.</summary>
		private static KindsCardExtendedSettingGroup NestedKinds(string name, string setting)
		{
			var root = new KindsCardExtendedSettingGroup();
			// GetGroup is called on empty groups here, so it must create a missing group and
			// return it, which is how the nested path gets built.
			KindsCardExtendedSettingGroup head = root.Groups.GetGroup(name).Groups.GetGroup("Head");
			head.Settings.SetSetting(setting, Head);
			head.Groups.GetGroup(name).Groups.GetGroup("Sales").Settings.SetSetting(setting, Sales);
			return root;
		}

		[Fact]
		public void StateMachineOfAKindHasItsStatesWithLocalizedNames()
		{
			StatesDictionary states = Context.GetObject<StatesDictionary>(RefStates.ID);
			StatesCardKindStateSetting machine = states.CardKindStateSettings.Single();
			Assert.Equal("Contract", machine.Kind.Name);
			// FirstState is taken to be the first entry of States, and the branch below goes from
			// that state to the second one.
			Assert.Same(machine.States[0], machine.FirstState);
			StatesStateMachineBranch branch = machine.StateMachineBranches.Single();
			Assert.Same(machine.States[0], branch.StartState);
			Assert.Same(machine.States[1], branch.EndState);
			Assert.Equal("Approve", branch.Operation.DefaultName);
			// Beside its own operation the machine holds the built-in ones of the card type.
			Assert.NotNull(machine.FindBuiltInOperation(BaseCard.ReadOperation));
			// The contract's current state is the second state, the end state of the machine's
			// only branch.
			Assert.Same(machine.States[1], Context.GetObject<Document>(Contract).SystemInfo.State);

			// ToArray runs inside the lambda because Select is lazy: without it, LocalizedName
			// would be read only after InCulture had already restored the previous UI culture.
			Assert.Equal(new[] { "Draft", "Approved" }, InCulture("en-US", () => machine.States.Select(s => s.LocalizedName).ToArray()));
			Assert.Equal(new[] { "Черновик", "Утвержден" }, InCulture("ru-RU", () => machine.States.Select(s => s.LocalizedName).ToArray()));
		}

		[Fact]
		public void RoleConditionsAreReadAndValidatedWithTheirDisplayText()
		{
			RoleModel model = Context.GetObject<RoleModel>(RefRoleModel.ID);
			RoleModelRole role = model.CardKindRoleSettings.Single().Roles.Single();
			Assert.True(role.IsCommon);
			RoleModelRoleCondition inSales = role.ConditionGroup.Conditions[0];
			Assert.Equal(Sales, inSales.Value);
			// The displayed condition text is the parameter description and the operation
			// description joined by a single space.
			Assert.Equal("I in department", InCulture("en-US", () => inSales.GetParameterDescription() + " " + inSales.GetOperationDescription()));

			// A common role may not ask for a position: the second condition fails, and says why.
			List<string> reasons = null;
			// With false, the rule for common roles is not applied, so the same conditions pass;
			// passing role.IsCommon, which is true here, switches that rule on.
			Assert.True(role.Validate(false, out reasons));
			Assert.False(InCulture("en-US", () => role.Validate(role.IsCommon, out reasons)));
			Assert.Equal("Role 'Sales staff' is common to all card types, so its condition 'I holds position' may not use card fields, positions or state-dependent values.", Assert.Single(reasons));
		}

		[Fact]
		public void FieldConditionKeepsItsFractionInACommaCulture()
		{
			RoleModelRole role = Context.GetObject<RoleModel>(RefRoleModel.ID).CardKindRoleSettings.Single().Roles.Single();
			// The new condition compares a number field of the conditions section with the float
			// 12.5, which a comma culture would write as 12,5.
			role.ConditionGroup.Conditions.Add(new RoleModelRoleCondition
			{
				Parameter = RoleModelRoleConditionParameter.Field,
				Operation = RoleModelRoleConditionOperation.Equals,
				ExtendedParameter = new RoleModelCardField { SectionId = RefRoleModel.Conditions.ID, FieldAlias = "ValueNumber" },
				Value = 12.5f
			});
			// CurrentCulture, not the UI culture, controls number formatting, so this code sets it
			// directly instead of calling InCulture, and restores it in the finally block.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				Context.AcceptChanges();
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
			// The value must keep its point under de-DE, so saving has to format the float
			// culture-invariantly.
			Assert.Contains("@ValueNumber=12.5", Assert.Single(server.Server.Calls("dvsp_row_set_data_" + Braced(RefRoleModel.Conditions.ID))));
		}

		[Fact]
		public void CustomConditionKeepsItsValue()
		{
			RoleModelRole role = Context.GetObject<RoleModel>(RefRoleModel.ID).CardKindRoleSettings.Single().Roles.Single();
			// The stored custom condition already carries "Gold", so reading the custom value
			// works before the new one is added and saved.
			Assert.Equal("Gold", role.ConditionGroup.Conditions.Single(c => c.Parameter == RoleModelRoleConditionParameter.Custom).Value);
			role.ConditionGroup.Conditions.Add(new RoleModelRoleCondition { Parameter = RoleModelRoleConditionParameter.Custom, Operation = RoleModelRoleConditionOperation.Equals, Value = "Silver" });
			Context.AcceptChanges();
			Assert.Contains("@ValueCustom=Silver", Assert.Single(server.Server.Calls("dvsp_row_set_data_" + Braced(RefRoleModel.Conditions.ID))));
		}

		[Fact]
		public void FieldConditionOnAFieldTheSectionNoLongerHasLoadsWithoutAValue()
		{
			// This condition is loaded by its own id, not through the role model; its field alias
			// names a field that its section lacks.
			RoleModelRoleCondition condition = Context.GetObject<RoleModelRoleCondition>(new Guid("{B0FF1CE0-0544-4000-8000-000000000004}"));
			var field = (RoleModelCardField)condition.ExtendedParameter;
			Assert.Equal(new object[] { RefRoleModel.Conditions.ID, "Removed" }, new object[] { field.SectionId, field.FieldAlias });
			// A missing field gives a null value instead of an exception when the condition is
			// loaded.
			Assert.Null(condition.Value);
		}

		[Fact]
		public void ProcessWhoseOperationTheCardsStateDoesNotAllowCannotStart()
		{
			// The contract is approved, and Approve starts only from Draft.
			StatesOperation approve = Context.GetObject<StatesDictionary>(RefStates.ID).CardKindStateSettings.Single().StateMachineBranches.Single().Operation;
			// The result is returned as error info, not thrown, so the test reads ErrorType.
			StartBusinessProcessErrorInfo info = Context.GetService<Services.IBaseCardService>().CanStartBusinessProcess(Context.GetObject<Document>(Contract), new KindsCardProcess { Operation = approve });
			Assert.Equal(BusinessProcessErrorType.OperationNotAllowed, info.ErrorType);
		}

		[Fact]
		public void NumerationRuleConditionHoldsForAnAuthorInTheDepartment()
		{
			NumerationRules rules = Context.GetObject<NumerationRules>(RefNumerationRules.ID);
			NumerationRulesRuleItemCondition condition = rules.Rules.Single().Items.Single().Conditions.Single();
			Assert.Equal(CardDocument.MainInfo.ID, condition.SectionId);
			// The condition value is stored as text and parsed as a Guid here to give the
			// department id.
			Guid department = new Guid((string)condition.Value);

			// The predicate as the numeration service applies it to the field's value (the author's id):
			// Anna works in Sales, which is in the head office; the head office is not in Sales.
			var computer = new NumerationRuleComputer(Context);
			// The arguments are the field's value first and the condition's value second, so
			// swapping them changes the answer, as the next line shows with two unit ids.
			Assert.True(computer.ExecuteOperation(Anna, department, condition.Operation));
			Assert.False(computer.ExecuteOperation(Head, Sales, condition.Operation));
			// The operation name can also be passed directly; an employee of Sales satisfies
			// DepartmentEquals for Sales itself.
			Assert.True(computer.ExecuteOperation(Ivan, Sales, "DepartmentEquals"));
		}

		[Fact]
		public void LayoutAttributeReadsAndWritesItsFontAndColourXml()
		{
			Layouts layouts = Context.GetObject<Layouts>(RefLayouts.ID);
			LayoutsLayoutAttribute attribute = layouts.CardKindSettings.Single().Properties.Single().LayoutAttributes.Single();
			// Assert.Equal on Color also compares whether the colour is a named known colour, so
			// the read value must be Color.Red itself, not just the same ARGB value.
			Assert.Equal(Color.Red, attribute.FontColor);
			Assert.Equal(Color.FromArgb(255, 16, 32, 48), attribute.BackgroundColor);
			Assert.True(attribute.Font.Bold);
			Assert.Equal(10f, attribute.Font.Size);

			attribute.Font = new Font(FontFamily.GenericSansSerif, 9.5f, FontStyle.Italic | FontStyle.Underline);
			attribute.FontColor = Color.FromArgb(255, 1, 2, 3);
			Context.AcceptChanges();
			string call = Assert.Single(server.Server.Calls("dvsp_row_set_data_" + Braced(RefLayouts.LayoutAttributes.ID)));
			// The font is saved as an XML document whose FontInfo element carries size and style
			// flags as attributes; the size must be written with a point.
			Assert.Matches("@Font=<\\?xml[^>]*><FontInfo [^>]*Size=\"9.5\"[^>]*Bold=\"false\" Italic=\"true\" Underline=\"true\"", call);
			Assert.Matches("@FontColor=<\\?xml[^>]*><ColorInfo [^>]*A=\"255\" R=\"1\" G=\"2\" B=\"3\" />", call);
			// After the save, the getter still gives the style that was set, with the italic and
			// underline flags combined.
			Assert.Equal(FontStyle.Italic | FontStyle.Underline, attribute.Font.Style);
		}

		[Fact]
		public void ChooseBoxShowsTheChosenEmployee()
		{
			var view = new CommunicativeChooseBoxView { Session = server.Server.Session, ObjectContext = Context };
			// The settings are produced by a second view's SaveSettings, so loading them checks
			// the serialized form and not just shared state.
			view.LoadSettings(new CommunicativeChooseBoxView { ReferenceCardTypeId = RefStaff.ID, ReferenceSectionTypeId = RefStaff.Employees.ID, Value = Ivan }.SaveSettings());
			// GetViewData takes the output of SerializeData and turns the employee's id into its
			// display name; DeserializeData must give the same id back.
			Assert.Equal("Petrov I.", view.GetViewData(view.SerializeData(Ivan)));
			Assert.Equal(Ivan, view.DeserializeData(view.SerializeData(Ivan)));
			// AccountName is read after UpdateStatus has been called, which fills it from the
			// chosen employee.
			view.UpdateStatus();
			Assert.Equal("TEST\\petrov", view.AccountName);
		}

		[Fact]
		public void TableShowsTheRowsOfALayoutPropertyOfTheCard()
		{
			var view = new TableControlView { Session = server.Server.Session, ObjectContext = Context };
			// The Guids are joined into the XML in their default hyphenated form, with no braces.
			view.LoadSettings("<TableControlViewSettings><CardId>" + Contract + "</CardId><LayoutPropertyId>" + ReceiversProperty + "</LayoutPropertyId></TableControlViewSettings>");
			// GetViewData needs no input here and returns serialized content, which
			// DeserializeViewData parses into rows.
			TableControlContent content = TableControlView.DeserializeViewData(view.GetViewData(null));
			Assert.Equal(new[] { "Petrov I.", "Smirnova A." }, content.Rows.Select(r => r.Values.Single(v => v.FieldAlias == CardDocument.ReceiversStaff.ReceiverStaff).Value));
		}

		[Fact]
		public void FilesViewShowsTheMainAndAdditionalFilesWithTheirCheckOut()
		{
			var view = new FilesControlView { Session = server.Server.Session, ObjectContext = Context };
			view.ViewSettings.CardId = Contract;
			// Saving and loading the settings again makes the view use the deserialized CardId.
			view.LoadSettings(view.SaveSettings());

			var content = (FileControlContent)view.DeserializeData(view.GetViewData(null));
			FileControlItem main = Assert.Single(content.MainFiles);
			FileControlItem prices = Assert.Single(content.AdditionalFiles);
			// The values are compared as boxed objects, so sizes are written as long literals: a
			// boxed int 20480 would not equal a boxed long.
			Assert.Equal(new object[] { "Contract.docx", 20480L, LockStatus.Locked, "TEST\\petrov", "Petrov I.", new DateTime(2026, 3, 6, 10, 15, 0) },
				new object[] { main.FileName, main.LongFileSize, main.LockStatus, main.LockOwner, main.CheckOutUserName, main.CheckOutDate });
			Assert.Equal(new object[] { "Prices.xlsx", 512L, LockStatus.NotLocked, null },
				new object[] { prices.FileName, prices.LongFileSize, prices.LockStatus, prices.CheckOutUserName });
		}

		[Fact]
		public void DocumentFieldsAreReadFromAndWrittenToTheCustomPropertiesOfItsFile()
		{
			// The file name is a new Guid in the temp folder, and the finally block deletes it
			// whatever the outcome.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".docx");
			try
			{
				// An empty Word document with a body is made first, so the custom properties have
				// a valid package to be saved into.
				using (WordprocessingDocument word = WordprocessingDocument.Create(file, WordprocessingDocumentType.Document))
					word.AddMainDocumentPart().Document = new Wordprocessing.Document(new Wordprocessing.Body());
				var written = new DocumentPropertyCollection();
				written.Add("@Title", "Framework contract");
				written.Save(file);
				Document document = Context.GetObject<Document>(Contract);
				// Title is Backward, so it flows from the file into the card field; Author is
				// Forward, so it flows from the card into the file.
				var settings = new IDocumentPropertySetting[]
				{
					new DocumentPropertySetting(new KindsCardExtendedSettingGroup()) { PropertyName = "Title", Direction = DocumentPropertyDirection.Backward, Sections = new Stack<Guid>(new[] { CardDocument.MainInfo.ID }), FieldAlias = CardDocument.MainInfo.Name },
					new DocumentPropertySetting(new KindsCardExtendedSettingGroup()) { PropertyName = "Author", Direction = DocumentPropertyDirection.Forward, Sections = new Stack<Guid>(new[] { CardDocument.MainInfo.ID }), FieldAlias = CardDocument.MainInfo.Author }
				};
				var synchronizer = new DocumentPropertySyncronizer(Context);

				var properties = new DocumentPropertyCollection();
				properties.Load(file, false);
				// Load returns true and sets the card's name from the file's @Title property.
				Assert.True(synchronizer.Load(properties, document, settings));
				Assert.Equal("Framework contract", document.MainInfo.Name);

				Assert.True(synchronizer.Save(document, properties, settings));
				properties.Save(file);
				var read = new DocumentPropertyCollection();
				read.Load(file, false);
				// A saved reference field gives two properties: @Author holds the author's id in
				// braced form, and #Author holds its display name.
				Assert.Equal(new object[] { "Framework contract", Anna.ToString("B"), "Smirnova A." }, new[] { "@Title", "@Author", "#Author" }.Select(name => read[name].Value));
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void CommentsAreShownNewestFirstWithTheirAuthors()
		{
			var view = new CommentsControlView { Session = server.Server.Session, ObjectContext = Context };
			view.ViewSettings.CardId = Contract;
			view.ViewSettings.CommentsSectionId = CardDocument.Comments.ID;
			view.ViewSettings.AuthorFieldAlias = CardDocument.Comments.CommentAuthor;
			view.ViewSettings.DateFieldAlias = CardDocument.Comments.CommentDate;
			view.ViewSettings.CommentFieldAlias = CardDocument.Comments.CommentText;
			// The round trip makes the view use the field aliases as they come back out of
			// SaveSettings.
			view.LoadSettings(view.SaveSettings());

			CommentsControlContent content = CommentsControlView.DeserializeViewData(view.GetViewData(null));
			// The expected order puts the later comment first, as each row's author name and text
			// joined with a colon.
			Assert.Equal(new[] { "Smirnova A.: Approved by sales", "Petrov I.: Prices checked" }, content.Comments.Select(c => c.AuthorName + ": " + c.Comment));
			Assert.Equal(256, content.CommentMaxLength);
		}

		[Fact]
		public void HtmlViewTransformsTheCardXml()
		{
			var view = new HtmlControlView { Session = server.Server.Session, ObjectContext = Context };
			view.ViewSettings.CardId = Contract;
			// With OwnCardDataXml set, the view builds the card's XML itself and runs XslTransform
			// over it.
			view.ViewSettings.OwnCardDataXml = true;
			view.ViewSettings.XslTransform =
				"<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output method='html' />" +
				"<xsl:template match='/'><p><xsl:value-of select=\"//SectionData[@Alias='MainInfo']/Data/row/@Name\" /></p></xsl:template></xsl:stylesheet>";
			// The stylesheet takes the Name attribute of the MainInfo row, so the output is just
			// that value in a paragraph.
			Assert.Equal("<p>Supply contract</p>", view.GetViewData(null));
		}

		/// <summary>
		/// Only CurrentUICulture is switched, which changes localized text but leaves number and
		/// date formatting as it was.
		/// </summary>
		private static T InCulture<T>(string culture, Func<T> action)
		{
			CultureInfo current = Thread.CurrentThread.CurrentUICulture;
			try
			{
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
				return action();
			}
			finally
			{
				Thread.CurrentThread.CurrentUICulture = current;
			}
		}

		private static string Braced(Guid id)
		{
			// Format "B" gives the braced form, and upper-casing makes it match the procedure
			// names the server records.
			return id.ToString("B").ToUpperInvariant();
		}
	}
}
