/*
 * Chooses how domain objects become serializable DTOs and how DTOs are read back from files,
 * dispatching on ObjectType. Control station devices go to EngravingDtoProvider, and color
 * swatches go to ColorSwatchSerializableDtoProvider in both directions.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects.Serialization
{
    public class SerializableDTOProvider
    {
        /// <summary>
        /// The first object's ObjectType decides the conversion for the whole sequence, so mixed
        /// input is treated as that type. A null or empty input throws ArgumentException, and an
        /// unlisted type returns an empty list.
        /// </summary>
        public static IEnumerable<ISerializableDTOForDomainObject> GetSerializableDTOs(IEnumerable<IDomainObject> domainObjects)
        {
            IList<ISerializableDTOForDomainObject> exportables = new List<ISerializableDTOForDomainObject>();
            if (domainObjects != null && domainObjects.Any())
            {
                ObjectType objectType = domainObjects.First().ObjectType;
                switch (objectType)
                {
                    case ObjectType.ControlStationDevice:
                        exportables = GetPersonalizedSerializableDTOs(domainObjects);
                        break;
                    case ObjectType.ColorSwatchTemplate:
                        // Every object is converted, so an object that is not a swatch adds a null
                        // entry.
                        domainObjects.ForEach(ido => exportables.Add(ColorSwatchSerializableDtoProvider.GetSerializableDTO(ido)));
                        break;

                    default:
                        break;
                }
            }
            else
            {
                throw new ArgumentException("No domain objects to export");
            }

            return exportables;
        }

        /// <summary>
        /// Devices are filtered here on personalization support. EngravingDtoProvider repeats that
        /// check and also requires the device to be orderable for engraving, so a device may add no
        /// row. A null or empty input returns an empty list.
        /// </summary>
        public static IList<ISerializableDTOForDomainObject> GetPersonalizedSerializableDTOs(IEnumerable<IDomainObject> domainObjects)
        {
            List<ISerializableDTOForDomainObject> exportables = new List<ISerializableDTOForDomainObject>();
            if (domainObjects != null && domainObjects.Any())
            {
                domainObjects.OfType<ControlStationDevice>().Where(csd => csd.DeviceClassType.IsStandardPersonalizationSupported()).ForEach(controlStationDevice =>
                {
                    IEnumerable<EngravedCSVSerializableDTO> engravedDTOs = EngravingDtoProvider.GetPersonalizedButtonKitSerializableDTOs(controlStationDevice);

                    if (engravedDTOs != null && engravedDTOs.Any())
                    {
                        exportables.AddRange(engravedDTOs);
                    }
                });
            }

            return exportables;
        }

        #region DeSerailization
        /// <summary>
        /// Only ColorSwatchTemplate is read; every other type returns an empty list without
        /// touching the file or the deserializer.
        /// </summary>
        internal static async Task<IEnumerable<ISerializableDTOForDomainObject>> GetDeSerializableDTOFromFile(ObjectType objectTypeToDeSerialize, string sourceFileName, IDomainObjectDeSerializer deSerializer)
        {
            IEnumerable<ISerializableDTOForDomainObject> domainObjects = new List<ISerializableDTOForDomainObject>();

            switch (objectTypeToDeSerialize)
            {
                case ObjectType.ColorSwatchTemplate:
                    domainObjects = await ColorSwatchSerializableDtoProvider.GetDeSerializableDTOFromFile(sourceFileName, deSerializer);
                    break;
            }

            return domainObjects;
        }
        #endregion
    }
}
