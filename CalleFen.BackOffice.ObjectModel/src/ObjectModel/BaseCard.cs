namespace CalleFen.BackOffice.ObjectModel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data.Common;
	using System.Linq;
	using System.Reflection;
	using System.Security.Permissions;

	using CalleFen.BackOffice.CardLib.CardDefs;
	using CalleFen.Platform;
	using CalleFen.Platform.Data.Metadata.CardModel;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;
	using CalleFen.Platform.ObjectModel.Validation;
	using System.Reflection.Emit;

	/// <summary>
	/// Base class for all documents in the system.
	/// </summary>
	public class BaseCard : ObjectBase
	{
		/// <summary>
		/// Root card type identifier.
		/// </summary>
		public static readonly Guid RootCardTypeId = Guid.Empty;

		/// <summary>
		/// Built-in operation to read card.
		/// </summary>
		public static readonly BuiltInOperation ReadOperation
			= BuiltInOperation.Register("BaseCard_OperationRead", new Guid("ffffffff-0000-0000-0000-000000000000"), RootCardTypeId, false);

		/// <summary>
		/// Built-in operation to write to card.
		/// </summary>
		public static readonly BuiltInOperation ModifyOperation
			= BuiltInOperation.Register("BaseCard_OperationModify", new Guid("ffffffff-0000-0000-0000-040000000000"), RootCardTypeId, false);

		/// <summary>
		/// Built-in operation to delete card.
		/// </summary>
		public static readonly BuiltInOperation DeleteOperation
			= BuiltInOperation.Register("BaseCard_OperationDelete", new Guid("ffffffff-0000-0000-0000-020000000000"), RootCardTypeId, false);

		/// <summary>
		/// Built-in operation to view card history.
		/// </summary>
		public static readonly BuiltInOperation ViewHistoryOperation
			= BuiltInOperation.Register("BaseCard_OperationViewHistory", new Guid("ffffffff-0000-0000-0000-080000000000"), RootCardTypeId, false);

		/// <summary>
		/// Built-in operation to view signatures card history
		/// </summary>
		public static readonly BuiltInOperation ViewSignaturesOperation
			= BuiltInOperation.Register("BaseCard_ViewSignaturesHistory", new Guid("ffffffff-0000-0000-0000-256000000000"), RootCardTypeId, false);

		/// <summary>
		/// Built-in operation to create a new card.
		/// </summary>
		public static readonly BuiltInOperation CreateCardOperation
			= new BuiltInOperation(new Guid("ffffffff-0000-0000-0000-160000000000"));


		/// <summary>
		/// Built-in operation to open the card.
		/// </summary>
		public static readonly BuiltInOperation OpenCardOperation
			= new BuiltInOperation(new Guid("F6BF1A15-13DE-411b-9CBD-243B6F279A58"));


		/// <summary>
		/// Built-in operation to close the card.
		/// </summary>
		public static readonly BuiltInOperation CloseCardOperation
			= new BuiltInOperation(new Guid("ffffffff-0000-0000-0000-640000000000"));


		/// <summary>
		/// Built-in operation to edit the a card.
		/// </summary>
		public static readonly BuiltInOperation EditOperation
			= new BuiltInOperation(new Guid("ffffffff-0000-0000-0000-128000000000"));


		/// <summary>
		/// Built-in operation to save the a card.
		/// </summary>
		public static readonly BuiltInOperation SaveCardOperation
			= new BuiltInOperation(new Guid("ffffffff-0000-0000-0000-512000000000"));


		/// <summary>
		/// Built-in operation to view the a card.
		/// </summary>
		public static readonly BuiltInOperation ViewReferenceOperation
			= new BuiltInOperation(new Guid("ffffffff-0000-0000-0000-102400000000"));


		/// <summary>
		/// Built-in operation to stop processes of the card.
		/// </summary>
		public static readonly BuiltInOperation StopProcessOperation
			= new BuiltInOperation(new Guid("ffffffff-0000-0000-0000-204800000000"));

		/// <summary>
		/// Description property definition.
		/// </summary>
		public static readonly ObjectProperty DescriptionProperty
			= ObjectProperty.Register("Description", typeof(string), typeof(BaseCard));

		/// <summary>
		/// Create data property definition.
		/// </summary>
		public static readonly ObjectProperty CreateDateProperty
			= ObjectProperty.Register("CreateDate", typeof(DateTime), typeof(BaseCard),
					  ObjectPropertyOptions.ReadOnly, DateTime.Now);

		/// <summary>
		/// Date changed property definition.
		/// </summary>
		public static readonly ObjectProperty ChangeDateProperty
			= ObjectProperty.Register("ChangeDate", typeof(DateTime), typeof(BaseCard),
					  ObjectPropertyOptions.ReadOnly, DateTime.Now);

		/// <summary>
		/// The property to collection of system info about the card.
		/// </summary>
		public static readonly ObjectProperty SystemInfoProperty =
			ObjectProperty.Register("SystemInfo", typeof(ObjectCollection<BaseCardSystemInfo>), typeof(BaseCard));

		/// <summary>
		/// The property to collection of numbers of the card.
		/// </summary>
		public static readonly ObjectProperty NumbersProperty =
			ObjectProperty.Register("Numbers", typeof(ObjectCollection<BaseCardNumber>), typeof(BaseCard));

		/// <summary>
		/// The property to collection of processes of the card.
		/// </summary>
		public static readonly ObjectProperty ProcessesProperty =
			ObjectProperty.Register("Processes", typeof(ObjectCollection<BaseCardProcess>), typeof(BaseCard));

		/// <summary>
		/// The property to barcode of the card.
		/// </summary>
		public static readonly ObjectProperty BarcodeProperty =
			ObjectProperty.Register("Barcode", typeof(string), typeof(BaseCard));

		private Dictionary<string, List<BaseCardProperty>> properties;
		/// <summary>
		/// Maps each section collection handed out by GetSection back to its section id for
		/// GetSectionId; keys are compared by reference.
		/// </summary>
		private Dictionary<ICollection, Guid> accessedSections = new Dictionary<ICollection, Guid>();
		/// <summary>
		/// Shared by all cards; key is "{section id}_{owner type full name}", as built by
		/// GetPropertyKey.
		/// </summary>
		private static readonly Dictionary<string, ObjectProperty> registeredProperties = new Dictionary<string, ObjectProperty>();
       
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseCard"/> class.
		/// </summary>
		protected internal BaseCard()
		{
			// Both dates are set from one reading so a new card starts with equal create and
			// change dates.
			var time = DateTime.Now;
			SetValue(CreateDateProperty, time);
			SetValue(ChangeDateProperty, time);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseCard"/> class.
		/// </summary>
		/// <param name="data">Initialization data.</param>
		protected internal BaseCard(ObjectInitializationData data)
			: base(data)
		{
		}

		#region Properties

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get
			{
				return (string)GetValue(DescriptionProperty);
			}
			set
			{
				SetValue(DescriptionProperty, value);
			}
		}

		/// <summary>
		/// Gets the create date.
		/// </summary>
		/// <value>The create date.</value>
		[Display("CreateDate", typeof(Resources))]
		public DateTime CreateDate
		{
			get
			{
				return (DateTime)GetValue(CreateDateProperty);
			}
		}

		/// <summary>
		/// Gets the change date.
		/// </summary>
		/// <value>The change date.</value>
		[Display("ChangeDate", typeof(Resources))]
		public DateTime ChangeDate
		{
			get
			{
				return (DateTime)GetValue(ChangeDateProperty);
			}
		}

		/// <summary>
		/// Gets or sets the barcode.
		/// </summary>
		/// <value>The barcode.</value>   
		public string Barcode
		{
			get
			{
				return (string)GetValue(BarcodeProperty);
			}
			set
			{
				SetValue(BarcodeProperty, value);
			}
		}

		/// <summary>
		/// Gets system info collection object.
		/// </summary>
		public virtual BaseCardSystemInfo SystemInfo
		{
			get
			{
				// An empty collection gets a single new row, so callers see at most one system
				// info object; null comes back only when the collection itself is null.
				ObjectCollection<BaseCardSystemInfo> collection = (ObjectCollection<BaseCardSystemInfo>)this.GetValue(SystemInfoProperty);
				if (collection != null)
				{
					if (collection.Count == 0)
					{
						var privSystemInfo = new BaseCardSystemInfo();
						collection.Add(privSystemInfo);
					}

					return collection.First();
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gets all card numbers.
		/// </summary>
		public virtual ObjectCollection<BaseCardNumber> Numbers
		{
			get
			{
				return (ObjectCollection<BaseCardNumber>)this.GetValue(NumbersProperty);
			}
		}

		/// <summary>
		/// Gets all card processes.
		/// </summary>
		public virtual ObjectCollection<BaseCardProcess> Processes
		{
			get
			{
				return (ObjectCollection<BaseCardProcess>)this.GetValue(ProcessesProperty);
			}
		}

		/// <summary>
		/// Gets or sets the type of the card.
		/// </summary>
		/// <value>
		/// The type of the card.
		/// </value>
		public CalleFen.Platform.Data.Metadata.CardModel.Card CardType { get; set; }
		#endregion

		#region -- BaseCard Members --
		/// <summary>
		/// Return ObjectCollection
		/// </summary>
		/// <param name="sectionId">Section Id</param>
		/// <returns>Specified ObjectCollection</returns>
		public IList GetSection(Guid sectionId)
		{
			// An empty id is rejected here; an id missing from the card type yields null instead.
			if (sectionId == Guid.Empty)
				throw Error.ArgumentOutOfRange("sectionId", sectionId);

			Stack<CardSection> sectionsStack = new Stack<CardSection>();
			// Fills the stack with the path from the top-level section down to the target, with
			// the top-level section on top.
			FindCardSectionStack(sectionsStack, CardType.Sections, sectionId);

			if (sectionsStack.Count > 0)
			{
				return GetSection(sectionsStack);
			}
			else
			{
				return null;
			}
		}

		private IList GetSection(Stack<CardSection> sectionsStack)
		{
			if (sectionsStack == null)
				throw Error.ArgumentOutOfRange("sectionsStack", sectionsStack);

			ObjectBase parentObject = this;
			// The top-level section is the only one whose property may be registered on the card
			// type in GetCustomProperty.
			var sectionWhereAttributeExists = sectionsStack.Peek();
			while (sectionsStack.Count > 0)
			{
				CardSection section = sectionsStack.Pop();
				// The first step reads a section property of the card; deeper steps read child
				// sections of a row.
				var section2 = parentObject is BaseCard 
					? (IList)parentObject.GetValue(GetCustomProperty(section.Id, parentObject.GetType(), sectionWhereAttributeExists.Id == section.Id))
					: (IList)parentObject.GetValue(GetSectionRowProperty(parentObject, section));

				// The check and the Add are separate, so two threads adding the same collection
				// can still collide on Add.
				if (!this.accessedSections.ContainsKey(section2))
				{
					lock (this.accessedSections)
					{
						this.accessedSections.Add(section2, section.Id);
					}
				}

				if (sectionsStack.Count == 0)
				{
					return section2;
				}

				// Child sections are read from the first row only; with no parent row, an empty
				// ArrayList comes back instead of null.
				if (section2.Count < 1)
				{
					break;
				}

				parentObject = (ObjectBase)section2[0];
			}
			return new ArrayList();
		}

		private ObjectProperty GetSectionRowProperty(ObjectBase objectBase, CardSection section)
		{
			if (objectBase is BaseCardSectionRow)
			{
				// Copies the mapper's property for this child section into the row registry so the
				// lookup below finds it.
				var collectionMap = GetMapper(objectBase.GetType()).Mapping.Collections.FirstOrDefault(
					m => m.SectionId == section.Id);
				if (collectionMap != null)
				{
					BaseCardSectionRow.SetCustomProperty(
						new BaseCardSectionRow.RegisteredPropertyKey(
							collectionMap.SectionId,
							objectBase.GetType()),
						collectionMap.ObjectProperty);
				}
			}

			return BaseCardSectionRow.GetCustomPropertyCollection(
				new BaseCardSectionRow.RegisteredPropertyKey(
					section.Id,
					objectBase.GetType()));
		}

		/// <summary>
		/// Gets card properties by its <see cref="LayoutsProperty"/>.
		/// </summary>
		public BaseCardProperty[] GetProperties(LayoutsProperty property)
		{
			EnsurePropertyPrepared(property);
			var result = GetProperties(property.Name);
			// Returns null when the layout gives no properties for this card kind, because
			// EnsurePropertyPrepared then stores null under the name.
			return result != null ? result.ToArray() : null;
		}

		/// <summary>
		/// Reapplies presetations for the specified <see cref="LayoutsProperty"/>.
		/// </summary>
		/// <param name="layoutProperty"></param>
		public void RefreshProperty(LayoutsProperty layoutProperty)
		{
			// refresh=true drops the cached list first, so rows added or removed since are picked
			// up.
			PrepareProperty(layoutProperty, true);
		}

		/// <summary>
		/// Adds new row with property of the specified <see cref="LayoutsProperty"/> to this card.
		/// </summary>
		/// <param name="propertyStore"><see cref="LayoutsProperty"/> to update card's tables.</param>
		public BaseCardProperty AddProperty(LayoutsProperty propertyStore)
		{
			if (propertyStore == null)
				throw Error.ArgumentNull("propertyStore");
			if (propertyStore.PropertyType != LayoutsPropertyType.Table)
				throw Error.NotSupported("The specified layout property is not table or doesn't support current operation", propertyStore);

			var propertyFields = new List<BaseCardPropertyField>();
			foreach (var info in propertyStore.ColumnAttributes)
			{
				// A column that links to another column also gets that column's field alias; null
				// when no column matches.
				var fieldAlias =
					propertyStore.ColumnAttributes.FirstOrDefault(s => s.ColumnName == info.LinkColumn)?.FieldAlias;

				propertyFields.Add(new BaseCardPropertyField(info.FieldAlias, info.LinkField, info.LinkParentField, info.LinkSection, fieldAlias));
			}

			if (propertyFields.Count == 0)
				throw Error.NotSupported("The specified layout property doesn't contain field definitions", propertyStore);

			var section = GetSection(propertyStore.SectionId);
			// Only typed collections can be added to; the row type is read from the
			// ObjectCollectionBase<T> in the base chain.
			if (section == null || !section.GetType().IsGenericType ||
				section.GetType().GetGenericTypeDefinition() == typeof(ObjectCollectionBase<>))
				throw Error.NotSupported("The specified layout property is not table or doesn't support current operation", propertyStore);

			BaseCardSectionRow row = null;
			Type rowType = GetCollectionItemType(section.GetType());
			if (rowType != null)
			{
				// The row constructors are internal, so non-public constructors must be reachable
				// here.
				row =
					Activator.CreateInstance(rowType,
											 BindingFlags.NonPublic | BindingFlags.CreateInstance | BindingFlags.Instance |
											 BindingFlags.Public, null, null, null) as BaseCardSectionRow;
				if (row == null)
					throw Error.NotSupported("The specified layout property is not table or doesn't support current operation", propertyStore);
			}

			// On an empty section the cached list is created before the row is added, so the new
			// property is not listed twice.
			if (section.Count == 0)
			{
				// Double call method to preload any exist childs
				GetProperties(propertyStore.Name, true);
			}
			section.Add(row);

			var bcpStore = GetProperties(propertyStore.Name, false);
			if (bcpStore != null)
			{
				var bcp = new BaseCardProperty(row, propertyFields);
				bcpStore.Add(bcp);
				return bcp;
			}
			else
			{
				throw Error.NotSupported("The specified layout property doesn't contain any section", propertyStore);
			}
		}

		/// <summary>
		/// Removes the specified <see cref="BaseCardProperty"/> from this card's tables.
		/// </summary>
		/// <param name="propertyStore"><see cref="LayoutsProperty"/> to update card's tables.</param>
		/// <param name="cardProperty">The <see cref="BaseCardProperty"/> to remove.</param>
		public void RemoveProperty(LayoutsProperty propertyStore, BaseCardProperty cardProperty)
		{
			if (propertyStore == null)
				throw Error.ArgumentNull("propertyStore");
			if (cardProperty == null)
				throw Error.ArgumentNull("cardProperty");

			if (propertyStore.PropertyType != LayoutsPropertyType.Table)
				throw Error.NotSupported("The specified layout property is not table or doesn't support current operation", propertyStore);

			var collection = GetSection(propertyStore.SectionId);
			if (collection == null || !collection.GetType().IsGenericType ||
				collection.GetType().GetGenericTypeDefinition() == typeof(ObjectCollectionBase<>))
				throw Error.NotSupported("The specified layout property is not table or doesn't support current operation", propertyStore);

			List<BaseCardProperty> bcpStore;
			// The section row is removed only if the property was in the cached list; otherwise
			// nothing changes and an exception is thrown.
			if (GetPropertiesStore().TryGetValue(propertyStore.Name, out bcpStore) && bcpStore.Remove(cardProperty))
			{
				collection.Remove(cardProperty.SectionRow);
			}
			else
			{
				throw Error.NotSupported("The specified layout property doesn't contain any section", propertyStore);
			}
		}
		#endregion // BaseCard Members

		#region -- internal --
		internal Layouts Layouts { get; set; }
		internal Func<Type, IObjectMapper> GetMapper { get; set; }

		internal Guid? GetSectionId(IList accessedSection)
		{
			if (this.accessedSections.ContainsKey(accessedSection))
			{
				return this.accessedSections[accessedSection];
			}

			return null;
		}

		internal static string GetPropertyKey(Guid sectionId, Type ownerType)
		{
			// Example: section {A1B2...} on BaseCard gives
			// "{a1b2...}_CalleFen.BackOffice.ObjectModel.BaseCard"; "B" format with lowercase
			// keeps keys unique per section.
			return string.Format("{0}_{1}", sectionId.ToString("B").ToLowerInvariant(), ownerType.FullName);
		}

		internal static ObjectProperty GetCustomProperty(Guid sectionId, Type ownerType, bool needAddToRegistered)
		{
			var propertyKey = GetPropertyKey(sectionId, ownerType);
			// Without registering, the key must already exist, or the indexer throws
			// KeyNotFoundException.
			lock (registeredProperties)
			{
				if (needAddToRegistered && !registeredProperties.ContainsKey(propertyKey))
				{
					AddPropertyToRegisteredProperties(propertyKey,
					ObjectProperty.Register(propertyKey, typeof(ObjectCollection<BaseCardSectionRow>), ownerType));
				}
				return registeredProperties[propertyKey];
			}
		}

		internal static void SetCustomProperty(Guid sectionId, ObjectProperty objectProperty)
		{
			// The first registration for a key wins; later ones for the same section and owner are
			// ignored.
			var propertyKey = GetPropertyKey(sectionId, objectProperty.OwnerType);
			lock (registeredProperties)
			{
				if (!registeredProperties.ContainsKey(propertyKey))
				{
					AddPropertyToRegisteredProperties(propertyKey, objectProperty);
				}
			}
		}
		#endregion

		#region -- Private Members --
		private void PrepareProperty(LayoutsProperty layoutProperty, bool refresh)
		{
			if (layoutProperty.SectionId != Guid.Empty)
			{
				var sectionsStack = new Stack<CardSection>();
				FindCardSectionStack(sectionsStack, CardType.Sections, layoutProperty.SectionId);

				if (sectionsStack.Count > 0)
				{
					var section = GetSection(sectionsStack);
					// Non-table properties need one row to bind to, so an empty section gets a
					// blank row.
					if (layoutProperty.PropertyType != LayoutsPropertyType.Table && section != null && section.Count == 0)
					{
						// Preload data if empty
						Type rowType = GetCollectionItemType(section.GetType());
						if (rowType != null)
						{
							section.Add(Activator.CreateInstance(rowType,
								BindingFlags.NonPublic | BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.Public, null, null, null));
						}
					}

					if (section != null)
					{
						var storePropertiesList = GetPropertiesStore();
						if (refresh && storePropertiesList.ContainsKey(layoutProperty.Name))
						{
							storePropertiesList.Remove(layoutProperty.Name);
						}

						var tempPropList = GetProperties(layoutProperty.Name, true);
						// Each row of a table gives one property with all column fields; other
						// types give one property per row with a single field.
						foreach (BaseCardSectionRow row in section)
						{
							if (layoutProperty.PropertyType == LayoutsPropertyType.Table)
							{
								var propertyFields = new List<BaseCardPropertyField>();
								foreach (var info in layoutProperty.ColumnAttributes)
								{
									var fieldAlias =
										layoutProperty.ColumnAttributes.FirstOrDefault(s => s.ColumnName == info.LinkColumn)?
											.FieldAlias;

									propertyFields.Add(new BaseCardPropertyField(info.FieldAlias, info.LinkField, info.LinkParentField, info.LinkSection, fieldAlias));
								}

								if (propertyFields.Count > 0)
								{
									tempPropList.Add(new BaseCardProperty(row, propertyFields));
								}
							}
							else
							{
								tempPropList.Add(new BaseCardProperty(row, new[] { new BaseCardPropertyField(layoutProperty.FieldAlias) }));
							}
						}
					}
				}
			}
		}

		private static void AddPropertyToRegisteredProperties(string key, ObjectProperty objectProperty)
		{
			lock (registeredProperties)
			{
				// Checked again under the lock, because callers test the key before taking it.
				if (!registeredProperties.ContainsKey(key))
					registeredProperties.Add(key, objectProperty);
			}
		}

		private static Type GetCollectionItemType(Type type)
		{
			if (typeof(IEnumerable).IsAssignableFrom(type))
			{
				do
				{
					if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ObjectCollectionBase<>))
					{
						return type.GetGenericArguments().First();
					}
					type = type.BaseType;
				}
				while (type != null);
			}
			return null;
		}

		private KindsCardKind GetPreferredCardKind(KindsCardKind cardKind)
		{
			KindsCardKind result = null;
			if (cardKind != null)
			{
				if (cardKind.UseOwnLayouts || cardKind.UseOwnSettings)
				{
					result = cardKind;
				}
				else
				{
					// Walks up the parent kinds to the nearest one with its own layouts or
					// settings; if none, the given kind is kept.
					for (result = cardKind.ParentCardKind; result != null && !result.UseOwnLayouts && !result.UseOwnSettings; result = result.ParentCardKind)
					{
					}
				}
			}

			return result ?? cardKind;
		}

		private static bool FindCardSectionStack(Stack<CardSection> result, CardNamedObjectCollection<CardSection> sections, Guid sectionId)
		{
			foreach (CardSection section in sections)
			{
				if (section.Id == sectionId)
				{
					result.Push(section);
					return true;
				}
				// Depth-first; sections are pushed while returning, so the outermost ends up on
				// top.
				if (FindCardSectionStack(result, section.Sections, sectionId))
				{
					result.Push(section);
					return true;
				}
			}

			return false;
		}

		private Dictionary<string, List<BaseCardProperty>> GetPropertiesStore()
		{
			if (properties == null)
			{
				properties = new Dictionary<string, List<BaseCardProperty>>();
			}
			return properties;
		}

		/// <summary>
		/// Resets cached properties to its initial state.
		/// </summary>
		/// <remarks>
		/// Concept of cards' properties works on cards layout definition.<br/>
		/// Use this method when you card's kind has been changed to reset cached property values.
		/// </remarks>
		public void ResetPropertiesStore()
		{
			GetPropertiesStore().Clear();
		}

		private void EnsurePropertyPrepared(LayoutsProperty property)
		{
			if (GetPropertiesStore().ContainsKey(property.Name))
			{
				return;
			}

			// Without system info, a card kind or layouts nothing is cached, so the check is
			// repeated on every call.
			if (SystemInfo != null && SystemInfo.CardKind != null && Layouts != null)
			{
				var cardKind = GetPreferredCardKind(SystemInfo.CardKind);
				if (cardKind != null)
				{
					Guid preferredCardKindId = cardKind.GetObjectId();
					var cardKindLayoutsSettings = Layouts.CardKindSettings.FirstOrDefault(
						  item => item != null && item.CardKind != null && item.CardKind.GetObjectId() == preferredCardKindId);
					if (cardKindLayoutsSettings != null)
					{
						var pdesc = cardKindLayoutsSettings.Properties.FirstOrDefault(
							x => x != null && x.Name == property.Name);
						if (pdesc != null)
						{
							PrepareProperty(pdesc, false);
						}
						else
						{
							// A null entry records that this kind's layout has no such property,
							// so later calls skip the search.
							AddProperties(property.Name, null);
						}
					}
				}
			}
		}

		private List<BaseCardProperty> GetProperties(string name)
		{
			return GetProperties(name, false);
		}

		private List<BaseCardProperty> GetProperties(string name, bool createIfNotExist)
		{
			List<BaseCardProperty> result = null;
			if (!GetPropertiesStore().TryGetValue(name, out result))
			{
				if (createIfNotExist)
				{
					List<BaseCardProperty> innerList = new List<BaseCardProperty>();
					AddProperties(name, innerList);
					result = innerList;
				}
			}
			return result;
		}

		private void AddProperties(string name, List<BaseCardProperty> values)
		{
			// Overwrites any list already stored under the name.
			GetPropertiesStore()[name] = values;
		}
		#endregion
	}
}
