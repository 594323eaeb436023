/*
 * Produces localized display strings for metadata ids, object instances, properties and field
 * values. Every public overload funnels into GetDisplayString over a Guid or object array. That
 * method returns a fresh cached value unless forced, asks registered helper services first and
 * falls back to lookups through the context's IMetadataProvider. Non-empty results go into a
 * five-minute cache keyed by a string built from the request. When the context raises
 * AcceptedObject or AcceptedObjects, the entries for those objects are evicted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
namespace CalleFen.Platform.ObjectModel
{
	internal sealed class ObjectInfoService : IObjectInfoService
	{
		#region Properties

		private readonly ObjectContext context;

		private IMetadataProvider MetadataProvider
		{
			get { return context.GetService<IMetadataProvider>(); }
		}

		#endregion

		#region Helper services

		/// <summary>
		/// Consulted in list order; the first helper that returns a non-blank string wins.
		/// </summary>
		private readonly List<IObjectInfoHelperService> additionalServices = new List<IObjectInfoHelperService>();

		#endregion

		#region General values caching for performance optimization

		/// <summary>
		/// Maps the string form of a request to the time it was stored and its display string;
		/// expired entries are not deleted, only ignored until they are overwritten or evicted.
		/// </summary>
		private readonly Dictionary<string, Tuple<DateTime, string>> cachedValues = 
			new Dictionary<string, Tuple<DateTime, string>>();

		/// <summary>
		/// Five minutes: an entry stored at time t is served while t plus five minutes is still
		/// later than DateTime.Now.
		/// </summary>
		private readonly TimeSpan cachingTimeSpan = new TimeSpan(0, 5, 0);

		#endregion

		#region ctor

		public ObjectInfoService(ObjectContext context)
		{
			this.context = context;

			context.AcceptedObject += context_AcceptedObject;
			context.AcceptedObjects += context_AcceptedObjects;
		}

		#endregion

		#region IObjectInfoService members

		void IObjectInfoService.AddObjectInfoService(IObjectInfoHelperService service)
		{
			if (service == null)
			{
				throw new ArgumentNullException("service");
			}

			// No duplicate check happens here; SelfRegisterExtensions skips types already present
			// before calling this.
			additionalServices.Add(service);
		}

		string IObjectInfoService.GetDisplayString(Guid objectId, bool forced)
		{
			return GetDisplayString(new[] { objectId }, forced);
		}

		string IObjectInfoService.GetDisplayString(object @object, bool forced)
		{
			return GetDisplayString(@object, forced);
		}

		string IObjectInfoService.GetDisplayString(Guid sectionId, Guid rowId, bool forced)
		{
			return GetDisplayString(new[] { sectionId, rowId }, forced);
		}
        
		string IObjectInfoService.GetDisplayString(ObjectBase objectBase, bool forced)
		{
			return ((IObjectInfoService) this).GetDisplayString((object) objectBase, forced);
		}

		string IObjectInfoService.GetDisplayString(ObjectProperty objectProperty, bool forced)
		{
			return ((IObjectInfoService) this).GetDisplayString((object) objectProperty, forced);
		}

		string IObjectInfoService.GetDisplayString(IObjectRef objectRef, bool forced)
		{
			return GetDisplayString(objectRef, forced);
		}

		string IObjectInfoService.GetDisplayString(Field field, object value, bool forced)
		{
			return GetDisplayString(new[] { field, value }, forced);
		}

		string IObjectInfoService.GetDisplayString(SectionField field, object value, bool forced)
		{
			return GetDisplayString(new[] { field, value }, forced);
		}

		#endregion

		internal void SelfRegisterExtensions(ReadOnlyCollection<IServiceFactory> factories)
		{
			// Walks the factories from last to first. When several yield a helper of the same
			// runtime type, the later factory's instance is kept, and helpers end up in reverse
			// factory order, which decides who is asked first.
			for (var i = factories.Count - 1; i >= 0; i--)
			{
				var serviceFactory = factories[i];
				var service = (IObjectInfoHelperService) serviceFactory.GetService(typeof (IObjectInfoHelperService));
				if (service == null)
				{
					continue;
				}

				var isServiceExist = additionalServices.Select(helperService => helperService.GetType())
					.Any(serviceType => serviceType == service.GetType());

				if (isServiceExist)
				{
					continue;
				}

				((IObjectInfoService) this).AddObjectInfoService(service);
			}
		}

		#region Non-public methods

		private bool? CanGetDisplayString(
			out IEnumerable<IObjectInfoHelperService> helperServices, params Guid[] objectIds)
		{
			// Where is lazy, so every helper's CanGetDisplayString runs again each time the
			// sequence is enumerated, here by Any and later by the caller's Select.
			helperServices = additionalServices.Where(service => service.CanGetDisplayString(objectIds));

			const int limitGuidIdCount = 2;

			// Null means at least one helper accepts. True means the built-in lookup handles the
			// request, which is one id or two ids. Anything else, such as the three-id reference
			// triple, gives false and can only be answered by helpers.
			if (helperServices.Any())
			{
				return null;
			}

			if(objectIds.Length == 1)
				return true;
			if (objectIds.Length == limitGuidIdCount)
			{
				return true;
			}

			return false;
		}

		private bool? CanGetDisplayString(out IEnumerable<IObjectInfoHelperService> helperServices,
			params object[] objects)
		{
			helperServices = additionalServices.Where(service => service.CanGetDisplayString(objects));

			// Same tri-state result; without a helper, only a single IObjectRef, ObjectProperty or
			// ObjectBase is accepted, so a two-element field and value array yields false.
			if (helperServices.Any())
			{
				return null;
			}

			if (objects.Length == 1)
			{
				var value = objects[0];

				if (value is IObjectRef)
					return true;
				
				if (value is ObjectProperty)
					return true;

				if (value is ObjectBase)
					return true;
				
			}

			return false;
		}
	
		private string GetDisplayString(object @object, bool forced)
		{
			var objects = new [] { @object };
			return GetDisplayString(objects, forced);
		}

		private string GetDisplayString(object[] objects, bool forced)
		{
			// TryGetGuidKey does not unwrap array elements, so an ObjectBase or IObjectRef inside
			// the array is keyed by its ToString result rather than by its Guid.
			var objectDisplayString = TryGetValue(objects);
			if (!string.IsNullOrWhiteSpace(objectDisplayString) && !forced)
			{
				return objectDisplayString;
			}

			IEnumerable<IObjectInfoHelperService> helperServices = null;
			var canGetDisplayString = CanGetDisplayString(out helperServices, objects);

			if (canGetDisplayString == null)
			{
				// Takes the first non-blank helper result; if all helpers return blank, the
				// built-in lookup below still runs because a null flag counts as allowed.
				objectDisplayString = helperServices.Select(service => service.GetDisplayString(objects))
					.FirstOrDefault(displayString => !string.IsNullOrWhiteSpace(displayString));
			}

			if (string.IsNullOrWhiteSpace(objectDisplayString))
			{
				if (!canGetDisplayString.HasValue || canGetDisplayString == true)
				{
					objectDisplayString = GetDisplayStringInternal(objects);
				}
			}

			if (!string.IsNullOrEmpty(objectDisplayString))
			{
				//Не кешируем пустое значение, чтобы после сброса карточки подгружалось актуальное значение
				StoreValue(objects, objectDisplayString);
			}

			return objectDisplayString;
		}

		private string GetDisplayString(Guid[] objectIds, bool forced)
		{
			// A Guid array key is the ids' strings joined with no separator, so a single id shares
			// its key with the Guid key RemoveValueFromCache builds.
			var objectDisplayString = TryGetValue(objectIds);
			if (!string.IsNullOrWhiteSpace(objectDisplayString) && !forced)
			{
				return objectDisplayString;
			}

			IEnumerable<IObjectInfoHelperService> helperServices;
			var canGetDisplayString = CanGetDisplayString(out helperServices, objectIds);

			if (canGetDisplayString == null)
			{
				objectDisplayString = helperServices.Select(service => service.GetDisplayString(objectIds))
					.FirstOrDefault(displayString => !string.IsNullOrWhiteSpace(displayString));
			}

			if (string.IsNullOrWhiteSpace(objectDisplayString))
			{
				if (!canGetDisplayString.HasValue || canGetDisplayString == true)
				{
					objectDisplayString = GetDisplayStringInternal(objectIds);
				}
			}

			if (!string.IsNullOrEmpty(objectDisplayString))
			{
				//Не кешируем пустое значение, чтобы после сброса карточки подгружалось актуальное значение
				StoreValue(objectIds, objectDisplayString);	
			}

			return objectDisplayString;
		}

		private string GetDisplayStringInternal(Guid[] objectIds)
		{
			if (objectIds.Length == 1)
			{
				return GetDisplayStringInternal(objectIds[0]);
			}

			if (objectIds.Length == 2)
			{
				return GetDisplayStringInternal(objectIds[0], objectIds[1]);
			}

			return string.Empty;
		}

		private string GetDisplayStringInternal(Guid objectId)
		{
			// Tries library, card, section and field metadata in that order and returns the first
			// match's display name for CurrentUICulture; an id that matches none gives an empty
			// string.
			var library = MetadataProvider.GetLibrary(objectId);
			if (library != null)
			{
				return library.DisplayName.GetLocalization(CultureInfo.CurrentUICulture);
			}

			var туре = MetadataProvider.GetCard(objectId);
			if (туре != null)
			{
				return туре.DisplayName.GetLocalization(CultureInfo.CurrentUICulture);
			}
			
			var section = MetadataProvider.GetSection(objectId);
			if (section != null)
			{
				return section.DisplayName.GetLocalization(CultureInfo.CurrentUICulture);
			}

			var field = MetadataProvider.GetField(objectId);
			if (field != null)
			{
				return field.DisplayName.GetLocalization(CultureInfo.CurrentUICulture);
			}

			return string.Empty;
		}

		private string GetDisplayStringInternal(Guid sectionId, Guid fieldId)
		{
			// The second id is looked up as a field of that section, not as a separate object.
			var section = MetadataProvider.GetSection(sectionId);
			if (section != null && section.Fields.Contains(fieldId))
			{
				return section.Fields[fieldId].DisplayName.GetLocalization(CultureInfo.CurrentUICulture);
			}
			
			return string.Empty;
		}

		/// <summary>
		/// A single property yields its Name. An ObjectBase is turned into its reference through
		/// the context, and a reference is resolved by its Id through the cached Guid path.
		/// </summary>
		private string GetDisplayStringInternal(object[] objects)
		{
			if (objects.Length == 1)
			{
				var o1 = objects[0];

				var property = o1 as ObjectProperty;
				var objectBase = o1 as ObjectBase;
				var objectRef = o1 as IObjectRef;

				if (property != null)
				{
					return property.Name;
				}

				if (objectBase != null)
				{
					objectRef = context.GetObjectRef(objectBase);
				}

				if (objectRef != null)
				{
					return GetDisplayString(new[] {objectRef.Id}, forced: false);
				}
			}

			// Formats a field and its raw value; without an accepting helper, CanGetDisplayString
			// already returned false for such pairs, so this branch runs only after helpers
			// accepted but returned blank.
			if (objects.Length == 2)
			{
				if (objects[0] is Field)
				{
					return GetDisplayStringInternal((Field) objects[0], objects[1]);
				}

				if (objects[0] is SectionField)
				{
					return GetDisplayStringInternal((SectionField) objects[0], objects[1]);
				}
			}

			return string.Empty;
		}

		private string GetDisplayStringInternal(Field field, object value)
		{
			// A Guid on a reference field goes through the three-id path; any other Guid is
			// treated as a single id. An int becomes the Name of the EnumValues entry for
			// enumeration fields and otherwise invariant digits, so 42 gives "42".
			if (value is Guid)
			{
				var id = (Guid) value;

				if (field.Type == ObjectManager.Metadata.FieldType.Reference)
				{
					var ids = new[]
					{
						field.LinkedCardType.Id,
						field.LinkedSection.Id,
						id
					};

					return GetDisplayString(ids, forced: false);
				}

				return ((IObjectInfoService) this).GetDisplayString(id, forced: false);
			}

			if (value is int)
			{
				var id = (int) value;

				if (field.Type == ObjectManager.Metadata.FieldType.EnumDropDown)
				{
					return field.EnumValues[id].Name;
				}
				
				return id.ToString(CultureInfo.InvariantCulture);
			}

			return string.Empty;
		}

		private string GetDisplayStringInternal(SectionField field, object value)
		{
			if (value is Guid)
			{
				var id = (Guid) value;

				if (field.FieldType == Data.Metadata.CardModel.FieldType.RefId)
				{
					var ids = new[]
					{
						field.LinkedCardTypeId,
						field.LinkedSectionId,
						id
					};

					return GetDisplayString(ids, forced: false);
				}

				return ((IObjectInfoService) this).GetDisplayString(id, forced: false);
			}

			if (value is int)
			{
				var id = (int) value;

				if (field.FieldType == Data.Metadata.CardModel.FieldType.Enum)
				{
					return field.EnumValues[id].Name;
				}

				return id.ToString(CultureInfo.InvariantCulture);
			}

			return string.Empty;
		}

		#endregion

		#region Caching methods

		private void StoreValue(object key, string value)
		{
			var stringKey = KeyToString(TryGetGuidKey(key) ?? key);

			cachedValues[stringKey] = new Tuple<DateTime, string>(DateTime.Now, value);
		}

		private string TryGetValue(object key)
		{
			var stringKey = KeyToString(TryGetGuidKey(key) ?? key);

			if (cachedValues.ContainsKey(stringKey))
			{
				var cachingTimeExpiredDateTime = cachedValues[stringKey].Item1.Add(cachingTimeSpan);
				// The check is strictly later than now; an expired entry reads as a miss and
				// returns an empty string.
				if(cachingTimeExpiredDateTime > DateTime.Now)
				{
					return cachedValues[stringKey].Item2;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Удаляет значение объекта из кэша.
		/// </summary>
		/// <param name="objectInstance">Объект для удаления из кэша.</param>
		private void RemoveValueFromCache(ObjectBase objectInstance)
		{
			// Only the entry under the object's own Guid is removed; entries stored under
			// multi-part keys that include the object are left to expire.
			var stringKey = KeyToString(TryGetGuidKey(objectInstance).GetValueOrDefault());

			if (cachedValues.ContainsKey(stringKey))
			{
				cachedValues.Remove(stringKey);
			}
		}

		/// <summary>
		/// Turns an ObjectBase, through the context, or an IObjectRef into its Guid; any other key,
		/// arrays included, gives null.
		/// </summary>
		private Guid? TryGetGuidKey(object key)
		{
			IObjectRef guidKey = null;

			if (key is ObjectBase)
			{
				guidKey = context.GetObjectRef((ObjectBase) key);
			}

			if (key is IObjectRef)
			{
				guidKey = (IObjectRef) key;
			}

			if (guidKey != null)
			{
				return guidKey.Id;
			}

			return null;
		}

		private string KeyToString(object key)
		{
			var stringResult = string.Empty;

			// Arrays take this branch. Field and SectionField contribute their Id and other items
			// their ToString, all concatenated, so {sectionId, rowId} becomes both Guid strings
			// back to back.
			if (key is System.Collections.IEnumerable)
			{
				foreach (var item in (System.Collections.IEnumerable) key)
				{
					var field = item as Field;
					if (field != null)
					{
						stringResult += field.Id;
						continue;
					}
					var sectionField = item as SectionField;
					if (sectionField != null)
					{
						stringResult += sectionField.Id;
						continue;
					}

					stringResult += item.ToString();
				}
			}
			else if (key is ObjectProperty)
			{
				stringResult += "Property_" + ((ObjectProperty) key).Index;
			}
			else
			{
				stringResult = key.ToString();
			}

			return stringResult;
		}

		#endregion

		#region Event handlers

		private void context_AcceptedObjects(object sender, ObjectsEventArgs e)
		{
			// Any exception during eviction is discarded, so it never reaches the code that raised
			// the context event.
			try
			{
				foreach (var objectInstance in e.ObjectInstances)
				{
					RemoveValueFromCache(objectInstance);
				}
			}
			catch
			{}
		}

		private void context_AcceptedObject(object sender, ObjectEventArgs e)
		{
			try
			{
				RemoveValueFromCache(e.Object);
			}
			catch
			{}
		}

		#endregion
	}
}
