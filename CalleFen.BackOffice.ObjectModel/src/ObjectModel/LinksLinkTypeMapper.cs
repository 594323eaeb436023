namespace CalleFen.BackOffice.ObjectModel
{
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

	/// <summary>
	/// Mapper for types of links.
	/// </summary>
	[ObjectMapper(typeof(LinksLinkType))]
	public class LinksLinkTypeMapper : DictionaryRowMapper<LinksLinkType>
	{
		/// <summary>
		/// Shared by every instance; built once in the static constructor and only read afterwards
		/// through GetObjectMap.
		/// </summary>
		private static ObjectMap map;

		/// <summary>
		/// Initializes the <see cref="LinksLinkTypeMapper"/> class.
		/// </summary>
		static LinksLinkTypeMapper()
		{
			InitializeObjectMap();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LinksLinkTypeMapper"/> class.
		/// </summary>
		/// <param name="context">Channel for executing query.</param>
		public LinksLinkTypeMapper(ObjectContext context) : base(context)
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
		/// Method to create object of <see cref="LinksLinkType"/> using <see cref="ObjectInitializationData"/>.
		/// </summary>
		/// <param name="data">Data for initializing instance.</param>
		/// <returns>Restored instance of object.</returns>
		protected override LinksLinkType CreateObject(ObjectInitializationData data)
		{
			return new LinksLinkType(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// Link types are rows of the links dictionary, so the parent is the dictionary card
			// and the object type is its link types section.
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefLinks.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefLinks.LinkTypes.ID;

			// Mapping
			map.Field(LinksLinkType.LinkNameProperty, "LinkName");
			map.Field(LinksLinkType.DisplayNameProperty, "DisplayName");
			map.Field(LinksLinkType.OppositeLinkNameProperty, "OppositeLinkName");
			map.Field(LinksLinkType.NotAvailableProperty, "NotAvailable");

			// Access to each link type is checked through the Interconnect control type, with the
			// link name resource as its display label.
			map.Security(LinksLinkType.SecurityProperty, ObjectAccessControlType.Interconnect, Resources.LinksDictionary_LinkName);
		}
	}
}
