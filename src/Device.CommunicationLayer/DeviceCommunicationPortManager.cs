using Talvedex.Device.CommunicationLayer.Enums;

namespace Talvedex.Device.CommunicationLayer
{
    public class DeviceCommunicationPortManager
    {
        public DeviceCommunicationPortFactory CreateFactory(Enums.Enums.CommunicationMedium communicationMedium)
        {
            DeviceCommunicationPortFactory communicationFactory = null;
            switch(communicationMedium)
            {
                case Enums.Enums.CommunicationMedium.Ethernet:
                    communicationFactory = new EthernetDeviceCommunicationPortFactory();
                    break;
            }

            return communicationFactory;
        }

        public DeviceCommunicationPort CreateDeviceCommunicationPort(DeviceCommunicationPortFactory deviceCommunicationPortFactory)
        {
            return deviceCommunicationPortFactory.GetDeviceCommunicationPort();
        }
    }
}
