/*
 * Event data for DiscoveryStatusChanged, telling whether a discovery run is in progress or
 * complete.
 */
using System;

namespace Talvedex.Device.Discovery
{
    public class DeviceDiscoveryStatusChangedEventArgs : EventArgs
    {
        public DeviceDiscoveryStatusChangedEventArgs(Enums.Enums.DeviceDiscoveryStatus discoveryStatus)
        {
            DiscoveryStatus = discoveryStatus;
        }
        
        public Enums.Enums.DeviceDiscoveryStatus DiscoveryStatus { get; set; }
    }
}
