/*
 * Wraps a sequence of rows as a lazily built sequence of elements. Each row is converted by the
 * creation function the first time it is reached, and the result is cached in a list. MoveNext
 * serves cached elements first and only then pulls one more row from the source. Current keeps
 * advancing while the position has run past the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.Helpers.SettingsCard
{
	internal class SettingRowsEnumerator<T> : IEnumerator<T>
	{
		private readonly Func<RowData, T> elementCreationFunc;

		private readonly IEnumerator<RowData> rowsEnumerator;

		private readonly List<T> settings;

		private int position = -1;

		public SettingRowsEnumerator(IEnumerable<RowData> settingsRows, Func<RowData, T> elementCreationFunc)
		{
			if (settingsRows == null)
			{
				throw new ArgumentNullException("settingsRows");
			}
			settings = new List<T>();
			rowsEnumerator = settingsRows.GetEnumerator();
			this.elementCreationFunc = elementCreationFunc;
		}

		public T Current
		{
			get
			{
				while (position >= settings.Count && MoveNext())
				{
				}
				if (position < settings.Count)
				{
					return settings[position];
				}
				throw new ArgumentOutOfRangeException();
			}
		}

		public void Dispose()
		{
			rowsEnumerator.Dispose();
			position = -1;
		}

		object IEnumerator.Current
		{
			get { return Current; }
		}

		public bool MoveNext()
		{
			position++;
			if (position < settings.Count)
			{
				return true;
			}
			if (!rowsEnumerator.MoveNext())
			{
				return false;
			}
			settings.Add(elementCreationFunc(rowsEnumerator.Current));
			return true;
		}

		public void Reset()
		{
			// Only the position is rewound, and the cached elements stay. The next MoveNext calls
			// replay them before any further rows are read from the source enumerator.
			position = -1;
		}
	}
}
