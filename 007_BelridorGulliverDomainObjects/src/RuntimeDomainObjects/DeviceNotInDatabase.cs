/*
 * Holds identifying details of a device (name, name without area number, type, link number and
 * address, serial number and device class) as a plain data object whose only behaviour is storing
 * values. The constructor fills the name and type fields; the others start at null or zero until
 * set through their properties.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    [BelridorLogging]
    public class DeviceNotInDatabase
    {
        private string name;
        private string nameWithoutAreaNumber;
        private string type;
        private string linkNumberAndAddress;
        private int serialNumber;
        private int deviceClass;

        public DeviceNotInDatabase(string name, string nameWithoutAreaNumber, string type)
        {
            this.name = name;
            this.nameWithoutAreaNumber = nameWithoutAreaNumber;
            this.type = type;
        }

        #region Properties

        public string Name
        {
            get
            {
                return this.name;
            }

            // Setters assign only when the new value differs, so setting an equal value leaves the
            // field as it was. The same pattern holds for every settable property in this class.
            set
            {
                if (value != this.name)
                {
                    this.name = value;
                }
            }
        }

        public int SerialNumber
        {
            get
            {
                return this.serialNumber;
            }

            set
            {
                if (value != this.serialNumber)
                {
                    this.serialNumber = value;
                }
            }
        }

        public int DeviceClass
        {
            get
            {
                return this.deviceClass;
            }

            set
            {
                if (value != this.deviceClass)
                {
                    this.deviceClass = value;
                }
            }
        }

        public string NameWithoutAreaNumber
        {
            get
            {
                return this.nameWithoutAreaNumber;
            }

            set
            {
                if (value != this.nameWithoutAreaNumber)
                {
                    this.nameWithoutAreaNumber = value;
                }
            }
        }

        /// <summary>
        /// Type has no setter, so it keeps the value given to the constructor for the life of the
        /// object.
        /// </summary>
        public string Type
        {
            get
            {
                return this.type;
            }
        }

        public string LinkNumberAndAddress
        {
            get
            {
                return this.linkNumberAndAddress;
            }

            set
            {
                if (value != this.linkNumberAndAddress)
                {
                    this.linkNumberAndAddress = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Logger for this class, read from the shared
        /// BelridorLogging&lt;DeviceNotInDatabase&gt;.Log on each access rather than stored in a
        /// field here.
        /// </summary>
        private static ILogger<DeviceNotInDatabase> Log
        {
            get
            {
                return BelridorLogging<DeviceNotInDatabase>.Log;
            }
        }
    }
}
