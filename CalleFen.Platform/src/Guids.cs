/// <summary>
/// Holds CLSID strings as constants for the Guid attributes of COM-visible classes.
/// </summary>
internal static class Guids
{
	#region CLSID GUIDs

	public const string CLSID_DocumentProperty           = "19135231-E6C0-4312-BCE2-3FEE6001C60A";
	public const string CLSID_DocumentPropertyCollection = "361C34EC-5009-4991-B976-399C875EE889";
	#endregion
}
