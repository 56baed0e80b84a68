/*
 * Lists the PC's serial port names in numeric order rather than plain string order. Each name
 * loses its first three characters, and a one-digit remainder gets a leading zero so it sorts as
 * two digits. The list is sorted, and the zero is dropped again when "COM" is put back in front.
 * For example COM10, COM2 and COM1 become "10", "02" and "01", sort to "01", "02", "10", and come
 * back as COM1, COM2, COM10.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace SerialPortExtensions
{
    class SerialPortDiscovery
    {
        public List<string> GetListOfAvailableComPortNames()
        {
            List<string> ListOfAvailableComPortNames = new List<string>();

            /* ******************************* */
            /* Prepending 0 and sorting logic  */
            /* ******************************* */

            List<string> listOfNormalizedComPortNames = new List<string>();
            List<string> comPortNames = SerialPort.GetPortNames().ToList();

            foreach (var port in comPortNames)
            {
                int prefixLength = "COM".Length;
                // Names of three characters or fewer give a suffix length of zero or less and are
                // left out of the result.
                int suffixLength = port.Length - "COM".Length;

                if (suffixLength > 0)
                {
                    string suffixString = port.Substring(prefixLength, suffixLength);

                    // Prepending logic for port suffix
                    if (suffixLength == 1)
                    {
                        suffixString = suffixString.PadLeft(2, '0');
                    }

                    listOfNormalizedComPortNames.Add(suffixString);
                }
            }

            listOfNormalizedComPortNames.Sort((a, b) => a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.Compare(a, b));

            // Generate list of original com name with prepending logic and sorting logic (**Assumption: All names have have "COM" prefix and do not have lowercase letters)
            foreach (var comPortNumberString in listOfNormalizedComPortNames)
            {
                if (comPortNumberString.Length >= 2 && comPortNumberString[0] == '0')
                {
                    // Only a zero added by the padding above is removed here; for a padded
                    // two-character suffix such as "05" this keeps just the second character.
                    ListOfAvailableComPortNames.Add("COM" + comPortNumberString[1]);
                }
                else
                {
                    ListOfAvailableComPortNames.Add("COM" + comPortNumberString);
                }
            }

            /* ************************************ */
            /* End of Prepending 0 and sorting logic*/
            /* ************************************ */

            return ListOfAvailableComPortNames;
        }
    }
}
