/*
 * Declares how a view model, identified by a Guid, is written as a script to a TextWriter.
 */
using System;
using System.IO;

using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.ViewModel;


namespace CalleFen.Platform.Data.Scripting
{
	#region IViewGenerator


    public interface IViewGenerator
    {
        void GenerateScript(TextWriter writer, Metadata.ViewModel.View view, Guid viewId);

        /// <summary>
        /// This overload also takes ViewGenerationOptions, whose NoProcs value asks for no stored
        /// procedures.
        /// </summary>
        void GenerateScript(TextWriter writer, Metadata.ViewModel.View view, Guid viewId, ViewGenerationOptions generationOptions);
    }


	#endregion
}
