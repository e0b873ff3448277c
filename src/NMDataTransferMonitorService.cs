using QuasaDex.Network.Core.DataTransferMonitor;

namespace QuasaDex.Network.Droid
{
    /// <summary>
    /// Android implementation whose indicator hook does nothing; session counting is left to the
    /// base class.
    /// </summary>
    public class NMDataTransferMonitorService : NMAbstractDataTransferMonitorService
    {

        protected override void UpdateDataTransferIndicatorVisibility(bool visible)
        {
            // no-op as Android labels are deprecated/abandoned (without Google Play Services)
            //   and ref count is maintained during start/end session automatically
        }
    }
}
