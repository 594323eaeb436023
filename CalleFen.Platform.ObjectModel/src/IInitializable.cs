using System;

namespace CalleFen.Platform.ObjectModel
{
	public interface IInitializable
	{
        /// <summary>
        /// Получает значение, указывающее, был ли объект и его дочерние части инициализированы.
        /// </summary>
		bool IsInitialized { get; }
    }

    /// <summary>
    /// Bit flags: ReadOnly | ParentLink is 3, and None is the empty combination. A VirtualProperty is
    /// loaded from its field but never written back; AutoRefresh marks a reference the owner wants
    /// read anew.
    /// </summary>
    [Flags]
    public enum ObjectPropertyOptions
    {
        None = 0,
        ReadOnly = 1,
        ParentLink = 2,
        VirtualProperty = 4,
        AutoRefresh = 8,
    }
}
