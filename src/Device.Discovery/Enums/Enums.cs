/*
 * Status values carried by discovery status events, and the types DeviceDiscoveryManager selects a
 * factory by; Usb has no factory.
 */
namespace Talvedex.Device.Discovery.Enums
{
    public class Enums
    {
        public enum DeviceDiscoveryStatus : int
        {
            InProgress,
            Complete
        }
        
        /// <summary>
        /// Defines the discovery mechanism
        /// </summary>
        public enum DiscoveryType : int
        {
            Emulated = 0,
            Network = 1,
            Serial = 2,
            Usb = 3
        }
    }
}
