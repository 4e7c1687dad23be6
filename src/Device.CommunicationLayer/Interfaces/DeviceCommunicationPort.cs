
namespace Talvedex.Device.CommunicationLayer
{
    /// <summary>
    /// Base of the ethernet and serial ports. Both subclasses copy Timeout into their socket or
    /// serial port only when opening, so changing it afterwards does not affect an open port.
    /// </summary>
    public abstract class DeviceCommunicationPort
    {
        /// <summary>
        /// The address of the port: a local IP address for ethernet, a port name for serial
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// How long ReceiveMessage waits for a message, in milliseconds
        /// </summary>
        public int Timeout { get; set; } = 1000;

        /// <summary>
        /// Opens the port, allowed to broadcast where the medium can
        /// </summary>
        public abstract void Open(bool broadcast);

        /// <summary>
        /// Sends the message, then waits responseDelay milliseconds so that the device can answer
        /// </summary>
        public abstract void SendMessage(string message, int responseDelay);

        /// <summary>
        /// Returns the next message received, or null when none came: within Timeout when waitForMessage is set, else at once
        /// </summary>
        public abstract string ReceiveMessage(bool waitForMessage);

        /// <summary>
        /// Closes the port; does nothing when it is not open
        /// </summary>
        public abstract void Close();
    }
}
