using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

namespace Talvedex.Device.Discovery.Utils
{
    public static class Utils
    {
        /// <summary>
        /// Convert an array of strings to a string
        /// </summary>
        /// <param name="array">Array to be converted</param>
        /// <param name="separator">Separator used in the resulting string</param>
        /// <returns>Result string</returns>
        public static string ConvertStringArrayToString(string[] array, string separator = "")
        {
            // Appends the separator after every item, including the last. {"a","b"} with "." gives
            // "a.b.", and an empty array gives an empty string.
            StringBuilder stringBuilder = new StringBuilder();
            foreach (string item in array)
            {
                stringBuilder.Append(item);
                stringBuilder.Append(separator);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Gets the ip address from response
        /// </summary>
        /// <param name="ipAddress">The ip address as a hex string</param>
        /// <returns>The ip address</returns>
        public static string FormatToIpAddress(string ipAddress)
        {
            // remove null chars
            ipAddress = ipAddress.Replace("\0", string.Empty);

            // direct conversion from hex string to long using the AllowHexSpecifier
            ipAddress = new IPAddress(long.Parse(ipAddress, NumberStyles.AllowHexSpecifier)).ToString();

            string[] ipAddressSplit = ipAddress.Split(new[] { '.' });
            Array.Reverse(ipAddressSplit, 0, ipAddressSplit.Length);

            ipAddress = ConvertStringArrayToString(ipAddressSplit, ".");
            // Drops the trailing dot left by ConvertStringArrayToString.
            return ipAddress.Substring(0, ipAddress.Length - 1);
        }
    }
}
