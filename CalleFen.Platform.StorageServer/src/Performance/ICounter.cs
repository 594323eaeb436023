/*
 * Contract for a counter with a settable total, start and stop, a started state, reset, and update
 * from another counter.
 */
namespace CalleFen.Platform.StorageServer.Performance
{
	public interface ICounter
	{
		long Total
		{
			get;
			set;
		}

		bool IsStarted
		{
			get;
		}

		void Reset();
		void Start();
		void Stop();
		void Update(ICounter baseCounter);
	}
}
