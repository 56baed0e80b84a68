/*
 * Deactivates one processor on a background task. If it is no longer activated afterwards, it
 * applies security settings to its assigned system and, on success, pings every processor in that
 * system. DeactivateProcessor sets the in-progress status and starts the task, and
 * PerformDeactivation sequences the steps. Deactivate runs the step from ActivationStepContainer
 * when CanExecute allows, and GetResult turns its status into a result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activate;

[BelridorLogging]
public class ProcessorDeactivationPipeline
{
	private static ILogger<ProcessorDeactivationPipeline> Log => BelridorLogging<ProcessorDeactivationPipeline>.Log;

	public Task<PipelineResult> DeactivateProcessor(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource)
	{
		Task<PipelineResult> task = Task.Run(async delegate
		{
			processorModelView.UpdateProcessorStatus(ProcessorStatus.ActivationInProgress);
			return await PerformDeactivation(processorModelView, cancellationTokenSource);
		}, UtilityFunctions.GetCancellationToken(cancellationTokenSource));
		// Runs only on fault and logs the exception; unlike activation, it leaves the processor
		// status alone.
		task.ContinueWith(delegate(Task<PipelineResult> t)
		{
			Log.LogError(t.Exception);
		}, TaskContinuationOptions.OnlyOnFaulted);
		return task;
	}

	private static async Task<PipelineResult> PerformDeactivation(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource)
	{
		PipelineResult pipelineResult = new PipelineResult();
		try
		{
			pipelineResult = await Deactivate(processorModelView, cancellationTokenSource);
			if (!((DeviceModelViewBase)processorModelView).IsActivated)
			{
				// When this runs, the security step's result replaces the deactivation result
				// returned to the caller.
				pipelineResult = await new ApplySecuitySettingsPipeline().ApplySecuritySettings(processorModelView.AssignedProcessorSystemModelView, cancellationTokenSource);
				// Cancelling here skips the ping; the catch marks the processor Cancelled and
				// returns the last result.
				cancellationTokenSource.Token.ThrowIfCancellationRequested();
				if (pipelineResult.IsSuccessful)
				{
					await PipelineHelper.PingAllProcsInSystem(processorModelView, cancellationTokenSource);
				}
			}
		}
		catch (OperationCanceledException)
		{
			processorModelView.UpdateProcessorStatus(ProcessorStatus.Cancelled);
		}
		return pipelineResult;
	}

	private static async Task<PipelineResult> Deactivate(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource)
	{
		// Stays Good when CanExecute is false, so the result then reports Good.
		ProcessorStatus status = ProcessorStatus.Good;
		IProcessorDeactivationStep processorDeactivationStep = ActivationStepContainer.GetProcessorDeactivationStep();
		if (processorDeactivationStep.CanExecute(processorModelView))
		{
			status = await UtilityFunctions.RunAsync(processorDeactivationStep.Execute(processorModelView, cancellationTokenSource));
		}
		return GetResult(status);
	}

	private static PipelineResult GetResult(ProcessorStatus status)
	{
		PipelineResult pipelineResult = new PipelineResult
		{
			ProcessorStatus = status
		};
		if (status != ProcessorStatus.Good)
		{
			pipelineResult.IsSuccessful = false;
		}
		return pipelineResult;
	}
}
