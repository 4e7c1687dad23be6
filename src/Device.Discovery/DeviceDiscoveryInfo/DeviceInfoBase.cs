/*
 * Plain holder for manufacturer, model and serial number; the internal constructor lets only this
 * assembly create one directly.
 */
namespace Talvedex.Device.Discovery
{
    public class DeviceInfoBase : IDeviceInfo
    {
        internal DeviceInfoBase(string manufacturer, string model, int serialNumber)
        {
            Manufacturer = manufacturer;
            Model = model;
            SerialNumber = serialNumber;
        }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public int SerialNumber { get; set; }
    }
}
