/*
 * Checks that an activation file's version equals the one given to the constructor. Validate reads
 * the first one-ping response, converts its LEAPVersion to a Version and compares the two. A
 * missing or malformed ping response and a version mismatch both give UnkownInversedObjectFound
 * with a localized message; otherwise the result is Success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.BLEActivation
{
    /// <summary>
    ///     Handles ping response (file version) from BlEAP file
    /// </summary>
    [BelridorLogging]
    public class BleapVersionDataValidator : IBleapDataValidator
    {
        static ILogger<BleapVersionDataValidator> Log => BelridorLogging<BleapVersionDataValidator>.Log;

        /// <summary>
        /// The expected version, set once by the constructor and compared against the file's.
        /// </summary>
        private Version fileVersion;

        IBelridorI18NReaderInstance languageReader = BelridorI18NReader.GetReader().GetInstance();
        public BleapVersionDataValidator(Version version)
        {
            fileVersion = version;
        }

        /// <summary>
        ///     Validates the BLEAP ping response against the expected file version.
        /// </summary>
        /// <param name="bleapResponse"></param>
        /// <returns></returns>
        public BleapValidationResult Validate(IEnumerable<BleapResponseDTO> bleapResponse)
        {
            BleapValidationResult validationResult = new BleapValidationResult();
            validationResult.ImportErrorCode = ImportErrorCodeType.Successful;
            var versionResponse = bleapResponse.FirstOrDefault((BleapResponseDTO response) =>
                response.Header.MessageBodyType == MessageBodyType.OnePingResponse.ToString());

            if (versionResponse != null)
            {
                // The as cast gives null for a body of any other type, which is handled the same
                // way as a missing PingResponse.
                var response = versionResponse.Body as BleapOnePingResponseDTO;
                if (response == null || response.PingResponse == null)
                {
                    validationResult.ImportErrorCode = ImportErrorCodeType.Failed;
                    Log.LogInformation("Bleap response does not have a valid ping response definition.");
                    validationResult.ExceptionMessage = languageReader.GetString(I18NStringKey.MSG_BLEAP_IMPORT_VALIDATION_FAILED);

                }
                else
                {
                    // LEAPVersion is passed through ToString to Version.TryParse; text it cannot
                    // parse is treated as a malformed ping response.
                    Version bleapFileVersion;
                    if (!Version.TryParse(response.PingResponse.LEAPVersion.ToString(), out bleapFileVersion))
                    {
                        validationResult.ImportErrorCode = ImportErrorCodeType.Failed;
                        Log.LogInformation("Bleap response does not have a valid ping response version.");
                        validationResult.ExceptionMessage = languageReader.GetString(I18NStringKey.MSG_BLEAP_IMPORT_VALIDATION_FAILED);
                    }
                    // Version equality compares every component, unset ones included, so "1.2" and
                    // "1.2.0" are not equal because the first has no build number.
                    else if (!bleapFileVersion.Equals(fileVersion))
                    {
                        Log.LogInformation("Bleap file version ({BleapFileVersion}) does not match with expected version {ExpectedVersion}.", response.PingResponse.LEAPVersion, fileVersion);
                        validationResult.ImportErrorCode = ImportErrorCodeType.Failed;
                        // A mismatched version gets its own message, separate from the general
                        // validation failure used for missing data.
                        validationResult.ExceptionMessage = languageReader.GetString(I18NStringKey.IMPORT_OLD_AUTHENTICATION_FILE_FAILED);
                    }
                }
            }
            else
            {
                Log.LogInformation("Bleap response does not have any one ping response definition.");
                validationResult.ImportErrorCode = ImportErrorCodeType.Failed;
                validationResult.ExceptionMessage = languageReader.GetString(I18NStringKey.MSG_BLEAP_IMPORT_VALIDATION_FAILED);
            }
            return validationResult;
        }
    }
}
