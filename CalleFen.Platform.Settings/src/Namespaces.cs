// Namespaces that files of this part import and that hold nothing they use.
namespace CalleFen.Platform.Cards.Session.ObjectModel
{
}

namespace CalleFen.Platform.Cards.UI.DispatcherBindingEngine
{
}

namespace CalleFen.Platform.WinForms.ObjectModel
{
}
