/*
 * Wraps one state-machine branch as a single registered property. KindsCardProcess lists these
 * objects in its Branches collection.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class KindsCardProcessBranch : ObjectBase
	{
		public static readonly ObjectProperty StateBranchProperty =
			ObjectProperty.Register("StateBranch", typeof(StatesStateMachineBranch), typeof(KindsCardProcessBranch));

		internal KindsCardProcessBranch()
		{
		}

		internal KindsCardProcessBranch(ObjectInitializationData data)
			: base(data)
		{
		}

		/// <summary>
		/// Возвращает или задает ветку состояния.
		/// </summary>
		public StatesStateMachineBranch StateBranch
		{
			// A hard cast: a stored value of another type throws here.
			get { return (StatesStateMachineBranch)GetValue(StateBranchProperty); }
			set { SetValue(StateBranchProperty, value); }
		}
	}
}
