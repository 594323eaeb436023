/*
 * Loads and saves role model conditions, whose value lives in a family of typed value columns
 * rather than one field. Which columns are read or written is chosen by the condition's Parameter
 * and, for staff parameters, by its Operation. Loading runs the base mapping for the plain
 * columns, then builds the extended parameter, then the typed value, all from the same
 * PropertyStore. Saving runs the base save and then writes the value columns back. The Field
 * parameter also asks the IMetadataProvider service for the section field's type and display path.
 * The load and save switches mirror each other case for case, so a parameter or operation added to
 * one needs the same case in the other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Globalization;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;

using CalleFen.BackOffice.Helpers;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib;
using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class RoleModelRoleConditionMapper : DictionaryRowMapper<RoleModelRoleCondition>
	{
		/// <summary>
		/// Built once by the static constructor and shared by every instance; it covers only the
		/// plain fields and references, while the value columns are handled by hand below.
		/// </summary>
		private static ObjectMap map;
		
		static RoleModelRoleConditionMapper()
		{
			InitializeObjectMap();
		}
		
		public RoleModelRoleConditionMapper(ObjectContext context) : base(context)
		{
		}
		
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
		
		protected override RoleModelRoleCondition CreateObject(ObjectInitializationData data)
		{
			return new RoleModelRoleCondition(data);
		}
		
		/// <summary>
		/// Overload for a store already at hand: the base fills the mapped properties, then the
		/// extended parameter and the value are read from the same store.
		/// </summary>
		public override RoleModelRoleCondition LoadObject(PropertyStore propertyStore)
		{
			RoleModelRoleCondition result = base.LoadObject(propertyStore);
			// Must come before LoadConditionValue, because the Field branch there casts
			// ExtendedParameter to RoleModelCardField; for every other parameter this call resets
			// it to null with an empty description.
			LoadExtendedParameter(propertyStore, result);
			LoadConditionValue(propertyStore, result);
			return result;
		}
		
		/// <summary>
		/// Overload for loading by reference: the store is fetched with GetStore after the base
		/// load, then the same two steps run in the same order.
		/// </summary>
		public override RoleModelRoleCondition LoadObject(ObjectRef<RoleModelRoleCondition> objectRef, IDictionary<string, object> parameters)
		{
			RoleModelRoleCondition result = base.LoadObject(objectRef, parameters);
			PropertyStore store = GetStore(objectRef);
			LoadExtendedParameter(store, result);
			LoadConditionValue(store, result);
			return result;
		}
		
		/// <summary>
		/// Only the value columns need extra work on save; ExtendedParameterDescription is never
		/// written and is rebuilt from metadata on each load.
		/// </summary>
		public override void SaveObject(RoleModelRoleCondition objectInstance)
		{
			base.SaveObject(objectInstance);
			PropertyStore store = GetStore(objectInstance);
			SaveConditionValue(store, objectInstance);
		}
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// A row of the role model's Conditions section.
			map.ParentObjectId = RefRoleModel.ID;
			map.ObjectTypeId = RefRoleModel.Conditions.ID;
			map.Field(RoleModelRoleCondition.ParameterProperty, "Parameter");
			map.Field(RoleModelRoleCondition.OperationProperty, "Operation");
			map.Field(RoleModelRoleCondition.ValueDescriptionProperty, "ValueDescription");
			// ParameterCustom and OperationCustom are references, set beside the plain Parameter
			// and Operation fields.
			map.Reference(RoleModelRoleCondition.ParameterCustomProperty, "ParameterCustom");
			map.Reference(RoleModelRoleCondition.OperationCustomProperty, "OperationCustom");
		}
		
		/// <summary>
		/// For the Field parameter, builds a RoleModelCardField from the location columns plus a
		/// display path of section and field names joined by a dot; other parameters get null and
		/// an empty string.
		/// </summary>
		private void LoadExtendedParameter(PropertyStore store, RoleModelRoleCondition condition)
		{
			object extParam = null;
			string extParamDescr = String.Empty;
			// Only Field conditions carry an extended parameter; any other parameter keeps the
			// null and empty defaults above.
			if (condition.Parameter == RoleModelRoleConditionParameter.Field)
			{
				var cardField = new RoleModelCardField();
				// GetValueOrDefault turns a missing section ID into the Guid default, while the
				// reference section ID stays nullable.
				cardField.SectionId = store.GetGuid("ValueSectionID").GetValueOrDefault();
				cardField.FieldAlias = store.GetString("ValueFieldAlias");
				cardField.ReferenceSectionId = store.GetGuid("ValueReferenceSectionID");
				cardField.ReferenceFieldAlias = store.GetString("ValueReferenceField");
				extParam = cardField;
				var metadataProvider = ObjectContext.GetService<IMetadataProvider>();
				// A Field condition cannot be loaded at all without this service.
				if (metadataProvider == null)
					throw ObjectModelError.ServiceNotAvailable("IMetadataService");
				var section = metadataProvider.GetSection(cardField.SectionId);
				var sb = new StringBuilder();
				if (section != null) 
				{
					// Field names are matched case-sensitively under the invariant culture, and
					// the first match is used.
					var sectionField = section.Fields.FirstOrDefault(item => String.Compare(item.Name, cardField.FieldAlias, false, CultureInfo.InvariantCulture) == 0);
					if (sectionField != null) 
					{
						sb.Append(getSectionPath(section, sectionField));
					}
				}
				// If the section or field is not in the metadata, the description stays empty but
				// the card field is still kept.
				extParamDescr = sb.ToString();
			}
			condition.ExtendedParameterDescription = extParamDescr;
			condition.ExtendedParameter = extParam;
		}
		
		/// <summary>
		/// Chooses how names become display text: IObjectInfoHelperService when the context offers
		/// it, LocalizationHelper otherwise, including when there is no ObjectContext.
		/// </summary>
		private string getSectionPath(CardSection cardSection, SectionField sectionField)
		{
			if (ObjectContext == null)
			{
				return ConcatCardSectionAndSectionField(cardSection, sectionField, LocalizationHelper.GetDisplayString);
			}

			IObjectInfoHelperService objectInfoService = ObjectContext.GetService<IObjectInfoHelperService>();
			if (objectInfoService != null)
			{
				// The service takes an object array, so each named object is wrapped in a
				// one-element array.
				return ConcatCardSectionAndSectionField(cardSection, sectionField, item => objectInfoService.GetDisplayString(new object[] { item }));
			}

			return ConcatCardSectionAndSectionField(cardSection, sectionField, LocalizationHelper.GetDisplayString);
		}

		/// <summary>
		/// Joins the two display strings with a dot; for example, display names Invoice and Amount
		/// give Invoice.Amount.
		/// </summary>
		private string ConcatCardSectionAndSectionField(CardSection cardSection, SectionField sectionField, Func<CardNamedObject, string> getDisplayString)
		{
			return getDisplayString(cardSection) + "." + getDisplayString(sectionField);
		}
		
		/// <summary>
		/// The relations to the current user (I to DeputyForSign) and the staff parameters read the
		/// staff value columns; Everyone carries no value and Custom reads ValueCustom. Any other
		/// parameter throws.
		/// </summary>
		private void LoadConditionValue(PropertyStore store, RoleModelRoleCondition condition)
		{
			object v = null;
			
			switch (condition.Parameter)
			{
				case var relation when relation >= RoleModelRoleConditionParameter.I && relation <= RoleModelRoleConditionParameter.DeputyForSign:
				case RoleModelRoleConditionParameter.Holding:
				case RoleModelRoleConditionParameter.Group_Obsolete:
				case RoleModelRoleConditionParameter.Department_Obsolete:
				case RoleModelRoleConditionParameter.Post_Obsolete:
				case RoleModelRoleConditionParameter.InstanceAuthor:
				case RoleModelRoleConditionParameter.InstanceInitiator:
				case RoleModelRoleConditionParameter.Originator:
				case RoleModelRoleConditionParameter.OriginatorGroup:
				case RoleModelRoleConditionParameter.OriginatorDepartment:
				case RoleModelRoleConditionParameter.OriginatorHolding:
				case RoleModelRoleConditionParameter.OriginatorManager:
					// The value's type depends on Operation: null, a RoleModelCardField, or a
					// boxed Guid.
					v = GetStaffConditionValue(store, condition);
					break;
				case RoleModelRoleConditionParameter.Today:
					v = GetDateValue(store);
					break;
				case RoleModelRoleConditionParameter.Now:
					v = GetTimeValue(store);
					break;
				case RoleModelRoleConditionParameter.Everyone:
					v = null;
					break;
				case RoleModelRoleConditionParameter.Custom:
					v = GetCustomValue(store);
					break;
				case RoleModelRoleConditionParameter.Field:
					v = GetFieldValue(store, condition);
					break;
				default:
					throw new ArgumentException();
			}

			condition.Value = v;
		}
		
		/// <summary>
		/// IsManager needs no value, the card field operations read the field location columns, and
		/// the rest read one Guid column each; an unlisted operation throws.
		/// </summary>
		private object GetStaffConditionValue(PropertyStore store, RoleModelRoleCondition condition)
		{
			switch (condition.Operation)
			{
				case RoleModelRoleConditionOperation.IsManager:
					return null;
				case RoleModelRoleConditionOperation.Equals:
				case RoleModelRoleConditionOperation.NotEquals:
				case RoleModelRoleConditionOperation.SameDepartment:
				case RoleModelRoleConditionOperation.InGroupFromCardField:
				case RoleModelRoleConditionOperation.InGroupFromCardFieldShallow:
				case RoleModelRoleConditionOperation.InDepartmentFromCardField:
				case RoleModelRoleConditionOperation.InDepartmentFromCardFieldShallow:
					return GetCardFieldValue(store);

				case RoleModelRoleConditionOperation.HoldsPosition:
					// Because of GetValueOrDefault these operations always yield a boxed Guid and
					// never null, which matches the (Guid) casts in SetStaffConditionValue.
					return store.GetGuid("ValuePosition").GetValueOrDefault();
				case RoleModelRoleConditionOperation.InGroup:
				case RoleModelRoleConditionOperation.NotInGroup:
					return store.GetGuid("ValueGroup").GetValueOrDefault();
				case RoleModelRoleConditionOperation.InDepartment:
				case RoleModelRoleConditionOperation.NotInDepartment:
					return store.GetGuid("ValueDepartment").GetValueOrDefault();
				default:
					throw new ArgumentException();
			}
		}
		
		/// <summary>
		/// Unlike LoadExtendedParameter, this also reads ValueStoredProcedure; SetCardFieldValue
		/// writes the same five columns.
		/// </summary>
		private RoleModelCardField GetCardFieldValue(PropertyStore store)
		{
			return new RoleModelCardField()
			{
				FieldAlias = store.GetString("ValueFieldAlias"),
				SectionId = store.GetGuid("ValueSectionID").GetValueOrDefault(),
				ReferenceFieldAlias = store.GetString("ValueReferenceField"),
				ReferenceSectionId = store.GetGuid("ValueReferenceSectionID"),
				StoredProcedure = store.GetString("ValueStoredProcedure")
			};
		}

		/// <summary>
		/// Tries three encodings in a fixed order and returns the first one present: a specific
		/// date, a day of week, then a working-day status with its business calendar.
		/// </summary>
		private object GetDateValue(PropertyStore store)
		{
			// Конкретная дата
			DateTime? val = store.GetDateTime("ValueDate");
			if (val.HasValue)
			{
				return val.Value;
			}
			
			// День недели
			byte? intVal = store.GetByte("ValueDayOfWeek");
			if (intVal.HasValue)
			{
				// The stored byte is cast straight to System.DayOfWeek, so 0 reads as Sunday and 1
				// as Monday.
				return (DayOfWeek)intVal;
			}
			
			// Статус рабочего дня
			byte? wdsVal = store.GetByte("ValueDayWorkStatus");
			Guid? calendarId = store.GetGuid("ValueBusinessCalendar");
			// A status alone or a calendar alone is not enough; both columns must be set.
			if (wdsVal.HasValue && calendarId.HasValue)
			{
				return new RoleModelConditionDayWorkStatus
				{
					Status = (RoleModelConditionValueDayWorkStatus)wdsVal.Value,
					BusinessCalendarId = calendarId.Value
				};
			}
			
			// Reached when none of the three is stored, so a Today condition saved with a null
			// Value cannot be loaded back.
			throw new ArgumentException();
		}
		
		/// <summary>
		/// Follows the scheme of GetDateValue with two encodings: a specific time in ValueDate,
		/// checked first, then a working-time status with its business calendar.
		/// </summary>
		private object GetTimeValue(PropertyStore store)
		{
			// Конкретное время
			DateTime? val = store.GetDateTime("ValueDate");
			if (val.HasValue)
			{
				return val.Value;
			}
			
			// Статус рабочего времени
			byte? wdsVal = store.GetByte("ValueTimeWorkStatus");
			Guid? calendarId = store.GetGuid("ValueBusinessCalendar");
			if (wdsVal.HasValue && calendarId.HasValue)
			{
				return new RoleModelConditionTimeWorkStatus
				{
					Status = (RoleModelConditionValueTimeWorkStatus)wdsVal.Value,
					BusinessCalendarId = calendarId.Value
				};
			}
			
			// Thrown when neither encoding is stored.
			throw new ArgumentException();
		}
		
		/// <summary>
		/// Relies on ExtendedParameter being set already. A section or field missing from the
		/// metadata, or a field type outside the listed ones, gives null.
		/// </summary>
		private object GetFieldValue(PropertyStore store, RoleModelRoleCondition condition)
		{
			// Field conditions need this service on save as well as on load.
			var metadataProvider = ObjectContext.GetService<IMetadataProvider>();
			if (metadataProvider == null)
				throw ObjectModelError.ServiceNotAvailable("IMetadataService");
			var cardField = (RoleModelCardField)condition.ExtendedParameter;
			var section = metadataProvider.GetSection(cardField.SectionId);
			// Uses the same case-sensitive invariant match as LoadExtendedParameter, so the
			// description and the value agree on which field is meant.
			var sectionField = section != null ? section.Fields.FirstOrDefault(item => String.Compare(item.Name, cardField.FieldAlias, false, CultureInfo.InvariantCulture) == 0) : null;
			if (sectionField == null)
				return null;
			var fieldType = sectionField.FieldType;
			// The field type picks one typed column; for example, an Int field reads ValueNumber
			// as Int32, and a RefId field reads ValueId as a nullable Guid.
			switch (fieldType)
			{
				case FieldType.Bool:
					return store.GetBoolean("ValueBoolean");
				case FieldType.Date:
				case FieldType.DateTime:
				case FieldType.Time:
					return store.GetDateTime("ValueDate");
				case FieldType.UniqueId:
				case FieldType.RefId:
				case FieldType.RefCardId:
					return store.GetGuid("ValueId");
				case FieldType.Int:
				case FieldType.Enum:
					return store.GetInt32("ValueNumber");
				case FieldType.Decimal:
				case FieldType.Float:
					// Decimal and Float are read back as a single-precision number from the same
					// column as integers, so precision beyond float is lost.
					return store.GetSingle("ValueNumber");
				case FieldType.Unistring:
				case FieldType.String:
				case FieldType.Text:
				case FieldType.Unitext:
					return store.GetString("ValueString");
			}
			
			return null;
		}

		/// <summary>
		/// Returned as stored, without conversion.
		/// </summary>
		private object GetCustomValue(PropertyStore store)
		{
			return store.GetValue("ValueCustom");
		}
		
		/// <summary>
		/// IsManager writes no value columns. Everyone writes nothing, Custom writes ValueCustom,
		/// and a parameter with no case is skipped without error.
		/// </summary>
		private void SaveConditionValue(PropertyStore store, RoleModelRoleCondition condition)
		{
			// The cases match LoadConditionValue, including the same enum range test for the staff
			// parameters.
			switch (condition.Parameter)
			{
				case var relation when relation >= RoleModelRoleConditionParameter.I && relation <= RoleModelRoleConditionParameter.DeputyForSign:
				case RoleModelRoleConditionParameter.Holding:
				case RoleModelRoleConditionParameter.Group_Obsolete:
				case RoleModelRoleConditionParameter.Department_Obsolete:
				case RoleModelRoleConditionParameter.Post_Obsolete:
				case RoleModelRoleConditionParameter.InstanceAuthor:
				case RoleModelRoleConditionParameter.InstanceInitiator:
				case RoleModelRoleConditionParameter.Originator:
				case RoleModelRoleConditionParameter.OriginatorGroup:
				case RoleModelRoleConditionParameter.OriginatorDepartment:
				case RoleModelRoleConditionParameter.OriginatorHolding:
				case RoleModelRoleConditionParameter.OriginatorManager:
					// IsManager has no value, so its columns are left untouched.
					if (condition.Operation != RoleModelRoleConditionOperation.IsManager)
					{
						SetStaffConditionValue(store, condition);
					}
					break;
				case RoleModelRoleConditionParameter.Today:
					SetDateValue(store, condition);
					break;
				case RoleModelRoleConditionParameter.Now:
					SetTimeValue(store, condition);
					break;
				case RoleModelRoleConditionParameter.Everyone:
					break;
				case RoleModelRoleConditionParameter.Field:
					SetFieldValue(store, condition);
					break;
				case RoleModelRoleConditionParameter.Custom:
					SetCustomValue(store, condition);
					break;
			}
		}
		
		/// <summary>
		/// Writes the columns GetStaffConditionValue reads for the same operation. Value must be a
		/// RoleModelCardField or a boxed Guid to match, or the casts throw, and an operation with
		/// no case writes nothing.
		/// </summary>
		private void SetStaffConditionValue(PropertyStore store, RoleModelRoleCondition condition)
		{
			switch (condition.Operation)
			{
				case RoleModelRoleConditionOperation.Equals:
				case RoleModelRoleConditionOperation.NotEquals:
				case RoleModelRoleConditionOperation.SameDepartment:
				case RoleModelRoleConditionOperation.InGroupFromCardField:
				case RoleModelRoleConditionOperation.InGroupFromCardFieldShallow:
				case RoleModelRoleConditionOperation.InDepartmentFromCardField:
				case RoleModelRoleConditionOperation.InDepartmentFromCardFieldShallow:
					SetCardFieldValue(store, (RoleModelCardField)condition.Value);
					break;
				case RoleModelRoleConditionOperation.InGroup:
				case RoleModelRoleConditionOperation.NotInGroup:
					store.SetGuid("ValueGroup", (Guid)condition.Value);
					break;
				case RoleModelRoleConditionOperation.InDepartment:
				case RoleModelRoleConditionOperation.NotInDepartment:
					store.SetGuid("ValueDepartment", (Guid)condition.Value);
					break;
				case RoleModelRoleConditionOperation.HoldsPosition:
					store.SetGuid("ValuePosition", (Guid)condition.Value);
					break;
			}
		}
		
		/// <summary>
		/// Writes all five location columns, StoredProcedure included, that GetCardFieldValue reads
		/// back.
		/// </summary>
		private void SetCardFieldValue(PropertyStore store, RoleModelCardField cardField)
		{
		    store.SetString("ValueFieldAlias", cardField.FieldAlias);
		    store.SetGuid("ValueSectionID", cardField.SectionId);
		    store.SetString("ValueReferenceField", cardField.ReferenceFieldAlias);
		    store.SetGuid("ValueReferenceSectionID", cardField.ReferenceSectionId);
		    store.SetString("ValueStoredProcedure", cardField.StoredProcedure);
		}
		
		/// <summary>
		/// All four date columns are cleared first because GetDateValue returns the first one set:
		/// a stale ValueDate from an earlier save would hide a new day of week.
		/// </summary>
		private void SetDateValue(PropertyStore store, RoleModelRoleCondition condition)
		{
			store.SetDateTime("ValueDate", null);
			store.SetValue("ValueDayOfWeek", null);
			store.SetValue("ValueDayWorkStatus", null);
			store.SetGuid("ValueBusinessCalendar", null);
			
			object value = condition.Value;
			if (value is DateTime)
			{
				// Only the date part is kept, so a value at 14:30 is stored as midnight of that
				// day.
				store.SetDateTime("ValueDate", ((DateTime)value).Date);
			}
			// The checks are separate ifs, but a value has only one runtime type, so at most one
			// branch writes.
			if (value is DayOfWeek)
			{
				store.SetValue("ValueDayOfWeek", value);
			}
			if (value is RoleModelConditionDayWorkStatus)
			{
				var wds = (RoleModelConditionDayWorkStatus)value;
				store.SetValue("ValueDayWorkStatus", wds.Status);
				store.SetGuid("ValueBusinessCalendar", wds.BusinessCalendarId);
			}
		}
		
		/// <summary>
		/// Clears the three columns GetTimeValue reads before writing; unlike SetDateValue, the
		/// full DateTime with its time goes into ValueDate.
		/// </summary>
		private void SetTimeValue(PropertyStore store, RoleModelRoleCondition condition)
		{
			store.SetValue("ValueTimeWorkStatus", null);
			store.SetGuid("ValueBusinessCalendar", null);
			store.SetDateTime("ValueDate", null);

			object value = condition.Value;
			if (value is DateTime)
			{
				store.SetDateTime("ValueDate", (DateTime)value);
			}
			if (value is RoleModelConditionTimeWorkStatus)
			{
				var wds = (RoleModelConditionTimeWorkStatus)value;
				store.SetValue("ValueTimeWorkStatus", wds.Status);
				store.SetGuid("ValueBusinessCalendar", wds.BusinessCalendarId);
			}
		}
		
		/// <summary>
		/// Writes the four location columns from ExtendedParameter, then converts Value into the
		/// column that matches the field's metadata type; StoredProcedure is not written here.
		/// </summary>
		private void SetFieldValue(PropertyStore store, RoleModelRoleCondition condition)
		{
			var extParam = condition.ExtendedParameter as RoleModelCardField;
			var value = condition.Value;
			
			store.SetGuid("ValueSectionID", extParam.SectionId);
			store.SetGuid("ValueReferenceSectionID", extParam.ReferenceSectionId);
			store.SetString("ValueFieldAlias", extParam.FieldAlias);
			store.SetString("ValueReferenceField", extParam.ReferenceFieldAlias);
			
			var metadataProvider = ObjectContext.GetService<IMetadataProvider>();
			if (metadataProvider == null)
				throw ObjectModelError.ServiceNotAvailable("IMetadataService");
			var section = metadataProvider.GetSection(extParam.SectionId);
			// Single throws if the section has no field with this alias or more than one, whereas
			// the load path returns null when no field matches.
			var sectionField = section.Fields.Single(item => String.Compare(item.Name, extParam.FieldAlias, false, CultureInfo.InvariantCulture) == 0);
			var fieldType = sectionField.FieldType;
			switch (fieldType)
			{
				case FieldType.Bool:
					// Each type writes null or a converted value to its own column, and the other
					// typed columns are not touched.
					if (value == null)
					{
						store.SetValue("ValueBoolean", null);
					}
					else
					{
						// Values are round-tripped through text and parsed under the invariant
						// culture (Float and Date values are written in it too), so a string like
						// "12.5" is accepted for Float, while in "12,5" the comma is a group
						// separator.
						store.SetBoolean("ValueBoolean", Boolean.Parse((value.ToString())));
					}
					break;
				case FieldType.Date:
				case FieldType.DateTime:
				case FieldType.Time:
					if (value == null)
					{
						store.SetValue("ValueDate", null);
					}
					else if (value is DateTime)
					{
						store.SetDateTime("ValueDate", (DateTime)value);
					}
					else
					{
						// A non-DateTime value is turned into invariant text and parsed back, so
						// text the invariant culture cannot read throws FormatException.
						store.SetDateTime("ValueDate", DateTime.Parse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture));
					}
					break;
				case FieldType.Int:
				case FieldType.Enum:
					if (value == null)
					{
						store.SetValue("ValueNumber", null);
					}
					else
					{
						// Goes through ToString, so 42 or "42" give 42, while "12.5" throws
						// FormatException and a number beyond the Int32 range throws
						// OverflowException.
						store.SetInt32("ValueNumber", Int32.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture));
					}
					break;
				case FieldType.Decimal:
				case FieldType.Float:
					if (value == null)
					{
						store.SetValue("ValueNumber", null);
					}
					else
					{
						store.SetSingle("ValueNumber", Single.Parse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture));
					}
					break;
				case FieldType.Unistring:
				case FieldType.String:
				case FieldType.Text:
				case FieldType.Unitext:
					if (value == null)
					{
						store.SetValue("ValueString", null);
					}
					else
					{
						store.SetString("ValueString", value.ToString());
					}
					break;
				case FieldType.UniqueId:
				case FieldType.RefId:
				case FieldType.RefCardId:
					if (value == null)
					{
						store.SetValue("ValueId", null);
					}
					else
					{
						// Accepts a Guid or any string the Guid constructor can parse; other text
						// throws.
						store.SetGuid("ValueId", new Guid(value.ToString()));
					}
					break;						
			}
		}
		
		/// <summary>
		/// Stored as is, mirroring GetCustomValue.
		/// </summary>
		private void SetCustomValue(PropertyStore store, RoleModelRoleCondition condition)
		{
			store.SetValue("ValueCustom", condition.Value);
		}
	}
}
