/*
 * Applies a new security descriptor to a root object and walks its container subtree depth-first,
 * deriving each child's descriptor from the descriptor its parent just received. Children are
 * grouped by type, location, current descriptor ID and parent descriptor ID, so the rights checks
 * and descriptor building run once for the first object of each group and are reused for the rest.
 * After the walk, each changed group's descriptor is registered in the security cache to get an
 * ID, and the affected objects are regrouped by type and location. Each regrouped set is then
 * written either with a single-row procedure or through a bulk copy into the #sec_objects temp
 * table followed by a group procedure. All state lives in the modifications dictionary, which each
 * SetSecurity call clears first.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Data;
using System.Text;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.StorageServer.Methods;
using CalleFen.Platform.StorageServer.Database;

namespace CalleFen.Platform.StorageServer.Security
{
	/// <summary>
	/// Вспомогательный класс для модификации SD.
	/// </summary>
	internal sealed class SecurityModifier
	{
		#region HierarchyLevelUpdate class

		/// <summary>
		/// Вспомогательный класс для описания действия, которое надо выполнить над определенным уровне иерархии.
		/// </summary>
		private sealed class HierarchyLevelUpdate
		{
			/// <summary>
			/// One visited node as its children see it: the descriptor they inherit from, plus the
			/// sections and flags left after the rights checks at this node.
			/// </summary>
			private readonly SecureObject rootObject;
			private readonly RawSecurityDescriptor newDescriptor;
			private readonly AccessControlSections modificationSections;
			private readonly AccessControlPropagation propagationFlags;

			/// <summary>
			/// Конструктор класса.
			/// </summary>
			/// <param name="rootObject">Корневой объект.</param>
			/// <param name="newDescriptor">Новый SD.</param>
			/// <param name="modificationSections">Устанавливаемые секции.</param>
			/// <param name="propagationFlags">Флаги распространения</param>
			public HierarchyLevelUpdate(SecureObject rootObject, 
				RawSecurityDescriptor newDescriptor, 
				AccessControlSections modificationSections, 
				AccessControlPropagation propagationFlags)
			{
				this.rootObject = rootObject;
				this.newDescriptor = newDescriptor;
				this.modificationSections = modificationSections;
				this.propagationFlags = propagationFlags;
			}

			/// <summary>
			/// RootObject.
			/// </summary>
			public SecureObject RootObject
			{
				get { return this.rootObject; }
			}

			/// <summary>
			/// NewDescriptor.
			/// </summary>
			public RawSecurityDescriptor NewDescriptor
			{
				get { return this.newDescriptor; }
			}

			/// <summary>
			/// ModificationSections.
			/// </summary>
			public AccessControlSections ModificationSections
			{
				get { return this.modificationSections; }
			}

			/// <summary>
			/// PropagationFlags.
			/// </summary>
			public AccessControlPropagation PropagationFlags
			{
				get { return this.propagationFlags; }
			}
		}

		#endregion

		#region SecurityModification class

		private sealed class SecurityModification
		{
			/// <summary>
			/// Objects that share one key and so receive the same new descriptor. Each entry
			/// becomes one database row.
			/// </summary>
			private readonly List<Guid> affectedObjects = new List<Guid>();

			/// <summary>
			/// Конструктор класса.
			/// </summary>
			public SecurityModification()
			{
			}

			/// <summary>
			/// Список id объектов, для которых установлен данный SD.
			/// </summary>
			public List<Guid> AffectedObjects
			{
				get { return this.affectedObjects; }
			}

			/// <summary>
			/// Устанавливаемый SD.
			/// </summary>
			public RawSecurityDescriptor NewDescriptor
			{
				get;
				set;
			}

			/// <summary>
			/// Тип модификации.
			/// </summary>
			public SecurityModificationAction Action
			{
				// Stays None, the default, when the first object of the group needed no change.
				// Later members of that group are then skipped without repeating the checks.
				get;
				set;
			}

			/// <summary>
			/// Данный SD установлен для корневого объекта?
			/// </summary>
			public bool IsRootObject
			{
				get;
				set;
			}

			/// <summary>
			/// Секции, переданные потомкам после проверки прав.
			/// </summary>
			public AccessControlSections ModificationSections
			{
				get;
				set;
			}

			/// <summary>
			/// Флаги распространения, переданные потомкам после проверки прав.
			/// </summary>
			public AccessControlPropagation PropagationFlags
			{
				get;
				set;
			}
		}

		#endregion

		#region SecurityModificationKey class

		private sealed class SecurityModificationKey : IEquatable<SecurityModificationKey>
		{
			/// <summary>
			/// All four values must match for two objects to share a computed descriptor. The same
			/// current descriptor under the same parent descriptor yields the same result.
			/// </summary>
			private SecureObjectEnum objectType;
			private Guid locationId;
			private Guid descriptorId;
			private Guid parentDescriptorId;

			/// <summary>
			/// Конструктор класса.
			/// </summary>
			/// <param name="objectType">Тип объекта.</param>
			/// <param name="locationId">Id расположения объекта.</param>
			/// <param name="descriptorId">Id SD объекта.</param>
			/// <param name="parentDescriptorId">Id SD родительского объекта, NULL, для корневого объекта.</param>
			public SecurityModificationKey(SecureObjectEnum objectType, Guid locationId, Guid descriptorId, Guid parentDescriptorId)
			{
				this.objectType = objectType;
				this.locationId = locationId;
				this.descriptorId = descriptorId;
				this.parentDescriptorId = parentDescriptorId;
			}

			/// <summary>
			/// ObjectType.
			/// </summary>
			public SecureObjectEnum ObjectType
			{
				get { return this.objectType; }
			}

			/// <summary>
			/// LocationId.
			/// </summary>
			public Guid LocationId
			{
				get { return this.locationId; }
			}

			/// <summary>
			/// DescriptorId.
			/// </summary>
			public Guid DescriptorId
			{
				get { return this.descriptorId; }
			}

			/// <summary>
			/// ParentDescriptorId.
			/// </summary>
			public Guid ParentDescriptorId
			{
				get { return this.parentDescriptorId; }
			}

			/// <summary>
			/// Реализация интерфейса IEquatable.
			/// </summary>
			public bool Equals(SecurityModificationKey other)
			{
				return other.ObjectType == this.objectType &&
					other.LocationId == this.locationId &&
					other.DescriptorId == this.descriptorId &&
					other.ParentDescriptorId == this.parentDescriptorId;
			}

			public override bool Equals(object obj)
			{
				SecurityModificationKey key = obj as SecurityModificationKey;
				return key != null && this.Equals(key);
			}

			public override int GetHashCode()
			{
				// XOR of the four field hashes, so keys that are equal under Equals always hash
				// alike, as Dictionary requires.
				return this.objectType.GetHashCode() ^ this.locationId.GetHashCode() ^ this.descriptorId.GetHashCode() ^ this.parentDescriptorId.GetHashCode();
			}
		}

		#endregion

		#region DbModification class

		private sealed class DbModification
		{
			/// <summary>
			/// Groups are sorted by object type and then by location, which fixes the order of the
			/// database writes. Lookups go through the comparer, because DbModificationKey has no
			/// equality of its own.
			/// </summary>
			private SortedList<DbModificationKey, List<DbModificationInfo>> modifications =
				new SortedList<DbModificationKey, List<DbModificationInfo>>(DatabaseModificationKeyComparer.Instance);

			/// <summary>
			/// Конструктор класса.
			/// </summary>
			public DbModification()
			{
			}

			/// <summary>
			/// Добавление информации о модификации в структуру.
			/// </summary>
			public void AddSecurityModification(SecureObjectEnum objectType, Guid locationId, List<Guid> objectIDs, Guid descriptorId)
			{
				// Different descriptor groups at the same type and location merge into one list,
				// each row keeping its own descriptor ID. Example: two groups at one location,
				// with 1 and 3 objects, give one list of 4 rows and one bulk write.
				DbModificationKey key = new DbModificationKey(objectType, locationId);

				List<DbModificationInfo> modificationInfos;
				if (modifications.TryGetValue(key, out modificationInfos) == false)
				{
					modificationInfos = new List<DbModificationInfo>();
					modifications.Add(key, modificationInfos);
				}

				foreach (Guid objectId in objectIDs)
				{
					modificationInfos.Add(new DbModificationInfo(objectId, descriptorId));
				}
			}

			/// <summary>
			/// Items.
			/// </summary>
			public IEnumerable<KeyValuePair<DbModificationKey, List<DbModificationInfo>>> Items
			{
				get { return this.modifications; }
			}
		}

		#endregion

		#region DbModificationInfo class

		private sealed class DbModificationInfo
		{
			private Guid objectId;
			private Guid descriptorId;

			/// <summary>
			/// Конструктор класса.
			/// </summary>
			public DbModificationInfo(Guid objectId, Guid descriptorId)
			{
				this.objectId = objectId;
				this.descriptorId = descriptorId;
			}

			/// <summary>
			/// ObjectId.
			/// </summary>
			public Guid ObjectId
			{
				get { return this.objectId; }
			}

			/// <summary>
			/// DescriptorId.
			/// </summary>
			public Guid DescriptorId
			{
				get { return this.descriptorId; }
			}
		}

		#endregion

		#region DbModificationKey class

		private sealed class DbModificationKey
		{
			private SecureObjectEnum objectType;
			private Guid locationId;

			/// <summary>
			/// Конструктор класса.
			/// </summary>
			/// <param name="objectType">Тип объекта.</param>
			/// <param name="locationId">Id расположения объекта.</param>
			public DbModificationKey(SecureObjectEnum objectType, Guid locationId)
			{
				this.objectType = objectType;
				this.locationId = locationId;
			}

			/// <summary>
			/// ObjectType.
			/// </summary>
			public SecureObjectEnum ObjectType
			{
				get { return this.objectType; }
			}

			/// <summary>
			/// LocationId.
			/// </summary>
			public Guid LocationId
			{
				get { return this.locationId; }
			}
		}

		#endregion

		#region DatabaseModificationKeyComparer class

		private sealed class DatabaseModificationKeyComparer : IComparer<DbModificationKey>
		{
			public static IComparer<DbModificationKey> Instance = new DatabaseModificationKeyComparer();

			/// <summary>
			/// Compare.
			/// </summary>
			public int Compare(DbModificationKey x, DbModificationKey y)
			{
				// Orders by object type first and then by the location Guid's own ordering. A
				// result of 0 makes SortedList treat the keys as the same group.
				if (x.ObjectType != y.ObjectType)
					return x.ObjectType.CompareTo(y.ObjectType);
				return x.LocationId.CompareTo(y.LocationId);
			}
		}

		#endregion

		/// <summary>
		/// Used as flags: UpdateDescriptor is set with |= on a new entry whose value starts as
		/// None.
		/// </summary>
		private enum SecurityModificationAction
		{
			/// <summary>
			/// Нет.
			/// </summary>
			None = 0,
			/// <summary>
			/// Обновить SEID.
			/// </summary>
			UpdateDescriptor = 1,
		}

		/// <summary>
		/// Секция метки обязательного контроля целостности.
		/// </summary>
		private const AccessControlSections MandatoryLabelSection = (AccessControlSections)16;

		/// <summary>
		/// Keyed per group of objects. The root's key has Guid.Empty as its parent descriptor, so
		/// it never merges with a child group.
		/// </summary>
		private readonly Dictionary<SecurityModificationKey, SecurityModification> modifications;

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public SecurityModifier()
		{
			this.modifications = new Dictionary<SecurityModificationKey, SecurityModification>();
		}

		/// <summary>
		/// Установка SD объекту и всем его потомкам. 
		/// </summary>
		/// <param name="rootObject">Корневой объект.</param>
		/// <param name="objectDesc">SD.</param>
		/// <param name="modificationSections">Модифицируемые секции.</param>
		/// <param name="propagationFlags">Наследуемые секции DACL и SACL. Остальные секции не наследуются.</param>
		public void SetSecurity(SecureObject rootObject, RawSecurityDescriptor objectDesc, 
			AccessControlSections modificationSections, AccessControlPropagation propagationFlags)
		{
			// Passing false means children are updated through the rights checks in
			// CanChangeDescriptor, not reset to defaults.
			this.SetSecurity(rootObject, objectDesc, modificationSections, propagationFlags, false);
		}

		/// <summary>
		/// Установка SD объекту и всем его потомкам. 
		/// </summary>
		/// <param name="rootObject">Корневой объект.</param>
		/// <param name="objectDesc">SD.</param>
		/// <param name="modificationSections">Модифицируемые секции.</param>
		/// <param name="propagationFlags">Наследуемые секции DACL и SACL. Остальные секции не наследуются.</param>
		/// <param name="setDefault">Установка SD по умолчанию для объекта и всех его потомков.</param>
		public void SetSecurity(SecureObject rootObject, RawSecurityDescriptor objectDesc, 
			AccessControlSections modificationSections, AccessControlPropagation propagationFlags, bool setDefault)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecurityProcessing))
			{
				// Clearing first keeps groups from an earlier call on this instance from being
				// reused or written again.
				this.modifications.Clear();

				// The root is always recorded for update. The rights checks in this class apply
				// only to children.
				HierarchyLevelUpdate rootLevel = this.UpdateRootObject(rootObject, objectDesc, modificationSections, propagationFlags);

				if (SecurityMethods.IsContainer(rootObject))
				{
					// True only when both Audit and the label section are requested and
					// UseMandatoryLabel is set. Then the parent's label ACE is copied into every
					// visited child, even one whose descriptor would otherwise stay the same.
					bool propagateMac = (modificationSections & AccessControlSections.Audit) != 0 &&
						(modificationSections & MandatoryLabelSection) != 0 &&
						(propagationFlags & AccessControlPropagation.UseMandatoryLabel) != 0;

					// The walk uses an explicit stack instead of recursion. A child is pushed only
					// if it got a new descriptor and is a container, so the subtree under an
					// unchanged child is not visited and keeps its descriptors.
					Stack<HierarchyLevelUpdate> hierarchyLevels = new Stack<HierarchyLevelUpdate>();
					hierarchyLevels.Push(rootLevel);

					while (hierarchyLevels.Count > 0)
					{
						HierarchyLevelUpdate parentLevel = hierarchyLevels.Pop();

						List<SecureObject> children = SecurityTraverser.GetChildren(parentLevel.RootObject);
						if (children != null)
						{
							foreach (SecureObject secureObject in children)
							{
								HierarchyLevelUpdate childUpdate = this.UpdateChildObject(secureObject, parentLevel, setDefault, propagateMac);
								if (childUpdate != null && SecurityMethods.IsContainer(secureObject))
								{
									hierarchyLevels.Push(childUpdate);
								}
							}
						}
					}
				}

				DbModification dbModification = new DbModification();

				// The second phase: turn each group that needs an update into database rows.
				foreach (KeyValuePair<SecurityModificationKey, SecurityModification> item in this.modifications)
				{
					if (item.Value.Action == SecurityModificationAction.UpdateDescriptor)
					{
						// The cache returns the descriptor object and its ID. If that ID equals
						// the group's current ID, the objects already hold this descriptor and
						// nothing is written.
						SecurityDescriptor securityDescriptor = SessionRequest.Current.Base.SecurityCache.CreateSecurityDescriptor(item.Value.NewDescriptor);
						if (item.Key.DescriptorId != securityDescriptor.ID)
						{
							dbModification.AddSecurityModification(item.Key.ObjectType,
								item.Key.LocationId, item.Value.AffectedObjects, securityDescriptor.ID);

							if (item.Value.IsRootObject)
							{
								// The caller's root object gets the new ID in memory. During the
								// walk, children keyed on the root still used its old ID.
								rootObject.DescriptorId = securityDescriptor.ID;
							}
						}
					}
				}

				foreach (KeyValuePair<DbModificationKey, List<DbModificationInfo>> item in dbModification.Items)
				{
					// A set of several rows goes through a bulk copy into a temp table and the
					// group procedure. A single row is written directly with its object and
					// descriptor IDs.
					if (item.Value.Count > 1)
					{
						// Column names and types match the #sec_objects table created by
						// GetSqlStatementCreateTable.
						DataTable objectsTable = new DataTable();
						objectsTable.Columns.AddRange(new DataColumn [] {
							new DataColumn("RowID", typeof(Guid)),
							new DataColumn("SDID", typeof(Guid)) } );
						foreach (DbModificationInfo modificationItem in item.Value)
						{
							objectsTable.Rows.Add(new object[] {
								modificationItem.ObjectId,
								modificationItem.DescriptorId } );
						}

						// The temp table is dropped and created again for every set, so rows from
						// the previous type and location don't remain in it.
						using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareCommand(GetSqlStatementCreateTable(), CommandType.Text))
						{
							using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
							{
								command.ExecuteNonQuery();
							}
						}
						
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
						{
							SessionRequest.Current.Connection.WriteToServer(objectsTable, "#sec_objects");
						}

						// Only the type and location are passed. The rows are in #sec_objects,
						// which this connection filled just above.
						using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_sec_set_object_sdid_group"))
						{
							command.SetParameter("Type", (int)item.Key.ObjectType);
							command.SetParameter("LocationID", item.Key.LocationId);

							using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
							{
								command.ExecuteNonQuery();
							}
						}
					}
					else
					{
						using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_sec_set_object_sdid"))
						{
							command.SetParameter("Type", (int)item.Key.ObjectType);
							command.SetParameter("ObjectID", item.Value[0].ObjectId);
							command.SetParameter("LocID", item.Key.LocationId);
							command.SetParameter("SDID", item.Value[0].DescriptorId);

							using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
							{
								command.ExecuteNonQuery();
							}
						}
					}
				}
			}
		}

		private HierarchyLevelUpdate UpdateRootObject(SecureObject secureObject, RawSecurityDescriptor objectDesc, 
			AccessControlSections modificationSections, AccessControlPropagation propagationFlags)
		{
			// Guid.Empty as the parent descriptor marks the root. Add can't hit a duplicate here,
			// because the dictionary was cleared just before.
			SecurityModificationKey key = new SecurityModificationKey(secureObject.ObjectType, secureObject.LocationId, secureObject.DescriptorId, Guid.Empty);

			SecurityModification modification = new SecurityModification();
			modification.Action = SecurityModificationAction.UpdateDescriptor;
			modification.IsRootObject = true;
			modification.NewDescriptor = objectDesc;
			modification.AffectedObjects.Add(secureObject.ObjectId);

			this.modifications.Add(key, modification);

			return new HierarchyLevelUpdate(secureObject, objectDesc, modificationSections, propagationFlags);
		}

		private HierarchyLevelUpdate UpdateChildObject(SecureObject secureObject, HierarchyLevelUpdate currentLevel, bool setDefault, bool propagateMac)
		{
			// The parent part of the key is the parent object's DescriptorId as it stands now,
			// which for the root is still its old ID during the walk.
			SecurityModificationKey key = new SecurityModificationKey(secureObject.ObjectType, secureObject.LocationId, secureObject.DescriptorId, currentLevel.RootObject.DescriptorId);

			SecurityModification modification;
			if (this.modifications.TryGetValue(key, out modification) == false)
			{
				modification = new SecurityModification();
				// The entry is added before the checks, so a group that ends up unchanged keeps
				// Action None, and later objects with the same key return null at once.
				this.modifications.Add(key, modification);

				Guid securityClassId = SecurityMethods.GetSecurityClass(secureObject);
				SecurityDescriptor objectDesc = SecurityMethods.GetObjectSecurityDescriptor(secureObject);

				// Local copies are narrowed in place by CanChangeDescriptor, so siblings in other
				// groups still start from the parent's full sections and flags.
				AccessControlSections modificationSections = currentLevel.ModificationSections;
				AccessControlPropagation propagationFlags = currentLevel.PropagationFlags;

				RawSecurityDescriptor newDescriptor = null;

				// With setDefault, the rights checks and the object's current descriptor are
				// skipped, and the default for its security class is built from the parent's new
				// descriptor.
				if (setDefault)
				{
					// Установка дефолтного SD.
					newDescriptor = SecurityMethods.CreateSecurityDescriptor(securityClassId, currentLevel.NewDescriptor);
				}
				else if (this.CanChangeDescriptor(secureObject, ref modificationSections, ref propagationFlags))
				{
					newDescriptor = SecurityMethods.CreateSecurityDescriptor(securityClassId, currentLevel.NewDescriptor, objectDesc.RawSecurityDescriptor, propagationFlags);
				}

				if (propagateMac)
				{
					// CopyMandatoryLabelAce changes its target in place, so the object's current
					// descriptor is copied first instead of being edited.
					if (newDescriptor == null)
					{
						newDescriptor = CopySecurityDescriptor(objectDesc.RawSecurityDescriptor);
					}
					CopyMandatoryLabelAce(currentLevel.NewDescriptor, newDescriptor);
				}

				// Descriptors are compared by their binary form. An identical result writes
				// nothing, and the child's subtree is not walked.
				if (newDescriptor != null && IsEqualDescriptors(newDescriptor, objectDesc.RawSecurityDescriptor) == false)
				{
					modification.NewDescriptor = newDescriptor;
					modification.AffectedObjects.Add(secureObject.ObjectId);
					// With the default None, this sets UpdateDescriptor.
					modification.Action |= SecurityModificationAction.UpdateDescriptor;
					modification.ModificationSections = modificationSections;
					modification.PropagationFlags = propagationFlags;

					return new HierarchyLevelUpdate(secureObject, newDescriptor, modificationSections, propagationFlags);
				}
			}
			else if (modification.Action != SecurityModificationAction.None)
			{
				modification.AffectedObjects.Add(secureObject.ObjectId);

				// Reuses the group's descriptor, with the sections and flags filtered for the
				// first object of the group.
				return new HierarchyLevelUpdate(secureObject, modification.NewDescriptor, modification.ModificationSections, modification.PropagationFlags);
			}

			// Null tells SetSecurity not to descend into this object.
			return null;
		}

		/// <summary>
		/// Drops from the sections and flags whatever the caller may not change on this object, and
		/// reports whether any section is left. Example: Owner|Access without WRITE_OWNER but with
		/// WRITE_DAC on an unprotected DACL leaves Access and returns true.
		/// </summary>
		private bool CanChangeDescriptor(SecureObject secureObject, 
			ref AccessControlSections modificationSections, ref AccessControlPropagation propagationFlags)
		{
			SecurityDescriptor secDesc = SecurityMethods.GetObjectSecurityDescriptor(secureObject);

			// Owner and Group share one right. Without it, UseMandatoryLabel is also dropped
			// unless the label section itself was requested.
			if ((modificationSections & (AccessControlSections.Owner | AccessControlSections.Group)) != 0 &&
				SecurityMethods.AccessCheckObject(secureObject, Guid.Empty, AccessRights.WRITE_OWNER, false) == false)
			{
				modificationSections &= ~(AccessControlSections.Owner | AccessControlSections.Group);
				if ((modificationSections & MandatoryLabelSection) == 0)
				{
					propagationFlags &= ~AccessControlPropagation.UseMandatoryLabel;
				}
			}

			if ((modificationSections & AccessControlSections.Audit) != 0)
			{
				// A protected SACL is left alone unless the caller asked to override the
				// protection or the mandatory label is involved. Otherwise ACCESS_SYSTEM_SECURITY
				// is required, and without it Audit, the protection flag and the label section are
				// all dropped.
				if ((secDesc.RawSecurityDescriptor.ControlFlags & ControlFlags.SystemAclProtected) != 0 &&
					(propagationFlags & AccessControlPropagation.UseSystemAclProtection) == 0 &&
					(modificationSections & MandatoryLabelSection) == 0 &&
					(propagationFlags & AccessControlPropagation.UseMandatoryLabel) == 0)
				{
					modificationSections &= ~AccessControlSections.Audit;
					propagationFlags &= ~AccessControlPropagation.UseSystemAclProtection;
				}
				else if (SecurityMethods.AccessCheckObject(secureObject, Guid.Empty, AccessRights.ACCESS_SYSTEM_SECURITY, false) == false)
				{
					modificationSections &= ~AccessControlSections.Audit;
					propagationFlags &= ~AccessControlPropagation.UseSystemAclProtection;

					if ((modificationSections & MandatoryLabelSection) != 0)
					{
						modificationSections &= ~MandatoryLabelSection;
					}
				}
			}
			if ((modificationSections & AccessControlSections.Access) != 0)
			{
				// A protected DACL is kept unless UseDiscretionaryAclProtection is set. Otherwise
				// writing it needs WRITE_DAC.
				if ((secDesc.RawSecurityDescriptor.ControlFlags & ControlFlags.DiscretionaryAclProtected) != 0 &&
					(propagationFlags & AccessControlPropagation.UseDiscretionaryAclProtection) == 0)
				{
					modificationSections &= ~AccessControlSections.Access;
					propagationFlags &= ~AccessControlPropagation.UseDiscretionaryAclProtection;
				}
				else if (SecurityMethods.AccessCheckObject(secureObject, Guid.Empty, AccessRights.WRITE_DAC, false) == false)
				{
					modificationSections &= ~AccessControlSections.Access;
					propagationFlags &= ~AccessControlPropagation.UseDiscretionaryAclProtection;
				}
			}

			// False when every requested section was dropped. UpdateChildObject then builds no new
			// descriptor unless the label is being propagated.
			return modificationSections != AccessControlSections.None;
		}

		private string GetSqlStatementCreateTable()
		{
			StringBuilder statement = new StringBuilder();
			statement.AppendLine("BEGIN");
			statement.AppendLine("SET NOCOUNT ON");
			// The existing table is dropped first, so the batch can run once for every set on the
			// same connection.
			statement.AppendLine("IF (OBJECT_ID('tempdb..#sec_objects') IS NOT NULL)");
			statement.AppendLine("DROP TABLE #sec_objects");
			statement.AppendLine("CREATE TABLE #sec_objects (RowID uniqueidentifier, SDID uniqueidentifier)");
			statement.AppendLine("END");

			return statement.ToString();
		}

		/// <summary>
		/// Puts the first label ACE of the source SACL at the end of the target SACL, replacing the
		/// target's first label ACE if it has one. If the source has no SACL or no label ACE, the
		/// target is left unchanged.
		/// </summary>
		private static void CopyMandatoryLabelAce(RawSecurityDescriptor sourceDesc, RawSecurityDescriptor targetDesc)
		{
			if (sourceDesc.SystemAcl != null)
			{
				int aceIndex = FindMandatoryLabelAce(sourceDesc.SystemAcl);
				if (aceIndex >= 0)
				{
					if (targetDesc.SystemAcl == null)
					{
						// A target without a SACL gets a new one with room for one ACE, and its
						// control flags are updated to mark the SACL as present and
						// auto-inherited.
						targetDesc.SystemAcl = new RawAcl(GenericAcl.AclRevision, 1);
						targetDesc.SetFlags(targetDesc.ControlFlags | ControlFlags.SystemAclAutoInherited | ControlFlags.SystemAclPresent);
					}
					else
					{
						// Удаляем существующую ACE mandatory label.
						int targetAceIndex = FindMandatoryLabelAce(targetDesc.SystemAcl);
						if (targetAceIndex >= 0)
						{
							targetDesc.SystemAcl.RemoveAce(targetAceIndex);
						}
					}

					targetDesc.SystemAcl.InsertAce(targetDesc.SystemAcl.Count, sourceDesc.SystemAcl[aceIndex]);
				}
			}
		}

		/// <summary>
		/// Returns the index of the first label ACE, or -1 if there is none. The level and rights
		/// reported by IsMandatoryLabelAce are not used.
		/// </summary>
		private static int FindMandatoryLabelAce(RawAcl acl)
		{
			MandatoryAccessLevel accessLevel;
			MandatoryAccessRights accessRights;

			for (int i = 0; i < acl.Count; i++)
			{
				if (SecurityManager.IsMandatoryLabelAce(acl[i], out accessLevel, out accessRights))
				{
					return i;
				}
			}

			return -1;
		}

		private static RawSecurityDescriptor CopySecurityDescriptor(RawSecurityDescriptor objectDesc)
		{
			// Serializing and parsing again gives a separate descriptor that can be edited without
			// touching the source.
			byte[] buffer = new byte[objectDesc.BinaryLength];
			objectDesc.GetBinaryForm(buffer, 0);

			return new RawSecurityDescriptor(buffer, 0);
		}

		private static bool IsEqualDescriptors(RawSecurityDescriptor left, RawSecurityDescriptor right)
		{
			// A difference in length settles the comparison without serializing either descriptor.
			if (left.BinaryLength != right.BinaryLength)
				return false;

			byte[] leftBuffer = new byte[left.BinaryLength];
			left.GetBinaryForm(leftBuffer, 0);

			byte[] rightBuffer = new byte[right.BinaryLength];
			right.GetBinaryForm(rightBuffer, 0);

			for (int i = 0; i < leftBuffer.Length; i++)
			{
				if (leftBuffer[i] != rightBuffer[i])
					return false;
			}

			return true;
		}
	}
}
