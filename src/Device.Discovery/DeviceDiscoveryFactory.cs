/*
 * Abstract factory each discovery kind implements to hand out its DeviceDiscovery.
 */
namespace Talvedex.Device.Discovery
{
    public abstract class DeviceDiscoveryFactory
    {
        public abstract DeviceDiscovery GetDeviceDiscovery();
    }
}
