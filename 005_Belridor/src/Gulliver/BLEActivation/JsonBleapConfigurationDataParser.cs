/*
 * Converts one activation message to and from a JSON string with Newtonsoft.Json and turns every
 * failure into a BleapException after logging it. Export serializes the DTO with default settings.
 * Import passes BleapJsonResponseConverter, so the message body is built as the concrete type that
 * its header names.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Newtonsoft.Json;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.BLEActivation
{
    [BelridorLogging]
    public class JsonBleapConfigurationDataParser : IBleapConfigurationDataParser
    {

        /// <summary>
        /// Any serialization failure is wrapped with its original exception message, not a
        /// localized text.
        /// </summary>
        public string GetData(BleapResponseDTO bleapDto)
        {
            try
            {
                return JsonConvert.SerializeObject(bleapDto);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error occurred while serializing bleap DTO for BLE activation file export from GUI");
                throw new BleapException(ex.Message, ex);
            }
        }

        public BleapResponseDTO GetBleapResponseDTO(string bleapResponse)
        {
            try
            {
                // The first matching catch wins. Malformed JSON, or JSON that does not fit the DTO
                // shape, maps to the format-not-supported text; every other error maps to the
                // general import error text. Both keep the cause as the inner exception.
                return JsonConvert.DeserializeObject<BleapResponseDTO>(bleapResponse, new BleapJsonResponseConverter());
            }
            catch (JsonSerializationException ex)
            {
                Log.LogError(ex, "Error occurred while de-serializing bleap DTO for BLE activation file import");
                throw new BleapException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ble_ActivationFileFormatNotSupported), ex);
            }
            catch (JsonReaderException ex)
            {
                Log.LogError(ex, "Error occurred while de-serializing bleap DTO for BLE activation file import");
                throw new BleapException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ble_ActivationFileFormatNotSupported), ex);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error occurred while de-serializing bleap DTO for BLE activation file import");
                throw new BleapException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ble_ActivationFileGeneralImportError), ex);
            }
        }

        private static ILogger<JsonBleapConfigurationDataParser> Log
        {
            get
            {
                return BelridorLogging<JsonBleapConfigurationDataParser>.Log;
            }
        }
    }
}
