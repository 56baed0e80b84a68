/*
 * Checks whether the processors in each system can work together, pushes network settings and
 * master device lists to every processor in parallel, and reports certificate mismatches.
 * GetTroubleShootingStatus works system by system. For each one it runs a DHCP-versus-static
 * check, then UpdateSettingOnProcessorIfRequired, then a subnet check.
 * UpdateSettingOnProcessorIfRequired starts one VerifyAndUpdateSettingOnProcessor task per
 * processor and combines their results. ShouldStartTroubleshooting builds a localized warning,
 * naming processor pairs through GenerateErrormessageforProcessorsNotAbleToCommunicate, and asks
 * Retry or Cancel. A single CancellationTokenSource is shared by every step and ends a run through
 * OperationCanceledException, which the top-level method swallows.
 */
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.View.ViewHelpers;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using System.Collections.Generic;
using System;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Helper class to System Troubleshoot Processor
    /// </summary>
    [BelridorLogging]
    public static class TroubleShootProcessorHelper
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Shows confirmation dialog to user for processor troubleshooting.
        /// </summary>
        /// <param name="processorInterConnectionResult">Processor interconnection result</param>
        /// <returns>Processor Interconnection result</returns>
        public static DualStateDialogResult ShouldStartTroubleshooting(ProcessorInterConnectionResult processorInterConnectionResult)
        {
            // Stays Button2 (No) unless the dialog call below assigns the user's answer.
            var result = DualStateDialogResult.Button2;
            Log.LogInformation("Showing troubleshooting message to the user");
            // Retry is docked right and Cancel left; they reach the dialog as button1 and button2.
            ButtonStyleForMessageDialog retryButton = new ButtonStyleForMessageDialog()
            {
                Content = VisualIdManager.GetManager().GetString(TS.RETRY),
                Dock = Dock.Right
            };
            ButtonStyleForMessageDialog cancelButton = new ButtonStyleForMessageDialog()
            {
                Content = VisualIdManager.GetManager().GetString(TS.CANCEL),
                Dock = Dock.Left
            };
            string popUpMessage = string.Empty;
            string popUpTitle = string.Empty;
            // Looks at every processor in the system, activated or not; one with IsWSSEnabled is
            // enough to choose the warning-style message.
            if (processorInterConnectionResult.ProcessorSystemModelView.ProcessorModelViewCollection.Any(processor => processor.IsWSSEnabled()))
            {
                // When the result carries pairs of processors that cannot reach each other, the
                // message names those pairs; otherwise a general message is used.
                if (processorInterConnectionResult.ProcessorsToListOfProcNotAbleToCommunicate != null)
                {
                    popUpMessage = VisualIdManager.GetManager().GetString(
                        TS.PROCESSORINDIFFERENTNETWORKDETECTED,
                        GenerateErrormessageforProcessorsNotAbleToCommunicate(processorInterConnectionResult.ProcessorsToListOfProcNotAbleToCommunicate));
                }
                else
                {
                    popUpMessage = VisualIdManager.GetManager().GetString(TS.WSSENABLEDPROCESSORINDIFFERENTNETWORKDETECTED);
                }

                popUpTitle = VisualIdManager.GetManager().GetString(TS.WARNING_TITLE);
            }
            else
            {
                // No processor has IsWSSEnabled, so the inconsistent-network message and its own
                // title are used instead of the warning title.
                popUpMessage = VisualIdManager.GetManager().GetString(TS.PROCESSORINCONSISTENTNETWORKDETECTED);
                popUpTitle = VisualIdManager.GetManager().GetString(TS.PROCESSORINCONSISTENTNETWORKDETECTEDTITLE);
            }

            // Outside test mode the dialog is run through the application's dispatcher; in test
            // mode it is called directly on the current thread.
            if (!UtilityFunctions.IsInTestMode)
            {
                UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () => { result = ShowPopupForTroubleshootMessage(popUpMessage, popUpTitle, retryButton, cancelButton); });
            }
            else
            {
                result = ShowPopupForTroubleshootMessage(popUpMessage, popUpTitle, retryButton, cancelButton);
            }
            return result;
        }

        /// <summary>
        /// Show popup for troubleshoot.
        /// </summary>
        /// <param name="message">dialog box message</param>
        /// <param name="title">dialog box title</param>
        /// <param name="button1">retry button</param>
        /// <param name="button2">cancel button</param>
        /// <returns>Processor Interconnection result</returns>
        private static DualStateDialogResult ShowPopupForTroubleshootMessage(string message, string title, ButtonStyleForMessageDialog button1, ButtonStyleForMessageDialog button2)
        {
            // Shows an information-icon dialog and returns which
            // of the two buttons was chosen.
            return ServiceLocator.Instance.GetMessageDialogService().ShowUserDualStateMessageBox(message: message, caption: title, button1: button1, button2: button2, icon: CustomDialogIcons.Information);
        }

        /// <summary>
        /// Show troubleshoot settings on the processors
        /// </summary>
        /// <param name="listOfProcessorSystemModelView">Processor Interconnection result</param>
        /// <param name="token">Cancellation token</param>
        /// <returns>Troubleshooting Status</returns>
        public static TroubleshootingStatus GetTroubleShootingStatus(List<ProcessorSystemModelView> listOfProcessorSystemModelView, CancellationTokenSource token)
        {
            // Carried across loop passes: each system's outcome replaces the previous one, so the
            // returned value belongs to the last system examined.
            var status = TroubleshootingStatus.NoSettingHasBeenUpdated;
            try
            {
                foreach (var processorSystemModelView in listOfProcessorSystemModelView)
                {
                    // Only activated processors take part in the addressing check; the update step
                    // below still visits every processor.
                    var activatedProcs = processorSystemModelView.ProcessorModelViewCollection.Where(proc => proc.IsActivated);
                    // An empty activated set skips the check. Mixed addressing fails it, for
                    // example one DHCP and one static processor, and the loop ends before any
                    // settings are pushed.
                    if (activatedProcs.Any() && !VerifyIfAllProcAreOnSameNetwork(activatedProcs))
                    {
                        token.Token.ThrowIfCancellationRequested();
                        if (activatedProcs.Any(proc => proc.IsWSSEnabled()))
                        {
                            status = TroubleshootingStatus.AllProcsAreNotOnSameNetworkInterfaceWithWSSEnabled;
                        }
                        else
                        {
                            status = TroubleshootingStatus.AllProcsAreNotOnSameNetworkInterfaceWithWSSDisabled;
                        }
                    }

                    // Stops at the first system with mixed addressing, so no update or subnet
                    // check runs for it or for later systems.
                    if (status == TroubleshootingStatus.AllProcsAreNotOnSameNetworkInterfaceWithWSSDisabled || status == TroubleshootingStatus.AllProcsAreNotOnSameNetworkInterfaceWithWSSEnabled)
                    {
                        break;
                    }

                    // Pushes settings to every processor of this system and replaces status with
                    // the combined result.
                    status = UpdateSettingOnProcessorIfRequired(processorSystemModelView, token);

                    token.Token.ThrowIfCancellationRequested();

                    // The subnet comparison is skipped after a certificate mismatch, so the
                    // mismatch is what gets reported.
                    if (status != TroubleshootingStatus.SubsystemCertificateMismatch)
                    {
                        // Only a failing subnet check replaces status; a passing one keeps
                        // AnySettingUpdated or NoSettingHasBeenUpdated from the update step.
                        var ipAndSubNetStatus = VerifyIfAllProcAreInSameSubnet(processorSystemModelView);
                        if (ipAndSubNetStatus == TroubleshootingStatus.AllProcsAreNotInSameSubnet)
                        {
                            status = ipAndSubNetStatus;
                        }
                    }

                    // A certificate mismatch or a split subnet stops the loop, leaving later
                    // systems unchecked.
                    if (status == TroubleshootingStatus.SubsystemCertificateMismatch || status == TroubleshootingStatus.AllProcsAreNotInSameSubnet)
                    {
                        break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }

            // After cancellation this holds whatever status was set before the token fired,
            // because the OperationCanceledException is caught and dropped above.
            return status;
        }

        /// <summary>
        /// Method to verify the processor network interface with all activated processors in the physical system.
        /// </summary>
        /// <param name="processorsystemModelView">Collection of ProcessorModelview and ProcessorSystemModelView</param>
        /// <param name="processorModelView">The processor that need to be verified against the system</param>
        /// <returns>If the Processor network setting is verfied.</returns>
        public static bool VerifyProcessorNetworkInterfaceWithAllActivatedProcsInSystem(ProcessorSystemModelView processorsystemModelView, ProcessorModelView processorModelView)
        {
            var result = true;
            var activatedProcs = processorsystemModelView.ProcessorModelViewCollection.Where(proc => proc.IsActivated);
            // The candidate is checked only when some activated processor has IsWSSEnabled; with
            // no activated processors, or none enabled, the result stays true.
            if (activatedProcs.Any() && VerifyWSSIsEnabledForAnyProc(activatedProcs))
            {
                var combinedProcs = new List<ProcessorModelView>();
                combinedProcs = activatedProcs.ToList();
                // The candidate joins the activated set and must match its addressing mode. For
                // example, all-static activated processors plus a DHCP candidate give false. A
                // candidate that is already activated is counted twice, which does not change the
                // outcome.
                combinedProcs.Add(processorModelView);
                result = VerifyIfAllProcAreOnSameNetwork(combinedProcs);
            }

            return result;
        }

        /// <summary>
        /// Method to verify the all activated processor connection info are on same network interface after system wss verification is complete.
        /// </summary>
        /// <param name="processorsystemModelView">Collection of ProcessorModelview and ProcessorSystemModelView</param>
        /// <returns>If the processor network setting is verfied.</returns>
        public static bool VerifyAllActivatedProcsInSystemAreOnSameNetworkInterface(ProcessorSystemModelView processorsystemModelView)
        {
            var result = true;
            var activatedProcs = processorsystemModelView.ProcessorModelViewCollection.Where(proc => proc.IsActivated);
            // Same gate as the method above, but applied to the activated processors alone, with
            // no added candidate.
            if (activatedProcs.Any() && VerifyWSSIsEnabledForAnyProc(activatedProcs))
            {
                result = VerifyIfAllProcAreOnSameNetwork(activatedProcs);
            }

            return result;
        }

        /// <summary>
        /// Method to verify the all activated processor ip configuration are verified Before connectiing system connecting with single procsesor configuration
        /// verify all procs configuration to ensure physical system will establish inter connection
        /// <notes>WE ARE DNOT CARING IPv6 because at this point all procs will be on same netwrok so ipv6 address wont have effect</notes>
        /// </summary>
        /// <param name="processorsystemModelView">Collection of ProcessorModelview and ProcessorSystemModelView</param>
        /// <returns>If the processor network setting is verfied.</returns>
        public static bool VerifyAllActivatedProcessorsIPAndGatewayAreOnSameSubnet(ProcessorSystemModelView processorsystemModelView)
        {
            var result = true;
            // DHCP-enabled processors are left out, so only statically addressed activated
            // processors are compared; with none, the result stays true.
            var activatedProcs = processorsystemModelView.ProcessorModelViewCollection.Where(proc => proc.IsActivated && !proc.DHCPEnabled);
            if (activatedProcs.Any())
            {
                foreach (var processorModelView in activatedProcs)
                {
                    var ipAddressByte = processorModelView.IPAddress.GetAddressBytes();
                    var gatewayAddressByte = processorModelView.DefaultGateway.GetAddressBytes();
                    var subnetMaskByte = processorModelView.SubnetMask.GetAddressBytes();
                    for (var index = 0; index < 4; index++)
                    {
                        if ((ipAddressByte[index] & subnetMaskByte[index]) != (gatewayAddressByte[index] & subnetMaskByte[index]))
                        {
                            result = false;
                            // Leaves only the byte loop; the remaining processors are still
                            // examined, but result cannot return to true.
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Verify if all processors are onthe same interface
        /// </summary>
        /// <param name="listOfProcessors">Processor Interconnection result</param>
        /// <returns>True or False</returns>
        private static bool VerifyIfAllProcAreOnSameNetwork(IEnumerable<ProcessorModelView> listOfProcessors)
        {
            // True when all processors are DHCP or all are static; an empty sequence satisfies
            // both. For example, DHCP, DHCP, static gives false.
            var result = listOfProcessors.All(proc => { return proc.DHCPEnabled; }) || listOfProcessors.All(proc => { return !proc.DHCPEnabled; });
            return result;
        }

        /// <summary>
        /// verify if the wss key is enabled forany of the processor
        /// </summary>
        /// <param name="activatedProcs">List of processors</param>
        /// <returns>True or False</returns>
        private static bool VerifyWSSIsEnabledForAnyProc(IEnumerable<ProcessorModelView> activatedProcs)
        {
            // True if at least one processor reports IsWSSEnabled; false for an empty sequence.
            return activatedProcs.Any(proc => { return proc.IsWSSEnabled(); });
        }

        /// <summary>
        /// Update the settings on the processors if required.
        /// </summary>
        /// <param name="processorSystemModelView">model view for each processor</param>
        /// <param name="token">Cancellation token</param>
        /// <returns>Troubleshooting status</returns>
        private static TroubleshootingStatus UpdateSettingOnProcessorIfRequired(ProcessorSystemModelView processorSystemModelView, CancellationTokenSource token)
        {
            var result = TroubleshootingStatus.NoSettingHasBeenUpdated;
            try
            {
                var listOfTask = new List<Task<TroubleshootingStatus>>();
                // Starts one task per processor in the system, activated or not, so the updates
                // run concurrently.
                foreach (var processorModelView in processorSystemModelView.ProcessorModelViewCollection)
                {
                    var task = VerifyAndUpdateSettingOnProcessor(processorModelView, token);
                    // Checked after each start, so cancellation stops further tasks from being
                    // started; tasks already started keep running.
                    token.Token.ThrowIfCancellationRequested();
                    listOfTask.Add(task);
                }

                token.Token.ThrowIfCancellationRequested();
                var taskArray = listOfTask.ToArray();
                // Waits for every task or until the token from
                // UtilityFunctions.GetCancellationToken is cancelled. A cancelled wait raises
                // OperationCanceledException, which the catch below passes on to
                // GetTroubleShootingStatus.
                Task.WaitAll(taskArray, UtilityFunctions.GetCancellationToken(token));
                // A mismatch on any processor outranks an update on any other, and if neither
                // appears the result stays NoSettingHasBeenUpdated. For example, task results
                // AnySettingUpdated, SubsystemCertificateMismatch and NoSettingHasBeenUpdated
                // combine to SubsystemCertificateMismatch.
                if (listOfTask.Any(x => x.Result == TroubleshootingStatus.SubsystemCertificateMismatch))
                {
                    result = TroubleshootingStatus.SubsystemCertificateMismatch;
                }
                else if (listOfTask.Any(x => x.Result == TroubleshootingStatus.AnySettingUpdated))
                {
                    result = TroubleshootingStatus.AnySettingUpdated;
                }

                Log.LogInformation("UpdateSettingOnProcessorIfRequired while troubleshooting returns : {TroubleshootingResult}", result.ToString());
            }
            catch (OperationCanceledException)
            {
                // Rethrown unchanged so the caller's handler ends the whole run; nothing is logged
                // in that case.
                throw;
            }

            return result;
        }

        /// <summary>
        /// Verify if all processor are in the same subnet.
        /// </summary>
        /// <param name="processorSystemModelView">model view for connected prcoessor system</param>
        /// <returns>TroubleShooting status</returns>
        private static TroubleshootingStatus VerifyIfAllProcAreInSameSubnet(ProcessorSystemModelView processorSystemModelView)
        {
            var status = TroubleshootingStatus.NoSettingHasBeenUpdated;
            // Every processor, activated or not, is compared against the first in the list. An
            // empty system passes, because All is true with no elements and processorList[0] is
            // never read.
            var processorList = processorSystemModelView.ProcessorModelViewCollection.ToList();
            if (!processorList.All(x => CheckSubnet(x, processorList[0], 0) && CheckSubnet(x, processorList[0], 1) && CheckSubnet(x, processorList[0], 2) && CheckSubnet(x, processorList[0], 3)))
            {
                status = TroubleshootingStatus.AllProcsAreNotInSameSubnet;
            }

            return status;
        }

        /// <summary>
        /// Check if processors are in the same subnet
        /// </summary>
        /// <param name="processor">processore modelview</param>
        /// <param name="firstProcessor">first processor modelview</param>
        /// <param name="placeHolder">byte index</param>
        /// <returns>Whether proccessors are in the sanme subnet or not.</returns>
        private static bool CheckSubnet(ProcessorModelView processor, ProcessorModelView firstProcessor, int placeHolder)
        {
            // placeHolder is the byte index, 0 to 3; every call reads the address and mask bytes
            // afresh.
            return (processor.IPAddress.GetAddressBytes()[placeHolder] & processor.SubnetMask.GetAddressBytes()[placeHolder]) == (firstProcessor.IPAddress.GetAddressBytes()[placeHolder] & firstProcessor.SubnetMask.GetAddressBytes()[placeHolder]);
        }

        /// <summary>
        /// Verify And Update Setting On Processor
        /// </summary>
        /// <param name="processorModelView">processor model view</param>
        /// <param name="token">Cancellation token</param>
        /// <returns>Task</returns>
        private static Task<TroubleshootingStatus> VerifyAndUpdateSettingOnProcessor(ProcessorModelView processorModelView, CancellationTokenSource token)
        {
            // Runs on the thread pool. Every exception in the body is caught and logged, including
            // cancellation raised by the token checks, so the task completes with the status
            // reached so far instead of faulting.
            return Task.Run(() =>
                {
                    var troubleshootingStatus = TroubleshootingStatus.NoSettingHasBeenUpdated;
                    try
                    {
                        ProcessorLeapClient tls = processorModelView.CreateLeapConnection(token.Token);
                        try
                        {
                            // Network settings are pushed only over a connected client; otherwise
                            // the status is unchanged and the later steps still run.
                            if (tls.IsConnected)
                            {
                                // tls is passed by ref, so the call may replace the connection;
                                // the finally block disposes whichever instance tls holds
                                // afterwards.
                                processorModelView.UpdateNetworkSettings(ref tls, token.Token);
                                Log.LogInformation("Network setting is updated on the processor with serialnumber : {SerialNumber}", processorModelView.SerialNumber);
                                troubleshootingStatus = TroubleshootingStatus.AnySettingUpdated;
                            }
                        }
                        finally
                        {
                            tls?.Dispose();
                        }

                        var procSubsystemCertificate = processorModelView.ReadSubsytemCertificate();
                        token.Token.ThrowIfCancellationRequested();
                        // Compares the thumbprint read from the processor with the one stored on
                        // its Processor; a difference marks this task as a mismatch.
                        if (procSubsystemCertificate.Thumbprint != processorModelView.Processor.SubSystemCertificate.Thumbprint)
                        {
                            troubleshootingStatus = TroubleshootingStatus.SubsystemCertificateMismatch;
                            Log.LogInformation("SubsytemCertificateMismatch on the processor with serialnumber : {SerialNumber}", processorModelView.SerialNumber);
                        }

                        token.Token.ThrowIfCancellationRequested();
                        // The device list comes from the design's assigned system, requested with
                        // generateNew true and allowEmpty false.
                        var processorMasterDeviceListFromGUI = processorModelView.AssignedProcessorSystemModelView.GetMasterDeviceList(true, false);
                        token.Token.ThrowIfCancellationRequested();
                        var isMatched = processorModelView.MatchProcAndGUIMasterDeviceList(processorMasterDeviceListFromGUI);
                        token.Token.ThrowIfCancellationRequested();
                        // isMatched is a nullable bool. True means nothing to do, false means the
                        // list is pushed to the processor, and null means the comparison hit a
                        // communication error, which is only logged.
                        if (isMatched != true)
                        {
                            if (isMatched == false)
                            {
                                processorModelView.UpdateMasterDeviceList(processorMasterDeviceListFromGUI, token);
                                // Blocks this worker thread for 60 seconds before the update is
                                // logged and reported; the wait does not observe the token.
                                Task.Delay(60000).Wait();
                                Log.LogInformation("Master device list is updated on the processor with serialnumber : {SerialNumber}", processorModelView.SerialNumber);
                                // Assigned after the certificate check; an earlier
                                // SubsystemCertificateMismatch is kept as this task's result.
                                if (troubleshootingStatus != TroubleshootingStatus.SubsystemCertificateMismatch)
                                {
                                    troubleshootingStatus = TroubleshootingStatus.AnySettingUpdated;
                                }
                            }
                            else
                            {
                                Log.LogInformation("We could not match master device list of processor. Id: {ProcessorId} because of communication error", processorModelView.Id);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex);
                    }

                    return troubleshootingStatus;
                });
        }

        /// <summary>
        /// Generate error message for processors that not able to communicate
        /// </summary>
        /// <param name="processorsToListOfProcNotAbleToCommunicate">List of processors that can not communicate</param>
        /// <returns>error message for incorrect network interface</returns>
        private static string GenerateErrormessageforProcessorsNotAbleToCommunicate(List<Tuple<ProcessorModelView, List<ProcessorModelView>>> processorsToListOfProcNotAbleToCommunicate)
        {
            var formattedProc = string.Empty;
            foreach (var proc in processorsToListOfProcNotAbleToCommunicate)
            {
                // Each processor is described by its path, the localized serial-number label, its
                // serial number and the localized IP-address label.
                var fullPathwithSerialNumber1 = $"{proc.Item1.FullPathWithoutRootArea} {VisualIdManager.GetManager().GetString(U.SERIAL_NUMBER_WITH_SPACE)} {proc.Item1.SerialNumber} {VisualIdManager.GetManager().GetString(U.IP_ADDRESS_FOR_PROC_WITH_SPACE)}";
                foreach (var procToComm in proc.Item2)
                {
                    var fullPathwithSerialNumber2 = $"{procToComm.FullPathWithoutRootArea} {VisualIdManager.GetManager().GetString(U.SERIAL_NUMBER_WITH_SPACE)} {procToComm.SerialNumber} {VisualIdManager.GetManager().GetString(U.IP_ADDRESS_FOR_PROC_WITH_SPACE)}";
                    // The first pair starts the text, and later pairs go on new lines; both
                    // processors of a pair are joined with " & ".
                    if (string.IsNullOrEmpty(formattedProc))
                    {
                        formattedProc = string.Join(" & ", fullPathwithSerialNumber1, fullPathwithSerialNumber2);
                    }
                    else if (!formattedProc.Contains(proc.Item1.FullPathWithoutRootArea) || !formattedProc.Contains(procToComm.FullPathWithoutRootArea))
                    {
                        // Reached only when one of the two paths is not yet in the text, tested by
                        // substring match. Pairs (A,[B,C]) then (B,[A]) yield "A & B", then "A &
                        // C" on a new line, and B & A is skipped.
                        var newLine = string.Join(" & ", fullPathwithSerialNumber1, fullPathwithSerialNumber2);
                        formattedProc = string.Join(Environment.NewLine, formattedProc, newLine);
                    }
                }
            }

            // Empty when the outer list or every inner list is empty.
            return formattedProc;
        }
    }
}
