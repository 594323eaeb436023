/*
 * Grid field addressed by section id and field name, with an order value and a read-only owner.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public interface IGridViewField 
	{
		Guid SectionId { get; set; }

		string FieldName { get; set; }

		bool FirstLetterOnly { get; set; }

		int Order { get; set; }

		ObjectBase Owner { get; }
	}
}
