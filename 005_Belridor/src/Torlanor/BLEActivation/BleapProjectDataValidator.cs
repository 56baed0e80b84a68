/*
 * Checks the project definition in an activation file: it must exist, carry a product type
 * matching the configured product, and name a project that exists in the open one. When all of
 * these hold, Validate returns Success with BleapErrorCode None. Otherwise it sets
 * UnkownInversedObjectFound, a business error code saying which check failed, and a localized
 * message. For product and project mismatches it also sets BleapFileValue to the file value that
 * did not match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.BLEActivation
{
    /// <summary>
    ///     Handles project definition response from BlEAP file
    /// </summary>
    [BelridorLogging]
    public class BleapProjectDataValidator : IBleapDataValidator
    {
        static ILogger<BleapProjectDataValidator> Log => BelridorLogging<BleapProjectDataValidator>.Log;

        /// <summary>
        /// Each instance gets its own reader instance when constructed and uses it for every
        /// message.
        /// </summary>
        IBelridorI18NReaderInstance languageReader = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        ///     Validates BLEAP responses for project definition.
        /// </summary>
        /// <param name="bleapResponse"></param>
        /// <returns></returns>
        public BleapValidationResult Validate(IEnumerable<BleapResponseDTO> bleapResponse)
        {
            BleapValidationResult validationResult = new BleapValidationResult();
            validationResult.ImportErrorCode = ImportErrorCodeType.Successful;
            validationResult.BleapErrorCode = BleapBusinessRunErrorCode.None;
            // Only the first one-project-definition response is read.
            BleapResponseDTO projectResponseDTO = bleapResponse.FirstOrDefault((BleapResponseDTO response) =>
                response.Header.MessageBodyType == MessageBodyType.OneProjectDefinition.ToString());

            if (projectResponseDTO != null && projectResponseDTO.Body is BleapProjectDTO projectResponse)
            {
                // A missing Project and a blank ProductType are both reported as the general Misc
                // failure.
                if (projectResponse.Project == null)
                {
                    validationResult.ImportErrorCode = ImportErrorCodeType.Failed;
                    validationResult.BleapErrorCode = BleapBusinessRunErrorCode.Misc;
                    validationResult.ExceptionMessage = languageReader.GetString(I18NStringKey.MSG_BLEAP_IMPORT_VALIDATION_FAILED);
                    Log.LogInformation("Bleap response does not has project value.");
                }
                else if (string.IsNullOrWhiteSpace(projectResponse.Project.ProductType))
                {
                    validationResult.ImportErrorCode = ImportErrorCodeType.Failed;
                    validationResult.BleapErrorCode = BleapBusinessRunErrorCode.Misc;
                    validationResult.ExceptionMessage = languageReader.GetString(I18NStringKey.MSG_BLEAP_IMPORT_VALIDATION_FAILED);
                    Log.LogInformation("Bleap response does not has project product type value.");
                }
                else
                {
                    // The file's product type passes if it equals either the helper's string for
                    // the configured product or that product's enum name; only when both differ is
                    // it a mismatch. The mismatch returns at once, so the project check below is
                    // skipped.
                    if (projectResponse.Project.ProductType !=
                        BLEAPGeneratorHelper.GetLeapProductTypeString(TorlanorConfiguration.Instance.ProductType))
                    {
                        if (projectResponse.Project.ProductType != TorlanorConfiguration.Instance.ProductType.ToString())
                        {
                            validationResult.ImportErrorCode = ImportErrorCodeType.Failed;
                            validationResult.BleapErrorCode = BleapBusinessRunErrorCode.ProductMismatch;
                            validationResult.BleapFileValue = projectResponse.Project.ProductType;
                            // The product type named in the message is chosen by
                            // IsQuantumResiOrRadioRa3 on the configured product.
                            string productType = TorlanorConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ? languageReader.GetString(I18NStringKey.TX_BLEAP_NEW_PRODUCT_TYPE_RADIORA3)
                                                                                : languageReader.GetString(I18NStringKey.TX_BLEAP_NEW_PRODUCT_TYPE_QUANTUM);
                            validationResult.ExceptionMessage = languageReader.GetString(I18NStringKey.MSG_BLEAP_PRODUCT_TYPE_MISMATCH, productType);
                            return validationResult;
                        }
                    }

                    // The file project's guid, taken from its href, is looked up as a project
                    // domain object; a null result and an object of another type both count as a
                    // mismatch.
                    var bleapProject = BLEAPGeneratorHelper.GetDomainObject(Infrastructure.DomainObjectFramework.ObjectType.Project, BLEAPGeneratorHelper.GetGuidFromPath(projectResponse.Project.href));
                    if (!(bleapProject is Project))
                    {
                        // The open project is fetched only so its name and guid can be logged
                        // beside the file's.
                        var project = Project.Fetch();
                        validationResult.ImportErrorCode = ImportErrorCodeType.Failed;
                        validationResult.BleapErrorCode = BleapBusinessRunErrorCode.ProjectMismatch;
                        validationResult.BleapFileValue = projectResponse.Project.Name;
                        validationResult.ExceptionMessage = languageReader.GetString(I18NStringKey.MSG_BLEAP_PROJECT_NAME_MISMATCH, projectResponse.Project.Name);
                        Log.LogInformation("Current project does not match with project details in bleap response.");
                        Log.LogInformation("Project name in bleap response is {ProjectName} and guid is {ProjectGuid}", projectResponse.Project.Name, projectResponse.Project.href);
                        Log.LogInformation("Current project name is {CurrentProjectName} and guid is {CurrentProjectGuid}", project.Name, project.Guid);
                    }
                }
            }
            else
            {
                // Without a project definition BleapErrorCode stays None, unlike the other
                // failures.
                Log.LogInformation("Bleap responses does not have any project definition.");
                validationResult.ImportErrorCode = ImportErrorCodeType.Failed;
                validationResult.ExceptionMessage = languageReader.GetString(I18NStringKey.MSG_BLEAP_IMPORT_VALIDATION_FAILED);
            }

            return validationResult;
        }
    }
}
