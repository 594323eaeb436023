using System.IO;
using CalleFen.Platform.Data.Metadata;

namespace CalleFen.Platform.ObjectModel.Persistence
{
	/// <summary>
	/// Object model factory for create objects that works with xml documents.
	/// </summary>
	public static class XmlObjectFactory
	{
		/// <summary>
		/// Creates the metadata provider.
		/// </summary>
		/// <param name="fileStream">Specifies the xml data stream.</param>
		public static IMetadataProvider CreateMetadataProvider(Stream fileStream)
		{
			if (fileStream == null)
			{
				throw Error.ArgumentNull("fileStream");
			}

			// The stream is kept and read only when libraries are first requested, so it must stay
			// open until then.
			return new XmlMetadataProvider(fileStream);
		}

		/// <summary>
		/// Creates the metadata provider.
		/// </summary>
		/// <param name="filePath">Specifies the name of xml file with metadata.</param>
		public static IMetadataProvider CreateMetadataProvider(string filePath)
		{
			if (filePath == null)
			{
				throw Error.ArgumentNull("filePath");
			}

			return new XmlMetadataProvider(filePath);
		}

		/// <summary>
		/// Creates a persistent store for work with xml document from directory.
		/// </summary>
		/// <param name="storePath">The store path.</param>
		public static IPersistentStore CreatePersistentStore(string storePath)
		{
			// Only null is rejected here; whether the directory exists is not checked at this
			// point.
			if (storePath == null)
			{
				throw Error.ArgumentNull("storePath");
			}

			return new XmlStore(storePath);
		}
	}
}
