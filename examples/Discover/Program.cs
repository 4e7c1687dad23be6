/*
 * Command-line example that runs one device discovery and prints what it reports. Main turns the
 * single argument into a discovery type, asks DeviceDiscoveryManager for the matching factory and
 * then for a DeviceDiscovery built from it, hooks the status and device events to console output,
 * and calls Discover. Exit code 0 means the discovery ran, 1 means the type was refused, and 2
 * means the argument was missing or did not parse.
 */
using System;

namespace Talvedex.Device.Discovery.Examples
{
    internal class Program
    {
        // usage: dotnet run --project examples/Discover -- <Emulated|Network|Serial|Usb>
        private static int Main(string[] args)
        {
            // Parsing ignores case, so "network" works, and Enum.TryParse also accepts numeric
            // strings such as "0".
            if (args.Length != 1 || !Enum.TryParse(args[0], true, out Enums.Enums.DiscoveryType discoveryType))
            {
                Console.WriteLine("usage: Discover <Emulated|Network|Serial|Usb>");
                return 2;
            }

            try
            {
                DeviceDiscoveryManager deviceDiscoveryManager = new DeviceDiscoveryManager();
                DeviceDiscoveryFactory deviceDiscoveryFactory = deviceDiscoveryManager.CreateFactory(discoveryType);
                DeviceDiscovery deviceDiscovery = deviceDiscoveryManager.CreateDeviceDiscovery(deviceDiscoveryFactory);

                // Handlers are attached before Discover so that the first status change is caught.
                deviceDiscovery.DiscoveryStatusChanged += (sender, e) => Console.WriteLine("Discovery status: " + e.DiscoveryStatus);
                deviceDiscovery.DeviceFound += (sender, e) => PrintDevice(e.DeviceInfo);
                deviceDiscovery.Discover();
                return 0;
            }
            catch (NotSupportedException ex)
            {
                // CreateFactory refuses Usb this way; any other exception is not caught here.
                Console.WriteLine(ex.Message);
                return 1;
            }
        }

        #region "Private Methods"
        private static void PrintDevice(IDeviceInfo deviceInfo)
        {
            Console.WriteLine("Device found: Manufacturer {0}, Model {1}, SerialNumber {2}", deviceInfo.Manufacturer, deviceInfo.Model, deviceInfo.SerialNumber);
            if (deviceInfo is ControllerDeviceInfo controllerDeviceInfo)
            {
                Console.WriteLine("    MACAddress {0}, IPAddress {1}", controllerDeviceInfo.MACAddress, controllerDeviceInfo.IPAddress);
            }
            if (deviceInfo is SerialDeviceInfo serialDeviceInfo)
            {
                Console.WriteLine("    ComportName {0}", serialDeviceInfo.ComportName);
            }
        }
        #endregion
    }
}
