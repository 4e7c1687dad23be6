
/*
 * Base class each communication medium subclasses to create its port.
 */
namespace Talvedex.Device.CommunicationLayer
{
    public abstract class DeviceCommunicationPortFactory
    {
        public abstract DeviceCommunicationPort GetDeviceCommunicationPort();
    }
}
