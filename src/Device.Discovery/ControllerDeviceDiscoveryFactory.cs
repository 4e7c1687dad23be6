/*
 * Factory supplying the network discovery that DeviceDiscoveryManager uses for the Network type.
 */
namespace Talvedex.Device.Discovery
{
    public class ControllerDeviceDiscoveryFactory : DeviceDiscoveryFactory
    {
        public override DeviceDiscovery GetDeviceDiscovery()
        {
            return new ControllerDeviceDiscovery();
        }
    }
}
