/*
 * Counts overlapping transfer sessions and calls the platform subclass only when the count crosses
 * the edge: once as it goes from 0 to 1, and once as it goes from 1 back to 0. One lock guards
 * both the counter and its read.
 */
namespace QuasaDex.Network.Core.DataTransferMonitor
{
    /// <summary>
    /// Counts open sessions under a lock, and shows the platform's indicator while any is open.
    /// </summary>
    public abstract class NMAbstractDataTransferMonitorService : INMDataTransferMonitorService
    {
        private readonly object _lock = new object();
        private int _activeSessionCount;

        public int ActiveSessionCount
        {
            get
            {
                lock (_lock)
                {
                    return _activeSessionCount;
                }
            }
        }

        public void StartSession()
        {
            lock (_lock)
            {
                // With one session already open, a second StartSession only raises the count to 2
                // and makes no indicator call.
                if (++_activeSessionCount == 1)
                {
                    UpdateDataTransferIndicatorVisibility(true);
                }
            }
        }

        public void EndSession()
        {
            lock (_lock)
            {
                // An EndSession with none open leaves the count at 0 and makes no call, so
                // unmatched ends never drive it negative.
                if (_activeSessionCount > 0 && --_activeSessionCount == 0)
                {
                    UpdateDataTransferIndicatorVisibility(false);
                }
            }
        }

        /// <summary>
        /// Runs with the lock held, so an override must not wait on another thread that calls into
        /// this monitor.
        /// </summary>
        protected abstract void UpdateDataTransferIndicatorVisibility(bool visible);
    }
}
