using System;

/// <summary>
/// Build information.
/// </summary>
internal static class BuildInfo
{
	public const string Company = "CalleFen";
	public const string Product = "Callefen 5.5 Windows client";
	public const string Copyright = "Copyright © 2001-2021 CalleFen. All rights reserved.";

	/// <summary>
	/// Version has two parts and FileVersion has four, while InformationalVersion and
	/// DisplayVersion hold the same three-part text, so those two stay equal only if both are
	/// edited together.
	/// </summary>
	public const string Version = "5.5";
	public const string FileVersion = "5.5.6297.0";
	public const string InformationalVersion = "5.5.3";
	public const string DisplayVersion = "5.5.3";

	/// <summary>
	/// Hex text of the strong-name public key; PublicKeyToken is the token computed from it, so the
	/// two must change together.
	/// </summary>
	public const string PublicKey = "00240000048000009400000006020000002400005253413102040000010001003B86F970F00C2E86A49C5A2C64C90648B4B9220B7B7759CA0116A09AD888826362A396E14706397979D2ADCAE5E3F94470F65D988896139FECBB9475627FC023E19864EF4BC151ECD8B2E93ABA3CC5CF740044FB8589A8EE538EC714EAFF80EB2F68BAC9534FD37FAF89C39A435FF07BBAB2C9A7A50B079CCCB0E47D9F0054E3";
	public const string PublicKeyToken = "7148AFE997F90519";

	public const string PublicKeyContainer = "CalleFen2007";

	public const string Platform = "CalleFen.Platform, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	public const string PlatformStorageServerData = "CalleFen.Platform.StorageServer.Data, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";
	public const string PlatformStorageServerDataSql = "CalleFen.Platform.StorageServer.Data.MsSql, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";
	public const string PlatformStorageServerDataPgSql = "CalleFen.Platform.StorageServer.Data.PgSql, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	public const string PlatformObjectManager = "CalleFen.Platform.ObjectManager, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";
	public const string PlatformObjectManagerInterop = "CalleFen.Platform.ObjectManager.Interop, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";
	public const string PlatformStorageServer = "CalleFen.Platform.StorageServer, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";
	public const string PlatformStorageServerRuntime = "CalleFen.Platform.StorageServer.Runtime, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	public const string PlatformWinForms = "CalleFen.Platform.WinForms, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";
	public const string PlatformWpf = "CalleFen.Platform.Wpf, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";
	public const string PlatformWeb = "CalleFen.Platform.Web, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";
	public const string TakeOfficeWorkflowTask = "CalleFen.TakeOffice.WorkflowTask, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";
}
