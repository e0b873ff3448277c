namespace QuasaDex.Network.Core.DataTransferMonitor
{
    /// <summary>
    /// Counts the data transfers in progress.
    /// </summary>
    public interface INMDataTransferMonitorService
    {
        int ActiveSessionCount { get; }

        void StartSession();

        void EndSession();
    }
}
