/*
 * Keeps a process-wide registry of built-in operations, each with names per locale id, an owner
 * id, an edit-mode flag and a sequential index. Operations can be registered from a
 * caller-supplied name dictionary or from a resource key, which is looked up once for each locale
 * id in localeIds and then goes through the same dictionary overload. Name prefers the 1033 entry,
 * LocalizedName uses the current UI culture, and GetLocalizedNames turns the stored names into
 * StatesOperationName rows. The registry and index counter are static and guarded by a lock on the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Описывает класс, представляющий встроенную в прикладные приложения (например, CalleFen Financial Workflow) операцию
	/// (например, согласование, отклонение, удаление, редактирование и т.д.) перехода из одного состояния жизненного цикла (статуса) документа в другое.
	/// </summary>
	public sealed class BuiltInOperation
	{
		private static readonly Dictionary<Guid, BuiltInOperation> RegisteredOperations = new Dictionary<Guid, BuiltInOperation>();
		/// <summary>
		/// The resource-based Register looks up the resource once for each locale id in this list,
		/// so every operation registered that way gets exactly these two name entries.
		/// </summary>
		private static List<int> localeIds = new List<int>() { 1033, 1049};

		private readonly Guid id;
		private readonly Guid owner;
		private readonly bool cardEditModeOnly;
		private readonly int index;
		private Dictionary<int, string> localizedKeyNames;

		/// <summary>
		/// Creates an instance that carries only an id: it is not added to the registry, and its
		/// owner, index and names keep their default values.
		/// </summary>
		internal BuiltInOperation(Guid id)
		{
			this.id = id;
		}


		private BuiltInOperation(Dictionary<int, string> localizedKeyNames, Guid id, Guid owner, bool cardEditModeOnly, int index)
		{
			// The dictionary is copied, so later changes to the caller's dictionary do not affect
			// the registered operation.
			this.localizedKeyNames = new Dictionary<int, string>(localizedKeyNames);
			this.id = id;
			this.owner = owner;
			this.cardEditModeOnly = cardEditModeOnly;
			this.index = index;
		}

		private const int MaxPropertyIndex = 0xFFFF;
		private static int LastPropertyIndex = 0;

		public string Name
		{
			get
			{
				string name = string.Empty;
				// Returns the 1033 entry when it exists; otherwise it falls back to the first
				// value the dictionary enumerates.
				if (localizedKeyNames.TryGetValue(1033, out name))
					return name;

				return localizedKeyNames.Values.FirstOrDefault();
			}
		}
		public string LocalizedName
		{
			get
			{
				string name = string.Empty;
				// When the current UI culture's LCID has no entry, TryGetValue sets name to null,
				// so the property returns null rather than an empty string.
				localizedKeyNames.TryGetValue(CultureInfo.CurrentUICulture.LCID, out name);

				return name;
			}
		}

		public Guid Id
		{
			get
			{
				return this.id;
			}
		}

		public Guid Owner
		{
			get
			{
				return this.owner;
			}
		}

		public bool CardEditModeOnly
		{
			get
			{
				return this.cardEditModeOnly;
			}
		}

		internal int Index
		{
			get
			{
				return this.index;
			}
		}

		public static BuiltInOperation Register(Dictionary<int, string> localizedKeyNames, Guid id, Guid owner)
		{
			// Without the flag, operations are registered as card-edit-mode only.
			return Register(localizedKeyNames, id, owner, true);
		}

		public static BuiltInOperation Register(Dictionary<int, string> localizedKeyNames, Guid id, Guid owner, bool cardEditModeOnly)
		{
			if (localizedKeyNames == null)
				throw Platform.Error.ArgumentNull("localizedKeyNames");

			if (localizedKeyNames.Count == 0)
				throw Platform.Error.ArgumentOutOfRange("localizedKeyNames", localizedKeyNames);

			if (id == Guid.Empty)
				throw Platform.Error.ArgumentNull("id");

			// Argument errors above throw to the caller, but a duplicate id or an exhausted index
			// inside this block is caught, written to Trace, and reported only as a null return.
			try
			{
                lock (RegisteredOperations)
				{
					if (RegisteredOperations.ContainsKey(id))
						throw ObjectModelError.OperationAlreadyRegistered(id.ToString("B"));

					if (LastPropertyIndex == MaxPropertyIndex)
						throw ObjectModelError.TooManyOperationsRegistered(id.ToString("B"));

					var operation = new BuiltInOperation(localizedKeyNames, id, owner, cardEditModeOnly, LastPropertyIndex++);
					RegisteredOperations.Add(id, operation);
					return operation;
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				return null;
			}
		}

		internal static BuiltInOperation Register(string resourceName, Guid id, Guid owner)
		{
			return Register(resourceName, id, owner, true);
		}
		internal static BuiltInOperation Register(string resourceName, Guid id, Guid owner, bool cardEditModeOnly)
		{
			if (resourceName == null)
				throw Platform.Error.ArgumentNull("resourceName");

			if (id == Guid.Empty)
				throw Platform.Error.ArgumentNull("id");

			// Surrounding whitespace is trimmed before the empty check, so a name of only spaces
			// is rejected.
			resourceName = resourceName.Trim();
			if (resourceName.Length == 0)
				throw ObjectModelError.InvalidBuiltInOperationResourceName("resourceName", resourceName);

			var localizedKeyNames = new Dictionary<int, string>();
			foreach (var culture in localeIds)
			{
				// A new CultureInfo is built from each locale id, and the resource string for that
				// culture becomes the value stored under the id.
				localizedKeyNames.Add(culture, Resources.ResourceManager.GetString(resourceName, new CultureInfo(culture)));
			}

			return Register(localizedKeyNames, id, owner, cardEditModeOnly);
		}

		internal static BuiltInOperation[] GetRegistered(Guid owner)
		{
			var result = new List<BuiltInOperation>();
			lock (RegisteredOperations)
			{
				foreach (var item in RegisteredOperations)
				{
					if (item.Value.Owner == owner)
						result.Add(item.Value);
				}
			}

			return result.ToArray();
		}

		internal System.Collections.Generic.IEnumerable<StatesOperationName> GetLocalizedNames()
		{
			List<StatesOperationName> names = new List<StatesOperationName>();

			foreach (int key in this.localizedKeyNames.Keys)
			{
				names.Add(new StatesOperationName() { LocaleID = key, Name = this.localizedKeyNames[key] });
			}

			return names;
		}

		public override string ToString()
		{
			// Uses the current-culture name, then Name, then the default object text, skipping any
			// value that is null or empty.
			string result = !string.IsNullOrEmpty(LocalizedName) ? LocalizedName : Name;

			return string.IsNullOrEmpty(result) ? base.ToString() : result;
		}
	}
}
