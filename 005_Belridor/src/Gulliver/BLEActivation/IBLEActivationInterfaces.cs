/*
 * Contracts for the activation pipeline: adapters convert one object type to and from a message
 * and supply validators, the parser handles the text of one message, the generator handles a whole
 * delimited file, and the configurator offers export, import and merge.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CcxActivation;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.BLEActivation
{
    public interface IDOtoBleapDTOAdapter
    {
        BleapResponseDTO CreateDTOFromDomainObject(IEnumerable<IDomainObject> domainObjects);
        void UpdateDomainObjectFromBleapResponse(BleapResponseDTO bleapResponse);
        /// <summary>
        /// Adapters are chosen by comparing the name of this value with a message header, and the
        /// first match wins.
        /// </summary>
        MessageBodyType MessageBodyType { get; }
        IEnumerable<IBleapDataValidator> GetDataValidators();
    }

    public interface IBleapDataValidator
    {
        /// <summary>
        /// Receives every DTO of the import at once, so one validator can check rules across
        /// messages.
        /// </summary>
        BleapValidationResult Validate(IEnumerable<BleapResponseDTO> bleapResponse);
    }

    public interface IBleapConfigurationDataGenerator
    {
        string GetData(IEnumerable<BleapResponseDTO> bleapDtos);
        IEnumerable<BleapResponseDTO> GetBleapResponseDTOs(string bleapResponse);
    }

    public interface IBleapConfigurationDataParser
    {
        string GetData(BleapResponseDTO bleapDto);
        BleapResponseDTO GetBleapResponseDTO(string bleapResponse);
    }

    public interface IBleapDataConfigurator
    {
        void Export(string fileName, string password);
        string GetBleapData();
        void Import(string fileName);

        //Returns true if the device activation is successful.
        bool MergeData(string bleapResponse, bool throwErrorOnPartialDataImport = true);
        IList<IBleapActivatableObject> GetRecentlyActivatedDevices();
        IList<ActivatableObjectAnalyticsData> GetActivatableObjectAnalytics();
    }
}
