/*
 * Handles every shade fixture returned by Project.GetShadeFixtures. A fixture whose shade type
 * appears in ShadeTypeCalculator's ShadeDetailInfos is kept but detached from each associated
 * shade switchleg. Any other shade fixture is deleted through FixtureHelper with the
 * NotSupportedInAthena reason. The step runs only when the project has at least one shade fixture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.AthenaMigration
{
    /// <summary>
    /// This Migration step deletes shade fixtures whose shade type is not supported in Athena project.
    /// Shade fixtures with a supported shade type are kept and unassigned from their shade switchlegs.
    /// </summary>
    internal class ShadesMigrationStep : IMigrationStepHandler
    {
        public void Execute(MigrationStepParameter migrationStepParameter,
            Action<Exception> ExceptionHandler,
            Action<IAthenaMigrationLogItem> MessageLogger,
            CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                // The list is copied first because deletions change the project's shade fixtures.
                // Cancellation is checked only once, before the loop, so a started loop handles
                // every fixture.
                GetShadeFixtures(migrationStepParameter.Project).OfType<ShadeFixture>().ToList()
                    .ForEach(shadeFixture =>
                    {
                        /*Shade Fixture with supported Shade type shouldn't be deleted*/
                        if (Singleton<ShadeTypeCalculator>.Instance.ShadeDetailInfos
                                .FirstOrDefault(shadeInfo =>
                                                    shadeInfo.ShadeType == shadeFixture.ShadeType) != null)
                        {
                            /*Remove the fixture associations with Shade Switchlegs*/
                            shadeFixture.GetAssociatedShadeSwitchlegs().ToList().ForEach(swl =>
                            {
                                // The switchleg's AssignedFixture property is cleared by name
                                // through SetProperty, and the switchlegs are copied to a list
                                // before the loop.
                                swl.SetProperty("AssignedFixture", null);
                            });
                            // This returns from the lambda only, so ForEach moves on to the next
                            // fixture without deleting this one.
                            return;
                        }

                        //Delete fixtures with unsupported Shade types
                        FixtureHelper.Delete(shadeFixture, ExceptionHandler,
                            MessageLogger, cancellationToken, ActionReasonType.NotSupportedInAthena);
                    });
            }
        }

        public bool IsApplicable(MigrationStepParameter migrationStepParameter)
        {
            return GetShadeFixtures(migrationStepParameter.Project).Any();
        }

        private IEnumerable<Fixture> GetShadeFixtures(Project project)
        {
            return project.GetShadeFixtures();
        }
    }
}
