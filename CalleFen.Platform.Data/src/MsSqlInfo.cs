using System;
using System.Collections.Generic;

namespace CalleFen.Platform.Data
{
	/// <summary>
	/// Describes SqlVersions version numbers
	/// </summary>
	public static class MsSqlVersions
	{
		/// <summary>
		/// SQL Server 2000 version number
		/// </summary>
		public static readonly Version SQL2000 = new Version(8, 0);

		/// <summary>
		/// SQL Server 2005 version number
		/// </summary>
		public static readonly Version SQL2005 = new Version(9, 0);

		/// <summary>
		/// SQL Server 2008 version number
		/// </summary>
		public static readonly Version SQL2008 = new Version(10, 0);
	}

	/// <summary>
	/// Describes an abstract SQL server information holder.
	/// </summary>
	public abstract class SqlOptions : ICloneable
	{
		#region Constructor

		/// <summary>
		/// Makes new SqlOptions instance
		/// </summary>
		/// <param name="version">SQL server version.</param>
		protected SqlOptions(Version version)
		{
			// Version must never be null, because feature checks compare it against each feature's
			// minimum version.
			if (version == null)
				throw Error.ArgumentNull("version");

			this.enabledFeatures = new HashSet<SqlFeature>();
			this.version = version;
		}

		#endregion
		#region Properties 

		/// <summary>
		/// Identifies the SQL server type.
		/// </summary>
		[ResCategory("General")]
		public abstract SqlServerType ServerType { get; }

		/// <summary>
		/// SQL server version.
		/// </summary>
		[ResCategory("General")]
		public virtual Version Version
		{
			// The setter keeps the non-null rule after construction as well.
			get { return this.version; }
			set
			{
				if (value == null)
					throw Error.ArgumentNull("value");
				this.version = value;
			}
		}

		/// <summary>
		/// The rules that name the server's objects in generated scripts.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public abstract Scripting.INamingRules NamingRules { get; }

		#endregion
		#region ICloneable Members


		object ICloneable.Clone()
		{
			return this.Clone();
		}

		/// <summary>
		/// Creates copy of the current instance.
		/// </summary>
		public abstract SqlOptions Clone();

		#endregion
		#region Clear, IsFeatureEnabled, EnableFeature,  EnableSupportedFeatures

		/// <summary>
		/// Clears all features settings.
		/// </summary>
		public virtual void Clear()
		{
			this.enabledFeatures.Clear();
		}

		/// <summary>
		/// Represents additional sql server feature: Partitioning, FileStream and etc.
		/// </summary>
		protected abstract class SqlFeature
		{
			private readonly string name;
			private readonly Version version;

			protected SqlFeature(string name,  Version version)
			{
				this.name = name;
				this.version = version;
			}

			public string Name { get { return name; } }
			public Version Version { get { return version; } }

			/// <summary>
			/// A feature is supported when the server version is at least the feature's version, so
			/// 10.0 supports a feature that starts at 9.0.
			/// </summary>
			public virtual bool IsSupported(SqlOptions options)
			{
				return version <= options.Version;
			}
		}

		/// <summary>
		/// Checkes whether specified feature is enabled or not.
		/// </summary>
		/// <param name="feature"></param>
		/// <returns></returns>
		protected bool IsFeatureEnabled(SqlFeature feature)
		{
			// Support is checked again on read, so a feature enabled earlier reads as false if the
			// version or edition no longer allows it.
			return feature.IsSupported(this) && enabledFeatures.Contains(feature);
		}

		/// <summary>
		/// Enables specified feature with consideration of dependency
		/// </summary>
		/// <param name="feature"></param>
		/// <exception cref="NotSupportedException">if feature arent supported for specified configuration</exception>
		protected void EnableFeature(SqlFeature feature, bool enabled)
		{
			// Turning on an unsupported feature throws NotSupportedException; turning off never
			// throws, even for a feature that is not enabled.
			if (enabled)
			{
				if (!feature.IsSupported(this))
					throw new NotSupportedException();
				enabledFeatures.Add(feature);
			}
			else
				enabledFeatures.Remove(feature);
		}

		/// <summary>
		/// Enables all supported features
		/// </summary>
		protected void EnableSupportedFeatures(params SqlFeature[] features)
		{
			// Unlike EnableFeature, unsupported features are skipped quietly rather than rejected.
			foreach (SqlFeature f in features)
				if (f.IsSupported(this))
					enabledFeatures.Add(f);
		}

		#endregion

		readonly HashSet<SqlFeature> enabledFeatures;
		Version version;
	}

	/// <summary>
	/// Ms SQL server information holder.
	/// </summary>
	public sealed class MsSqlOptions : SqlOptions
	{
		#region Constructor

		/// <summary>
		/// Makes new MsSqlInfo object
		/// </summary>
		/// <param name="version">SQL server version.</param>
		public MsSqlOptions(Version version) : base(version)
		{
			// Setting the edition calls ResetFeatures, so a new instance starts with every feature
			// Enterprise supports at the given version turned on.
			this.ServerEdition = MsSqlEdition.Enterprise;
			// -1 is the initial value for both locale identifiers.
			LocaleId = -1;
			FullTextSearchLocaleId = -1;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Identifies the SQL server type = Ms SQL Server.
		/// </summary>
		[ResCategory("General")]
		public override SqlServerType ServerType { get { return SqlServerType.MsSql; } }

		[System.ComponentModel.Browsable(false)]
		public override Scripting.INamingRules NamingRules { get; } = new Scripting.MsSqlNamingRules();

		/// <summary>
		/// Identifies Ms SQL server edition.
		/// </summary>
		[ResCategory("General")]
		public MsSqlEdition ServerEdition
		{
			get { return this.serverEdition; }
			set
			{
				// Any real change of edition throws away the user's feature choices and turns on
				// all features the new edition supports.
				if (this.serverEdition != value)
				{
					this.serverEdition = value;
					ResetFeatures();
				}
			}
		}

		public override Version Version
		{
			get { return base.Version; }
			set
			{
				// As with the edition, changing the version resets features to everything
				// supported; setting an equal version keeps the current choices.
				if (base.Version != value)
				{
					base.Version = value;
					ResetFeatures();
				}
			}
		}

		/// <summary>
		/// Identifies whether use encryption or not.
		/// </summary>
		[ResCategory("Features")]
		public bool UseEncryption
		{
			get { return IsFeatureEnabled(MsSqlFeatures.Encryption); }
			set { EnableFeature(MsSqlFeatures.Encryption, value); }
		}

		/// <summary>
		/// Identifies whether use Full Text Search or not.
		/// </summary>
		[ResCategory("Features")]
		public bool UseFullTextSearch
		{
			get { return IsFeatureEnabled(MsSqlFeatures.FullTextSearch); }
			set { EnableFeature(MsSqlFeatures.FullTextSearch, value); }
		}

		/// <summary>
		/// Identifies whether use FileStream or not.
		/// </summary>
		[ResCategory("Features")]
		public bool UseFileStream
		{
			get { return IsFeatureEnabled(MsSqlFeatures.FileStream); }
			set { EnableFeature(MsSqlFeatures.FileStream, value); }
		}

		/// <summary>
		/// Identifies whether use partitions or not.
		/// </summary>
		[ResCategory("Features")]
		public bool UsePartitions
		{
			get { return IsFeatureEnabled(MsSqlFeatures.Partitions); }
			set { EnableFeature(MsSqlFeatures.Partitions, value); }
		}

		/// <summary>
		/// Gets or sets locale identifier.
		/// </summary>
		[ResCategory("Features")]
		public Int32 LocaleId { get; set; }

		/// <summary>
		/// Gets or sets full-text search locale identifier.
		/// </summary>
		[ResCategory("Features")]
		public Int32 FullTextSearchLocaleId { get; set; }

		/// <summary>
		/// Gets or sets directory used to store full-text search data on SQL server.
		/// </summary>
		[ResCategory("Features")]
		public String FullTextSearchRootDirectory { get; set; }

		#endregion

		/// <summary>
		/// Creates copy of the instance.
		/// </summary>
		public override SqlOptions Clone()
		{
			// The order of the initializers matters: ServerEdition runs the feature reset first,
			// and the Use* values then replace those defaults. Moving it after them would undo
			// them.
			return new MsSqlOptions(Version)
			{
				ServerEdition = this.ServerEdition,
				LocaleId = this.LocaleId,
				FullTextSearchLocaleId = this.FullTextSearchLocaleId,
				FullTextSearchRootDirectory = this.FullTextSearchRootDirectory,
				UseEncryption = this.UseEncryption,
				UseFullTextSearch = this.UseFullTextSearch,
				UsePartitions = this.UsePartitions,
				UseFileStream = this.UseFileStream
			};
		}

		#region Supporting methods and members

		/// <summary>
		/// Clears first so that features the new version or edition no longer supports do not stay
		/// in the set.
		/// </summary>
		private void ResetFeatures()
		{
			Clear();
			EnableSupportedFeatures(MsSqlFeatures.Encryption, MsSqlFeatures.FullTextSearch, MsSqlFeatures.Partitions, MsSqlFeatures.FileStream);
		}

		private static class MsSqlFeatures
		{
			/// <summary>
			/// Each feature pairs a minimum version with the editions that offer it; for example,
			/// Partitions needs version 9.0 and the Enterprise edition.
			/// </summary>
			public readonly static MsSqlFeature Encryption = new MsSqlFeature("Encryption", MsSqlVersions.SQL2000, MsSqlEdition.Express, MsSqlEdition.Standard, MsSqlEdition.Enterprise);
			public readonly static MsSqlFeature FullTextSearch = new MsSqlFeature("FullTextSearch", MsSqlVersions.SQL2000, MsSqlEdition.Standard, MsSqlEdition.Enterprise);
			public readonly static MsSqlFeature Partitions = new MsSqlFeature("Partitions", MsSqlVersions.SQL2005, MsSqlEdition.Enterprise);
			public readonly static MsSqlFeature FileStream = new MsSqlFeature("FileStream", MsSqlVersions.SQL2008, MsSqlEdition.Express, MsSqlEdition.Standard, MsSqlEdition.Enterprise);
		}

		private sealed class MsSqlFeature: SqlFeature
		{
			readonly MsSqlEdition[] editions;

			public MsSqlFeature(string name, Version version, params MsSqlEdition[] editions)
				:base(name, version)
			{
				this.editions = editions;
			}

			public MsSqlEdition[] Editions { get { return editions; } }

			public override bool IsSupported(SqlOptions options) 
			{
				if (base.IsSupported(options))
				{
					// This cast assumes the feature is only ever checked against MsSqlOptions; any
					// other options type throws InvalidCastException.
					MsSqlOptions info = (MsSqlOptions)options;
					for (int i = 0; i < editions.Length;i++)
						if (editions[i] == info.ServerEdition)
							return true;
				}
				return false;
			}
		}

		#endregion

		MsSqlEdition serverEdition;
	}
}
