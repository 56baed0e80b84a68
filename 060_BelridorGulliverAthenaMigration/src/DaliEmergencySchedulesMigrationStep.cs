/*
 * Adds child schedules to every DALI emergency test group in the project's first domain, and does
 * nothing when there is no domain.
 */
#nullable disable

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.AthenaMigration;

internal class DaliEmergencySchedulesMigrationStep : IMigrationStepHandler
{
	public void Execute(MigrationStepParameter migrationStepParameter, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken)
	{
		if (!cancellationToken.IsCancellationRequested)
		{
			try
			{
				Domain domain = migrationStepParameter.Project.GetDomains().FirstOrDefault();

				if (domain == null)
				{
					return;
				}

				// Every group gets schedules. An exception stops the remaining groups and goes to
				// ExceptionHandler, or is rethrown when there is none.
				domain.GetChildDaliEmergencyTestGroups().ForEach((group) =>
				{
					group.AddChildSchedules();
				});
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

	/// <summary>
	/// Applies only when no group has any test schedule. Because All is true on an empty sequence,
	/// a domain with no groups also counts as applicable.
	/// </summary>
	public bool IsApplicable(MigrationStepParameter migrationStepParameter)
	{
		Domain domain = migrationStepParameter.Project.GetDomains().FirstOrDefault();
		return domain != null && domain.GetChildDaliEmergencyTestGroups().All(group => group.ObservableTestSchedules.Count == 0);
	}
}
