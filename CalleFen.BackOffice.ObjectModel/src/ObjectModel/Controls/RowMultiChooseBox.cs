/*
 * A multi-choice box whose items are rows from several reference card sections, each given in
 * TypeIds as a pair of card id and section id. RefSections loads each listed card and caches its
 * section keyed by section id. GetRowData finds an item's row through that cache, and
 * ComputeDisplayValues turns the rows it finds into display text. ClearData drops the cache so
 * that changed TypeIds take effect on the next read, and the settings methods round-trip TypeIds
 * through the serializable TypeId array.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
	public class TypeId
	{
		public Guid InstanceId
		{
			get;
			set;
		}

		public Guid SectionId
		{
			get;
			set;
		}
	}

	public class RowMultiChooseBoxSettings
	{
		public TypeId[] TypeIds
		{
			get;
			set;
		}
	}

	public class RowMultiChooseBoxView : MultiChooseBoxView
	{
		private Dictionary<Guid, SectionData> refSections;

		public bool DesignMode
		{
			get;
			set;
		}

		public KeyValuePair<Guid, Guid>[] TypeIds
		{
			get;
			set;
		}

		public Dictionary<Guid, SectionData> RefSections
		{
			get
			{
				if (refSections == null)
				{
					refSections = new Dictionary<Guid, SectionData>();
				}
				UserSession session = Session;
				// The cache is filled only while it is empty. A partly successful load is kept,
				// while a load in which every pair failed is retried on the next read.
				if (!DesignMode && refSections.Count == 0 && TypeIds != null && TypeIds.Length > 0 && session != null)
				{
					foreach (KeyValuePair<Guid, Guid> kvp in TypeIds)
					{
						// A failure for one pair skips only that pair, including a repeated
						// section id that Add rejects, so for repeated section ids the first card
						// wins.
						try
						{
							CardData cardData = session.CardManager.GetCardData(kvp.Key, false);
							refSections.Add(kvp.Value, cardData.Sections[kvp.Value]);
						}
						catch
						{ /* Как правило здесь неполучение карточки или некоторых параметров */ }
					}
				} 
				return refSections;
			}
		}

		public void ClearData()
		{
			if (refSections != null)
			{
				refSections.Clear();
				refSections = null;
			}
		}

		public override void ComputeDisplayValues(MultiChooseBoxItemDataCollection selectedItems)
		{
			foreach (MultiChooseBoxItemData itemData in selectedItems)
			{
				RowData rowData = GetRowData(itemData);
				if (rowData != null)
				{
					itemData.DisplayValue = GetDisplayString(rowData);
				}
			}
		}

		/// <summary>
		/// возвращает строку
		/// </summary>
		public virtual RowData GetRowData(MultiChooseBoxItemData item)
		{
			// An item whose section is not cached, or whose row lookup throws, yields null.
			if (RefSections.ContainsKey(item.SectionTypeId))
			{
				try
				{
					return RefSections[item.SectionTypeId].GetRow(item.ObjectId);
				}
				catch
				{
					// ignored
				}
			}

			return null;
		}

		public override void LoadSettings(string settings)
		{
			if (!string.IsNullOrEmpty(settings))
			{
				ApplySettings(Deserialize<RowMultiChooseBoxSettings>(settings));
			}
		}

		public override string SaveSettings()
		{
			return BaseControlView.Serialize(new RowMultiChooseBoxSettings() { TypeIds = TypeIds.Select(x => new TypeId() { InstanceId = x.Key, SectionId = x.Value }).ToArray() });
		}

		protected virtual void ApplySettings(RowMultiChooseBoxSettings rowChooseBoxSettings)
		{
			List<KeyValuePair<Guid, Guid>> kvp = new List<KeyValuePair<Guid, Guid>>();
			foreach (TypeId t in rowChooseBoxSettings.TypeIds)
			{
				kvp.Add(new KeyValuePair<Guid, Guid>(t.InstanceId, t.SectionId));
			}
			TypeIds = kvp.ToArray();
		} 
	}
}
