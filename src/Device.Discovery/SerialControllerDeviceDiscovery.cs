/*
 * Finds controllers on serial ports by writing BroadcastMessage ("vr") to each port name and, on
 * any non-empty reply, writing "ES" to read the serial number. One SerialDeviceCommunicationPort
 * object is reused for every port name, given a new address, opened and then closed each time.
 * PopulateControllerInfo strips line endings and prompt characters from both replies and builds a
 * SerialDeviceInfo, raised through DeviceFound. Unlike the network and emulated discoveries, this
 * Discover raises no status events.
 */
using Talvedex.Device.CommunicationLayer;
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Text.RegularExpressions;

namespace Talvedex.Device.Discovery
{
    internal class SerialControllerDeviceDiscovery : DeviceDiscovery
    {
        public SerialControllerDeviceDiscovery()
        {
            BroadcastMessage = "vr";
        }

        public override bool AutoDetectEnabled { get; set; }

        public sealed override string BroadcastMessage { get; set; }

        public override void Discover()
        {
            DeviceCommunicationPort deviceCommunicationPort = new SerialDeviceCommunicationPort();

            try
            {
                string[] portNames = SerialPort.GetPortNames();

                foreach(string portName in portNames)
                {
                    // a port that fails is skipped, so that the remaining ports are still scanned
                    try
                    {
                        deviceCommunicationPort.Address = portName;

                        deviceCommunicationPort.Open(false);
                        deviceCommunicationPort.SendMessage(BroadcastMessage, 50);

                        string response = deviceCommunicationPort.ReceiveMessage(true);
                        string serialNumber = null;                   

                        if(!string.IsNullOrEmpty(response))
                        {
                            deviceCommunicationPort.SendMessage("ES", 50);
                            serialNumber = deviceCommunicationPort.ReceiveMessage(true);

                            SerialDeviceInfo deviceInfo = PopulateControllerInfo(response, serialNumber, portName);
                            if(deviceInfo != null)
                            {
                                NotifyDeviceFound(deviceInfo);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        Trace.WriteLine(ex.Message);
                    }

                    // Runs after both a success and a traced failure, so the shared port is closed
                    // before its Address changes for the next name.
                    deviceCommunicationPort.Close();
                }
            }
            catch(Exception ex)
            {
                deviceCommunicationPort.Close();
                Trace.WriteLine(ex.Message);
            }
        }

        private SerialDeviceInfo PopulateControllerInfo(string response, string serialNumber, string portName)
        {
            response = response.Replace("\r", string.Empty);
            response = response.Replace("\n", string.Empty);
            response = response.Replace(">", string.Empty);

            serialNumber = (serialNumber ?? string.Empty).Replace("\r", string.Empty);
            serialNumber = serialNumber.Replace("\n", string.Empty);
            serialNumber = serialNumber.Replace(">", string.Empty);
            // Keeps at most as many characters as DummySerialNumber (22), then drops every
            // non-digit, e.g. "ES Serial number 12345" gives "12345"; an empty, non-numeric or
            // too-large result leaves sn at 0.
            serialNumber = serialNumber.Substring(0, Math.Min(serialNumber.Length, DummySerialNumber.Length));
            serialNumber = Regex.Replace(serialNumber, @"\D+", string.Empty);

            int sn = 0;
            int.TryParse(serialNumber, out sn);

            // The model runs from the third character of the cleaned reply to the first space; a
            // cleaned reply shorter than two characters makes Substring throw, which Discover's
            // per-port catch traces.
            string model = response.Substring(2).Split(' ')[0];

            return new SerialDeviceInfo("Talvedex", model, sn, portName);
        }

        private const string DummySerialNumber = "ES Serial number NNNNN";
    }
}
