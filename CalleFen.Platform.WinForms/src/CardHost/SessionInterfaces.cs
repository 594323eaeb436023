using System;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.CardHost
{
	/// <summary>
	/// Hands a card its session and data before the host activates it.
	/// </summary>
	public interface ICardInitialize
	{
		void Init(UserSession session, CardData cardData);
	}

	/// <summary>
	/// The frame a navigator property page is shown in.
	/// </summary>
	public interface IPropertyPageFrame
	{
		UserSession Session { get; }

		ICardHost CardHost { get; }

		IntPtr Handle { get; }
	}

	/// <summary>
	/// A navigator property page as its frame drives it.
	/// </summary>
	public interface IPropertyPageUI
	{
		void Init(IPropertyPageFrame pageFrame, ParameterCollection parameters);

		void Close();

		void Apply();

		void Activated();

		void Deactivated();
	}
}
