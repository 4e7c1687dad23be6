/*
 * Holds a network controller's identity plus its MAC and IP address, both reformatted from raw
 * reply text when the object is constructed.
 */
using Talvedex.Device.Discovery.Utils;

namespace Talvedex.Device.Discovery
{
    public class ControllerDeviceInfo : DeviceInfoBase
    {
        public ControllerDeviceInfo(string manufacturer, string model, int serialNumber, string macAddress, string ipAddress) 
            : base(manufacturer, model, serialNumber)
        {
            MACAddress = FormatMACAddress(macAddress);
            IPAddress = Utils.Utils.FormatToIpAddress(ipAddress);
        }

        public string MACAddress { get; set; }
        public string IPAddress { get; set; }

        #region "Private Methods"
        // MAC address is supplied as a plain hex string and requires formatting with :
        private string FormatMACAddress(string macAddress)
        {
            string formattedMacAddress = string.Empty;

            // Joins each pair of characters with a colon, e.g. "001122AABBCC" becomes
            // "00:11:22:AA:BB:CC"; an odd length or an empty string makes Substring throw.
            for (int x = 0; x < macAddress.Length; x += 2)
            {
                formattedMacAddress = formattedMacAddress + macAddress.Substring(x, 2) + ":";
            }

            return formattedMacAddress.Substring(0, formattedMacAddress.Length - 1);
        }
        #endregion
    }
}
