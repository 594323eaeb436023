using System;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Provides display strings for objects of particular kinds.
	/// </summary>
	public interface IObjectInfoHelperService
	{
		/// <summary>
		/// Each Can/Get pair takes the same argument form, either objects or identifiers.
		/// </summary>
		bool CanGetDisplayString(object[] objects);
		bool CanGetDisplayString(Guid[] objectIds);
		string GetDisplayString(object[] objects);
		string GetDisplayString(Guid[] objectIds);
	}
}
