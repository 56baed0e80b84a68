/*
 * Holds the connection settings for one third-party HVAC vendor as an immutable value: every field
 * is readonly and set only by the constructor, and the properties just return them.
 * ManufacturerType is the one derived value; it reads the first supported model's DeviceInfo,
 * which looks the model up in the shared device manager, so the whole vendor is typed by that
 * single entry.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using ThirdPartyHVACControllerManufacturerType = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType;

namespace Belridor.Gulliver.DomainObjects
{
    //ThirdPartyHVACManufacturerSettings

    [BelridorLogging]
    public struct ThirdPartyHVACManufacturerSettings
    {
        #region private member
        private readonly ReadOnlyCollection<ThirdPartyHVACModelProperties> supportedModels;
        private readonly BaudRate baudRate;
        private readonly Parity parity;
        private readonly int maxUIdLength;
        private readonly bool isObsolete;
        #endregion
        #region public property
        public ReadOnlyCollection<ThirdPartyHVACModelProperties> SupportedModels
        {
            get 
            { 
                return supportedModels; 
            }
        }

        public ThirdPartyHVACControllerManufacturerType ManufacturerType
        {
            get
            {
                // With no supported models the result stays the enum's default value rather than
                // failing.
                ThirdPartyHVACControllerManufacturerType type = default(ThirdPartyHVACControllerManufacturerType);
                // A value made with default or a parameterless new holds a null collection, so
                // this check relies on the constructor having supplied one.
                if (SupportedModels.Count > 0)
                {
                      type = SupportedModels.First().DeviceInfo.ManufacturerType;
                }
                return type;
            }
        }

        public int MaxUIdLength
        {
            get
            {
                return maxUIdLength;
            }
        }

        public BaudRate BaudRate
        {
            get
            {
                return baudRate; 
            }
        }

        public Parity Parity
        {
            get 
            {
                return parity; 
            }
        }
        
        public bool IsObsolete
        {
            get
            {
                return isObsolete;
            }
        }
        #endregion
        #region ctor
        /// <summary>
        /// Keeps the caller's collection reference as is and checks none of the arguments, so the
        /// ID length and serial values are stored exactly as passed.
        /// </summary>
        public ThirdPartyHVACManufacturerSettings(ReadOnlyCollection<ThirdPartyHVACModelProperties> supportedModels, int maxUniqueIdLength,BaudRate baudRate, Parity parity, bool  isObsolete)
        {
            this.supportedModels = supportedModels;
            this.maxUIdLength = maxUniqueIdLength;
            this.baudRate = baudRate;
            this.parity = parity;
            this.isObsolete = isObsolete;
        }
        #endregion
    }
}
