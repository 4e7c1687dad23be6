// Stand-in for Talvedex controllers, for stubs/with-controllers.sh: not a device, only what the discovery talks to.
// network MODEL,SERIAL,MACHEX ...: answers each search datagram on UDP 30311 with one datagram a controller to UDP 30310.
// serial MODEL,FIRMWARE,SERIAL|silent|busy ...: a pseudo-terminal each at /dev/ttyUSBn, a controller answering vr and ES,
// or silent; a busy port leads to /dev/null, which refuses to be opened as a serial port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace Talvedex.Device.ControllerStandIn
{
    internal class Program
    {
        private const int DiscoveryPortNumber = 30310;
        private const int BroadcastPortNumber = 30311;
        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;

        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int grantpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlockpt(int fd);

        [DllImport("libc")]
        private static extern IntPtr ptsname(int fd);

        private static void Main(string[] args)
        {
            string[] controllers = args.Skip(1).ToArray();
            if (args[0] == "network")
            {
                PlayNetworkControllers(controllers);
            }
            else
            {
                PlaySerialControllers(controllers);
            }
        }

        #region "Private Methods"
        private static void PlayNetworkControllers(string[] controllers)
        {
            UdpClient listener = new UdpClient(BroadcastPortNumber);
            Console.WriteLine("ready");
            while (true)
            {
                IPEndPoint sender = null;
                listener.Receive(ref sender);

                // the local address that answers the sender is the controller's own
                using UdpClient reply = new UdpClient();
                reply.Connect(sender.Address, DiscoveryPortNumber);
                string ipHex = Convert.ToHexString(((IPEndPoint)reply.Client.LocalEndPoint).Address.GetAddressBytes());
                foreach (string controller in controllers)
                {
                    byte[] datagram = Encoding.ASCII.GetBytes("Talvedex," + controller + "," + ipHex);
                    reply.Send(datagram, datagram.Length);
                }
            }
        }

        private static void PlaySerialControllers(string[] controllers)
        {
            List<FileStream> slaves = new List<FileStream>();
            for (int n = 0; n < controllers.Length; n++)
            {
                string portName = "/dev/ttyUSB" + n;
                if (controllers[n] == "busy")
                {
                    File.CreateSymbolicLink(portName, "/dev/null");
                    Console.WriteLine(portName);
                    continue;
                }

                int master = posix_openpt(O_RDWR | O_NOCTTY);
                if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                {
                    throw new IOException("no pseudo-terminal: error " + Marshal.GetLastWin32Error());
                }
                string slave = Marshal.PtrToStringAnsi(ptsname(master));

                // held open, so that the master never reads EIO when the discovery closes the port
                slaves.Add(File.Open(slave, FileMode.Open, FileAccess.ReadWrite));
                File.CreateSymbolicLink(portName, slave);
                Console.WriteLine(portName);

                if (controllers[n] != "silent")
                {
                    string[] controller = controllers[n].Split(',');
                    new Thread(() => AnswerCommands(master, controller)).Start();
                }
            }
            Console.WriteLine("ready");
            Thread.Sleep(Timeout.Infinite);
        }

        // echoes each command ended by a carriage return, answers it, then shows the > prompt
        private static void AnswerCommands(int master, string[] controller)
        {
            FileStream stream = new FileStream(new SafeFileHandle((IntPtr)master, true), FileAccess.ReadWrite, 0);
            string command = string.Empty;
            int character;
            while ((character = stream.ReadByte()) >= 0)
            {
                if (character != '\r')
                {
                    command += (char)character;
                    continue;
                }

                string answer = string.Empty;
                if (command == "vr")
                {
                    answer = (controller[0] + " " + controller[1]).TrimEnd();
                }
                else if (command == "ES")
                {
                    answer = " Serial number " + controller[2];
                }
                stream.Write(Encoding.ASCII.GetBytes(command + "\r" + answer + "\r\n>"));
                command = string.Empty;
            }
        }
        #endregion
    }
}
