/*
 * Turns a given name into the next numbered name of the same form. The constructor splits the name
 * into a text prefix (BaseName) and trailing digits (EndName), then replaces Name with the prefix
 * plus that number incremented by one. After construction Name already holds the new name, so
 * "LED1" becomes "LED2". ClipboardContext.NameCache keeps one of these per object type.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    /// <summary>
    /// Purpose: Maintains a name string, given to it by the calling GUI
    /// object. The NameCache has the ability to create new incremental names
    /// based on the value given to the NameCache ("LED1"-> Name = "LED1", BaseName ="LED",EndName="1") 
    /// and ObjectType( ObjectType is used to maintain separate NameCaches for each object type. 
    /// This is handled in the Control (external) class). 
    /// 
    /// Notes: #The GUI object is responsible for maintaining the ObjectType collection, controlling and 
    /// releasing this instance as appropriate.
    /// 
    /// </summary>
    public sealed class NameCache
    {
        /// <summary>
        /// Gets/Set the BaseName of the Cached Name Value. 
        /// </summary>
        public String BaseName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Set the numeral in the Cached Name Value.
        /// </summary>
        public String EndName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Set the Cached Name Value.
        /// </summary>
        public String Name
        {
            get;
            set;
        }

        public NameCache(string name)
        {
            Name = name;
            GenerateNextIncrementedName();
        }

        /// <summary>
        /// Returns the int value (if any) from the end of the string
        /// Return value: -1 for no numeric value. Else returns the numeric value.
        /// It also sets the EndName and BaseName values.
        /// </summary>
        private int GetEndNumericValueOfString()
        {
            int endNameVal = -1;
            // valueFound scans backwards from the end of Name and marks where the trailing digits
            // begin.
            int valueFound = Name.Length;

            while (valueFound > 0)
            {
                // The first non-digit seen from the right ends the digit run. For "LED1" the scan
                // stops at D, giving EndName "1" and BaseName "LED".
                if (!Char.IsNumber(Name, valueFound - 1))
                {
                    EndName = Name.Substring(valueFound);
                    BaseName = Name.Substring(0, valueFound);
                    valueFound = 0;
                }
                else
                {
                    // A name made only of digits reaches the first character here, so "42" gives
                    // an empty BaseName and EndName "42".
                    if (valueFound - 1 == 0)
                    {
                        EndName = Name.Substring(valueFound - 1);
                        BaseName = Name.Substring(0, valueFound - 1);
                        valueFound = 0;
                    }
                    else
                    {
                        valueFound--;
                    }
                }
            }
            // An empty EndName, as for a name without trailing digits, fails to parse and yields
            // -1.
            if (!Int32.TryParse(EndName, out endNameVal))
                endNameVal = -1;

            return endNameVal;
        }

        private void GenerateNextIncrementedName()
        {
            int endNameValue = GetEndNumericValueOfString();
            // Padding to the old digit count keeps leading zeros: "LED09" becomes "LED10" and
            // "A007" becomes "A008". "LED" has value -1 and no width, so it becomes "LED0".
            Name = BaseName + ((endNameValue + 1).ToString().PadLeft(EndName.Length, '0'));
        }
    }
}
