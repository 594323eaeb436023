/*
 * Accumulates elapsed wall-clock ticks between Start and Stop and pushes the total into Windows
 * performance counters on Update. Repeated Start calls only count up, so timing runs from the
 * first Start. One Stop closes the interval and adds it to Total, which grows until Reset. Update
 * writes milliseconds to one counter or, given a base counter, a scaled ratio to the counter and
 * its " Base" partner.
 */
using System;
using System.Diagnostics;

namespace CalleFen.Platform.StorageServer.Performance
{
	/// <summary>
	/// Performance counter with fractional precision
	/// </summary>
	internal sealed class TimeCounter : ICounter
	{
		private const int CounterScale = 100;
		private const string BaseSuffix = " Base";

		private string _category;
		private string _name;
		private long _total;
		private int _started;
		private DateTime _startTime;


		public TimeCounter(string category, string name)
		{
			_category = category;
			_name = name;
			Reset();
		}

		public long Total
		{
			get { return _total; }
			set { _total = value; }
		}

		public bool IsStarted
		{
			get { return _started > 0; }
		}

		public void Reset()
		{
			_total = 0;
			_started = 0;
		}

		public void Start()
		{
			if (_started++ == 0)
				_startTime = DateTime.Now;
		}

		public void Stop()
		{
			if (_started > 0)
			{
				_total += DateTime.Now.Subtract(_startTime).Ticks;
				_started = 0;
			}
		}

		public void Update(ICounter baseCounter)
		{
			try
			{
				if (baseCounter != null)
				{
					if (baseCounter.Total > 0)
					{
						using (PerformanceCounter baseCx = new PerformanceCounter(_category, _name + BaseSuffix, false))
						{
							baseCx.IncrementBy(CounterScale);
						}
						using (PerformanceCounter total = new PerformanceCounter(_category, _name, false))
						{
							// Example: with _total 1 and a base Total of 3, this adds 33 while the
							// base gets 100, which reads as 0.33.
							total.IncrementBy(CounterScale * _total / baseCounter.Total);
						}
					}
				}
				else
				{
					using (PerformanceCounter counter = new PerformanceCounter(_category, _name, false))
					{
						counter.IncrementBy(_total / 10000); // metric is in milliseconds
					}
				}
			}
			catch
			{
			}
		}
	}
}
