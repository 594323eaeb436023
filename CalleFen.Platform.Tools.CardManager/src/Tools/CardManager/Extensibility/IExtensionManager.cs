/*
 * Exposes the extensions as a read-only list and fetches a typed configuration section by name,
 * creating it when absent if asked.
 */
using System.Collections.ObjectModel;
using System.Configuration;
using System.Windows.Forms;
using System.Xml.Linq;

namespace CalleFen.Platform.Tools.CardManager.Extensibility
{
	internal interface IExtensionManager
	{
		ReadOnlyCollection<Extension> Extensions { get; }
		T GetConfigurationSection<T>(string sectionName, bool createIfMissing) where T : ConfigurationSection, new();
	}
}
