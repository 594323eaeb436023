/*
 * A list of report extensions with lookup by GUID. The scan casts each item to ICard to read its
 * Id, so an item without ICard throws InvalidCastException. With duplicate Ids the first match
 * wins, and a missing Id gives null.
 */
using System;
using System.Collections.Generic;
using CalleFen.Platform.Extensibility;
using CalleFen.Platform.CardHost;

namespace CalleFen.Platform.Wpf
{
	public class NavReportExtensionCollection : System.Collections.Generic.List<CalleFen.Platform.Extensibility.INavReportExtension>
	{
		public bool Contains(System.Guid extId)
		{
			return this.GetItemById(extId) != null;
		}

		public CalleFen.Platform.Extensibility.INavReportExtension this[System.Guid extId]
		{
			get
			{
				return this.GetItemById(extId);
			}
		}

		/// <summary>
		/// This is a linear scan, so each lookup costs time proportional to Count.
		/// </summary>
		private CalleFen.Platform.Extensibility.INavReportExtension GetItemById(System.Guid extId)
		{
			foreach (CalleFen.Platform.Extensibility.INavReportExtension item in this)
			{
				if (((CalleFen.Platform.CardHost.ICard)item).Id == extId)
				{
					return item;
				}
			}
			return null;
		}
	}
}
