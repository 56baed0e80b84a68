/*
 * Converts every intensity fixture in the project to a load type supported for the target
 * architecture, or deletes it when no load type applies. GetApplicableFixtures picks the
 * candidates and leaves out shade fixtures, control station LEDs and non-Athena fixtures.
 * IsApplicable runs the step only when at least one candidate exists. For each candidate, Execute
 * looks up its load type among the product info's intensity load types for the project's country.
 * It then hands the fixture to FixtureHelper for deletion or conversion, and both paths log
 * through MessageLogger with the NotSupportedInAthena reason.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.AthenaMigration
{
    /// <summary>
    /// Deletes fixtures whose load type is not supported for the architecture, or converts them to a supported load type
    /// </summary>
    internal class NonSupportedFixturesMigrationStep : IMigrationStepHandler
    {
        public void Execute(MigrationStepParameter migrationStepParameter, 
            Action<Exception> ExceptionHandler,
            Action<IAthenaMigrationLogItem> MessageLogger,
            CancellationToken cancellationToken)
        {
            Project _project = migrationStepParameter.Project;
            if (!cancellationToken.IsCancellationRequested)
            {
                // The candidates are copied with ToList before the loop because deleting or
                // converting a fixture changes the project that the query reads from.
                GetApplicableFixtures(_project).OfType<Fixture>().ToList()
                    .ForEach(fixture =>
                    {
                        // Cancellation is checked again for each fixture, so a cancel stops the
                        // remaining fixtures while the ones already handled stay deleted or
                        // converted.
                        if (!cancellationToken.IsCancellationRequested)
                        {
                            // This project preference is read again for every fixture and passed
                            // to the load type lookup below as its third argument.
                            bool showIncandescentLoadInPercentage
                                = Convert.ToBoolean(CoreInfrastructure.Singleton<PreferenceManager>.Instance
                                .GetPreferenceValueFromProjectPreferences(Infrastructure.Utilities.PreferenceInfoType.UsePreferencesForIncandescentWhenConverting));

                            // Entries are matched by comparing their Value with the fixture's load
                            // type, so a match returns that same load type. A result of
                            // NotApplicable sends the fixture to deletion below.
                            LoadType newLoadType
                                = InfoObjects.ReferenceInfo.ProductInfo.Instance
                                .GetIntensityLoadTypesWithDisplayString(_project.LocationCityInfo.LocationStateInfo.LocationCountryInfo,
                                false, showIncandescentLoadInPercentage)
                                .FirstOrDefault(map => map.Value == fixture.LoadType).Value;

                            /** Unsupported fixtures. Delete fixtures */
                            if (newLoadType == LoadType.NotApplicable)
                            {
                                FixtureHelper.Delete(fixture, ExceptionHandler,
                                                 MessageLogger, cancellationToken,
                                                 ActionReasonType.NotSupportedInAthena);
                            }
                            else
                            {
                                // Conversion receives the project as well as the new load type,
                                // and it logs with the same reason as deletion.
                                FixtureHelper.ConvertFixture(_project, fixture, newLoadType, ExceptionHandler,
                                                               MessageLogger, cancellationToken,
                                                               ActionReasonType.NotSupportedInAthena);
                            }
                        }
                    });
            }
        }

        public bool IsApplicable(MigrationStepParameter migrationStepParameter)
        {
            // This uses the same filter as Execute, so the step runs only if Execute would find at
            // least one fixture.
            return GetApplicableFixtures(migrationStepParameter.Project).Any();
        }

        /// <summary>
        /// Retrieves the fixtures that are neither shade fixtures, control station LEDs nor non-Athena fixtures
        /// </summary>
        /// <param name="project">current project</param>
        private IEnumerable<Fixture> GetApplicableFixtures(Project project)
        {
            // For example, a shade fixture, a control station LED or a fixture that FixtureHelper
            // reports as non-Athena is skipped, and any other fixture from GetFixtures is
            // returned. The query is lazy, so each call reads the project again.
            return project.GetFixtures().Where(fixture =>
                            !fixture.ObjectType.IsShadeFixture() &&
                            fixture.ObjectType != Infrastructure.DomainObjectFramework.ObjectType.ControlStationLed
                            && !FixtureHelper.IsNonAthenaFixture(fixture));
        }
    }
}
