/*
 * Collects chosen migration steps and runs them one after another on a thread-pool task. Errors,
 * successes and log items are reported through caller callbacks. Steps must be added with Add
 * before ExecuteAsync, and autosave stays disabled for the whole run. Dispose cancels a run still
 * marked as executing and discards the selected steps.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.AthenaMigration
{
	public class AthenaMigrationPipeline : IDisposable
	{
		private bool isInExecutionMode;

		private CancellationTokenSource cancellationTokenSource;

		private List<MigrationStep> selectedSteps;

		/// <summary>
		/// Created on first use. Dispose sets the backing field to null, so a later access starts a
		/// fresh empty list.
		/// </summary>
		private List<MigrationStep> SelectedSteps
		{
			get
			{
				if (selectedSteps == null)
				{
					selectedSteps = new List<MigrationStep>();
				}
				return selectedSteps;
			}
		}

		/// <summary>
		/// Keeps only steps that have a handler and whose handler accepts the parameter. The query
		/// is lazy and is evaluated again on each enumeration.
		/// </summary>
		public IEnumerable<MigrationStep> GetAvailableSteps(MigrationStepParameter migrationStepParameter)
		{
			return (from step in MigrationStepProvider.GetAllSteps()
				where step.MigrationStepHandler != null && step.MigrationStepHandler.IsApplicable(migrationStepParameter)
				select step);
		}

		public void Add(MigrationStep migrationStep)
		{
			if (!isInExecutionMode)
			{
				if (migrationStep.MigrationStepHandler == null)
				{
					throw new NotSupportedException("This step is not supported.");
				}
				// A step with a blank group name never conflicts. A non-blank group may appear
				// only once, so a second step in group "A" throws.
				if (SelectedSteps.Where((MigrationStep step) => !string.IsNullOrWhiteSpace(step.GroupName)).Any((MigrationStep step) => step.GroupName == migrationStep.GroupName))
				{
					throw new NotSupportedException("Cannot add more than one step under same group.");
				}
				SelectedSteps.Add(migrationStep);
			}
			else
			{
				throw new BelridorException("Cannot add new step while in execution mode.");
			}
		}

		public async Task ExecuteAsync(MigrationStepParameter migrationStepParameter, Action<Exception> ExceptionHandler, Action<MigrationStep> MigrationStepSucceeded, Action<IAthenaMigrationLogItem> MessageLogger, CancellationTokenSource cancellationTokenSource)
		{
			// A second call made while a run is marked active returns at once and runs nothing.
			if (isInExecutionMode)
			{
				return;
			}
			if (cancellationTokenSource == null)
			{
				throw new CannotProceedWithMigration("Please pass cancellation token.");
			}
			isInExecutionMode = true;
			this.cancellationTokenSource = cancellationTokenSource;
			// An already cancelled token ends the call before autosave is disabled or any step
			// runs.
			if (cancellationTokenSource.Token.IsCancellationRequested)
			{
				isInExecutionMode = false;
				return;
			}
			using (AutoSaveManager.Instance.DisableBlock())
			{
				await Task.Run(delegate
				{
					// Iterates over a copy of the selected list.
					SelectedSteps.ToList().ForEach(delegate(MigrationStep step)
					{
						// Cancellation is checked before each step. Once it is set, the remaining
						// steps are skipped.
						if (!cancellationTokenSource.Token.IsCancellationRequested)
						{
							try
							{
								step.MigrationStepHandler.Execute(migrationStepParameter, ExceptionHandler, MessageLogger, cancellationTokenSource.Token);
								// Success is reported only when cancellation was not requested
								// while the step ran.
								if (!cancellationTokenSource.Token.IsCancellationRequested && MigrationStepSucceeded != null)
								{
									MigrationStepSucceeded(step);
								}
							}
							catch (Exception obj)
							{
								// With no handler the exception is swallowed, and the loop
								// continues with the next step.
								ExceptionHandler?.Invoke(obj);
							}
						}
					});
					isInExecutionMode = false;
				});
			}
		}

		public void Dispose()
		{
			// Cancels only when a run is still marked active. The steps are cleared in either
			// case.
			if (cancellationTokenSource != null && isInExecutionMode)
			{
				cancellationTokenSource.Cancel();
				isInExecutionMode = false;
			}
			if (selectedSteps != null)
			{
				selectedSteps.Clear();
				selectedSteps = null;
			}
		}
	}
}
