/*
 * Device info for a controller found on a serial port, adding the port name; the constructor sets
 * the base properties a second time.
 */
namespace Talvedex.Device.Discovery
{
    public class SerialDeviceInfo : DeviceInfoBase
    {
        public SerialDeviceInfo(string manufacturer, string model, int serialNumber, string comPortName) 
            : base(manufacturer, model, serialNumber)
        {
            Manufacturer = manufacturer;
            Model = model;
            SerialNumber = serialNumber;
            ComportName = comPortName;
        }
        
        public string ComportName { get; set; }
    }
}
