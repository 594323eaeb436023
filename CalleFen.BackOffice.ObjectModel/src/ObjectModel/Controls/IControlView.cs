/*
 * Contract for a control's view: it is bound to a session and an object context, and it
 * round-trips its settings and data as strings.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
	public interface IControlView
	{
		UserSession Session { get; set; }
		ObjectContext ObjectContext { get; set; }
		void LoadSettings( string settings );
		string SaveSettings();
		string GetViewData( string controlValue );
		string SerializeData( object data );
		object DeserializeData( string data );
	}
}
