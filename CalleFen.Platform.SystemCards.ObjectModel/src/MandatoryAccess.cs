/*
 * Holds mandatory access configuration as two registered collections: the defined access levels
 * and the per-employee assignments. Both are getter-only wrappers over the ObjectBase property
 * store, registered once in the static constructor. Their elements are MandatoryAccessAccessLevel
 * and MandatoryAccessEmployeeAccess objects.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using System.Collections.Generic;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.ObjectManager.SearchModel;



namespace CalleFen.Platform.SystemCards.ObjectModel
{
	[Serializable()]
	public sealed class MandatoryAccess : ObjectBase
	{
		#region Properties

		/// <summary>
		/// List of levels for mandatory access
		/// </summary>
		public static ObjectProperty AccessLevelsProperty;

		/// <summary>
		/// Mandatory access settings for employees
		/// </summary>
		public static ObjectProperty EmployeesAccessProperty;

		/// <summary>
		/// List of levels for mandatory access
		/// </summary>
		public ObjectCollection<MandatoryAccessAccessLevel> AccessLevels { get { return (ObjectCollection<MandatoryAccessAccessLevel>)GetValue(AccessLevelsProperty); } }

		/// <summary>
		/// Mandatory access settings for employees
		/// </summary>
		public ObjectCollection<MandatoryAccessEmployeeAccess> EmployeesAccess { get { return (ObjectCollection<MandatoryAccessEmployeeAccess>)GetValue(EmployeesAccessProperty); } }

		#endregion

		#region Constructors

		[DebuggerHidden]
		static MandatoryAccess()
		{
			// The registered names AccessLevels and EmployeesAccess match the CLR property names.
			// Each property object is then read by the matching getter above.
			AccessLevelsProperty = ObjectProperty.Register("AccessLevels", typeof(ObjectCollection<MandatoryAccessAccessLevel>), typeof(MandatoryAccess));
			EmployeesAccessProperty = ObjectProperty.Register("EmployeesAccess", typeof(ObjectCollection<MandatoryAccessEmployeeAccess>), typeof(MandatoryAccess));
		}

		public MandatoryAccess()
		{
		}

		internal MandatoryAccess(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion
	}
}
