/*
 * Turns a sequence of activation messages into one text and back. GetData serializes each DTO with
 * the injected parser and joins the strings with the first delimiter. GetBleapResponseDTOs splits
 * the text on any of the delimiters, drops empty pieces and parses each piece in order. Both
 * directions report failures only as BleapException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.BLEActivation
{
    /// <summary>
    /// This class generates Bleap ConfigurationData for a List of Domain Objects.
    /// </summary>
    [BelridorLogging]
    public class StringFormattedJsonBleapConfigurationDataGenerator : IBleapConfigurationDataGenerator
    {
        private IBleapConfigurationDataParser parser;
        private string[] stringDelimiters;

        /// <summary>
        /// Export uses only delimiters[0], so an empty array makes GetData fail with a
        /// BleapException; import splits on every entry.
        /// </summary>
        public StringFormattedJsonBleapConfigurationDataGenerator(IBleapConfigurationDataParser bleapConfigurationDataParser, string[] delimiters)
        {
            parser = bleapConfigurationDataParser;
            stringDelimiters = delimiters;
        }

        public string GetData(IEnumerable<BleapResponseDTO> bleapDtos)
        {
            try
            {
                List<string> bleapDtoData = new List<string>();

                foreach (BleapResponseDTO bleapDto in bleapDtos)
                {
                    bleapDtoData.Add(parser.GetData(bleapDto));
                }

                // With delimiters {"|"} and two DTOs serialized as A and B, the result is "A|B";
                // an empty sequence gives an empty string.
                return String.Join(stringDelimiters[0], bleapDtoData);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error occurred while exporting bleap file for BLE activation");
                throw new BleapException(ex.Message, ex);
            }
        }

        public IEnumerable<BleapResponseDTO> GetBleapResponseDTOs(string bleapResponse)
        {
            IList<BleapResponseDTO> bleapDtoList = new List<BleapResponseDTO>();
            try
            {
                // Parsing stops at the first bad record, so the caller gets either every DTO or an
                // exception, never a partial list.
                IEnumerable<string> bleapDtoData = GetJsonData(bleapResponse);
                foreach (string bleapDtoJson in bleapDtoData)
                {
                    bleapDtoList.Add(parser.GetBleapResponseDTO(bleapDtoJson));
                }
            }
            catch (BleapException)
            {
                // Parser errors already carry a localized message and pass through unchanged.
                // Anything else, including a null input failing at Split, becomes the
                // format-not-supported error.
                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error occurred while importing bleap file for BLE activation");
                throw new BleapException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ble_ActivationFileFormatNotSupported), ex);
            }

            return bleapDtoList;
        }

        private IEnumerable<string> GetJsonData(string bleapResponse)
        {
            // With RemoveEmptyEntries, an empty file, a trailing delimiter or two delimiters in a
            // row add no empty records. ToList splits at once, inside the caller's try.
            return bleapResponse.Split(stringDelimiters, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        private static ILogger<StringFormattedJsonBleapConfigurationDataGenerator> Log
        {
            get
            {
                return BelridorLogging<StringFormattedJsonBleapConfigurationDataGenerator>.Log;
            }
        }
    }
}
