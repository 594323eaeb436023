/*
 * Holds search results for a choose box, each carrying a display value, an optional calculated
 * value and a Guid identity. The collection is read-only to outside callers and is filled only
 * through its internal methods. Two results count as equal when their Ids match, so Add skips a
 * result whose Id is already present, while AddUnsafe appends without checking.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalleFen.Platform.WinForms.Controls
{
    public sealed class ChooseBoxSearchResult
    {
        private string displayValue;
        private string calculatedValue;
        private Guid id;
        
        /// <summary>
        /// The calculated value is left null for results built this way.
        /// </summary>
        internal ChooseBoxSearchResult(string displayValue, Guid id)
            : this(displayValue, null, id)
        {
        }

        internal ChooseBoxSearchResult(string displayValue, string calculatedValue, Guid id)
        {
            this.displayValue = displayValue;
            this.calculatedValue = calculatedValue;
            this.id = id;
        }
        public string DisplayValue
        {
            get { return displayValue; }
        }

        public string CalculatedValue
        {
            get { return calculatedValue; }
        }

        public Guid Id
        {
            get { return id; }
        }

        /// <summary>
        /// Display and calculated values are ignored, so two results with the same Id and different
        /// text are equal; GetHashCode hashes the same Id so hashing agrees with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            ChooseBoxSearchResult result = obj as ChooseBoxSearchResult;
            if (result == null)
                return false;

            return result.Id == this.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    public sealed class ChooseBoxSearchResultCollection : ReadOnlyCollection<ChooseBoxSearchResult>
    {
        private string searchValue;
        /// <summary>
        /// The base wraps a new empty list, which the internal methods fill through Items.
        /// </summary>
        internal ChooseBoxSearchResultCollection(string searchValue)
            : base(new List<ChooseBoxSearchResult>())
        {
            this.searchValue = searchValue;
        }

        internal DateTime? SearchDate { get; set; }

        [Obsolete("Performance hint: use AddUnsafe method which not checks that item is already is List")]
        internal void Add(ChooseBoxSearchResult result)
        {
            // Contains goes through Equals, so the match is by Id, and each add scans the whole
            // list.
            if (!Items.Contains(result))
                Items.Add(result);
        }

        /// <summary>
        /// No duplicate check: the caller must keep Ids distinct if duplicates would matter.
        /// </summary>
        internal void AddUnsafe(ChooseBoxSearchResult result)
        {
            Items.Add(result);
        }
       
        internal void RemoveUnsafe(ChooseBoxSearchResult result)
        {
            // Removes the first item whose Id matches, if any.
            Items.Remove(result);
        }

    }
}
