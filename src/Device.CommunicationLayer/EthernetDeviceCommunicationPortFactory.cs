
/*
 * Creates a new, unconfigured EthernetDeviceCommunicationPort on every call.
 */
namespace Talvedex.Device.CommunicationLayer
{
    public class EthernetDeviceCommunicationPortFactory : DeviceCommunicationPortFactory
    {
        public override DeviceCommunicationPort GetDeviceCommunicationPort()
        {
            return new EthernetDeviceCommunicationPort();
        }
    }
}
