using System.Diagnostics;

namespace CalleFen.Platform.StorageServer.Performance
{
    /// <summary>
    /// Represents an integer counter that stores an integer value
    /// </summary>
    sealed class IntegerCounter : ICounter
    {
        private const int CounterScale = 100;
        private const string BaseSuffix = " Base";

        private string _category;
        private string _name;

        private long _total;
        /// <summary>
        /// _started is a nesting depth: each Start adds one, and each matching Stop removes one and
        /// counts one occurrence.
        /// </summary>
        private int _started;

        /// <summary>
        /// Initializes a new instance of the IntegerCounter class
        /// </summary>
        /// <param name="category">The performance counter category</param>
        /// <param name="name">The performance counter name</param>
        public IntegerCounter(string category, string name)
        {
            _category = category;
            _name = name;

            Reset();
        }

        /// <summary>
        /// Gets or sets the total count of occurrences since the last initialization
        /// </summary>
        public long Total
        {
            get { return _total; }
            set { _total = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this counter is started
        /// </summary>
        /// <returns>True if started; otherwise, false</returns>
        public bool IsStarted
        {
            get { return _started > 0; }
        }

        /// <summary>
        /// Resets the counter state
        /// </summary>
        public void Reset()
        {
            _total = 0;
            _started = 0;
        }

        /// <summary>
        /// Notifies the counter that the timed event starts just now
        /// </summary>
        public void Start()
        {
            _started++;
        }

        /// <summary>
        /// Notifies the counter that the timed event stops just now
        /// </summary>
        public void Stop()
        {
            // A Stop with no pending Start is ignored, so Total never counts unmatched stops and
            // depth never goes negative.
            if (_started > 0)
            {
                _total++;
                _started--;
            }
        }

        /// <summary>
        /// Updates the performance counter with the counter data
        /// </summary>
        /// <param name="baseCounter">The base counter to calculate the timed event percentage from</param>
        /// <remarks>We do not reset the counter just after updating the performance counter's value,
        /// because there may be several performance counters upon one counter. For example,
        /// ReadStoragePerSecond and ReadStorageAveragePerSecond are both connected to the read counter,
        /// although the latter depends upon the RequestPerCounter base counter as well.</remarks>
        public void Update(ICounter baseCounter)
        {
            try
            {
                if (baseCounter != null)
                {
                    // With a zero base total nothing is written, which also avoids division by
                    // zero below.
                    if (baseCounter.Total > 0)
                    {
                        using (PerformanceCounter counterBase = new PerformanceCounter(_category, _name + BaseSuffix, false))
                        {
                            // The base grows by 100 on every update and the value by the scaled
                            // ratio, so value over base reads as a percentage. For example, total
                            // 25 over base total 200 adds 100*25/200 = 12, and integer division
                            // drops any fraction.
                            counterBase.IncrementBy(CounterScale);
                        }
                        using (PerformanceCounter counterPercentage = new PerformanceCounter(_category, _name, false))
                        {
                            counterPercentage.IncrementBy(CounterScale * _total / baseCounter.Total);
                        }
                    }
                }
                else
                {
                    using (PerformanceCounter counterRate = new PerformanceCounter(_category, _name, false))
                    {
                        // Without a base counter, the raw occurrence total is added as-is.
                        counterRate.IncrementBy(_total);
                    }
                }
            }
            catch
            {
                // just swallow any exceptions
            }
        }
    }
}
