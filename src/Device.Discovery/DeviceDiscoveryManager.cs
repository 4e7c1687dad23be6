/*
 * Picks the discovery factory for a discovery type and asks it for a DeviceDiscovery, which
 * callers then subscribe to and run with Discover.
 */
using Talvedex.Device.Discovery.Enums;
using System;

namespace Talvedex.Device.Discovery
{
    public class DeviceDiscoveryManager
    {
        /// <summary>
        /// Usb throws NotSupportedException; a value outside the enum matches no case and returns
        /// null, which then makes CreateDeviceDiscovery throw NullReferenceException.
        /// </summary>
        public DeviceDiscoveryFactory CreateFactory(Enums.Enums.DiscoveryType discoveryType)
        {
            DeviceDiscoveryFactory deviceDiscoveryFactory = null;
            switch(discoveryType)
            {
                case Enums.Enums.DiscoveryType.Emulated:
                    deviceDiscoveryFactory = new EmulatedControllerDeviceDiscoveryFactory();
                    break;
                case Enums.Enums.DiscoveryType.Network:
                    deviceDiscoveryFactory = new ControllerDeviceDiscoveryFactory();
                    break;
                case Enums.Enums.DiscoveryType.Serial:
                    deviceDiscoveryFactory = new SerialControllerDeviceDiscoveryFactory();
                    break;
                case Enums.Enums.DiscoveryType.Usb:
                    throw new NotSupportedException(string.Format("{0} discovery type not currently supported", discoveryType));
            }

            return deviceDiscoveryFactory;
        }

        public DeviceDiscovery CreateDeviceDiscovery(DeviceDiscoveryFactory deviceDiscoveryFactory)
        {
            return deviceDiscoveryFactory.GetDeviceDiscovery();
        }
    }
}
