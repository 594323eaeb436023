namespace CalleFen.Platform.WinForms
{
	/// <summary>
	/// A form opened by a card that names the card it belongs to, so the controls on it find
	/// their card even though the form is not inside the card control.
	/// </summary>
	public interface IChildForm
	{
		CardControl GetParentCardControl();
	}
}
