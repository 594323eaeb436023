/*
 * Implements ICounter as a no-op: the private constructor leaves Instance as the only object,
 * which reports zero, is never started, and ignores every call.
 */
namespace CalleFen.Platform.StorageServer.Performance
{
	internal sealed class FakeCounter : ICounter
	{
		private FakeCounter()
		{
		}

		public static readonly ICounter Instance = new FakeCounter();

		public long Total
		{
			get { return 0; }
			// Assignments are discarded, so Total reads 0 even right after being set.
			set { }
		}

		public bool IsStarted
		{
			get { return false; }
		}

		public void Reset()
		{ }

		public void Start()
		{ }

		public void Stop()
		{ }

		public void Update(ICounter baseCounter)
		{ }
	}
}
