/*
 * Tests object-model classes that need no server: the registration and per-locale names of a
 * built-in state, typed kind settings, the default attachment restrictions, script cloning, staff
 * pictures, and the validation and grouping of role conditions. Each test builds its objects
 * directly and asserts on what they expose. The state test changes the thread's UI culture and
 * puts the old one back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using Xunit;

namespace CalleFen.BackOffice.ObjectModel.Tests
{
	public class ObjectModelTests
	{
		[Fact]
		public void BuiltInStateTakesItsNamesFromTheResourcesOfEachLocale()
		{
			var owner = Guid.NewGuid();
			// The owner is a fresh Guid, so GetRegistered(owner) can only return this one state,
			// and the Single assertion below depends on that.
			var state = BuiltInState.Register("Task_CompletedState", Guid.NewGuid(), true, owner);

			Assert.Equal("Completed", state.Name);
			// The locale IDs are Windows LCIDs (1033 English, 1049 Russian). The strings are
			// sorted so the assertion does not depend on the order in which the names come back.
			Assert.Equal(new[] { "1033:Completed", "1049:Завершено" },
				state.GetLocalizedNames().Select(n => n.LocaleID + ":" + n.Name).OrderBy(s => s));
			Assert.Same(state, BuiltInState.GetRegistered(owner).Single());

			// ToString follows the current UI culture, so the culture is switched to ru-RU and
			// then restored, leaving later code on this thread unaffected.
			var culture = Thread.CurrentThread.CurrentUICulture;
			try
			{
				Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU");
				Assert.Equal("Завершено", state.ToString());
			}
			finally
			{
				Thread.CurrentThread.CurrentUICulture = culture;
			}
		}

		[Fact]
		public void KindSettingsKeepTheirTypeAndReadGuidsBack()
		{
			var folder = Guid.NewGuid();
			var settings = new KindsCardExtendedSettingGroupSettingCollection();
			// The Guid is stored in Value in its braces ("B") form, but GetSetting turns it back
			// into a Guid, as the two assertions after the Copies line check.
			settings.SetSetting("Folder", folder);
			settings.SetSetting("Copies", 3);

			Assert.Equal(folder, settings.GetSetting("Folder"));
			Assert.Equal(folder.ToString("B"), settings.Single(s => s.Name == "Folder").Value);
			Assert.Equal(3, settings.GetSetting("Copies"));
			Assert.Equal(KindsCardExtendedSettingDataType.Int, settings.Single(s => s.Name == "Copies").DataType);
			// A name that was never set reads back as null rather than throwing.
			Assert.Null(settings.GetSetting("Missing"));

			// An enum value is stored with the Int data type and read back as its number: Tuesday
			// is 2.
			settings.SetSetting("Day", DayOfWeek.Tuesday);
			Assert.Equal(2, settings.GetSetting("Day"));
			Assert.Equal(KindsCardExtendedSettingDataType.Int, settings.Single(s => s.Name == "Day").DataType);
		}

		[Fact]
		public void DefaultAttachmentRestrictionsHaveNoTypeRestrictions()
		{
			Assert.Empty(FileAttachmentRestrictionsSetting.DefaultSettings.TypeRestrictions);
		}

		[Fact]
		public void ClonedScriptHasItsOwnAssemblies()
		{
			var script = new ScriptingScript();
			script.Assemblies.Add(new ScriptingAssembly { Path = "Common.dll" });
			ScriptingScript clone = script.Clone();
			// The source's path stays unchanged only if Clone copies the assembly objects
			// themselves and not just the list that holds them.
			clone.Assemblies.Single().Path = "Other.dll";
			Assert.Equal("Common.dll", script.Assemblies.Single().Path);
		}

		[Fact]
		public void StaffPictureStoresADrawnAvatarAndClearsIt()
		{
			var picture = new StaffPicture();
			using (var bitmap = new Bitmap(8, 8))
			{
				using (var graphics = Graphics.FromImage(bitmap))
					graphics.Clear(Color.Red);
				// The bitmap is disposed right after this assignment, so the reads below pass only
				// if the picture does not depend on that bitmap.
				picture.Image = bitmap;
			}
			Assert.NotEmpty(picture.Picture);

			using (var copy = new MemoryStream())
			{
				picture.Image.Save(copy, ImageFormat.Png);
				Assert.True(copy.Length > 0);
			}
			// Pixel (4, 4) lies inside the 8 by 8 image that was cleared to red. Comparing ARGB
			// values avoids Color equality, which also compares colour names.
			Assert.Equal(Color.Red.ToArgb(), ((Bitmap)picture.Image).GetPixel(4, 4).ToArgb());

			// Assigning null clears both the stored bytes and the image.
			picture.Image = null;
			Assert.Null(picture.Picture);
			Assert.Null(picture.Image);
		}

		[Fact]
		public void RoleConditionOnAnEmptyValueNeedsNoValue()
		{
			// The role holds its group as the mapper loads it: in its collection of groups, and as its group.
			var role = new RoleModelRole { Name = "Reviewer", ConditionGroups = new ObjectCollection<RoleModelRoleConditionGroup>() };
			role.AddConditionGroup(new RoleModelRoleConditionGroup
			{
				Conditions = new ObjectCollection<RoleModelRoleCondition>(),
				ConditionGroups = new ObjectCollection<RoleModelRoleConditionGroup>()
			});
			role.ConditionGroup = role.ConditionGroups.Single();
			// ValueIsNull and ValueIsNotNull only test whether the field is empty, so Validate
			// accepts them without a value. An Equals condition with no value makes Validate fail
			// with exactly one reason, and that reason names the role.
			role.ConditionGroup.Conditions.Add(new RoleModelRoleCondition { Parameter = RoleModelRoleConditionParameter.Field, Operation = RoleModelRoleConditionOperation.ValueIsNull });
			role.ConditionGroup.Conditions.Add(new RoleModelRoleCondition { Parameter = RoleModelRoleConditionParameter.Field, Operation = RoleModelRoleConditionOperation.ValueIsNotNull });

			List<string> reasons;
			Assert.True(role.Validate(false, out reasons));
			Assert.Empty(reasons);

			role.ConditionGroup.Conditions.Add(new RoleModelRoleCondition { Parameter = RoleModelRoleConditionParameter.Field, Operation = RoleModelRoleConditionOperation.Equals });
			Assert.False(role.Validate(false, out reasons));
			Assert.Contains("Reviewer", Assert.Single(reasons));
		}

		[Fact]
		public void GroupingConditionsOfAnotherGroupMovesNone()
		{
			var group = new RoleModelRoleConditionGroup
			{
				Conditions = new ObjectCollection<RoleModelRoleCondition>(),
				ConditionGroups = new ObjectCollection<RoleModelRoleConditionGroup>()
			};
			var nested = new RoleModelRoleConditionGroup
			{
				Conditions = new ObjectCollection<RoleModelRoleCondition>(),
				ConditionGroups = new ObjectCollection<RoleModelRoleConditionGroup>()
			};
			group.ConditionGroups.Add(nested);
			var first = new RoleModelRoleCondition { Parameter = RoleModelRoleConditionParameter.I, Operation = RoleModelRoleConditionOperation.IsManager };
			var second = new RoleModelRoleCondition { Parameter = RoleModelRoleConditionParameter.Manager, Operation = RoleModelRoleConditionOperation.IsManager };
			var inNested = new RoleModelRoleCondition { Parameter = RoleModelRoleConditionParameter.Deputy, Operation = RoleModelRoleConditionOperation.IsManager };
			group.Conditions.Add(first);
			group.Conditions.Add(second);
			nested.Conditions.Add(inNested);

			// The selection mixes a condition of the group with one of its nested group, so
			// Extract throws. The asserts after it show that neither the conditions nor the nested
			// groups moved.
			Assert.ThrowsAny<Exception>(() => group.Extract(new object[] { first, inNested }));
			Assert.Equal(new[] { first, second }, group.Conditions.ToArray());
			Assert.Same(nested, group.ConditionGroups.Single());

			// Extracting both of the group's own conditions moves them, in order, into a new group
			// that is appended after the existing nested group.
			var extracted = group.Extract(new object[] { first, second });
			Assert.Empty(group.Conditions);
			Assert.Equal(new[] { RoleModelRoleConditionParameter.I, RoleModelRoleConditionParameter.Manager }, extracted.Conditions.Select(c => c.Parameter).ToArray());
			Assert.Equal(new[] { nested, extracted }, group.ConditionGroups.ToArray());
		}
	}
}
