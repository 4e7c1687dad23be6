/*
 * Factory supplying the emulated discovery, which reports fixed devices without any hardware.
 */
namespace Talvedex.Device.Discovery
{
    public class EmulatedControllerDeviceDiscoveryFactory : DeviceDiscoveryFactory
    {
        public override DeviceDiscovery GetDeviceDiscovery()
        {
            return new EmulatedControllerDeviceDiscovery();
        }
    }
}
