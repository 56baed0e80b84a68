/*
 * Turns on a BACnet ID for every processor that is not deleted. All changes are wrapped in
 * BeginEdit and EndEdit on the shared ID manager, and EndEdit sits in a finally block so it runs
 * even when an error is rethrown.
 */
#nullable disable

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.AthenaMigration;

internal class BACNetMigrationStep : IMigrationStepHandler
{
	public bool IsApplicable(MigrationStepParameter migrationStepParameter)
	{
		// Applies when at least one processor is not deleted.
		return migrationStepParameter.Project.GetRootArea().GetAllProcessors().Count(proc => !proc.IsDeleted) > 0;
	}


	public void Execute(MigrationStepParameter migrationStepParameter, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken)
	{
		if (!cancellationToken.IsCancellationRequested)
		{
			try
			{
				BACNetIdManager.GetManager().BeginEdit();

				migrationStepParameter.Project.GetRootArea().GetAllProcessors().Where(proc => !proc.IsDeleted).ForEach((processor) =>
				{
					try
					{
						processor.HasBACNetId = true; //We want all the processor to have BACNet id
					}
					catch (Exception e)
					{
						// With a handler, the error is reported as CannotProceedWithMigration and
						// the loop goes on. Without one, the rethrow stops the remaining
						// processors.
						if (ExceptionHandler != null)
						{
							ExceptionHandler.Invoke(new CannotProceedWithMigration(e.Message));
						}
						else
						{
							throw;
						}
					}
				});
			}
			finally
			{
				BACNetIdManager.GetManager().EndEdit();
			}
		}
	}
}
