/*
 * Points every activated processor in the project at the on-premises processor and storage URLs,
 * or clears those URLs, over a LEAP connection to each. Update and Clear share
 * ConfigureCloudURLForActivatedProcs. It gathers activated processors across all processor systems
 * and runs the firmware version gate only when configuring. It then handles each processor in
 * parallel with ConfigureCloudURLForActivatedProc and collects the outcomes to set each
 * processor's status and the overall return value. A failed version check shows a dialog only in
 * ApplicationModeType.UserInteractionMode.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.OnPremSupport;
using Belridor.PCDesigner.OnPremSupport.UrlProvider;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activate
{
	/// <summary>
	/// Outcome for one processor; ErrorMessage stays null on success.
	/// </summary>
	public class ProcessorCloudConfigResult
	{
		public ProcessorModelView Processor { get; set; }

		public bool Success { get; set; }

		public string ErrorMessage { get; set; }
	}
	[BelridorLogging]
	public class ProcessorCloudConfigurationManager : IProcessorCloudConfigurationManager
	{
		private const int RequiredLeapMajorVersion = 3;

		private const int RequiredLeapMinorVersion = 248;

		private static ILogger<ProcessorCloudConfigurationManager> Log => BelridorLogging<ProcessorCloudConfigurationManager>.Log;

		public bool UpdateCloudURLForActivatedProcs(ApplicationModeType applicationMode = ApplicationModeType.UserInteractionMode)
		{
			return ConfigureCloudURLForActivatedProcs(shouldClear: false, applicationMode);
		}

		public bool ClearCloudURLForActivatedProcs(ApplicationModeType applicationMode = ApplicationModeType.UserInteractionMode)
		{
			return ConfigureCloudURLForActivatedProcs(shouldClear: true, applicationMode);
		}

		private bool ConfigureCloudURLForActivatedProcs(bool shouldClear, ApplicationModeType applicationMode)
		{
			ConcurrentDictionary<ProcessorModelView, ProcessorCloudConfigResult> results = new ConcurrentDictionary<ProcessorModelView, ProcessorCloudConfigResult>();
			// Deferred query, so Any, Count, the version check and Parallel.ForEach each walk the
			// project's processor collections again.
			var source = from proc in ProjectModelView.Instance.DomainModelView.AllProcessorSystemModelViewCollection.SelectMany((ProcessorSystemModelView system) => system.ProcessorModelViewCollection)
				where ((DeviceModelViewBase)proc).IsActivated
				select proc;
			if (!source.Any())
			{
				Log.LogWarning("No activated processors found to {Operation}", shouldClear ? "clear URLs" : "configure");
				// Having no activated processors counts as success, and nothing is sent.
				return true;
			}
			// Clearing skips the version check; only configuring needs compatible firmware.
			if (!shouldClear && !CheckProcessorsLeapVersion(source, out var errorMessage))
			{
				Log.LogWarning("Leap version check failed. Aborting OnPrem configuration update. {ErrorMessage}", errorMessage);
				// When the check stopped on a processor whose version could not be validated, the
				// message is empty and no dialog appears.
				if (!string.IsNullOrWhiteSpace(errorMessage) && applicationMode == ApplicationModeType.UserInteractionMode)
				{
					Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(errorMessage);
				}
				return false;
			}
			string operationName = (shouldClear ? "URL clearing" : "OnPrem configuration update");
			Log.LogInformation("Starting {Operation} for {Count} processors", operationName, source.Count());
			// Processors are handled concurrently, hence the ConcurrentDictionary; each processor
			// is its own key, so each gets one entry.
			Parallel.ForEach(source, delegate(ProcessorModelView processor)
			{
				results[processor] = ConfigureCloudURLForActivatedProc(processor, shouldClear);
			});
			int num = results.Values.Count((ProcessorCloudConfigResult r) => r.Success);
			int num2 = results.Values.Count((ProcessorCloudConfigResult r) => !r.Success);
			Log.LogInformation("{Operation} completed | Success: {SuccessCount} | Failed: {FailureCount}", operationName, num, num2);
			ProcessorStatus successStatus = ProcessorStatus.Good;
			// Succeeded processors become Good; failed ones get a status chosen here according
			// to whether URLs were being cleared or configured.
			ProcessorStatus failureStatus = (shouldClear ? ProcessorStatus.HardwareFactoryResetFailed : ProcessorStatus.HardwareFactoryResetSucceeded);
			results.ToList().ForEach(delegate(KeyValuePair<ProcessorModelView, ProcessorCloudConfigResult> kvp)
			{
				kvp.Key.UpdateProcessorStatus(kvp.Value.Success ? successStatus : failureStatus);
			});
			// True only when every processor succeeded; for example, 3 successes and 1 failure
			// return false.
			return num2 == 0;
		}

		/// <summary>
		/// Returns a failed result with a message if the connection is null or not connected.
		/// Otherwise it sends three null URLs to clear, or the on-prem processor and storage URLs
		/// with a null middle argument. Exceptions become a failed result and do not escape into
		/// Parallel.ForEach, and the connection is disposed on every path.
		/// </summary>
		private ProcessorCloudConfigResult ConfigureCloudURLForActivatedProc(ProcessorModelView processor, bool shouldClear)
		{
			ProcessorCloudConfigResult result = new ProcessorCloudConfigResult
			{
				Processor = processor,
				Success = false,
				ErrorMessage = null
			};
			ProcessorLeapClient processorLeapClient = null;
			try
			{
				processorLeapClient = processor.CreateLeapConnection();
				if (processorLeapClient == null || !((TlsClient)processorLeapClient).IsConnected)
				{
					result.ErrorMessage = "Processor " + ((DomainObjectModelViewBase)processor).Name + " is not connected";
					Log.LogWarning(result.ErrorMessage);
					return result;
				}
				if (shouldClear)
				{
					result.Success = processorLeapClient.ConfigureCloudUrls(null, null, null);
					if (!result.Success)
					{
						result.ErrorMessage = "Failed to clear URLs on processor " + ((DomainObjectModelViewBase)processor).Name;
						Log.LogError(result.ErrorMessage);
					}
					else
					{
						Log.LogInformation("Successfully cleared URLs for processor: {ProcessorName}", ((DomainObjectModelViewBase)processor).Name);
					}
				}
				else
				{
					IOnPremUrlProvider service = OnPremSupportContainer.GetService<IOnPremUrlProvider>();
					string onPremProcUrl = service.GetOnPremProcUrl();
					string onPremStorageUrl = service.GetOnPremStorageUrl();
					result.Success = processorLeapClient.ConfigureForOnPrem(onPremProcUrl, null, onPremStorageUrl);
					if (!result.Success)
					{
						result.ErrorMessage = "Failed to configure OnPrem services on processor " + ((DomainObjectModelViewBase)processor).Name;
						Log.LogError(result.ErrorMessage);
					}
					else
					{
						Log.LogInformation("Successfully configured OnPrem services for processor: {ProcessorName}", ((DomainObjectModelViewBase)processor).Name);
					}
				}
			}
			catch (Exception ex)
			{
				string text = (shouldClear ? "clearing URLs" : "configuring OnPrem services");
				result.ErrorMessage = $"Exception {text} for processor {((DomainObjectModelViewBase)processor).Name}: {ex.Message}";
				Log.LogError(ex, "Error {Operation} for processor: {ProcessorName}", text, ((DomainObjectModelViewBase)processor).Name);
			}
			finally
			{
				processorLeapClient?.Dispose();
			}
			return result;
		}

		/// <summary>
		/// Walks processors in order: an incompatible one has its status updated and is added to
		/// the list, while one whose version cannot be validated ends the check at once with false
		/// and an empty message.
		/// </summary>
		private bool CheckProcessorsLeapVersion(IEnumerable<ProcessorModelView> processors, out string errorMessage)
		{
			errorMessage = string.Empty;
			List<string> list = new List<string>();
			foreach (ProcessorModelView processor in processors)
			{
				ProcessorStatus processorStatus = processor.CheckLeapVersionCompatiblity(3, 248);
				if (processorStatus == ProcessorStatus.FirmwareUpgradeRequired)
				{
					processor.UpdateProcessorStatus(ProcessorStatus.HardwareFactoryResetSucceeded);
					string text = $"{((DomainObjectModelViewBase)processor).Name} ({processor.IPAddress})";
					list.Add(text);
					Log.LogWarning("Processor {ProcessorName} has incompatible leap version. Upgrade required to version 2.{RequiredVersion} or higher.", text, 248);
				}
				else if (processorStatus == ProcessorStatus.ValidationFailure)
				{
					Log.LogError("Unable to validate leap version for processor {Name} ({IPAddress}). Please ensure the processor is connected.", ((DomainObjectModelViewBase)processor).Name, processor.IPAddress);
					return false;
				}
			}
			// Every processor is examined before failing, so all incompatible ones appear in one
			// message: three localized strings around one "  • Name (IP)" line per processor.
			if (list.Any())
			{
				IBelridorI18NReaderInstance instance = BelridorI18NReader.GetReader().GetInstance();
				errorMessage = $"{instance.GetString(I18NStringKey.String37770)}{Environment.NewLine}{Environment.NewLine}{instance.GetString(I18NStringKey.String37771)}{Environment.NewLine}" + string.Join(Environment.NewLine, list.Select((string p) => "  • " + p)) + Environment.NewLine + Environment.NewLine + instance.GetString(I18NStringKey.String37772);
				return false;
			}
			return true;
		}
	}
}
