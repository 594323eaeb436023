using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.DatabaseModel;
using CalleFen.Platform.Data.Scripting;

namespace CalleFen.Platform.Data
{
	/// <summary>
	/// Microsoft SQL Server database services implementation.
	/// </summary>
	public sealed class MsSqlDataServices : IDataServices
	{
		/// <summary>
		/// Shared with every model builder and script generator this instance creates; set once in
		/// the constructor and never replaced.
		/// </summary>
		private readonly MsSqlOptions options;

		/// <summary>
		/// Initializes a new instance of the <see cref="MsSqlDataServices"/> with the SQL Server 2008 options.
		/// </summary>
		public MsSqlDataServices()
			: this(new MsSqlOptions(MsSqlVersions.SQL2008))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MsSqlDataServices"/> class with a specified
		/// SQL Server options <paramref name="options"/>.
		/// </summary>
		/// <param name="options">The SQL Server options.</param>
		public MsSqlDataServices(MsSqlOptions options)
		{
			// Rejecting null here means the factory methods below never have to check the options
			// they pass on.
			if (options == null)
			{
				throw Error.ArgumentNull("options");
			}
			this.options = options;
		}

		/// <summary>
		/// Creates a new model builder for a specified metadata <paramref name="metadata"/>.
		/// </summary>
		/// <param name="metadata">The metadata provider.</param>
		/// <returns>The new model builder.</returns>
		public IDbModelBuilder CreateModelBuilder(IMetadataProvider metadata)
		{
			// Each call returns a new builder; no builder state is shared between calls, only the
			// options.
			return new MsSqlModelBuilder(metadata, options);
		}

		/// <summary>
		/// Creates a new script generator for a specified database <paramref name="model"/>.
		/// </summary>
		/// <param name="model">The database model.</param>
		/// <returns>The new script generator.</returns>
		public ISqlScriptGenerator CreateScriptGenerator(DbModel model)
		{
			// The generator is bound to the given model and to the same options the builder used,
			// so scripts target the same server version.
			return new MsSqlScriptGenerator(model, options);
		}

		/// <summary>
		/// Creates a new view generator of the specified kind over the card metadata <paramref name="metadata"/>.
		/// </summary>
		/// <param name="metadata">The metadata provider.</param>
		/// <param name="generatorType">The kind of view procedures to generate.</param>
		/// <returns>The new view generator.</returns>
		public IViewGenerator CreateViewGenerator(IMetadataProvider metadata, ViewGeneratorTypeEnum generatorType)
		{
			switch (generatorType)
			{
				case ViewGeneratorTypeEnum.Standard:
					return new Scripting.View.MsSqlViewGenerator(metadata, options);
				case ViewGeneratorTypeEnum.Keyset:
					return new Scripting.View.MsSqlKeysetGenerator(metadata, options);
				case ViewGeneratorTypeEnum.StandardDigest:
					return new Scripting.View.MsSqlDigestGenerator(metadata, options, false);
				case ViewGeneratorTypeEnum.KeysetDigest:
					return new Scripting.View.MsSqlDigestGenerator(metadata, options, true);
				default:
					throw Error.ArgumentOutOfRange("generatorType", generatorType);
			}
		}
	}
}
