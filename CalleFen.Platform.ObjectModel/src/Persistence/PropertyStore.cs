/*
 * Defines a store of named values for one persisted object, together with that object's place in a
 * tree of stores. Subclasses supply raw get and set by name and the navigation to parent and child
 * stores. The typed getters here turn raw values into nullable values with invariant culture, and
 * they map both null and DBNull to null. Locking, access control, child copying and refresh throw
 * NotSupportedException unless a subclass overrides them.
 */
namespace CalleFen.Platform.ObjectModel.Persistence
{
	using System;
	using System.Globalization;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectManager;

	public abstract class PropertyStore
	{
		#region ObjectStore Members

		public abstract Guid TypeId { get; }

		public abstract Guid ObjectId { get; }

		public abstract bool IsRoot { get; }

		public abstract object GetValue(string name);
		public abstract void SetValue(string name, object value);

		/// <summary>
		/// Forwards to GetValue and SetValue without any conversion.
		/// </summary>
		public object this[string name]
		{
			get { return GetValue(name); }
			set { SetValue(name, value); }
		}

		public string GetString(string name)
		{
			object obj = GetValue(name);

			if (obj == null || Convert.IsDBNull(obj))
				return null;

			return Convert.ToString(obj, CultureInfo.InvariantCulture);
		}

		public void SetString(string name, string value)
		{
			SetValue(name, value);
		}

		/// <summary>
		/// Goes through the value's string form, so both Guid values and Guid strings are accepted.
		/// Any other text throws FormatException.
		/// </summary>
		public Guid? GetGuid(string name)
		{
			object obj = GetValue(name);

			if (obj == null || Convert.IsDBNull(obj))
				return null;

			return new Guid(Convert.ToString(obj));
		}

		/// <summary>
		/// Stores the Guid's default string form, or null when there is no value.
		/// </summary>
		public void SetGuid(string name, Guid? value)
		{
			SetValue(name, (value.HasValue) ? value.ToString() : null);
		}

		public bool? GetBoolean(string name)
		{
			object obj = GetValue(name);

			if (obj == null || Convert.IsDBNull(obj))
				return null;

			// Strings implement IConvertible and take this path, as do numbers, where a nonzero
			// value means true. Only other objects reach the text check below, where anything
			// except 0, FALSE or NO counts as true.
			IConvertible conv = obj as IConvertible;

			if (conv != null)
				return conv.ToBoolean(CultureInfo.InvariantCulture);

			string s = Convert.ToString(obj, CultureInfo.InvariantCulture).ToUpperInvariant();

			if (s == "0" || s == "FALSE" || s == "NO")
				return false;

			return true;
		}

		public void SetBoolean(string name, bool? value)
		{
			SetValue(name, value);
		}

		public byte? GetByte(string name)
		{
			object obj = GetValue(name);

			if (obj == null || Convert.IsDBNull(obj))
				return null;

			IConvertible conv = obj as IConvertible;

			// Numbers out of range throw OverflowException; for example, an Int32 of 300.
			if (conv != null)
				return conv.ToByte(CultureInfo.InvariantCulture);

			// Used only for objects that are not IConvertible. Their invariant string form has to
			// parse as an integer from 0 to 255.
			return Byte.Parse(Convert.ToString(obj, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		public void SetByte(string name, byte? value)
		{
			SetValue(name, value);
		}

		public DateTime? GetDateTime(string name)
		{
			object obj = GetValue(name);

			if (obj == null || Convert.IsDBNull(obj))
				return null;

			IConvertible conv = obj as IConvertible;

			if (conv != null)
				return conv.ToDateTime(CultureInfo.InvariantCulture);

			return DateTime.Parse(Convert.ToString(obj, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		}

		public void SetDateTime(string name, DateTime? value)
		{
			if (value == null)
				SetValue(name, null);
			else
				SetValue(name, value.Value);
		}

		public int? GetInt32(string name)
		{
			object obj = GetValue(name);

			if (obj == null || Convert.IsDBNull(obj))
				return null;

			IConvertible conv = obj as IConvertible;

			// Fractional numbers are rounded to the nearest integer with ties to even, so a double
			// of 2.5 gives 2.
			if (conv != null)
				return conv.ToInt32(CultureInfo.InvariantCulture);

			return Int32.Parse(Convert.ToString(obj, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		public void SetInt32(string name, int? value)
		{
			SetValue(name, value);
		}

		public float? GetSingle(string name)
		{
			object obj = GetValue(name);

			if (obj == null || Convert.IsDBNull(obj))
				return null;

			IConvertible conv = obj as IConvertible;

			if (conv != null)
				return conv.ToSingle(CultureInfo.InvariantCulture);

			// NumberStyles.Number accepts a sign, thousands separators and a decimal point, but
			// not an exponent.
			return Single.Parse(Convert.ToString(obj, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture);
		}

		public void SetSingle(string name, float? value)
		{
			SetValue(name, value);
		}

		/// <summary>
		/// Возвращает ссылку на родительский объект.
		/// </summary>
		/// <param name="treeParent">Флаг получить ссылку на родительский объект в структуре дерева.</param>
		/// <returns>Ссылка на родительский объект.</returns>
		public abstract PropertyStore GetParentObject(bool treeParent);

		/// <summary>
		/// Child stores are addressed by object id and object type id together.
		/// </summary>
		public abstract bool ChildObjectExists(Guid objectId, Guid objectTypeId, bool checkCache);

		public abstract PropertyStore GetChildObject(Guid objectId, Guid objectTypeId);

		public abstract PropertyStore GetFirstChild(Guid objectTypeId);

		public abstract PropertyStore[] GetChildObjects(Guid objectTypeId);

		public abstract PropertyStore[] GetChildObjects();

		/// <summary>
		/// This and the other virtual members below throw NotSupportedException unless a subclass
		/// overrides them, so callers depend on the concrete store.
		/// </summary>
		public virtual PropertyStore CopyChildObject(Guid parentId) { throw new NotSupportedException(); }

		public abstract PropertyStore CreateChildObject(Guid objectTypeId, Guid objectId);

		public abstract void RemoveChildObject(Guid objectTypeId, Guid objectId);

		public abstract void ChangeParent(Guid objectId);

		public virtual bool LockObject(bool permanently) { throw new NotSupportedException(); }

		public virtual void UnlockObject() { throw new NotSupportedException(); }
		public virtual ObjectLockInfo GetObjectLockInfo() { throw new NotSupportedException(); }
		public virtual byte[] GetObjectAccessControl(ObjectAccessControlType accessControlType) { throw new NotSupportedException(); }
		public virtual void SetObjectAccessControl(ObjectAccessControlType accessControlType, byte[] binaryForm) { throw new NotSupportedException(); }
		public virtual void Refresh()
		{ throw new NotSupportedException(); }
		#endregion
	}
}
