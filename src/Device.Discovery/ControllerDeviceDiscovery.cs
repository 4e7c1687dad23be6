/*
 * Finds network controllers by sending a search message out of each local IPv4, non-loopback
 * address over UDP and collecting replies on one separate discovery port. For each address
 * Discover opens a UDP port, sends BroadcastMessage, then reads from the discovery port until a
 * background timer thread stops the shared stopwatch. Each reply is parsed by
 * PopulateControllerInfo and raised through DeviceFound, with InProgress and Complete status
 * events around the scan. The stopwatch and reset event are shared with the timer thread, which
 * must signal before the receive loop checks the stopwatch.
 */
using Talvedex.Device.CommunicationLayer;
using Talvedex.Device.Discovery.Enums;
using Talvedex.Device.Discovery.Utils;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;

namespace Talvedex.Device.Discovery
{
    internal class ControllerDeviceDiscovery : DeviceDiscovery
    {
        /// <summary>
        /// Assigned anew by the timer thread on each start and read by Discover's receive loop;
        /// IsRunning turning false ends that loop.
        /// </summary>
        private Stopwatch _stopwatch;
        /// <summary>
        /// Set by the timer thread once _stopwatch is running; Discover waits on it and then resets
        /// it, so each address waits for its own timer.
        /// </summary>
        private ManualResetEvent _stopwatchStartedEvent = new ManualResetEvent(false);
        private const int DiscoveryPortNumber = 30310;
        private const int BroadcastPortNumber = 30311;
        private const int DefaultTimeout = 1000;
        private const int LocalPort = 0;

        internal ControllerDeviceDiscovery()
        {
            BroadcastMessage = "Talvedex Search";
        }

        public override bool AutoDetectEnabled { get; set; }

        public sealed override string BroadcastMessage { get; set; }

        public override void Discover()
        {
            EthernetDeviceCommunicationPort ethernetDeviceCommunicationPort = null;

            try
            {
                NotifyDeviceDiscoveryStatusChanged(Enums.Enums.DeviceDiscoveryStatus.InProgress);
                EthernetDeviceCommunicationPort ethernetDeviceCommunicationPortDiscovery = CreateEthernetDeviceCommunicationPort();
                ethernetDeviceCommunicationPortDiscovery.Timeout = DefaultTimeout;
                ethernetDeviceCommunicationPortDiscovery.PortType = EthernetDeviceCommunicationPort.PortAddressType.Discovery;
                ethernetDeviceCommunicationPortDiscovery.RemotePortNumber = DiscoveryPortNumber;
                ethernetDeviceCommunicationPortDiscovery.Configure();
                               
                foreach(NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (var address in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            if (IsIPAddress(address.Address.ToString()) == true)
                            {
                                // Don't send it to the loop back adapter
                                if (IPAddress.IsLoopback(address.Address) != true)
                                {
                                    Trace.WriteLine(address.Address);

                                    // A fresh UDP port per local address, bound to that address so
                                    // the search leaves through each interface in turn; it is
                                    // closed after that address's receive window.
                                    ethernetDeviceCommunicationPort = CreateEthernetDeviceCommunicationPort();
                                    ethernetDeviceCommunicationPort.Address = address.Address.ToString();
                                    ethernetDeviceCommunicationPort.Timeout = DefaultTimeout;
                                    ethernetDeviceCommunicationPort.PortType = EthernetDeviceCommunicationPort.PortAddressType.Udp;
                                    ethernetDeviceCommunicationPort.LocalPortNumber = LocalPort;
                                    ethernetDeviceCommunicationPort.RemotePortNumber = BroadcastPortNumber;
                                    ethernetDeviceCommunicationPort.Configure();

                                    

                                    if (ethernetDeviceCommunicationPort.IsOpen == false)
                                    {
                                        try
                                        {
                                            ethernetDeviceCommunicationPort.Open(true);
                                        }
                                        catch (System.Net.Sockets.SocketException ex)
                                        {
                                            Trace.WriteLine(ex.Message);
                                            // break leaves only this interface's address loop, so
                                            // its remaining addresses are skipped, no message or
                                            // timer runs, and the next interface is still tried.
                                            break;
                                        }                                        
                                    }

                                    ethernetDeviceCommunicationPort.SendMessage(BroadcastMessage, 50);

                                    StartDiscoveryTimer(DefaultTimeout);
                                    // Without this wait the loop below could read _stopwatch
                                    // before the timer thread assigns it, seeing null on the first
                                    // address or the stopped stopwatch from the previous one, and
                                    // end at once.
                                    _stopwatchStartedEvent.WaitOne();        // watch for timer set event
                                    _stopwatchStartedEvent.Reset();        // reset manual reset event

                                    // The stopwatch is checked only between receives, so the
                                    // window closes after the first ReceiveMessage that returns
                                    // once DefaultTimeout (1000 ms) has elapsed; null responses
                                    // are skipped.
                                    while (_stopwatch.IsRunning == true)
                                    {
                                        string response = ethernetDeviceCommunicationPortDiscovery.ReceiveMessage(true);
                                        if (response != null)
                                        {

                                            ControllerDeviceInfo controllerDeviceInfo = PopulateControllerInfo(response);

                                            if (controllerDeviceInfo != null)
                                            {
                                                NotifyDeviceFound(controllerDeviceInfo);
                                            }


                                        }
                                    }

                                    ethernetDeviceCommunicationPort.Close();



                                }
                            }
                        }
                    }
                }
                // On an exception the catch below only traces it, so Complete is not raised and
                // the discovery port is not closed on that path.
                NotifyDeviceDiscoveryStatusChanged(Enums.Enums.DeviceDiscoveryStatus.Complete);
                ethernetDeviceCommunicationPortDiscovery.Close();

            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Returns null unless the reply splits on commas into exactly five fields: manufacturer,
        /// model, serial number, MAC, hex IP; any parse failure inside the try is traced and also
        /// returns null.
        /// </summary>
        private ControllerDeviceInfo PopulateControllerInfo(string response)
        {
            string[] responseSplit;
            ControllerDeviceInfo controllerDeviceInfo = null;

            responseSplit = response.Split(new[] { ',' });
            if(responseSplit.Length == 5)
            {
                // Skip a malformed reply: a serial number, MAC address or ip address that doesn't convert
                try
                {
                    string ipAddress = Utils.Utils.FormatToIpAddress(responseSplit[4]);

                    // Skip any boot controllers
                    if(!responseSplit[1].Contains("BOOT")&&(ipAddress != "0.0.0.0"))
                    {
                        // Convert.ToInt32 throws on a non-numeric serial field, and the
                        // constructor reformats the raw MAC and IP fields, so bad values there
                        // land in the catch.
                        controllerDeviceInfo = new ControllerDeviceInfo(responseSplit[0], responseSplit[1], Convert.ToInt32(responseSplit[2]), responseSplit[3], responseSplit[4]);

                        Trace.WriteLine(controllerDeviceInfo.Manufacturer + " " + controllerDeviceInfo.Model + " " + controllerDeviceInfo.SerialNumber);
                    }               
                }
                catch(Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }

            return controllerDeviceInfo;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the manager returns any other port type.
        /// </summary>
        private EthernetDeviceCommunicationPort CreateEthernetDeviceCommunicationPort()
        {
            DeviceCommunicationPortManager deviceCommunicationPortManager = new DeviceCommunicationPortManager();

            DeviceCommunicationPortFactory deviceCommunicationPortFactory = deviceCommunicationPortManager.CreateFactory(Talvedex.Device.CommunicationLayer.Enums.Enums.CommunicationMedium.Ethernet);
            return (EthernetDeviceCommunicationPort)deviceCommunicationPortManager.CreateDeviceCommunicationPort(deviceCommunicationPortFactory);
        }

        private bool IsIPAddress(string ipAddress)
        {
            return IPAddress.TryParse(ipAddress, out _);
        }

        // use a separate timer loop check
        // used dedicated thread, otherwise it will block due to the receivemessage task
        private void StartDiscoveryTimer(double timerPreset = DefaultTimeout)
        {
            Thread thread = new Thread(DiscoveryTimerTask)
            {
                IsBackground = true
            };
            thread.Start(timerPreset);
        }

        /// <summary>
        /// Polls the stopwatch in a tight loop until ElapsedMilliseconds reaches timerPreset, 1000
        /// for DefaultTimeout, then stops and resets it, ending this loop and Discover's receive
        /// loop.
        /// </summary>
        private void DiscoveryTimerTask(object timerPreset)
        {
            _stopwatch = new Stopwatch();
            _stopwatch.Start();
            _stopwatchStartedEvent.Set();        // signal start of _stopwatch

            while (_stopwatch.IsRunning == true)
            {
                if (_stopwatch.ElapsedMilliseconds >= Convert.ToDouble(timerPreset))
                {
                    _stopwatch.Stop();
                    _stopwatch.Reset();
                }
            }
        }
    }
}
