/*
 * Wraps one card section row as a card property and pairs it with a fixed list of field
 * descriptions. Reads and writes by alias go straight through to the row's indexer, which resolves
 * or registers a property for that alias on the row's runtime type. The Id is the row's own object
 * id.
 */
using System;
using System.Collections.Generic;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Представляет свойство карточки.
	/// </summary>
	public sealed class BaseCardProperty
	{
		#region fields

		private BaseCardSectionRow accessedSectionRow;
		private List<BaseCardPropertyField> fields;

		#endregion

		#region .ctor

		internal BaseCardProperty(BaseCardSectionRow accessedSectionRow, IEnumerable<BaseCardPropertyField> fields)
		{
			if (accessedSectionRow == null)
				throw Error.ArgumentNull("accessedSectionRow");

			if (fields == null)
				throw Error.ArgumentNull("fields");

			this.accessedSectionRow = accessedSectionRow;
			// Copies the sequence into a new list, so later changes to the caller's collection do
			// not change Fields.
			this.fields = new List<BaseCardPropertyField>(fields);
		}

		#endregion

		#region public methods

		public System.Collections.ObjectModel.ReadOnlyCollection<BaseCardPropertyField> Fields
		{
			// Read-only wrapper over the internal list.
			get { return fields.AsReadOnly(); }
		}

		/// <summary>
		/// Возвращает или устанавливает значение свойства карточки
		/// </summary>
		/// <param name="alias">Псевдоним свойства</param>
		/// <returns>Значение свойства</returns>
		public object this[string alias]
		{
			get { return accessedSectionRow[alias]; }
			set { accessedSectionRow[alias] = value; }
		}

		/// <summary>
		/// Возвращает ID свойства
		/// </summary>
		public Guid Id { get { return accessedSectionRow.GetObjectId(); } }

		#endregion

		#region internal methods

		internal BaseCardSectionRow SectionRow
		{
			get { return accessedSectionRow; }
		}

		#endregion
	}
}
