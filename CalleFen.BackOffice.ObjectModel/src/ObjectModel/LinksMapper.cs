namespace CalleFen.BackOffice.ObjectModel
{
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;
	using CalleFen.Platform.ObjectModel.Search;

	/// <summary>
	/// Mapper for link types dictionary.
	/// </summary>
	[ObjectMapper(typeof(LinksDictionary))]
	public class LinksMapper : DictionaryMapper<LinksDictionary>
	{
		/// <summary>
		/// Shared by every instance; built once in the static constructor and only read afterwards
		/// through GetObjectMap.
		/// </summary>
		private static ObjectMap map;

		/// <summary>
		/// Initializes the <see cref="LinksMapper"/> class.
		/// </summary>
		static LinksMapper()
		{
			InitializeObjectMap();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LinksMapper"/> class.
		/// </summary>
		/// <param name="context">Channel for executing query.</param>
		public LinksMapper(ObjectContext context) : base(context)
		{
		}

		/// <summary>
		/// When overridden in a derived class, returns a reference to the mapping instance of current mapper.
		/// </summary>
		/// <returns><see cref="ObjectMap"/> instance.</returns>
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		/// <summary>
		/// Method to create object of <see cref="LinksDictionary"/> using <see cref="ObjectInitializationData"/>.
		/// </summary>
		/// <param name="data">Data for initializing instance.</param>
		/// <returns>Restored instance of object.</returns>
		protected override LinksDictionary CreateObject(ObjectInitializationData data)
		{
			return new LinksDictionary(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// The dictionary maps to the whole dictionary card, unlike LinksLinkTypeMapper, which
			// maps one of its rows.
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefLinks.ID;

			// Mapping
			map.Collection(LinksDictionary.LinkTypesProperty, CalleFen.BackOffice.CardLib.CardDefs.RefLinks.LinkTypes.ID);
		}
	}
}
