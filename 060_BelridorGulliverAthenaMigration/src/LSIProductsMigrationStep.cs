/*
 * Deletes LSI fixtures as not supported, recording them against the LSI platform.
 * Applicability comes from the base class and is true whenever any LSI fixture exists.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.AthenaMigration
{
    internal class LSIProductsMigrationStep : MigrateNonAthenaProductToAthenaStepBase
    {
        #region ~override

        protected override IEnumerable<Fixture> GetApplicableFixtures(Project project)
        {
            return project.GetFixtures().Where(fixture => FixtureHelper.IsLSIFixture(fixture));
        }

        public override void Execute(MigrationStepParameter migrationStepParameter, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken)
        {
            // No link query is overridden here, so the base call deletes nothing and only honours
            // cancellation.
            base.Execute(migrationStepParameter, ExceptionHandler, MessageLogger, cancellationToken);

            if (!cancellationToken.IsCancellationRequested)
            {
                // The fixture query is run again after the base call and fixed with ToList before
                // any deletion.
                GetApplicableFixtures(migrationStepParameter.Project).ToList().
                    ForEach(fixture => FixtureHelper.Delete(fixture, ExceptionHandler, MessageLogger, 
                                                        cancellationToken,
                                                        ActionReasonType.NotSupportedInAthena, 
                                                        InfoObjects.ModelInfo.ToolboxPlatformTypes.LSI));
            }
        }
        #endregion
    }
}
