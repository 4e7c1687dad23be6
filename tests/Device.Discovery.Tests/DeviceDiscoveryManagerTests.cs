using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Talvedex.Device.Discovery.Tests
{
    public class DeviceDiscoveryManagerTests
    {
        [Fact]
        public void EmulatedDiscoveryReportsTwoDevicesBetweenInProgressAndComplete()
        {
            // Emulated devices carry no network or serial details, so each line is only
            // manufacturer, model and serial number, such as Talvedex, TR-EC and 1000.
            Assert.Equal(new[] { "InProgress", "Talvedex TR-EC 1000", "Talvedex TR-EC 1001", "Complete" }, Discover(Enums.Enums.DiscoveryType.Emulated));
        }

        [Fact]
        public void UsbDiscoveryIsRefused()
        {
            // The type is refused in CreateFactory, before any discovery object exists.
            NotSupportedException ex = Assert.Throws<NotSupportedException>(() => new DeviceDiscoveryManager().CreateFactory(Enums.Enums.DiscoveryType.Usb));
            Assert.Equal("Usb discovery type not currently supported", ex.Message);
        }

        [Fact]
        public void NetworkDiscoveryReportsTheControllersButNotTheBootOrMalformedOnes()
        {
            string standInAddress = RequireControllerStandIn();

            Assert.Equal(new[]
            {
                "InProgress",
                "Talvedex TR-EC2000 2001 00:11:22:33:44:A1 " + standInAddress,
                "Talvedex TR-EC2000 2002 00:11:22:33:44:A2 " + standInAddress,
                "Complete"
            }, Discover(Enums.Enums.DiscoveryType.Network));
        }

        [Fact]
        public void SerialDiscoveryReportsEachControllerWithItsPortAndSkipsTheSilentAndBusyPorts()
        {
            RequireControllerStandIn();

            // ttyUSB3 answers vr without a firmware version, ttyUSB4 answers ES with a serial number of three digits
            Assert.Equal(new[]
            {
                "Talvedex TR-EC3000 123 /dev/ttyUSB4",
                "Talvedex TR-EC3000 30001 /dev/ttyUSB0",
                "Talvedex TR-EC3000 30002 /dev/ttyUSB5",
                "Talvedex TR-EC3000 30003 /dev/ttyUSB3"
            }, Discover(Enums.Enums.DiscoveryType.Serial).OrderBy(device => device));
        }

        #region "Private Methods"
        // Network and serial discovery write to every interface and port listed: only inside stubs/with-controllers.sh
        private static string RequireControllerStandIn()
        {
            string standInAddress = Environment.GetEnvironmentVariable("TALVEDEX_CONTROLLERS");
            // Assert.Fail throws, so the return below runs only when the variable has a value.
            if (string.IsNullOrEmpty(standInAddress))
            {
                Assert.Fail("TALVEDEX_CONTROLLERS is not set: run the tests through stubs/with-controllers.sh");
            }

            return standInAddress;
        }

        private static List<string> Discover(Enums.Enums.DiscoveryType discoveryType)
        {
            DeviceDiscoveryManager deviceDiscoveryManager = new DeviceDiscoveryManager();
            // For Usb, CreateFactory throws here before any handler is attached.
            DeviceDiscovery deviceDiscovery = deviceDiscoveryManager.CreateDeviceDiscovery(deviceDiscoveryManager.CreateFactory(discoveryType));
            List<string> events = new List<string>();

            // Status values are recorded by their enum name, such as InProgress or Complete.
            deviceDiscovery.DiscoveryStatusChanged += (sender, e) => events.Add(e.DiscoveryStatus.ToString());
            deviceDiscovery.DeviceFound += (sender, e) =>
            {
                // The parts are joined with single spaces; network devices append MAC and IP, and
                // serial devices append the port name, to match the expected strings above.
                string device = e.DeviceInfo.Manufacturer + " " + e.DeviceInfo.Model + " " + e.DeviceInfo.SerialNumber;
                if (e.DeviceInfo is ControllerDeviceInfo controllerDeviceInfo)
                {
                    device += " " + controllerDeviceInfo.MACAddress + " " + controllerDeviceInfo.IPAddress;
                }
                if (e.DeviceInfo is SerialDeviceInfo serialDeviceInfo)
                {
                    device += " " + serialDeviceInfo.ComportName;
                }
                events.Add(device);
            };
            // Only events raised before Discover returns end up in the list.
            deviceDiscovery.Discover();
            return events;
        }
        #endregion
    }
}
