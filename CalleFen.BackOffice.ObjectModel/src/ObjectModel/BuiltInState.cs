/*
 * Keeps a process-wide registry of built-in lifecycle states, the same states that BuiltInBranch
 * links as start and end points. Each state stores names per locale id, an owner id, a "first"
 * flag and an index drawn from a static counter that allows at most 65535 registrations. The
 * resource-key overloads build the name dictionary from localeIds and then go through the
 * dictionary overload, which checks for duplicates under a lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Описывает класс, представляющий встроенное в прикладные приложения (например, CalleFen Financial Workflow) состояние жизненного цикла (статус) объекта.
	/// </summary>
	public sealed class BuiltInState
	{
		private static readonly Dictionary<Guid, BuiltInState> RegisteredStates = new Dictionary<Guid, BuiltInState>();
		private static List<int> localeIds = new List<int>() { 1033, 1049 };

		private readonly Guid id;
		/// <summary>
		/// This flag is set only at registration; the overloads that do not take it pass false.
		/// </summary>
		private readonly bool first;
		private readonly Guid owner;
		private readonly int index;
		private Dictionary<int, string> localizedKeyNames;
		

		private BuiltInState(Dictionary<int, string> localizedKeyNames, Guid id, bool first, Guid owner, int index)
		{
			// The name dictionary is copied, so the state does not see later edits to the caller's
			// dictionary.
			this.localizedKeyNames = new Dictionary<int, string>(localizedKeyNames);
			this.id = id;
			this.first = first;
			this.owner = owner;
			this.index = index;
		}

		private const int MaxPropertyIndex = 0xFFFF;
		private static int LastPropertyIndex = 0;

		public string Name
		{
			get
			{
				string name = string.Empty;
				// When no 1033 entry exists, any other name is used; an empty dictionary is
				// impossible for registered states, since Register rejects it.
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
				// Returns null when the current UI culture has no entry, because TryGetValue
				// resets name.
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

		public bool First
		{
			get
			{
				return this.first;
			}
		}

		public Guid Owner
		{
			get
			{
				return this.owner;
			}
		}

		internal int Index
		{
			get
			{
				return this.index;
			}
		}

		public static BuiltInState Register(Dictionary<int, string> localizedKeyNames, Guid id, Guid owner)
		{
			return Register(localizedKeyNames, id, false, owner);
		}

		public static BuiltInState Register(Dictionary<int, string> localizedKeyNames, Guid id, bool first, Guid owner)
		{
			if (localizedKeyNames == null)
				throw Platform.Error.ArgumentNull("localizedKeyNames");

			if (localizedKeyNames.Count == 0)
				throw Platform.Error.ArgumentOutOfRange("localizedKeyNames", localizedKeyNames);

			if (id == Guid.Empty)
				throw Platform.Error.ArgumentNull("id");

			// Failures inside this block, such as a duplicate id or the index limit being reached,
			// are written to Trace and turned into a null return, so callers must check the
			// result.
			try
			{
				lock (RegisteredStates)
				{
					if (RegisteredStates.ContainsKey(id))
						throw ObjectModelError.StateAlreadyRegistered(id.ToString("B"));

					// After 65535 states have been registered, the counter equals 0xFFFF and every
					// later call ends in the catch below.
					if (LastPropertyIndex == MaxPropertyIndex)
						throw ObjectModelError.TooManyStatesRegistered(id.ToString("B"));

					var state = new BuiltInState(localizedKeyNames, id, first, owner, LastPropertyIndex++);
					RegisteredStates.Add(id, state);
					return state;
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				return null;
			}
		}

		internal static BuiltInState Register(string resourceName, Guid id, Guid owner)
		{
			return Register(resourceName, id, false, owner);
		}
		internal static BuiltInState Register(string resourceName, Guid id, bool first, Guid owner)
		{
			if (resourceName == null)
				throw Platform.Error.ArgumentNull("resourceName");

			if (id == Guid.Empty)
				throw Platform.Error.ArgumentNull("id");

			resourceName = resourceName.Trim();
			if (resourceName.Length == 0)
				throw ObjectModelError.InvalidBuiltInStateResourceName("resourceName", resourceName);

			var localizedKeyNames = new Dictionary<int, string>();
			foreach (var culture in localeIds)
			{
				// The resource string for each culture becomes the name stored under that locale
				// id.
				localizedKeyNames.Add(culture, Resources.ResourceManager.GetString(resourceName, new CultureInfo(culture)));
			}

			return Register(localizedKeyNames, id, first, owner);
		}

		internal static BuiltInState[] GetRegistered(Guid owner)
		{
			var result = new List<BuiltInState>();
			lock (RegisteredStates)
			{
				foreach (var item in RegisteredStates)
				{
					// Only states whose owner exactly matches are copied; an unknown owner gives
					// an empty array, not null.
					if (item.Value.Owner == owner)
						result.Add(item.Value);
				}
			}

			return result.ToArray();
		}

		internal System.Collections.Generic.IEnumerable<StatesStateName> GetLocalizedNames()
		{
			List<StatesStateName> names = new List<StatesStateName>();

			foreach (int key in this.localizedKeyNames.Keys)
			{
				names.Add(new StatesStateName() { LocaleID = key, Name = this.localizedKeyNames[key] });
			}

			return names;
		}

		public override string ToString()
		{
			// The current-culture name wins; Name is used when it is missing, and the default
			// object text is used when both are empty.
			string result = !string.IsNullOrEmpty(LocalizedName) ? LocalizedName : Name;

			return string.IsNullOrEmpty(result) ? base.ToString() : result;
		}
	}
}
