/*
 * Pairs an account name with a mandatory access level. Both values are stored in the ObjectBase
 * property store through two properties registered in the static constructor.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.ObjectManager.SearchModel;



namespace CalleFen.Platform.SystemCards.ObjectModel
{
	[Serializable()]
	public sealed class MandatoryAccessEmployeeAccess : ObjectBase
	{
		#region Properties

		public static ObjectProperty AccountNameProperty;
		public static ObjectProperty AccessLevelProperty;

		/// <summary>
		/// AccountName is stored as a plain string, and nothing in this class checks its value.
		/// </summary>
		public string AccountName { get { return (string)GetValue(AccountNameProperty); } set { SetValue(AccountNameProperty, value); } }
		/// <summary>
		/// AccessLevel is read and written as MandatoryAccessLevel, the same type it is registered
		/// with in the static constructor.
		/// </summary>
		public MandatoryAccessLevel AccessLevel { get { return (MandatoryAccessLevel)GetValue(AccessLevelProperty); } set { SetValue(AccessLevelProperty, value); } }
		
		#endregion

		#region Constructors
		
		[DebuggerHidden]
		static MandatoryAccessEmployeeAccess()
		{
			AccountNameProperty = ObjectProperty.Register("AccountName", typeof(string), typeof(MandatoryAccessEmployeeAccess));
			AccessLevelProperty = ObjectProperty.Register("AccessLevel", typeof(MandatoryAccessLevel), typeof(MandatoryAccessEmployeeAccess));
		}

		public MandatoryAccessEmployeeAccess() { }
		
		internal MandatoryAccessEmployeeAccess(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion
	}
}
