/*
 * Deletes every leaf area that has no children other than areas, and logs each deletion. The step
 * always applies, and an exception stops the remaining areas.
 */
#nullable disable
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.AthenaMigration
{
	internal class EmptyAreaMigrationStep : IMigrationStepHandler
	{
		public bool IsApplicable(MigrationStepParameter migrationStepParameter)
		{
			return true;
		}


		public void Execute(MigrationStepParameter migrationStepParameter, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken)
		{
			try
			{
				if (!cancellationToken.IsCancellationRequested)
				{
					migrationStepParameter.Project.GetRootArea().GetAllLeafAreas(false).ForEach(area =>
					{
						if (!area.HasNonAreaChildren())
						{
							// The log item is built before Delete so it records the path while the
							// area still exists.
							AthenaMigrationLogItem athenaMigrationLogItem = new(area.ObjectType, area.FullPath, ActionType.Drop, ActionReasonType.EmptyAreaDeleted, shouldDisplayInMigrationWizard: true);

							area.Delete();

							MessageLogger?.Invoke(athenaMigrationLogItem);
						}
					});
				}
			}
			catch (Exception e)
			{
				if (ExceptionHandler != null)
				{
					ExceptionHandler.Invoke(e);
				}
				else
				{
					throw;
				}
			}
		}
	}
}
