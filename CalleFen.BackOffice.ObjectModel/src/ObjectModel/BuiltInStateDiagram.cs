using System;
using System.Collections.Generic;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Описывает жизненный цикл (статус) объекта прикладного приложения (CalleFen Financial Workflow) в виде POLICY-визуализации.
	/// </summary>
	public sealed class BuiltInStateDiagram
	{
		/// <summary>
		/// This is a static, process-wide registry keyed by diagram id. Entries are never removed.
		/// </summary>
		private static readonly Dictionary<Guid, BuiltInStateDiagram> RegisteredStateDiagrams = new Dictionary<Guid, BuiltInStateDiagram>();

		private readonly Guid id;
		private readonly Guid owner;
		private readonly string layout;
		private readonly int index;

		private BuiltInStateDiagram(Guid id, Guid owner, string layout, int index)
		{
			this.id = id;
			this.owner = owner;
			this.layout = layout;
			this.index = index;
		}

		private const int MaxPropertyIndex = 0xFFFF;
		private static int LastPropertyIndex = 0;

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

		public string Layout
		{
			get
			{
				return this.layout;
			}
		}

		internal int Index
		{
			get
			{
				return this.index;
			}
		}

		/// <summary>
		/// Регистрирует визуализацию жизненного цикла (статуса) объекта для владельца, указанного в параметре owner.
		/// </summary>
		/// <param name="id">Идентификатор визуализации.</param>
		/// <param name="owner">Идентификатор прикладного приложения, в котором регистрируется состояние жизненного цикла.</param>
		/// <param name="layout">Описание визуализации. Значением параметра может быть, например, содержимое POLICY-файла.</param>
		/// <returns>Объект, представляющий определение жизненного цикла (статуса) объекта в POLICY-визуализации.</returns>
		public static BuiltInStateDiagram Register(Guid id, Guid owner, string layout)
		{
			if (id == Guid.Empty)
				throw Platform.Error.ArgumentNull("id");

			// Unlike branches, a diagram requires a non-empty owner, because lookups are done by
			// owner.
			if (owner == Guid.Empty)
				throw Platform.Error.ArgumentNull("owner");

			// A null or empty layout is rejected. Its content, for example a POLICY file, is not
			// validated.
			if (string.IsNullOrEmpty(layout))
				throw Platform.Error.ArgumentNull("layout");

			lock (RegisteredStateDiagrams)
			{
				if (RegisteredStateDiagrams.ContainsKey(id))
					throw ObjectModelError.StateDiagramAlreadyRegistered(id);

				if (LastPropertyIndex == MaxPropertyIndex)
					throw ObjectModelError.TooManyStateDiagramsRegistered(id);

				var stateDiagram = new BuiltInStateDiagram(id, owner, layout, LastPropertyIndex++);
				RegisteredStateDiagrams.Add(id, stateDiagram);

				return stateDiagram;
			}
		}

		/// <summary>
		/// This returns the first diagram found for the owner, or null. If an owner has several
		/// diagrams, which one is returned is undefined, because dictionary order is not
		/// guaranteed.
		/// </summary>
		internal static BuiltInStateDiagram GetRegistered(Guid owner)
		{
			if (owner == Guid.Empty)
				throw Platform.Error.ArgumentNull("owner");

			BuiltInStateDiagram result = null;
			lock (RegisteredStateDiagrams)
			{
				foreach (var item in RegisteredStateDiagrams)
				{
					if (item.Value.Owner == owner)
					{
						result = item.Value;
						break;
					}
				}
			}

			return result;
		}
	}
}
