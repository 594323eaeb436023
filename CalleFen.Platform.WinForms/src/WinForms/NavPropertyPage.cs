/*
 * Settable data holder for one property page: its target kinds, name and class ID.
 */
using System;
using CalleFen.Platform;

namespace CalleFen.Platform.Extensibility
{
	public sealed class NavPropertyPage
	{
		public NavPropertyPageTypes PageType { get; set; }

		public string Name { get; set; }

		public Guid Clsid { get; set; }
	}
}
