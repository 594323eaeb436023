/*
 * Progress runs through a begin call, percent updates and an end call; errors go through a
 * separate notification.
 */
using System;
using System.Windows.Forms;

namespace CalleFen.Platform.Tools.CardManager.Extensibility
{
	internal interface IProgressViewer
	{
		void BeginShowProgress(string caption);
		void ShowProgress(int percent);
		void EndShowProgress();
		bool IsReady { get; }

		void ErrorNotify(Exception ex);
	}
}
