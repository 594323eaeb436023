/*
 * Base for view requests that generate a view's SQL, split it into batches and publish it through
 * ViewMethods. CreateView gets the script from the subclass's generator, splits it on GO lines and
 * runs the batches; when that throws, it deletes the view, traces the script and rethrows as a
 * publishing error. ValidateViewProc checks an existing procedure under ViewLock and rebuilds the
 * view from its stored definition when the check fails.
 */
using System;
using System.Text;

using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Scripting;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.ViewModel;

using CalleFen.Platform.StorageServer.Methods;
using CalleFen.Platform.StorageServer.Helpers;


namespace CalleFen.Platform.StorageServer.View
{
	internal abstract class ViewRequestBase : IViewRequest
	{
		/// <summary>
		/// Batch separator: a GO at the start of a line, matched together with the preceding
		/// newline.
		/// </summary>
		static string delimiter = Environment.NewLine + "GO";

	    public abstract Cursor Execute(ViewParameters viewParameters);

	    protected virtual IViewGenerator CreateViewGenerator(ViewGeneratorTypeEnum viewGeneratorType)
	    {
	        // The server's SQL version becomes the major part of a Version with minor 0 for the
	        // generator options.
	        Version version = new Version(SessionRequest.Current.Base.SqlVersion, 0);
            MsSqlDataServices dataServices = new MsSqlDataServices(new MsSqlOptions(version));
			return dataServices.CreateViewGenerator(SessionRequest.Current.Base.CardDefs, viewGeneratorType);
		}

		protected abstract IViewGenerator CreateViewGenerator(CalleFen.Platform.Data.Metadata.ViewModel.View view);

        protected void ValidateViewProc(string viewProc, Guid viewID)
		{
			// The check and any rebuild run inside ViewLock.Enter for this view ID.
			ViewLock.Enter(viewID, delegate()
			{
				if (!ViewMethods.ValidateViewProc(viewProc))
				{
					CalleFen.Platform.Data.Metadata.ViewModel.View view = ViewMethods.GetViewDefinition(viewID);
					CreateView(viewID, view);
				}
			});
		}

		public virtual void CreateView(Guid viewID, CalleFen.Platform.Data.Metadata.ViewModel.View viewRequest)
		{
            string viewText = GetSqlScript(viewRequest, viewID);
            string[] batches = ParseViewText(viewText);

            try
            {
                ViewMethods.CreateView(batches);
            }
            catch (Exception ex)
            {
                // The partly created view is deleted before rethrowing; the original message is
                // passed on.
                DeleteView(viewID);

                StorageServerTrace.Runtime.TraceData(System.Diagnostics.TraceEventType.Verbose, 0,
                    string.Format("View creation error: {0}", viewText));
                throw ExceptionHelper.CreateException(ErrorCodeEnum.ErrorPublishingView, ex.Message);
            }
		}

		public virtual void DeleteView(Guid viewID)
		{
            // An empty ID is not deleted; a warning with the current stack frame is traced
            // instead.
            if (viewID != Guid.Empty)
            {
                ViewMethods.DeleteView(viewID);
            }
            else
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(false);
                StorageServerTrace.Runtime.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0, "Try to delete digdest view!!! Call stack: {0}", stackFrame.ToString());
            }
		}

		private string GetSqlScript(CalleFen.Platform.Data.Metadata.ViewModel.View view, Guid viewId)
		{
			IViewGenerator viewGenerator = CreateViewGenerator(view);
			StringBuilder viewText = new StringBuilder();
			using (System.IO.StringWriter writer = new System.IO.StringWriter(viewText))
			{
				viewGenerator.GenerateScript(writer, view, viewId);
			}
            return viewText.ToString();
		}

		protected string[] ParseViewText(string viewText)
		{
			// Empty pieces are dropped, so text ending in a separator yields no trailing empty
			// batch.
			return viewText.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
