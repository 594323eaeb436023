/*
 * Runs MainForm on an STA thread with visual styles until the form closes.
 */
using System;
using System.Windows.Forms;

namespace CalleFen.Platform.Tools.CardManager
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
