/*
 * A control that exposes its view and accepts data together with its view text.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
	public interface IControlWithExternalView
	{
		void SetExternalViewData( object data, string viewData );
		IControlView GetView();
	}
}
