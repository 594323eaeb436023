/*
 * Registers the navigator settings extension. CreateNode returns a NavigatorExtensionNode named
 * "NavigatorSettings", whose child nodes hold the actual settings pages. The CloseMessageRequired
 * flag, set from within this assembly, decides both the restart requirement and whether Close
 * shows an information message; a read-only extension ignores it in both places.
 */
using System;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Settings.Navigator.AddIn
{
	#region Private classes

	/// <summary>
	/// Расширение для настройки навигатора.
	/// </summary>
	public sealed class NavigatorExtension : Extension
	{
		#region Private fields

		/// <summary>
		/// Backing field of CloseMessageRequired; starts false, so nothing asks for a restart until
		/// it is set.
		/// </summary>
		private bool closeMessageRequired;

		#endregion

		#region Public constructors

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public NavigatorExtension()
		{
		}

		#endregion

		#region Public properties

		internal bool CloseMessageRequired
		{
			get { return closeMessageRequired; }
			set { closeMessageRequired = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Создает <see cref="ExtensionNode"/>, представляющий данное расширение.
		/// </summary>
		/// <returns>Новый <see cref="ExtensionNode"/>.</returns>
		protected override ExtensionNode CreateNode()
		{
			return new NavigatorExtensionNode(this, "NavigatorSettings");
		}

		public override int Sequence
		{
			get { return 10; }
		}

		/// <summary>
		/// Возвращает требования к перезапуску.
		/// </summary>
		/// <returns></returns>
		protected override RestartRequirement GetRestartRequirement()
		{
			// ApplicationRestart is requested only when the flag is set and the extension is
			// editable; otherwise the result is None.
			if (!closeMessageRequired || ReadOnly)
				return RestartRequirement.None;
			else
				return RestartRequirement.ApplicationRestart;
		}

		#endregion

		#region Protected methods

		protected override void Close(IServiceProvider serviceProvider, bool showMessage)
		{
		    try
		    {
                // The message appears only when the caller asks for one and the same flag and
                // read-only conditions as GetRestartRequirement hold.
                if (showMessage && closeMessageRequired && !ReadOnly)
				{
					// If no ICardFrame service is registered, the null result makes ShowMessage
					// throw, and the catch below swallows that.
					var cardFrame = (ICardFrame) serviceProvider.GetService(typeof(ICardFrame));
					cardFrame.ShowMessage(
						Resources.Name_NavigatorExtension,
						Resources.CloseMessage,
						null,
						MessageType.Information,
						MessageButtons.Ok);
				}
		    }
		    catch
		    {
		    }
		}

		#endregion
	}

	#endregion
}
