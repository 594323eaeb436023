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
	/// <summary>
	/// Defines one mandatory access level with its number, name, comment and the three "no ... up"
	/// restrictions.
	/// </summary>
	[Serializable()]
	public sealed class MandatoryAccessAccessLevel : ObjectBase
	{
		#region Properties

		/// <summary>
		/// The level of mandatory access
		/// </summary>
		public static ObjectProperty LevelProperty;

		/// <summary>
		/// The level’s name
		/// </summary>
		public static ObjectProperty NameProperty;

		/// <summary>
		/// Comment on the level of mandatory access
		/// </summary>
		public static ObjectProperty CommentsProperty;

		/// <summary>
		/// Access control restrictions “No read up” for this level of mandatory access
		/// </summary>
		public static ObjectProperty NoReadUpProperty;

		/// <summary>
		/// "No write up" restriction for this level of mandatory access
		/// </summary>
		public static ObjectProperty NoWriteUpProperty;

		/// <summary>
		/// Restriction of "No execute up" for this level of mandatory access
		/// </summary>
		public static ObjectProperty NoExecuteUpProperty;

		/// <summary>
		/// The level of mandatory access
		/// </summary>
		public int Level { get { return (int)GetValue(LevelProperty); } set { SetValue(LevelProperty, value); } }

		/// <summary>
		/// The level’s name
		/// </summary>
		public string Name { get { return (string)GetValue(NameProperty); } set { SetValue(NameProperty, value); } }

		/// <summary>
		/// Comment on the level of mandatory access
		/// </summary>
		public string Comments { get { return (string)GetValue(CommentsProperty); } set { SetValue(CommentsProperty, value); } }

		/// <summary>
		/// Access control restrictions “No read up” for this level of mandatory access
		/// </summary>
		public bool NoReadUp { get { return (bool)GetValue(NoReadUpProperty); } set { SetValue(NoReadUpProperty, value); } }

		/// <summary>
		/// "No write up" restriction for this level of mandatory access
		/// </summary>
		public bool NoWriteUp { get { return (bool)GetValue(NoWriteUpProperty); } set { SetValue(NoWriteUpProperty, value); } }

		/// <summary>
		/// Restriction of "No execute up" for this level of mandatory access
		/// </summary>
		public bool NoExecuteUp { get { return (bool)GetValue(NoExecuteUpProperty); } set { SetValue(NoExecuteUpProperty, value); } }

		#endregion

		#region Constructors

		[DebuggerHidden]
		static MandatoryAccessAccessLevel()
		{
			LevelProperty = ObjectProperty.Register("Level", typeof(MandatoryAccessLevel), typeof(MandatoryAccessAccessLevel));

			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(MandatoryAccessAccessLevel));

			CommentsProperty = ObjectProperty.Register("Comments", typeof(string), typeof(MandatoryAccessAccessLevel));

			// All three restrictions default to false, so a new level imposes none of them until
			// they are set explicitly.
			NoReadUpProperty = ObjectProperty.Register("NoReadUp", typeof(bool), typeof(MandatoryAccessAccessLevel), ObjectPropertyOptions.None, false);

			NoWriteUpProperty = ObjectProperty.Register("NoWriteUp", typeof(bool), typeof(MandatoryAccessAccessLevel), ObjectPropertyOptions.None, false);

			NoExecuteUpProperty = ObjectProperty.Register("NoExecuteUp", typeof(bool), typeof(MandatoryAccessAccessLevel), ObjectPropertyOptions.None, false);
		}

		public MandatoryAccessAccessLevel()
		{
		}

		/// <summary>
		/// Used when the level is loaded from stored data rather than created in code.
		/// </summary>
		internal MandatoryAccessAccessLevel(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion
	}
}
