/*
 * Drives the ballast-addressing step by highlighting one ballast at a time on the selected loop
 * and reporting any processor command that fails. Navigation events enter through
 * OnFlashingBallast and FlashBallast, which pick the next or previous unaddressed ballast from the
 * shared static lists. The chosen index goes to FlashSelectedBallast, which either asks the
 * processor to start and stop flashing or drives the old and new ballast to fixed light levels
 * through SendBallastsToLevel. The highlighted index is tracked in currentlyFlashingBallastIndex.
 * A failed command queues an error dialog and, during verification, calls the subclass hook
 * ExitActivationVerification, while OnEnteringActivationMode requires an online, activated
 * processor and a saved project before activation starts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using CommandType = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Subclasses override ExitActivationVerification and SelectedLoop, and must set
    /// processorModelView and the light-level fields before any flashing call, since every
    /// processor command goes through them.
    /// </summary>
    [BelridorLogging]

    public abstract class ActivateBallastsViewModelBase : ActivationViewModelBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region Fields

        //indices of ballasts and LEDs
        protected int currentlyFlashingBallastIndex = -1;

        //light levels of ballasts and LEDs i.e. FLASHING, STEPPED, etc...
        protected BallastAddressingLightLevel addressedBallastLightLevel;
        /// <summary>
        /// The level a previously highlighted ballast returns to when it is still unaddressed and
        /// the highlight moves on.
        /// </summary>
        protected BallastAddressingLightLevel unaddressedBallastLightLevel;
        /// <summary>
        /// The level for the highlighted ballast; Flash switches FlashSelectedBallast to processor
        /// start and stop flashing commands, and any other value drives levels through
        /// SendBallastsToLevel.
        /// </summary>
        protected BallastAddressingLightLevel selectedBallastLightLevel;

        //processor model view on which ballast addressing is being performed
        protected ProcessorModelView processorModelView;

        /// <summary>
        /// Backing field for SelectedBallast; its load type picks the verification wait, and the
        /// debug log checks its addressed state.
        /// </summary>
        private LinkNodeModelView selectedBallast;

        //addressed, existing and unaddressed ballasts on the selected loop
        protected static List<bool> addressedBallasts;
        /// <summary>
        /// Entry i is true when a ballast exists at index i; the lists are static, so every
        /// instance shares them. The next and previous searches need addressedBallasts to be at
        /// least this long.
        /// </summary>
        protected static List<bool> totalBallastsOnLoop;
        /// <summary>
        /// A true entry marks a ballast that is still unaddressed; when the list is null, previous
        /// ballasts are not restored, and PublishInactivatedBallastsCount counts its true entries.
        /// </summary>
        protected static List<bool> unaddressedBallasts;

        //bool value to indicate if a ballast is currently flashing
        private bool isAnyBallastFlashingInSpace;

        // Ballast Addressing verification Variables
        private bool isActivationVerificationInProgress;
        /// <summary>
        /// Used in place of BallastVerificationTime when the selected ballast's load type is
        /// DALIEmergencyUnit.
        /// </summary>
        private const int DALIEmergencyUnitVerificationDelay = 12000; // In milliseconds

        // Duration (in ms) for using a Verification Timer
        private readonly int BallastVerificationTime = 1750;
        /// <summary>
        /// Equal to ushort.MaxValue, the largest component number a ushort can hold.
        /// </summary>
        protected readonly ushort ComponentNumberToUnAssignBallast = 65535;

        //ballast type has to be checked while activating ballasts.Board causes Initilize_Done ghost ack, so discarding the ack based on this variable.
        protected CommandType.DevOrLinkInitializeCommand.InitializeState initializeBallastState;
        #endregion

        # region Constants

        // Internal Error Id for I18N Controller
        protected const int ConnectionToProcessorFailedErrorStringId = 3512;
        #endregion

        #region properties
        /// <summary>
        /// Every processor command targets this loop, and ESNForSelectedLoop returns null while it
        /// is null.
        /// </summary>
        public virtual LinkNodeModelView SelectedLoop { get; set; }

        //boolean for setting the visibility of ballast icons
        public bool IsAnyBallastFlashingInSpace
        {
            get
            {
                return isAnyBallastFlashingInSpace;
            }
            set
            {
                // Notifies bindings only when the value changes, so repeated sets to the same
                // value raise no event.
                if (isAnyBallastFlashingInSpace != value)
                {
                    isAnyBallastFlashingInSpace = value;
                    RaisePropertyChangedEvent("IsAnyBallastFlashingInSpace");
                }
            }
        }

        public bool IsActivationVerificationInProgress
        {
            get
            {
                return this.isActivationVerificationInProgress;
            }
            set
            {
                if (value != this.isActivationVerificationInProgress)
                {
                    this.isActivationVerificationInProgress = value;
                    this.RaisePropertyChangedEvent("IsActivationVerificationInProgress");
                }
            }
        }

        public LinkNodeModelView SelectedBallast
        {
            get { return this.selectedBallast; }
            set
            {
                if( this.selectedBallast != value )
                {
                    this.selectedBallast = value;
                    this.RaisePropertyChangedEvent("SelectedBallast");
                }
            }
        }

        protected EnclosureDeviceModelView ESNForSelectedLoop
        {
            get
            {
                // The loop's parent must be an EnclosureDeviceModelView or the explicit cast
                // throws; the dialogs and activation checks dereference the result, so they need
                // SelectedLoop to be set.
                return (SelectedLoop != null) ? (EnclosureDeviceModelView)SelectedLoop.ParentModelView : null;
            }
        }
        #endregion

        protected void PublishInactivatedBallastsCount()
        {
            // Counts the true entries of unaddressedBallasts (for example [true, false, true]
            // gives 2) and publishes that number as the event data; LINQ Count throws if the list
            // is null.
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs( QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.ActivationEvents, unaddressedBallasts.Count(isBallastAddressed => isBallastAddressed) );
            EventMessenger.PublishUICommunicationEvent( eventArgs);
        }

        protected void OnFlashingBallast(UICommunicationEventArgs eventArgs)
        {
            // Data must be a boxed ActivationState, otherwise the cast throws.
            var activationState = (ActivationState)eventArgs.Data;
            FlashBallast(activationState);
        }

        protected void FlashBallast(ActivationState activationState)
        {
            int currentBallastTobeFlashed = -1;

            // Any other state leaves -1, which FlashSelectedBallast treats as nothing to flash: it
            // clears IsAnyBallastFlashingInSpace but keeps currentlyFlashingBallastIndex
            // unchanged.
            switch (activationState)
            {
                case ActivationState.FlashingNextBallast:
                    currentBallastTobeFlashed = GetNextBallastIndexToBeFlashed();
                    break;

                case ActivationState.FlashingPreviousBallast:
                    currentBallastTobeFlashed = GetPreviousBallastIndexToBeFlashed();
                    break;
            }

            FlashSelectedBallast(currentBallastTobeFlashed);

        }

        protected void FlashSelectedBallast(int currentBallastTobeFlashed, bool isFlashingForActivationVerification = false)
        {
            // TL Behaviors
            if (selectedBallastLightLevel == BallastAddressingLightLevel.Flash)
            {
                // With the Flash level the processor does the flashing, so this path returns early
                // and the level-driving logic below never runs.
                FlashSelectedBallastForFlashLightLevel(currentBallastTobeFlashed, isFlashingForActivationVerification);
                return;
            }

            // IL/RP Behaviors
            if (currentBallastTobeFlashed != -1)
            {
                // When we send unassign to a flashing ballast, the ballast is putting in limbo, so no need to unassign here
                if (currentlyFlashingBallastIndex != -1 && !isFlashingForActivationVerification && unaddressedBallasts != null && unaddressedBallasts[currentlyFlashingBallastIndex])
                {
                    // Runs only outside verification and only if the old ballast is still
                    // unaddressed; an addressed ballast keeps whatever level it already has.
                    SendBallastsToLevel(unaddressedBallastLightLevel, (ushort)currentlyFlashingBallastIndex);
                }
                // Failures in either SendBallastsToLevel call are reported through
                // FailedProcessorModelViewCommand and do not stop this method, so the index is
                // updated even when a command failed.
                SendBallastsToLevel(selectedBallastLightLevel, (ushort)currentBallastTobeFlashed);
                currentlyFlashingBallastIndex = currentBallastTobeFlashed;

                // During verification the thread sleeps for 12000 ms for a DALI emergency unit or
                // 1750 ms otherwise, blocking the calling thread, and IsAnyBallastFlashingInSpace
                // is left unchanged.
                if (IsActivationVerificationInProgress)
                {
                    if (SelectedBallast != null && SelectedBallast.LinkNodeInfo.ModelInfo.BallastInfo != null && SelectedBallast.LinkNodeInfo.ModelInfo.BallastInfo.LoadType == LoadType.DaliEmergencyUnit)
                    {
                        Thread.Sleep(DALIEmergencyUnitVerificationDelay);
                    }
                    else
                    {
                        Thread.Sleep(BallastVerificationTime);
                    }
                }
                else
                {
                    IsAnyBallastFlashingInSpace = true;
                }
            }
            else
            {
                // -1 means no eligible ballast was found, so the flag that shows ballast icons is
                // cleared.
                IsAnyBallastFlashingInSpace = false;
            }

            // for debug only
            if (SelectedBallast != null && SelectedBallast.DeviceModelView != null)
            {
                // Runs after every flash attempt on the level path; DeviceModelView must be
                // non-null because the log reads its Id.
                WriteLogForInvalideBallastAddressingProperties(SelectedBallast);
            }
        }
        protected void WriteLogForInvalideBallastAddressingProperties(LinkNodeModelView ballastLinkNode)
        {
            // for debug only
            if (ballastLinkNode != null)
            {
                // Logs unless the space is flashing and the ballast is unaddressed, or the ballast
                // is addressed while in addressing mode. For example, an addressed ballast outside
                // addressing mode is logged, with the stack trace identifying the caller.
                if (!(IsAnyBallastFlashingInSpace && !ballastLinkNode.IsBallastAddressed) && !(ballastLinkNode.IsBallastAddressed && IsInAddressingMode))
                {
                    Log.LogInformation("Invalid ballast address response :: DeviceID = {DeviceId}; IsAnyBallastFlashingInSpace = {IsAnyBallastFlashingInSpace}; ballastLinkNode.Addressed={IsBallastAddressed}; IsInAddressingMode={IsInAddressingMode}, stack trace = {StackTrace}",
                        ballastLinkNode.DeviceModelView.Id, IsAnyBallastFlashingInSpace, ballastLinkNode.IsBallastAddressed, IsInAddressingMode, Environment.StackTrace);
                }
            }

        }

        protected void FlashSelectedBallastForFlashLightLevel(int currentBallastTobeFlashed, bool isFlashingForActivationVerification)
        {
            if (currentBallastTobeFlashed != -1)
            {
                bool successfulModelViewCommand = true;
                // ballast is flashing
                if (currentlyFlashingBallastIndex != -1)
                {
                    // stop flashing ballast, Ctrl + D has been pressed
                    successfulModelViewCommand = processorModelView.BallastStopFlashing(SelectedLoop, (ushort)currentlyFlashingBallastIndex);
                    // The dialog is queued at Background priority, so it appears after the current
                    // work finishes; outside verification, execution continues and still tries to
                    // start flashing the new ballast.
                    if (!successfulModelViewCommand)
                    {
                        //model view command failed
                        Dispatcher.BeginInvoke((DispatcherOperationCallback)(param =>
                        {
                            MessageDialogService.ShowInformation(ESNForSelectedLoop.Name + ":\n" + languageManager.GetString((I18NStringKey)ConnectionToProcessorFailedErrorStringId), null);
                            return null;
                        }), DispatcherPriority.Background, new object());

                        if (IsActivationVerificationInProgress)
                        {
                            // Both arguments are true, and the return skips starting the new
                            // ballast.
                            ExitActivationVerification(true, true);
                            return;
                        }
                    }
                    else if (!isFlashingForActivationVerification && unaddressedBallasts != null && unaddressedBallasts[currentlyFlashingBallastIndex])
                    {
                        // Reached only after a successful stop; the old ballast is restored only
                        // when it is still unaddressed and this is not a verification flash.
                        SendBallastsToLevel(unaddressedBallastLightLevel, (ushort)currentlyFlashingBallastIndex);
                    }

                }

                // Reached after a successful stop, after a failed stop outside verification, or
                // when nothing was flashing.
                successfulModelViewCommand = processorModelView.BallastStartFlashing(SelectedLoop, (ushort)currentBallastTobeFlashed);
                if (!successfulModelViewCommand)
                {
                    //model view command failed
                    Dispatcher.BeginInvoke((DispatcherOperationCallback)(param =>
                    {
                        MessageDialogService.ShowInformation(ESNForSelectedLoop.Name + ":\n" + languageManager.GetString((I18NStringKey)ConnectionToProcessorFailedErrorStringId), null);
                        return null;
                    }), DispatcherPriority.Background, new object());
                    // On failure currentlyFlashingBallastIndex keeps its old value, so the next
                    // navigation step is measured from the previous ballast.
                    if (IsActivationVerificationInProgress)
                    {
                        ExitActivationVerification(true, true);
                        return;
                    }
                }
                else
                {
                    // The index moves only after the processor accepted the start command.
                    currentlyFlashingBallastIndex = currentBallastTobeFlashed;

                    if (this.IsActivationVerificationInProgress)
                    {
                        //Specific Type of code for DaliEmergency Ballast
                        if (SelectedBallast != null && SelectedBallast.LinkNodeInfo.ModelInfo.BallastInfo != null && SelectedBallast.LinkNodeInfo.ModelInfo.BallastInfo.LoadType == LoadType.DaliEmergencyUnit)
                        {
                            // These are the same blocking waits as on the level path: 12000 ms for
                            // a DALI emergency unit and 1750 ms for other ballasts.
                            Thread.Sleep(DALIEmergencyUnitVerificationDelay);
                        }
                        else
                        {
                            Thread.Sleep(BallastVerificationTime);
                        }
                    }
                    else
                    {
                        IsAnyBallastFlashingInSpace = true;
                    }
                }
            }
            else
            {
                IsAnyBallastFlashingInSpace = false;
            }

            // for debug only
            if (SelectedBallast != null && SelectedBallast.DeviceModelView != null)
            {
                WriteLogForInvalideBallastAddressingProperties(SelectedBallast);
            }
        }

        /// <summary>
        /// The search steps forward with wraparound and visits each index once. Example: existing
        /// [T, T, F, T], addressed [F, T, F, F], current 3: next becomes 4, wraps to 0, and index 0
        /// is returned. With current -1, the search starts at 0.
        /// </summary>
        private int GetNextBallastIndexToBeFlashed()
        {
            int currentBallastTobeFlashed = -1;
            int next = currentlyFlashingBallastIndex + 1;

            //iterate till we find not the ballast in totalBallastsOnLoop, 
            //but not addressed and as a next preferable ballast, 
            //in worst case we will fall back to the ballast in previous loop
            for (int logicalBallast = 0; logicalBallast < totalBallastsOnLoop.Count; logicalBallast++)
            {
                // Wraps past the last index back to the first.
                if (next == totalBallastsOnLoop.Count)
                {
                    next = 0;
                }

                // A ballast qualifies only if it exists and is not addressed; addressedBallasts is
                // indexed with the same position.
                if (totalBallastsOnLoop[next] && !addressedBallasts[next])
                {
                    currentBallastTobeFlashed = next;
                    break;
                }
                next++;
            }
            // Returns -1 when no index qualified after a full lap.
            return currentBallastTobeFlashed;
        }

        /// <summary>
        /// This is the mirror of the forward search. Example: current 0 on a four-entry list makes
        /// previous -1, which wraps to 3. With current -1, previous starts at -2 and also wraps to
        /// the last index.
        /// </summary>
        private int GetPreviousBallastIndexToBeFlashed()
        {
            int currentBallastTobeFlashed = -1;
            int previous = currentlyFlashingBallastIndex - 1;

            //iterate till we find not the ballast in totalBallastsOnLoop, 
            //but not addressed and as a previous preferable ballast, 
            //in worst case we will fall back to the ballast in previous loop
            for (int logicalBallast = 0; logicalBallast < totalBallastsOnLoop.Count; logicalBallast++)
            {
                if (previous < 0)
                {
                    // Wraps below zero to the last index.
                    previous = totalBallastsOnLoop.Count - 1;
                }

                if (totalBallastsOnLoop[previous] && !addressedBallasts[previous])
                {
                    currentBallastTobeFlashed = previous;
                    break;
                }
                previous--;
            }
            return currentBallastTobeFlashed;
        }

        /// <summary>
        /// A shared failure handler that queues the dialog (the enclosure name, a newline, then the
        /// localized connection-failure text) and returns true only when it forced verification to
        /// exit.
        /// </summary>
        private bool FailedProcessorModelViewCommand()
        {
            Dispatcher.BeginInvoke((DispatcherOperationCallback)(param =>
            {
                MessageDialogService.ShowInformation(ESNForSelectedLoop.Name + ":\n" + languageManager.GetString((I18NStringKey)ConnectionToProcessorFailedErrorStringId), null);
                return null;
            }), DispatcherPriority.Background, new object());

            if (IsActivationVerificationInProgress)
            {
                ExitActivationVerification(true, true);
                return true;
            }
            return false;
        }

        protected void SendBallastsToLevel(BallastAddressingLightLevel arg, ushort index)
        {
            // Flash and any unlisted value send nothing, because flashing goes through the start
            // and stop commands instead.
            switch (arg)
            {
                case BallastAddressingLightLevel.High:
                    if (!this.processorModelView.SendBallastsToHighEnd(SelectedLoop, index))
                    {
                        FailedProcessorModelViewCommand();
                    }
                    break;
                case BallastAddressingLightLevel.Low:
                    if (!this.processorModelView.SendBallastsToLowEnd(SelectedLoop, index))
                    {
                        FailedProcessorModelViewCommand();
                    }
                    break;
                case BallastAddressingLightLevel.Off:
                    if (!this.processorModelView.SendBallastsToOff(SelectedLoop, index))
                    {
                        FailedProcessorModelViewCommand();
                    }
                    break;
                case BallastAddressingLightLevel.Flash:
                    break;
            }
        }

        /// <summary>
        /// A no-op here; the failure paths always call it with both flags true to force
        /// verification to end.
        /// </summary>
        protected virtual void ExitActivationVerification(bool disposeTimer, bool exitVerificationForcefully)
        {
            //will be used in subclasses			
        }

        protected void OnEnteringActivationMode(UICommunicationEventArgs args)
        {
            // enter activation mode
            Log.LogInformation("Entering Activation Mode");
            // Nothing beyond the entry log happens unless the communication mode is online and the
            // processor is activated.
            if (IsCommunicationModeOnline() && IsProcessorActivated(processorModelView))
            {
                // Stored before saving, so the field keeps the requested state even when the save
                // step later cancels activation.
                initializeBallastState = (CommandType.DevOrLinkInitializeCommand.InitializeState)args.Data;
                // The product type picks the save routine, and short-circuiting means a save runs
                // only for the matching type; if neither type matches, activation does not
                // proceed.
                if ((GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() &&
                        SaveProjectAndPingOSForBallastActivation(processorModelView)) ||
                    (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() &&
                     SaveAndTransferQuantumOrMyRoomProject(processorModelView)))
                {
                    // A non-Board enclosure must itself be activated; Board enclosures skip this
                    // check.
                    if (ESNForSelectedLoop.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.Board && !ESNForSelectedLoop.IsActivated)
                    {
                        MessageDialogService.ShowInformation(languageManager.GetString(OPC_Phrases.ActivateDeviceModel, ESNForSelectedLoop.Name), null);

                        // In the Reset case the display update is skipped.
                        if (initializeBallastState != CommandType.DevOrLinkInitializeCommand.InitializeState.Reset)
                        {
                            //this is not part of mbu flow so update display.
                            UpdateDisplayOnAddressingModeError();
                        }
                    }
                    else
                    {
                        // Reset publishes an event that moves the user to replaced-ballast
                        // addressing instead of calling StartActivation.
                        if (initializeBallastState == CommandType.DevOrLinkInitializeCommand.InitializeState.Reset)
                        {
                            //for the ballast reset case the event will be "Enter addressing mode"
                            var uiCommnicationEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.AdvanceBallastAddressing, BallastAddressingMode.ReplacedUnAddressBallast);
                            EventMessenger.PublishUICommunicationEvent(uiCommnicationEventArgs);
                        }
                        else
                        {
                            StartActivation();
                        }
                    }
                }
            }
        }

        protected bool SaveProjectAndPingOSForBallastActivation(ProcessorModelView processorModelView)
        {
            // DisableUI runs first on every path, including when no save is needed.
            DisableUI();
            bool returnVal = true;

            if (ProjectNeedsSave)
            {
                // ask user if they want to save project before activating
                var dialogResult =
                    MessageDialogService.ShowDualStateMessageBox(
                        languageManager.GetString(OPC_Phrases.NotificationBoxActivationSaveBeforeActivate),
                        languageManager.GetString(WPF_ControlPhrases.MessageBoxYes),
                        languageManager.GetString(WPF_ControlPhrases.MessageBoxNo),
                        languageManager.GetString(OPC_Phrases.ActivatePaneActivateProjectButtonContent),
                        CustomDialogIcons.Saveicon,
                        false);

                // Short-circuiting means choosing No skips SaveProject; either No or a failed save
                // cancels activation. The method returns true when no save was needed or the save
                // succeeded.
                if (dialogResult == DualStateDialogResult.Button2 || !SaveProject())
                {
                    CancelActivation();
                    returnVal = false;
                }
            }
            return returnVal;
        }
    }
}
