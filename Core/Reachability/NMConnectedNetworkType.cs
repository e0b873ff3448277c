namespace QuasaDex.Network.Core.Reachability
{
    /// <summary>
    /// How the device is connected; a higher value is a better connection.
    /// </summary>
    public enum NMConnectedNetworkType
    {
        None,
        Mobile,
        Wifi
    }
}
