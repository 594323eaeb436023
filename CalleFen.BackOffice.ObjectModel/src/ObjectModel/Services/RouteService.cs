/*
 * Declares a route service that joins the context service model through IRouteService without
 * members.
 */
namespace CalleFen.BackOffice.ObjectModel.Services
{
    using System;
    using CalleFen.Platform.ObjectModel;

    /// <summary>Service Маршрут</summary>
    [Obsolete("TODO: remove or use")]
    internal sealed class RouteService : ContextService, IRouteService
    {
        public RouteService()
        {
        }
    }
}
