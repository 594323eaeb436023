/*
 * Card base type that overrides both SystemInfo and Processes to return null, and has only
 * internal constructors, so code outside this assembly cannot create it directly.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class BaseDictionaryCard : BaseCard
	{

		#region Custom code section
		internal BaseDictionaryCard()
		{
		}

		internal BaseDictionaryCard(ObjectInitializationData data)
			: base(data)
		{
		}
		#endregion
		#region Members
		#endregion

		public override BaseCardSystemInfo SystemInfo
		{
			get
			{
				return null; 
			}
		}

		public override ObjectCollection<BaseCardProcess> Processes
		{
			get
			{ 
				return null;
			}
		}
	}
}
