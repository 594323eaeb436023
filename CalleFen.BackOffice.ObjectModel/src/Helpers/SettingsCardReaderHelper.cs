/*
 * Finds the rows of one settings subgroup that match a staff unit and/or a card kind, climbing
 * each hierarchy until something matches. FindRows fetches the subgroup rows from the
 * settings-card service and keeps those whose first child section holds a row with a given alias
 * name and an upper-case Guid value. FindRowsByOneValue walks a single hierarchy, and
 * GetSettingRows combines both hierarchies with a chosen priority. Guid.Empty as a filter value
 * selects the default entry for that dimension. The service is resolved from the object context on
 * every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.Helpers
{
	internal class SettingsCardReaderHelper
	{
		private readonly string cardKindName;
		private readonly string departmentName;
		private readonly string extName;
		private readonly string groupName;

		private readonly ObjectContext objectContext;
		private readonly string subGroupName;

		/// <summary>
		/// The flag decides which alias the single field name fills, and the other alias becomes
		/// empty. For example, isDepartment true makes fieldName the department alias and leaves
		/// cardKindName empty.
		/// </summary>
		public SettingsCardReaderHelper(ObjectContext objectContext, string extName, string groupName, string subGroupName,
			string fieldName, bool isDepartment)
			: this(objectContext, extName, groupName, subGroupName, isDepartment ? fieldName : string.Empty,
				isDepartment ? string.Empty : fieldName)
		{
		}

		public SettingsCardReaderHelper(ObjectContext objectContext, string extName, string groupName, string subGroupName,
			string departmentName, string cardKindName)
		{
			if (objectContext == null)
			{
				throw new ArgumentNullException("objectContext");
			}
			if (string.IsNullOrWhiteSpace(extName))
			{
				throw new ArgumentException("extName must have a value!", "extName");
			}
			if (string.IsNullOrWhiteSpace(groupName))
			{
				throw new ArgumentException("groupName must have a value!", "groupName");
			}
			if (string.IsNullOrWhiteSpace(subGroupName))
			{
				throw new ArgumentException("subGroupName must have a value!", "subGroupName");
			}
			if (string.IsNullOrWhiteSpace(departmentName) && string.IsNullOrWhiteSpace(cardKindName))
			{
				throw new Exception("departmentName or cardKindName must have a value!");
			}
			this.objectContext = objectContext;
			this.extName = extName;
			this.groupName = groupName;
			this.subGroupName = subGroupName;
			this.departmentName = departmentName;
			this.cardKindName = cardKindName;
		}

		private ISettingsCardService SettingsCardService
		{
			get { return objectContext.GetService<ISettingsCardService>(); }
		}

		/// <summary>
		/// Reads a plain group-level setting by name. The subgroup and alias fields play no part
		/// here.
		/// </summary>
		public T GetSetting<T>(string settingName)
		{
			return SettingsCardService.GetSetting<T>(extName, groupName, settingName);
		}

		/// <summary>
		/// Returns the rows for the employee's unit or its nearest ancestor unit, then the
		/// default-unit rows. It returns nothing when the employee has no unit.
		/// </summary>
		public IEnumerable<RowData> GetSettingRows(StaffEmployee currentEmployee)
		{
			if (currentEmployee.Unit == null)
			{
				return Enumerable.Empty<RowData>();
			}
			return FindRowsByOneValue(currentEmployee.Unit, true);
		}

		public IEnumerable<RowData> GetSettingRows(KindsCardKind cardKind)
		{
			if (cardKind == null)
			{
				return Enumerable.Empty<RowData>();
			}
			return FindRowsByOneValue(cardKind, false);
		}

		public IEnumerable<RowData> GetSettingRows(StaffEmployee currentEmployee, KindsCardKind cardKind, bool useDepartment)
		{
			var rows = Enumerable.Empty<RowData>();
			// FindRows is an iterator, so defaultRows runs no query until it is enumerated. These
			// are the rows whose department and card-kind entries both hold Guid.Empty.
			var defaultRows = FindRows(departmentName, Guid.Empty, cardKindName, Guid.Empty);
			if (currentEmployee.Unit == null && cardKind == null)
			{
				return defaultRows;
			}
			if (currentEmployee.Unit == null)
			{
				if (cardKind != null)
				{
					rows = FindRowsByOneValue(cardKind, false);
				}
				if (!rows.Any())
				{
					return defaultRows;
				}
				return rows;
			}

			if (cardKind == null)
			{
				if (currentEmployee.Unit != null)
				{
					rows = FindRowsByOneValue(currentEmployee.Unit, true);
				}
				if (!rows.Any())
				{
					return defaultRows;
				}
				return rows;
			}

			ObjectBase firstSearchObject;
			string secondSearchName, firstSearchName;

			// The flag sets the priority: true makes the unit hierarchy the outer loop and the
			// card-kind hierarchy the inner loop. In both branches, secondSearchName is the alias
			// matched against the outer object and firstSearchName the alias matched against the
			// inner object.
			if (useDepartment)
			{
				firstSearchObject = currentEmployee.Unit;
				secondSearchName = departmentName;
				firstSearchName = cardKindName;
			}
			else
			{
				firstSearchObject = cardKind;
				secondSearchName = cardKindName;
				firstSearchName = departmentName;
			}

			while (firstSearchObject != null)
			{
				// This first checks whether any row names the outer object at all before walking
				// the inner hierarchy.
				rows = FindRows(secondSearchName, GetObjectId(firstSearchObject), string.Empty, Guid.Empty);

				if (rows.Any())
				{
					ObjectBase secondSearchObject;
					if (!useDepartment)
					{
						secondSearchObject = currentEmployee.Unit;
					}
					else
					{
						secondSearchObject = cardKind;
					}
					while (secondSearchObject != null)
					{
						// This is the most specific match: the outer object together with the
						// inner object or one of its ancestors.
						rows = FindRows(secondSearchName, GetObjectId(firstSearchObject), firstSearchName, GetObjectId(secondSearchObject));
						if (rows.Any())
						{
							return rows;
						}
						secondSearchObject = GetParent(secondSearchObject, !useDepartment);
					}
					// Next comes the outer object paired with the inner dimension's default entry.
					rows = FindRows(secondSearchName, GetObjectId(firstSearchObject), firstSearchName, Guid.Empty);
					if (rows.Any())
					{
						return rows;
					}
				}
				// Nothing matched at this level, so the search moves to the outer object's parent
				// and repeats.
				firstSearchObject = GetParent(firstSearchObject, useDepartment);
			}

			// Once the outer hierarchy is exhausted, the search falls back to the inner dimension
			// alone and finally to defaultRows.
			if (useDepartment)
			{
				rows = FindRowsByOneValue(cardKind, false);
			}
			else
			{
				if (currentEmployee.Unit != null)
				{
					rows = FindRowsByOneValue(currentEmployee.Unit, true);
				}
			}
			if (!rows.Any())
			{
				return defaultRows;
			}
			return rows;
		}

		private IEnumerable<RowData> FindRows(string firstFilterAlias, Guid firstFilterValue, string secondFilterAlias,
			Guid secondFilterValue)
		{
			// Each enumeration, including each Any() call on the returned sequence, queries the
			// service again.
			var result = SettingsCardService.GetSubgroupSettingsRows(extName, groupName, subGroupName);
			if (result == null)
			{
				yield break;
			}
			foreach (RowData row in result)
			{
				// Only the first child section is inspected. The Guid is formatted with hyphens
				// and upper-cased, then matched inside a filter expression built by string
				// concatenation.
				if (
					row.ChildSections[0].Rows.Filter("@Name='" + firstFilterAlias + "' and @Value='" +
					                                 firstFilterValue.ToString("D").ToUpper() + "'").Count == 0)
				{
					continue;
				}
				// With no second alias, a match on the first alias alone is enough.
				if (string.IsNullOrEmpty(secondFilterAlias))
				{
					yield return row;
				}
				else if (
					row.ChildSections[0].Rows.Filter("@Name='" + secondFilterAlias + "' and @Value='" +
					                                 secondFilterValue.ToString("D").ToUpper() + "'").Count > 0)
				{
					yield return row;
				}
			}
		}

		/// <summary>
		/// Returns the first level, walking up from the object, where its alias matches and the
		/// other alias holds Guid.Empty. Failing that, it tries Guid.Empty for its own alias, and
		/// otherwise returns an empty sequence.
		/// </summary>
		private IEnumerable<RowData> FindRowsByOneValue(ObjectBase objectToFind, bool isDepartment)
		{
			IEnumerable<RowData> rows = null;
			while (objectToFind != null)
			{
				rows = isDepartment
					? FindRows(departmentName, GetObjectId(objectToFind), cardKindName, Guid.Empty)
					: FindRows(cardKindName, GetObjectId(objectToFind), departmentName, Guid.Empty);
				if (rows.Any())
				{
					return rows;
				}
				objectToFind = GetParent(objectToFind, isDepartment);
			}
			rows = isDepartment
				? FindRows(departmentName, Guid.Empty, cardKindName, Guid.Empty)
				: FindRows(cardKindName, Guid.Empty, departmentName, Guid.Empty);
			if (rows.Any())
			{
				return rows;
			}
			return Enumerable.Empty<RowData>();
		}

		/// <summary>
		/// Card types are identified by their CardTypeId rather than by the id of their object
		/// reference.
		/// </summary>
		private Guid GetObjectId(ObjectBase objectInstance)
		{
			var cardType = objectInstance as KindsCardType;
			if (cardType != null)
			{
				return cardType.CardTypeId;
			}
			return objectContext.GetObjectRef(objectInstance).Id;
		}

		/// <summary>
		/// For units, the object is cast to StaffUnit. For card kinds, the chain runs through
		/// parent kinds, then the card type, and the card type's parent is null. For example, kind
		/// B under kind A of type T visits B, then A, then T, then stops.
		/// </summary>
		private ObjectBase GetParent(ObjectBase objectInstance, bool isDepartment)
		{
			if (isDepartment)
			{
				return ((StaffUnit) objectInstance).ParentUnit;
			}
			var cardKind = objectInstance as KindsCardKind;
			if (cardKind == null)
			{
				return null;
			}
			return cardKind.ParentCardKind == null ? (ObjectBase) cardKind.KindsCardType : cardKind.ParentCardKind;
		}
	}
}
