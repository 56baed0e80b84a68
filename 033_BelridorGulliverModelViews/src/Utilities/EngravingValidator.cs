/*
 * Decides whether every personalized keypad in the current project has its engraving data loaded,
 * and the caller uses the answer to decide on the save. It picks the control station devices that
 * support store engraving and carry a non-empty personalization id. It asks each device's cached
 * model view to refresh its personalized engraving data, waits on the engraving data provider,
 * then asks the provider whether data is loaded for every (personalization id, button kit number)
 * pair. The provider comes from the engraving services container, or from the static
 * TestEngravingDataProvider in test mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// Engraving validator for Gang assembly validation.
    /// </summary>
    [BelridorLogging]
    public class EngravingValidator
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Test engraving data provider for validating engraving assembly.
        /// </summary>
        public static IEngravingDataProvider TestEngravingDataProvider { get; set; }

        /// <summary>
        /// Checks if all Engraving data for each personalisation Id in the project is successfully loaded from the client PC.
        /// </summary>
        /// <returns>True or false whether Assembly should be sent to processor or not </returns>
        public bool IsAllEngravingDataLoaded()
        {
            // Starts as true so a project with no personalized devices passes without ever
            // touching the provider.
            bool allEngravingDataLoaded = true;
            // The LINQ query is deferred, so the project tree is walked and filtered again each
            // time it is enumerated: by Any, by the foreach and by ForEach.
            var csdsWithEngravingId =
              Project
              .Fetch()
              .GetRootArea()
              .GetAllControlStationDevices()
              .OfType<ControlStationDevice>()
              .Where(csd => 
                        csd.DeviceClassType.IsPStoreEngravingSupported() &&
                        csd.PersonalizationId.HasValue &&
                        csd.PersonalizationId != Guid.Empty);
            
            if (!csdsWithEngravingId.Any())
            {
                return allEngravingDataLoaded;
            }

            // The refresh, wait and check run on a thread-pool task while the calling thread
            // blocks on Wait, so the method returns a settled result synchronously. Exceptions
            // other than PreValidationException escape the task and come out of Wait wrapped in an
            // AggregateException.
            Task.Run(() =>
                {
                    // Update the engraving info to mimic UI's refresh. This also reloads the data in the engraving provider cache.
                    foreach (ControlStationDevice csd in csdsWithEngravingId)
                    {
                        try
                        {
                            // Devices without a cached model view are skipped by the
                            // null-conditional call. A PreValidationException from one device is
                            // logged and the loop moves on to the next.
                            ModelViewCache.GetModelView<ControlStationDeviceModelView>(csd)?.UpdatePersonalizedEngravingData();
                        }
                        catch (PreValidationException exception)
                        {
                            Log.LogError(exception, "Exception occurred - {ErrorMessage}", exception.Message);
                        }
                    }

                    // wait for all engraving datas to be downloaded and cached to the cache
                    GetEngravingDataProvider().WaitForDataLoading();           

                    // create a list of validation request dtos each containing the personalization Id and the kit number of all engravings in the project
                    List<EngravingStoreData> validationRequestDtos = new List<EngravingStoreData>();
                    // The list is built only after WaitForDataLoading has returned. Value is safe
                    // to read because the filter kept only devices with a personalization id.
                    csdsWithEngravingId.ForEach(csd => validationRequestDtos.Add(new EngravingStoreData(csd.PersonalizationId.Value, csd.GetButtonKitNumber())));
                   
                    // the cache will check if all datas in the list of engravings are loaded and return the validation result
                    allEngravingDataLoaded = GetEngravingDataProvider().IsAllDataLoaded(validationRequestDtos);
                }).Wait(); // Background thread waits till all engraving data is downloaded from the store. On check completion, releases the lock and sends the result to main thread to determine project file save.

            return allEngravingDataLoaded;
        }

        /// <summary>
        /// Gets the engraving data provider.
        /// </summary>
        /// <returns>The test provider in test mode, otherwise the engraving services provider.</returns>
        private IEngravingDataProvider GetEngravingDataProvider()
        {
            IEngravingDataProvider engravingDataProvider = null;

            // In test mode the static property is returned as is, so tests must set it before
            // calling IsAllEngravingDataLoaded.
            if (!UtilityFunctions.IsInTestMode)
            {
                engravingDataProvider = Engraving.EngravingServicesContainer.GetEngravingDataProvider();
            }
            else
            {
                engravingDataProvider = TestEngravingDataProvider;
            }

            return engravingDataProvider;
        }
    }
}
