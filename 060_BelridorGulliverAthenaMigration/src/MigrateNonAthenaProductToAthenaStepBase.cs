/*
 * Shared base for steps that remove non-Athena products. Subclasses override the query methods to
 * pick links, fixtures, devices or loads; IsApplicable is true when any query is non-empty, and
 * Execute deletes only the links, leaving other kinds to overrides that call the base first.
 */
using Belridor.Gulliver.DomainObjects;
using System.Linq;


namespace Belridor.Gulliver.AthenaMigration
{
    internal abstract class MigrateNonAthenaProductToAthenaStepBase : IMigrationStepHandler 
    {
        #region ~Abstract methods

        public virtual bool IsApplicable(MigrationStepParameter migrationStepParameter)
        {
            Project project = migrationStepParameter.Project;
            // Evaluated left to right, stopping at the first non-empty query; with no overrides
            // every query is empty and the step never applies.
            return GetApplicableLinks(project).Any() || GetApplicableFixtures(project).Any() || GetApplicableDevices(project).Any()
                ||  GetApplicableLoads(project ).Any ();
        }

        public virtual void Execute(MigrationStepParameter migrationStepParameter, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken)
        {
            // Cancellation is checked once before the batch; after that only the helper sees the
            // token.
            if (!cancellationToken.IsCancellationRequested)
            {
                GetApplicableLinks(migrationStepParameter.Project).ToList().ForEach(link => LinkHelper.Delete(link, ExceptionHandler, MessageLogger,cancellationToken));
            }
        }

        protected virtual IEnumerable<Fixture> GetApplicableFixtures(Project project)
        {
            return new List<Fixture>();
        }
        protected virtual IEnumerable<Link> GetApplicableLinks(Project project)
        {
            return new List<Link>();
        }

        protected virtual IEnumerable<ProjectDomainObjectBase> GetApplicableDevices(Project project)
        {
            return new List<Link>();
        }
        protected virtual IEnumerable<SwitchLeg> GetApplicableLoads(Project project)
        {
            return new List <SwitchLeg>();
        }
        #endregion

    }
}
