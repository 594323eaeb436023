/*
 * Caches security descriptors in two maps, one from ID to descriptor and one from binary contents
 * back to ID, so identical descriptors share one stored record. CreateSecurityDescriptor matches
 * by contents or writes a new record; GetSecurityDescriptor loads unknown IDs from the database;
 * FindSecurityDescriptor looks only in memory. Each hit or load stamps the entry with a rising
 * counter, and once the cache passes its limit, the entries with the oldest stamps are dropped.
 * Every public method locks the instance, and database reads and writes happen while the lock is
 * held.
 */
namespace CalleFen.Platform.StorageServer.Security
{
	using System;
	using System.Collections.Generic;
	using System.Security.AccessControl;
	using global::CalleFen.Platform.StorageServer.Database;
	using global::CalleFen.Platform.StorageServer.Helpers;
	using global::CalleFen.Platform.StorageServer.Methods;

	/// <summary>
	/// Кэширует дескрипторы безопасности из базы SQL.
	/// </summary>
	/// <remarks>Ленивое чтение из базы SQL, timestamp-based фильтрация дескрипторов.</remarks>
	internal sealed class SecurityCache
	{
		private readonly DatabaseParameters baseParams;
		private readonly int maxCacheSize;
		private readonly Dictionary<Guid/*descriptor ID*/, CachedSecurityDescriptor> idToDesc;
		/// <summary>
		/// Both maps hold the same entries: StoreSecurityDescriptor adds to both, and ReduceCache
		/// removes from both.
		/// </summary>
		private readonly Dictionary<CachedSecurityDescriptor, Guid/*descriptor ID*/> descToId;
		/// <summary>
		/// Incremented under the lock on each access, so a larger stamp means more recent use.
		/// </summary>
		private long lastTimestamp;

		public SecurityCache(DatabaseParameters baseParams, int maxCacheSize)
		{
			this.baseParams = baseParams;
			this.maxCacheSize = maxCacheSize;
			this.idToDesc = new Dictionary<Guid, CachedSecurityDescriptor>();
			this.descToId = new Dictionary<CachedSecurityDescriptor, Guid>();
		}

		/// <summary>
		/// Создает объект (запись в базе SQL dvsys_sec_sd) из дескриптора безопасности, если такого объекта еще нет, иначе возвращает ссылку на существующий.
		/// </summary>
		/// <param name="objectDesc">Дескриптор безопасности.</param>
		/// <returns>Объект дескриптора безопасности.</returns>
		public SecurityDescriptor CreateSecurityDescriptor(RawSecurityDescriptor objectDesc)
		{
			// The probe's empty ID does not matter, because equality and hashing use only the
			// descriptor bytes; it matches a cached entry whatever ID that entry carries.
			var desc = new CachedSecurityDescriptor(Guid.Empty, objectDesc);

			lock (this)
			{
				Guid id;
				if (descToId.TryGetValue(desc, out id))
				{
					desc = this.idToDesc[id];
				}
				else
				{
					// On a miss, the descriptor is written to the database first and then cached
					// under the returned SDID.
					id = WriteSecurityDescriptor(objectDesc);
					desc = StoreSecurityDescriptor(id, objectDesc);
				}

				desc.Timestamp = ++lastTimestamp;

				return desc;
			}
		}

		/// <summary>
		/// Возвращает дескриптор безопасности по его идентификатору, возможно из кэша.
		/// </summary>
		/// <param name="descriptorId">Идентификатор дескриптора безопасности.</param>
		/// <returns>Объект дескриптора безопасности (из кэша или сохраняет его вновь в кэше и отдает ссылку).</returns>
		public SecurityDescriptor GetSecurityDescriptor(Guid descriptorId)
		{
			lock (this)
			{
				CachedSecurityDescriptor securityDesc;

				if (!this.idToDesc.TryGetValue(descriptorId, out securityDesc))
				{
					RawSecurityDescriptor objectDesc = ReadSecurityDescriptor(descriptorId);
					securityDesc = StoreSecurityDescriptor(descriptorId, objectDesc);
				}
				securityDesc.Timestamp = ++lastTimestamp;
				return securityDesc;
			}
		}

		/// <summary>
		/// Возвращает дескриптор безопасности по его идентификатору только из кэша.
		/// </summary>
		/// <param name="descriptorId">Идентификатор дескриптора безопасности.</param>
		/// <returns>Объект дескриптора безопасности (из кэша или null в случае его отсутствия в кэше).</returns>
		public SecurityDescriptor FindSecurityDescriptor(Guid descriptorId)
		{
			lock (this)
			{
				CachedSecurityDescriptor securityDesc;

				// A hit still refreshes the stamp; a miss returns null without touching the
				// database.
				if (this.idToDesc.TryGetValue(descriptorId, out securityDesc))
				{
					securityDesc.Timestamp = ++lastTimestamp;
					return securityDesc;
				}

				return null;
			}
		}

		private RawSecurityDescriptor ReadSecurityDescriptor(Guid descriptorId)
		{
			byte[] descBytes = null;
			// Opens its own connection from baseParams, but the timing counter still comes from
			// SessionRequest.Current.
			using (DatabaseConnection connection = this.baseParams.OpenConnection())
			{
				using (DatabaseCommand command = connection.PrepareProcedure("dvsys_sec_read_sd"))
				{
					command.SetParameter("SDID", descriptorId);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
					{
						DataReader reader = command.ExecuteReader(System.Data.CommandBehavior.SingleRow);
						if (reader.Read())
						{
							try
							{
								// A FormatException leaves descBytes null, which the check below
								// turns into InvalidSecurityDescriptor, the same as a missing row
								// or empty bytes.
								descBytes = reader.GetEncodedBytes(0);
							}
							catch (FormatException)
							{
							}
						}
					}
				}

				if (descBytes == null || descBytes.Length == 0)
				{
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidSecurityDescriptor);
				}
			}

			return SecurityMethods.NormalizeSecurityDescriptor(descBytes, true);
		}

		private Guid WriteSecurityDescriptor(RawSecurityDescriptor objectDesc)
		{
			byte[] binarySD = new byte[objectDesc.BinaryLength];
			objectDesc.GetBinaryForm(binarySD, 0);

			string descriptor = Convert.ToBase64String(binarySD);
			Guid objectId;
			using (DatabaseConnection connection = this.baseParams.OpenConnection())
			{
				using (DatabaseCommand command = connection.PrepareProcedure("dvsys_sec_write_sd"))
				{
					// The binary form is sent as Base64 together with that string's hash code, and
					// the SDID output carries the record's ID.
					command.SetParameter("HashValue", descriptor.GetHashCode());
					command.SetParameter("SecurityDesc", descriptor);
					command.SetParameter("SDID", System.Data.DbType.Guid, System.Data.ParameterDirection.Output);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
					{
						command.ExecuteNonQuery();
					}

					objectId = command.GetGuidParameter("SDID");
				}
			}
			return objectId;
		}

		private CachedSecurityDescriptor StoreSecurityDescriptor(Guid descriptorId, RawSecurityDescriptor objectDesc)
		{
			var desc = new CachedSecurityDescriptor(descriptorId, objectDesc);

			// This runs before adding, once Count exceeds maxCacheSize. With a limit of 1000, a
			// cache holding 1001 entries drops 300, leaving 701, and the new entry makes 702.
			if (this.idToDesc.Count > maxCacheSize)
			{
				ReduceCache();
			}
			this.idToDesc.Add(descriptorId, desc);
			// Add throws on a duplicate ID, while the indexer replaces any descToId entry with
			// equal bytes.
			descToId[desc] = descriptorId;
			return desc;
		}

		/// <summary>
		/// Освобождает место в кэше дескрипторов за счет сброса наименее популярных.
		/// </summary>
		private void ReduceCache()
		{
			var descList = new List<CachedSecurityDescriptor>(this.idToDesc.Values);
			// Ascending by Timestamp, so the least recently used entries come first.
			descList.Sort((x, y) => x.Timestamp < y.Timestamp ? -1 : 1);

			// Truncated 30 percent of the limit: 1000 gives 300 and 3 gives 0, so a limit below 4
			// never removes anything.
			int reduced = (int)(maxCacheSize * 0.3f);

			StorageServerTrace.Runtime.TraceInformation(Resources.Trace_ReduceDescriptorCache, reduced);
			for (int i = 0; i < reduced; i++)
			{
				var desc = descList[i];
				this.idToDesc.Remove(desc.ID);
				descToId.Remove(desc);
			}
		}

		/// <summary>
		/// Вычисляет хэш данных дескриптора.
		/// </summary>
		private static int GetDescriptorHash(byte[] descBytes)
		{
			int hash = 0;
			for (int index = 0; index < descBytes.Length; index++)
			{
				// For example, bytes {1, 2} give 1 and then 35.
				hash = ((hash << 5) + hash) + descBytes[index]; // hash * 33 + c
			}
			return hash;
		}

		private static bool IsEqualDescriptors(byte[] descBytes1, byte[] descBytes2)
		{
			if (descBytes1.Length != descBytes2.Length)
			{
				return false;
			}

			for (int i = 0; i < descBytes1.Length; i++)
			{
				if (descBytes1[i] != descBytes2[i])
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Its identity is the descriptor's binary bytes and their hash, both computed once at
		/// construction; ID takes no part in equality.
		/// </summary>
		private sealed class CachedSecurityDescriptor : SecurityDescriptor, IEquatable<CachedSecurityDescriptor>
		{
			private readonly byte[] descBytes;
			private readonly int hashCode;

			public CachedSecurityDescriptor(Guid descriptorId, RawSecurityDescriptor objectDesc)
				: base(descriptorId, objectDesc)
			{
				this.descBytes = new byte[objectDesc.BinaryLength];
				objectDesc.GetBinaryForm(descBytes, 0);
				hashCode = GetDescriptorHash(descBytes);
			}

			public byte[] DescBytes
			{
				get { return this.descBytes; }
			}

			public long Timestamp
			{
				get;
				set;
			}

			#region IEquatable<SecurityDescriptor> Members

			public bool Equals(CachedSecurityDescriptor other)
			{
				// The stored hashes are compared first, so most unequal descriptors are rejected
				// without scanning their bytes.
				return other != null && other.hashCode == hashCode && IsEqualDescriptors(other.DescBytes, descBytes);
			}

			#endregion IEquatable<SecurityDescriptor> Members

			public override bool Equals(object obj)
			{
				return this.Equals(obj as CachedSecurityDescriptor);
			}

			public override int GetHashCode()
			{
				return this.hashCode;
			}
		}
	}
}
