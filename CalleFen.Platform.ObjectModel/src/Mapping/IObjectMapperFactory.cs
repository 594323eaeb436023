/*
 * Declares mapper lookup by object type and a read-only list of mappers.
 */
using System;
using System.Collections.ObjectModel;

namespace CalleFen.Platform.ObjectModel.Mapping
{
	public interface IObjectMapperFactory
	{
		IObjectMapper GetObjectMapper(Type objectType);
		ReadOnlyCollection<IObjectMapper> Mappers { get; }
	}
}
