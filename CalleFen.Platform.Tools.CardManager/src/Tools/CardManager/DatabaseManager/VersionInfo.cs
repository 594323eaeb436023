/*
 * Pairs a Version with a display string; both fields are public and mutable.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;

using CalleFen.Platform.Data;

namespace CalleFen.Platform.Tools.CardManager.DatabaseManager
{
	internal struct VersionInfo
	{
		public Version Version;
		public string DisplayName;
	}
}
