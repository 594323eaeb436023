/*
 * Declares an internal contract for creating, running and deleting views, each identified by a
 * Guid.
 */
namespace CalleFen.Platform.StorageServer.View
{
    internal interface IViewRequest
    {
        void CreateView(System.Guid viewID, CalleFen.Platform.Data.Metadata.ViewModel.View viewDef);
        /// <summary>
        /// Runs a view with the given parameters and hands back its results as a Cursor.
        /// </summary>
        CalleFen.Platform.StorageServer.Helpers.Cursor Execute(ViewParameters viewParameters);
        void DeleteView(System.Guid viewID);
    }
}
