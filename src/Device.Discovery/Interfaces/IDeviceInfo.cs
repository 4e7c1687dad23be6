/*
 * Read-only identity that discovered devices expose: manufacturer, model, serial number.
 */
namespace Talvedex.Device.Discovery
{
    public interface IDeviceInfo
    {
        string Manufacturer { get; }

        string Model { get; }

        int SerialNumber { get; }
    }
}
