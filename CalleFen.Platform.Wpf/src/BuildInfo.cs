using System;

/// <summary>
/// Compile-time constants: referencing assemblies copy these values into their own metadata, so a
/// change takes effect only after every consumer is rebuilt. The class has no namespace and no
/// access modifier, so it is internal, and each project that compiles this file gets its own copy.
/// Every identity string uses assembly Version=5.5.0.0. That value is separate from FileVersion and
/// InformationalVersion, so raising the build number does not change it. Every identity string also
/// embeds the same PublicKeyToken, which is derived from PublicKey. Replacing the signing key
/// therefore means updating PublicKey, PublicKeyToken and every identity string together. Otherwise
/// a lookup by these full names no longer matches the signed assemblies.
/// </summary>
static class BuildInfo
{
	/// <summary>
	/// Название компании-разработчика.
	/// </summary>
	public const String Company = "CalleFen";

	/// <summary>
	/// Copyright сборки.
	/// </summary>
	public const String Copyright = "Copyright © 2001-2021 CalleFen. All rights reserved.";

	/// <summary>
	/// Название продукта.
	/// </summary>
	public const string Product = "Callefen 5.5 Platform";

	/// <summary>
	/// Версия формата платформы.
	/// </summary>
	public const string Version = "5.5";

	/// <summary>
	/// Версия сборки.
	/// </summary>
	public const String FileVersion = "5.5.6641.0";

	/// <summary>
	/// Информационная версия продукта.
	/// </summary>
	public const String InformationalVersion = "5.5.4";

	/// <summary>
	/// Версия продукта для вывода в пользовательском интерфейсе.
	/// </summary>
	public const String DisplayVersion = "5.5.4";

	/// <summary>
	/// Открытый ключ на сборки.
	/// </summary>
	public const String PublicKey = "00240000048000009400000006020000002400005253413100040000010001003B86F970F00C2E86A49C5A2C64C90648B4B9220B7B7759CA0116A09AD888826362A396E14706397979D2ADCAE5E3F94470F65D988896139FECBB9475627FC023E19864EF4BC151ECD8B2E93ABA3CC5CF740044FB8589A8EE538EC714EAFF80EB2F68BAC9534FD37FAF89C39A435FF07BBAB2C9A7A50B079CCCB0E47D9F0054E3";

	/// <summary>
	/// Токен ключа на сборки "CalleFen2007".
	/// </summary>
	public const String PublicKeyToken = "7148AFE997F90519";

	/// <summary>
	/// Название контейнера ключа сборки.
	/// </summary>
	public const String PublicKeyContainer = "CalleFen2007";

	/// <summary>
	/// Идентификация сборки: CalleFen.Platform
	/// </summary>
	public const String Platform = "CalleFen.Platform, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	/// <summary>
	/// Идентификация сборки: CalleFen.Platform.StorageServer.Data
	/// </summary>
	public const String PlatformStorageServerData = "CalleFen.Platform.StorageServer.Data, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	/// <summary>
	/// Идентификация сборки: CalleFen.Platform.StorageServer.Data.MsSql
	/// </summary>
	public const String PlatformStorageServerDataSql = "CalleFen.Platform.StorageServer.Data.MsSql, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	/// <summary>
	/// Идентификация сборки: CalleFen.Platform.StorageServer.Data.PgSql
	/// </summary>
	public const String PlatformStorageServerDataPgSql = "CalleFen.Platform.StorageServer.Data.PgSql, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	/// <summary>
	/// Идентификация сборки: CalleFen.Platform.ObjectManager
	/// </summary>
	public const String PlatformObjectManager = "CalleFen.Platform.ObjectManager, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	/// <summary>
	/// Идентификация сборки: CalleFen.Platform.ObjectManager.Interop
	/// </summary>
	public const String PlatformObjectManagerInterop = "CalleFen.Platform.ObjectManager.Interop, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	/// <summary>
	/// Идентификация сборки: CalleFen.Platform.StorageServer
	/// </summary>
	public const String PlatformStorageServer = "CalleFen.Platform.StorageServer, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	/// <summary>
	/// Идентификация сборки: CalleFen.Platform.StorageServer.Runtime
	/// </summary>
	public const String PlatformStorageServerRuntime = "CalleFen.Platform.StorageServer.Runtime, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	/// <summary>
	/// Идентификация сборки: CalleFen.Platform.WinForms
	/// </summary>
	public const String PlatformWinForms = "CalleFen.Platform.WinForms, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	/// <summary>
	/// Идентификация сборки: CalleFen.Platform.Wpf
	/// </summary>
	public const String PlatformWpf = "CalleFen.Platform.Wpf, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	/// <summary>
	/// Идентификация сборки: CalleFen.Platform.Web
	/// </summary>
	public const String PlatformWeb = "CalleFen.Platform.Web, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";

	/// <summary>
	/// Идентификация сборки: CalleFen.TakeOffice.WorkflowTask
	/// </summary>
	public const String TakeOfficeWorkflowTask = "CalleFen.TakeOffice.WorkflowTask, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral";
}
