using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CalleFen.BackOffice.ObjectModel;
using Xunit;

namespace CalleFen.BackOffice.ObjectModel.Tests
{
	public class ObjectModelTests
	{
		[Fact]
		public void BuiltInStateTakesItsNamesFromTheResourcesOfEachLocale()
		{
			var owner = Guid.NewGuid();
			var state = BuiltInState.Register("Task_CompletedState", Guid.NewGuid(), true, owner);

			Assert.Equal("Completed", state.Name);
			Assert.Equal(new[] { "1033:Completed", "1049:Завершено" },
				state.GetLocalizedNames().Select(n => n.LocaleID + ":" + n.Name).OrderBy(s => s));
			Assert.Same(state, BuiltInState.GetRegistered(owner).Single());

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
			settings.SetSetting("Folder", folder);
			settings.SetSetting("Copies", 3);

			Assert.Equal(folder, settings.GetSetting("Folder"));
			Assert.Equal(folder.ToString("B"), settings.Single(s => s.Name == "Folder").Value);
			Assert.Equal(3, settings.GetSetting("Copies"));
			Assert.Equal(KindsCardExtendedSettingDataType.Int, settings.Single(s => s.Name == "Copies").DataType);
			Assert.Null(settings.GetSetting("Missing"));
		}

		[Fact]
		public void StaffPictureStoresADrawnAvatarAndClearsIt()
		{
			var picture = new StaffPicture();
			using (var bitmap = new Bitmap(8, 8))
			{
				using (var graphics = Graphics.FromImage(bitmap))
					graphics.Clear(Color.Red);
				picture.Image = bitmap;
			}
			Assert.NotEmpty(picture.Picture);

			using (var copy = new MemoryStream())
			{
				picture.Image.Save(copy, ImageFormat.Png);
				Assert.True(copy.Length > 0);
			}
			Assert.Equal(Color.Red.ToArgb(), ((Bitmap)picture.Image).GetPixel(4, 4).ToArgb());

			picture.Image = null;
			Assert.Null(picture.Picture);
			Assert.Null(picture.Image);
		}
	}
}
