/*
 * Runs one processor's activation on a background task and, if the processor ends up activated,
 * follows it with NTP time settings, security settings for its assigned system and a ping of every
 * processor in that system. PerformActivation owns the task and status updates. ActivateAsync and
 * UpdateNtpServerSettingsAsync each fetch a step from ActivationStepContainer and run it only if
 * its CanExecute agrees. Cancellation through the shared token source marks the processor
 * Cancelled and does not throw to the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activate;

[BelridorLogging]
public class ProcessorActivationPipeline
{
	private static ILogger<ProcessorActivationPipeline> Log => BelridorLogging<ProcessorActivationPipeline>.Log;

	/// <summary>
	/// Returns the task from PerformActivation itself; the extra continuation only logs its
	/// exception if it faults.
	/// </summary>
	public Task<PipelineResult> ActivateProcessor(ProcessorModelView processorModelView, DiscoveredProcessorModelView? discoveredProcessor, CancellationTokenSource cancellationTokenSource)
	{
		Task<PipelineResult> task = PerformActivation(processorModelView, discoveredProcessor, cancellationTokenSource);
		Log.LogInformation("Activation Performed");
		task.ContinueWith(delegate(Task<PipelineResult> t)
		{
			if (t.Exception != null)
			{
				Log.LogError(t.Exception);
			}
		}, TaskContinuationOptions.OnlyOnFaulted);
		return task;
	}

	private static Task<PipelineResult> PerformActivation(ProcessorModelView processorModelView, DiscoveredProcessorModelView? discoveredProcessor, CancellationTokenSource cancellationTokenSource)
	{
        // Starts as a fresh result so that cancelling before ActivateAsync returns still yields a
        // non-null result.
        PipelineResult result = new PipelineResult();
        Task<PipelineResult> task = Task.Run(async delegate
        {
            // Stays true for the whole run and is cleared in finally, so it drops back even on
            // cancellation or an exception.
            processorModelView.ProcessingPostActivation = true;
            processorModelView.UpdateProcessorStatus(ProcessorStatus.ActivationInProgress);
            try
            {
                result = await ActivateAsync(processorModelView, discoveredProcessor, cancellationTokenSource);
                Log.LogInformation("Awaiting Activate; Cancellation Token = {CancellationToken}", cancellationTokenSource.Token);
                // A cancel requested during the activation step stops the NTP, security and ping
                // steps from running.
                cancellationTokenSource.Token.ThrowIfCancellationRequested();
                if (((DeviceModelViewBase)processorModelView).IsActivated)
                {
                    UpdateWssStatusOnProcessorStep.ResetWSSEnableStatus();
                    await UpdateNtpServerSettingsAsync(processorModelView, cancellationTokenSource);
                    // Replaces the activation result, so the caller sees the security pipeline's
                    // outcome; the ping runs only when that outcome is successful.
                    result = await new ApplySecuitySettingsPipeline().ApplySecuritySettings(processorModelView.AssignedProcessorSystemModelView, cancellationTokenSource);
                    processorModelView.ProcessingPostActivation = false;
                    if (result.IsSuccessful)
                    {
                        await PipelineHelper.PingAllProcsInSystem(processorModelView, cancellationTokenSource);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                processorModelView.UpdateProcessorStatus(ProcessorStatus.Cancelled);
            }
            finally
            {
                processorModelView.ProcessingPostActivation = false;
            }
            return result;
        }, UtilityFunctions.GetCancellationToken(cancellationTokenSource));
        // The catch inside the task handles only OperationCanceledException, so any other fault
        // reaches here, is logged and also sets the status to Cancelled.
        task.ContinueWith(delegate(Task<PipelineResult> t)
        {
            if (t.Exception != null)
            {
                Log.LogError(t.Exception);
            }
            processorModelView.UpdateProcessorStatus(ProcessorStatus.Cancelled);
        }, TaskContinuationOptions.OnlyOnFaulted);
        return task;
	}

	private static async Task<PipelineResult> ActivateAsync(ProcessorModelView processorModelView, DiscoveredProcessorModelView? discoveredProcessor, CancellationTokenSource cancellationTokenSource)
	{
		ProcessorStatus status = ProcessorStatus.Good;
		IProcessorActivationStep processorActivationStep = ActivationStepContainer.GetProcessorActivationStep();
		// With no step registered, nothing is activated and the result still reports Good.
		if (processorActivationStep == null)
		{
			return GetResult(status);
		}
		processorActivationStep.DiscoveredProcessor = discoveredProcessor;
		if (processorActivationStep.CanExecute(processorModelView))
		{
			// If CanExecute is false, the default Good stands.
			status = await UtilityFunctions.RunAsync(processorActivationStep.Execute(processorModelView, cancellationTokenSource));
		}
		return GetResult(status);
	}

	private static async Task UpdateNtpServerSettingsAsync(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource)
	{
		IUpdateNtpServerSettingsStep processorNtpServerSettingsStep = ActivationStepContainer.GetProcessorNtpServerSettingsStep();
		if (processorNtpServerSettingsStep != null && processorNtpServerSettingsStep.CanExecute(processorModelView))
		{
			// The step's returned status is discarded, so an NTP failure does not change the
			// pipeline result.
			_ = await UtilityFunctions.RunAsync(processorNtpServerSettingsStep.Execute(processorModelView, cancellationTokenSource));
		}
	}

	/// <summary>
	/// Any status other than Good forces IsSuccessful to false; Good leaves it at the
	/// PipelineResult default.
	/// </summary>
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
