/*
 * Declares display-string lookup for identifiers, objects, references, properties and field
 * values, plus registration of helper services; each lookup's forced flag defaults to false.
 */
using System;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Provides display strings for objects.
	/// </summary>
	public interface IObjectInfoService
	{
		void AddObjectInfoService(IObjectInfoHelperService service);
		string GetDisplayString(Guid objectId, bool forced = false);
		/// <summary>
		/// Overloads bind by static type, so an ObjectBase held in an object variable reaches this
		/// overload.
		/// </summary>
		string GetDisplayString(object @object, bool forced = false);
		string GetDisplayString(Guid sectionId, Guid rowId, bool forced = false);
		string GetDisplayString(ObjectBase objectBase, bool forced = false);
		string GetDisplayString(ObjectProperty objectProperty, bool forced = false);
		string GetDisplayString(IObjectRef objectRef, bool forced = false);
		string GetDisplayString(CalleFen.Platform.ObjectManager.Metadata.Field field, object value, bool forced = false);
		string GetDisplayString(CalleFen.Platform.Data.Metadata.CardModel.SectionField field, object value, bool forced = false);
	}
}
