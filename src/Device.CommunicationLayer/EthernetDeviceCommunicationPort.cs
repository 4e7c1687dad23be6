/*
 * Sends ASCII text in UDP datagrams to the broadcast address and reads replies back as ASCII
 * strings. Set RemotePortNumber and call Configure first, because it builds the endpoint that
 * SendMessage uses. For the Discovery type, Configure also binds a listener on RemotePortNumber of
 * every local address. Open instead binds a client to Address and LocalPortNumber.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Talvedex.Device.CommunicationLayer
{
    public class EthernetDeviceCommunicationPort : DeviceCommunicationPort
    {
        private UdpClient _udpClient;
        private IPEndPoint _remoteEndPoint;

        public enum PortAddressType : int
        {
            /// <summary>
            /// Receives on RemotePortNumber of every local address, where devices answer
            /// </summary>
            Discovery,
            /// <summary>
            /// Sends from Address and LocalPortNumber to the broadcast address at RemotePortNumber
            /// </summary>
            Udp
        }

        public PortAddressType PortType { get; set; }

        public int LocalPortNumber { get; set; }

        public int RemotePortNumber { get; set; }

        public bool IsOpen
        {
            get { return _udpClient != null; }
        }

        public void Configure()
        {
            _remoteEndPoint = new IPEndPoint(IPAddress.Broadcast, RemotePortNumber);
            if (PortType == PortAddressType.Discovery)
            {
                _udpClient = new UdpClient(RemotePortNumber);
                // Timeout is copied here, so changing it later has no effect on this client.
                _udpClient.Client.ReceiveTimeout = Timeout;
            }
        }

        public override void Open(bool broadcast)
        {
            // IPAddress.Parse throws FormatException when Address is not an IP literal.
            _udpClient = new UdpClient(new IPEndPoint(IPAddress.Parse(Address), LocalPortNumber));
            _udpClient.EnableBroadcast = broadcast;
            _udpClient.Client.ReceiveTimeout = Timeout;
        }

        public override void SendMessage(string message, int responseDelay)
        {
            byte[] datagram = Encoding.ASCII.GetBytes(message);
            _udpClient.Send(datagram, datagram.Length, _remoteEndPoint);
            // This blocks the calling thread for responseDelay milliseconds.
            Thread.Sleep(responseDelay);
        }

        public override string ReceiveMessage(bool waitForMessage)
        {
            IPEndPoint sender = null;
            try
            {
                // Without waitForMessage, it reads only when a datagram is already queued, so it
                // returns null at once instead of blocking.
                if (waitForMessage || _udpClient.Available > 0)
                {
                    return Encoding.ASCII.GetString(_udpClient.Receive(ref sender));
                }
            }
            catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut)
            {
            }

            // A receive timeout yields null; other socket errors propagate.
            return null;
        }

        public override void Close()
        {
            _udpClient?.Close();
            // Clearing the field makes IsOpen false and makes a second Close do nothing.
            _udpClient = null;
        }
    }
}
