using System;
using System.IO.Ports;
using System.Threading;

namespace Talvedex.Device.CommunicationLayer
{
    public class SerialDeviceCommunicationPort : DeviceCommunicationPort
    {
        /// <summary>
        /// Each reply ends with this prompt. ReadTo stops at it, so a reply without it waits until
        /// ReadTimeout.
        /// </summary>
        private const string Prompt = ">";
        private SerialPort _serialPort;

        /// <summary>
        /// Opens the serial port named by Address; a serial port talks to one device, so broadcast is not used
        /// </summary>
        public override void Open(bool broadcast)
        {
            // Only the name is given, so the System.IO.Ports defaults apply: 9600 baud, no parity,
            // 8 data bits and one stop bit.
            _serialPort = new SerialPort(Address);
            _serialPort.ReadTimeout = Timeout;
            _serialPort.Open();
        }

        /// <summary>
        /// Sends the message as a command, ended with a carriage return
        /// </summary>
        public override void SendMessage(string message, int responseDelay)
        {
            // The carriage return ends the command.
            _serialPort.Write(message + "\r");
            Thread.Sleep(responseDelay);
        }

        /// <summary>
        /// Reads the reply up to and including the device's prompt
        /// </summary>
        public override string ReceiveMessage(bool waitForMessage)
        {
            try
            {
                if (waitForMessage || _serialPort.BytesToRead > 0)
                {
                    // ReadTo drops the prompt, so it is appended again and callers see the whole
                    // reply ending in ">".
                    return _serialPort.ReadTo(Prompt) + Prompt;
                }
            }
            catch (TimeoutException)
            {
            }

            // Null when nothing was waiting, or when the prompt did not arrive within Timeout.
            return null;
        }

        public override void Close()
        {
            _serialPort?.Close();
            _serialPort = null;
        }
    }
}
