/*
 * Base wrapper over a DirectoryEntry that binds the entry lazily from a factory, so building an
 * object does no directory access until a property is read. Subclasses read and write attributes
 * through GetValue, GetString, GetInt, SetString and SetValue, which all go through the same
 * cached entry. Writes stay in the entry's property cache until a caller commits them.
 */
using System;
using System.DirectoryServices;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
	public abstract class ADEntryBase
	{
		protected const string LdapPrefix = @"LDAP://";

		/// <summary>
		/// Built once per object; the first read of DirectoryEntry runs the factory, and later
		/// reads reuse that entry.
		/// </summary>
		private readonly Lazy<DirectoryEntry> _entry;

		protected ADEntryBase(DirectoryEntry directoryEntry)
			: this(() => directoryEntry)
		{
			// Runs after the chained constructor has stored a factory that captures the argument,
			// so a null entry is rejected here rather than on first use.
			if (directoryEntry == null)
			{
				throw new ArgumentNullException("directoryEntry");
			}
		}

		protected ADEntryBase(Func<DirectoryEntry> entryFunc)
		{
			if (entryFunc == null)
			{
				throw new ArgumentNullException("entryFunc");
			}
			_entry = new Lazy<DirectoryEntry>(entryFunc);
		}

		public Guid Id
		{
			get
			{
				// Parses the NativeGuid hex string; the saver keys unit states and transferred
				// users by this value, so two wrappers of the same object match.
				return new Guid(this.DirectoryEntry.NativeGuid);
			}
		}

		public string NativeId
		{
			get
			{
				return this.DirectoryEntry.NativeGuid;
			}
		}

		public Guid ObjectGuid
		{
			// Reads the raw objectGUID bytes; if the attribute is absent, the Guid constructor
			// receives null and throws ArgumentNullException.
			get { return new Guid((byte[])this.DirectoryEntry.Properties["objectGUID"].Value); }
		}

		public string DistinguishedName
		{
			get
			{
				return GetValue<string>(ADConstants.DistinguishedName);
			}
		}

		public string Path
		{
			get { return this.DirectoryEntry.Path; }
		}

		public string Name
		{
			get
			{
				return GetValue<string>(ADConstants.Name);
			}
		}

		public DirectoryEntry DirectoryEntry
		{
			get
			{
				return _entry.Value;
			}
		}

		public T GetValue<T>(string propertyName)
		{
			// Direct cast of the first value: a missing attribute gives null for reference types,
			// and a value type must be stored exactly as T, because unboxing does not convert.
			return (T)this.DirectoryEntry.Properties[propertyName].Value;
		}

		public int? GetInt(string propertyName)
		{
			object value = this.DirectoryEntry.Properties[propertyName].Value;

			// value может содержать int или строку.
			// При работе с базами данных (например в AD) значения int32 представляются как int64,
			// или даже как string'и. Если значение в БД записано корректное
			// (int32 содержит значение int->long, и в long->string сериализуется без дробной части и в нормальном языковом формате), 
			// то можно привести тип к int.
			int? result = null;
			// Example: the string "42" parses to 42, a boxed long 42 converts to 42, and "4.2" or
			// a byte array leaves the result null.
			if (value != null)
			{
				if (value is string)
				{
					int val;
					if (Int32.TryParse((string)value, out val))
					{
						result = val;
					}
				}
				else
				{
					try
					{
						result = Convert.ToInt32(value);
					}
					catch (InvalidCastException)
					{
					}
				}
			}
			return result;
		}

		public string GetString(string propertyName)
		{
			object value = this.DirectoryEntry.Properties[propertyName].Value;
			// A missing attribute yields an empty string rather than the null that
			// GetValue<string> returns.
			if (value != null)
			{
				return value.ToString();
			}
			return string.Empty;
		}

		public void SetString(string propertyName, string value)
		{
			// Null or empty input leaves the current attribute untouched, so setters built on this
			// method never clear a value.
			if (!String.IsNullOrEmpty(value))
			{
				this.DirectoryEntry.Properties[propertyName].Value = value;
			}
		}

		public void SetValue(string propertyName, object value)
		{
			this.DirectoryEntry.Properties[propertyName].Value = value;
		}

		public override string ToString()
		{
			// Name reads the 'name' attribute, so calling ToString forces the lazy entry to bind.
			return this.Name;
		}
	}
}
