/*
 * Stands in for real discovery: Discover raises InProgress, reports two fixed devices with serial
 * numbers 1000 and 1001, then raises Complete, synchronously and with no I/O.
 */
using Talvedex.Device.Discovery.Enums;

namespace Talvedex.Device.Discovery
{
    internal class EmulatedControllerDeviceDiscovery : DeviceDiscovery
    {
        public override bool AutoDetectEnabled { get; set; }

        public override string BroadcastMessage { get; set; }

        public override void Discover()
        {
            NotifyDeviceDiscoveryStatusChanged(Enums.Enums.DeviceDiscoveryStatus.InProgress);

            IDeviceInfo deviceInfoBase = new DeviceInfoBase("Talvedex", "TR-EC", 1000);
            NotifyDeviceFound(deviceInfoBase);

            deviceInfoBase = new DeviceInfoBase("Talvedex", "TR-EC", 1001);
            NotifyDeviceFound(deviceInfoBase);

            NotifyDeviceDiscoveryStatusChanged(Enums.Enums.DeviceDiscoveryStatus.Complete);
        }
    }
}
