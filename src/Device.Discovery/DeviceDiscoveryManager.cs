using Talvedex.Device.Discovery.Enums;
using System;

namespace Talvedex.Device.Discovery
{
    public class DeviceDiscoveryManager
    {
        public DeviceDiscoveryFactory CreateFactory(Enums.Enums.DiscoveryType discoveryType)
        {
            DeviceDiscoveryFactory communicationFactory = null;
            switch(discoveryType)
            {
                case Enums.Enums.DiscoveryType.Emulated:
                    communicationFactory = new EmulatedControllerDeviceDiscoveryFactory();
                    break;
                case Enums.Enums.DiscoveryType.Network:
                    communicationFactory = new ControllerDeviceDiscoveryFactory();
                    break;
                case Enums.Enums.DiscoveryType.Serial:
                    communicationFactory = new SerialControllerDeviceDiscoveryFactory();
                    break;
                case Enums.Enums.DiscoveryType.Usb:
                    throw new NotSupportedException(string.Format("{0} discovery type not currently supported", discoveryType));
            }

            return communicationFactory;
        }

        public DeviceDiscovery CreateDeviceDiscovery(DeviceDiscoveryFactory deviceDiscoveryFactory)
        {
            return deviceDiscoveryFactory.GetDeviceDiscovery();
        }
    }
}
