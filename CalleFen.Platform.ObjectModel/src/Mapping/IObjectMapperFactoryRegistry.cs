using System.Collections.ObjectModel;

namespace CalleFen.Platform.ObjectModel.Mapping
{
    /// <summary>
    /// Provides access to factory registry.
    /// </summary>
    public interface IObjectMapperFactoryRegistry
    {
        /// <summary>
        /// Registers mapper factory.
        /// </summary>
        /// <param name="factoryType">Factory type.</param>
        void RegisterFactory(System.Type factoryType);

        /// <summary>
        /// Gets collection of registered factories.
        /// </summary>
        ReadOnlyCollection<IObjectMapperFactory> Factories { get; }
    }
}
