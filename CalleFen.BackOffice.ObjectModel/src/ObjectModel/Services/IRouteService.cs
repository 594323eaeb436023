namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Service of routes (RouteService); it declares no members yet.</summary>
	public interface IRouteService
	{
	}
}
