
namespace Talvedex.Device.CommunicationLayer.Enums
{
    public class Enums
    {
        /// <summary>
        /// Defines the medium a device communication port talks through
        /// </summary>
        public enum CommunicationMedium : int
        {
            /// <summary>
            /// Ethernet is set to zero, so a default CommunicationMedium is Ethernet.
            /// </summary>
            Ethernet = 0
        }
    }
}
