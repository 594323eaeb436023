namespace CalleFen.Platform.ObjectManager
{
	public partial class UserSession
	{
		/// <summary>A new, empty view definition of this session.</summary>
		public ViewModel.View CreateView()
		{
			return new ViewModel.View();
		}
	}
}
