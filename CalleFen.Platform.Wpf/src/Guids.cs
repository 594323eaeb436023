/// <summary>
/// Holds class identifier strings as compile-time constants, written in GUID form without braces.
/// Being const, they can appear in attribute arguments as well as in code. A blank line sets the
/// last two identifiers apart from the rest.
/// </summary>
internal static class Guids
{
	public const string CLSID_NavigatorControl = "77ECECDD-8BC9-49F2-8CB6-E50B52903B23";
	public const string CLSID_ParameterCollection = "C03D4690-D069-40F3-A579-91CA5DBA982C";
	public const string CLSID_CardControl = "B50D63A6-8D43-4031-8F81-859914EEBA89";
	public const string CLSID_CardLibrary = "5555AAC3-3EE4-4639-AA9D-1128D4A61617";
	public const string CLSID_NavExtension = "2BE11F4F-2F18-40C0-814D-E99DFD13AC79";
	public const string CLSID_NavPropertyPageControl = "22DA5F2F-CB3A-4374-A3C7-EE3BD8A53937";
	public const string CLSID_SystemDialogControl = "850D2134-2C2E-4101-831D-3DACDD1A46D6";

	public const string CLSID_CardSubTypeCollection = "729BC24D-18F7-47B1-B34F-F0493101941B";
	public const string CLSID_FolderExtTypeCollection = "6294AD60-00AD-4F30-BA03-C9D2B38093AA";
}
