using System;
using System.Linq;
using CalleFen.BackOffice.Helpers;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// The back-office helper of the object info service: it gives the localized display names
	/// of card metadata (card types, sections, fields), which the built-in lookup does not know;
	/// objects, object references and ids it leaves to the built-in lookup.
	/// </summary>
	internal sealed class BackOfficeObjectInfoHelperService : IObjectInfoHelperService
	{
		public bool CanGetDisplayString(object[] objects)
		{
			return objects != null && objects.Length == 1 && objects[0] is CardNamedObject;
		}

		public bool CanGetDisplayString(Guid[] objectIds)
		{
			return false;
		}

		public string GetDisplayString(object[] objects)
		{
			return this.CanGetDisplayString(objects)
				? LocalizationHelper.GetDisplayString((CardNamedObject)objects.Single())
				: null;
		}

		public string GetDisplayString(Guid[] objectIds)
		{
			return null;
		}
	}
}
