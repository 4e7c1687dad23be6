/*
 * Factory supplying the serial-port discovery for the Serial discovery type.
 */
namespace Talvedex.Device.Discovery
{
    public class SerialControllerDeviceDiscoveryFactory : DeviceDiscoveryFactory
    {
        public override DeviceDiscovery GetDeviceDiscovery()
        {
            return new SerialControllerDeviceDiscovery();
        }
    }
}
