/*
 * Exports the project's BLEAP activation data as an encrypted file and merges a BLEAP response
 * file back into the project. Export builds JSON through a JSON data generator fed by
 * BLEAPGeneratorHelper, then passes it to BleapEncryption and writes the bytes to disk. Import
 * reads the file as text and hands it to MergeData. MergeData parses it into response DTOs,
 * validates them and strips the invalid devices and link nodes, then applies the rest through
 * BLEAPGeneratorHelper. The recently-activated and analytics lists live on BLEAPGeneratorHelper,
 * are cleared at the start of each merge and are returned as they are by the two getters. Failures
 * reach callers as BleapException with a localized message.
 */
using Belridor.Core.Utils.Serialization;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CcxActivation;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.BLEActivation
{
    [BelridorLogging]
    public class BleapDataConfigurator : IBleapDataConfigurator
    {
        /// <summary>
        /// Export the BLEAP Login data as Json encrypted byte array into the given file
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <param name="password">Password</param>
        public void Export(string fileName, string password)
        {
            try
            {
                // Serialization runs before encryption. A failure in either step lands in the
                // catch below, including the empty-password check in BleapEncrypt and the
                // BleapException already thrown by GetBleapData, which is wrapped a second time.
                byte[] encryptedJson = BleapEncryption.BleapEncrypt(GetBleapData(), password);
                using (FileStream outputFile = new FileStream(fileName, FileMode.Create))
                    outputFile.Close();
                // WriteAllBytes replaces whatever the file held with the encrypted bytes.
                File.WriteAllBytes(fileName, encryptedJson);
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                // The caller sees only the localized export message; the cause is kept as the
                // inner exception.
                throw new BleapException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringId32788), ex);
            }
        }

        /// <summary>
        /// Generate the Bleap data from the project database
        /// </summary>
        /// <returns>Json encoded data as string</returns>
        /// <exception cref="BleapException">if unable to get JSON encoded data from db</exception>
        public string GetBleapData()
        {
            try
            {
                Log.LogInformation("Project bleap data export started.");
                // BLEAPGeneratorHelper collects the activation data from the project, and the JSON
                // generator turns it into the returned string.
                return GetDataGenerator(MessageBodyFormat.Json).GetData(BLEAPGeneratorHelper.GetBLEActivationData());
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                throw new BleapException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringId32788), ex);
            }
        }

        /// <summary>
        /// The whole file is read as text and merged with partial-import errors enabled. A
        /// BleapException passes through unchanged, IO errors keep their system message, and every
        /// other error gets the localized generic import message.
        /// </summary>
        public void Import(string fileName)
        {
            string bleapResponse;
            try
            {
                bleapResponse = File.ReadAllText(fileName);
                MergeData(bleapResponse, true);
            }
            catch (BleapException)
            {
                throw;
            }
            catch (IOException ex)
            {
                Log.LogError(ex);
                throw new BleapException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                throw new BleapException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringId21193), ex);
            }
        }

        /// <summary>
        /// Returns true or throws; no path shown returns false. With throwErrorOnPartialDataImport
        /// false, a partly valid file is applied silently and the validator messages are dropped.
        /// </summary>
        public bool MergeData(string bleapResponse, bool throwErrorOnPartialDataImport = true)
        {
            IBleapConfigurationDataGenerator dataGenerator = GetDataGenerator(MessageBodyFormat.Json);
            List<string> importMessage = null;
            // These shared lists are cleared before parsing, so the getters show only this merge's
            // results, and they stay empty if the merge fails.
            BLEAPGeneratorHelper.RecentlyActivatedDevices.Clear();
            BLEAPGeneratorHelper.ActivatableObjectAnalyticsData.Clear();
            try
            {
                Log.LogInformation("Merging of Bleap file into project started.");
                var responses = dataGenerator.GetBleapResponseDTOs(bleapResponse);
                // Validation throws on empty input or on any Failed result. Partial problems come
                // back as messages, with the invalid DTOs already removed, so the update below
                // sees only the filtered data.
                importMessage = ValidateAndFilterJsonData(responses);
                if (responses != null && responses.Any())
                    BLEAPGeneratorHelper.UpdateActivationDataFromDTO(responses);
            }
            catch (BleapException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                throw new BleapException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringId21193), ex);
            }
            finally
            {
                // The finally runs after the update has been applied, so the valid part of the
                // data is already merged when the first non-blank message is thrown; for example,
                // messages ["", "X"] throw "X". importMessage stays null if parsing or validation
                // threw, and that exception is not replaced here.
                if (throwErrorOnPartialDataImport && importMessage != null)
                {
                    if (importMessage.Any(msg => !string.IsNullOrWhiteSpace(msg)))
                        throw new BleapException(importMessage.First(msg => !string.IsNullOrWhiteSpace(msg)));
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the shared list instance itself, so a later MergeData clears what an earlier
        /// caller holds.
        /// </summary>
        public IList<IBleapActivatableObject> GetRecentlyActivatedDevices()
        {
            return BLEAPGeneratorHelper.RecentlyActivatedDevices;
        }

        public IList<ActivatableObjectAnalyticsData> GetActivatableObjectAnalytics()
        {
            return BLEAPGeneratorHelper.ActivatableObjectAnalyticsData;
        }

        /// <summary>
        /// Validators run in order, and the first Failed result aborts with its error code and file
        /// value. A PartiallySuccessful result records its message and removes the invalid devices
        /// and link nodes from the DTO bodies in place. Later validators and the caller therefore
        /// work on the reduced lists. Results of other kinds add nothing.
        /// </summary>
        private List<string> ValidateAndFilterJsonData(IEnumerable<BleapResponseDTO> jsonDtos)
        {
            var importMsg = new List<string>();
            if (!jsonDtos.Any())
            {
                Log.LogInformation("Cannot import empty jsonDtos.");
                throw new BleapException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringId32780));
            }

            var bleapValidators = BLEAPGeneratorHelper.GetDataValidators(jsonDtos);
            foreach (var bleapValidator in bleapValidators)
            {
                var validationResult = bleapValidator.Validate(jsonDtos);
                if (validationResult.ImportErrorCode == ImportErrorCodeType.Failed)
                    throw new BleapException(validationResult.ExceptionMessage, validationResult.BleapErrorCode, validationResult.BleapFileValue);
                else if (validationResult.ImportErrorCode == ImportErrorCodeType.PartiallySuccessful)
                {
                    // The message is stored even when blank; MergeData ignores blank entries when
                    // choosing what to throw.
                    importMsg.Add(validationResult.ExceptionMessage);
                    //filtering out all the invalid responses
                    if (validationResult.InValidResponses.Any(response => response is BleapDevice))
                    {
                        // The first DTO whose body is a device collection gets a new Devices list
                        // without the invalid entries.
                        var deviceCollection = jsonDtos.First(response => response.Body is BleapDeviceCollection)?.Body as BleapDeviceCollection;
                        if (deviceCollection != null)
                        {
                            //filtering invalid device objects
                            var updatedDevices = deviceCollection.Devices.ToList();
                            foreach (var device in validationResult.InValidResponses.OfType<BleapDevice>())
                            {
                                // Remove takes out the first entry that compares equal, once for
                                // each invalid device.
                                updatedDevices.Remove(device);
                            }
                            deviceCollection.Devices = updatedDevices;
                        }
                    }
                    if (validationResult.InValidResponses.Any(response => response is BleapLinkNode))
                    {
                        var linkNodeCollection = jsonDtos.First(response => response.Body is BleapLinkNodeCollection)?.Body as BleapLinkNodeCollection;
                        if (linkNodeCollection != null)
                        {
                            //filtering invalid link nodes
                            var updatedLinkNodes = linkNodeCollection.LinkNodes.ToList();
                            foreach (var linkNode in validationResult.InValidResponses.OfType<BleapLinkNode>())
                            {
                                updatedLinkNodes.Remove(linkNode);
                            }
                            linkNodeCollection.LinkNodes = updatedLinkNodes;
                        }
                    }
                }
            }
            return importMsg;
        }

        private IBleapConfigurationDataGenerator GetDataGenerator(MessageBodyFormat format)
        {
            // The separators cover LF, CRLF and CR line endings.
            if (format == MessageBodyFormat.Json) return new StringFormattedJsonBleapConfigurationDataGenerator(new JsonBleapConfigurationDataParser(), new string[] { "\n", "\r\n", "\r" });
            // Any other format throws a plain Exception, which the callers' catch blocks wrap into
            // BleapException.
            throw new Exception("Generator not supported.");
        }

        private static Microsoft.Extensions.Logging.ILogger<BleapDataConfigurator> Log => BelridorLogging<BleapDataConfigurator>.Log;
    }
}
