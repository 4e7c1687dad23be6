/*
 * Maps a communication medium to its port factory, then asks that factory for a port.
 */
using Talvedex.Device.CommunicationLayer.Enums;

namespace Talvedex.Device.CommunicationLayer
{
    public class DeviceCommunicationPortManager
    {
        public DeviceCommunicationPortFactory CreateFactory(Enums.Enums.CommunicationMedium communicationMedium)
        {
            // Only Ethernet is matched, so any other medium value returns null.
            DeviceCommunicationPortFactory deviceCommunicationPortFactory = null;
            switch(communicationMedium)
            {
                case Enums.Enums.CommunicationMedium.Ethernet:
                    deviceCommunicationPortFactory = new EthernetDeviceCommunicationPortFactory();
                    break;
            }

            return deviceCommunicationPortFactory;
        }

        public DeviceCommunicationPort CreateDeviceCommunicationPort(DeviceCommunicationPortFactory deviceCommunicationPortFactory)
        {
            // With the Ethernet factory, each call returns a new port that is not yet configured
            // or opened.
            return deviceCommunicationPortFactory.GetDeviceCommunicationPort();
        }
    }
}
