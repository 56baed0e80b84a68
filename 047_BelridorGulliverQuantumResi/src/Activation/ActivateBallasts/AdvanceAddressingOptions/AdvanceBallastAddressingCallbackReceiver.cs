/*
 * Receives addressing callbacks from the ballast communicator for one DALI loop and turns them
 * into dialogs and subclass hooks. Entering addressing mode first checks the DALI device's
 * firmware revision, then arms a 120 s timer and asks the communicator to enter the mode with this
 * object as callback. A SUCCESS reply sends the initialize request under a 300 s timer, while
 * error replies show a dialog and run the error hook. Exiting sends the processor's exit command
 * under the same timer. One lazily created one-shot timer is shared by all these steps: its expiry
 * cancels the process, and the replies dispose it. The type also builds the list of missing (MIA)
 * ballasts from the communicator's bitmap.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common.AdvanceBallastInfo;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DevOrLinkInitializeCommand;
using Belridor.Gulliver.QuantumResi.Activate;
using CommandType = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public  class AdvanceBallastAddressingCallbackReceiver : ViewModelBase,IBallastAdvanceAddressingCallback,IBallastAddressingCallback
    {
        #region TimerObjects And Protected Methods

        /// <summary>
        /// One timer is shared by the enter, initialize and exit steps. Disposal sets it to null,
        /// so the next StartTimer creates a fresh one.
        /// </summary>
        private System.Threading.Timer addressingModeWaitTimer;

        private System.Threading.Timer AddressingModeWaitTimer
        {
            get
            {
                if (addressingModeWaitTimer == null)
                {
                    // A timer built with only a callback has no due time, so it does not fire
                    // until StartTimer calls Change.
                    addressingModeWaitTimer = new System.Threading.Timer(new TimerCallback(AddressingModeTimeOut));
                }
                return addressingModeWaitTimer;
            }
        }

        /// <summary>
        /// Fires once after timeOut milliseconds with no repeat; calling this again restarts the
        /// countdown on the same timer.
        /// </summary>
        protected void StartTimer(int timeOut)
        {
            AddressingModeWaitTimer.Change(timeOut, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread when no reply arrived in time. The timer is disposed first,
        /// then the timeout hook and the cancelled message are posted to the UI thread.
        /// </summary>
        private void AddressingModeTimeOut(object stateObject)
        {
            DisposeTimer();
            EnableUI();
            RunOnUIThread(new Action(() =>
            {
                HandleCommandTimeout();

                MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.AdvanceAddressingProcessCancelled));
            }));

            IsCommandInProgress = false;
        }

        private void DisposeTimerAndUpdateDisplayOnAddressingModeError()
        {
            DisposeTimer();
            UpdateDisplayOnAddressingModeError();
        }

        /// <summary>
        /// Hook for subclasses to reset the display after a failed or rejected addressing step;
        /// empty by default.
        /// </summary>
        protected virtual void UpdateDisplayOnAddressingModeError()
        {
        }

        /// <summary>
        /// Hook run on the UI thread when the shared timer expires; empty by default.
        /// </summary>
        protected virtual void HandleCommandTimeout()
        {
        }
        /// <summary>
        /// Does nothing when no timer exists, so repeated calls have no further effect.
        /// </summary>
        protected void DisposeTimer()
        {
            if (addressingModeWaitTimer != null)
            {
                addressingModeWaitTimer.Dispose();
                addressingModeWaitTimer = null;
            }
        }
        #endregion

        #region Protected Members
        /// <summary>
        /// The reply handlers index every reply dictionary by this loop's LinkNode, so it must stay
        /// set until the replies arrive.
        /// </summary>
        protected LinkNodeModelView daliLoopBeingQueried;

        protected ProcessorModelView processorBeingQueried;

        /// <summary>
        /// Set true only on a SUCCESS enter reply. ExitActivationMode clears it before sending, so
        /// a second exit call sends nothing.
        /// </summary>
        protected bool isInActivationMode;
        #endregion

        #region properties

        private bool isCommandInProgress;
        /// <summary>
        /// Notifies and refreshes commands only on an actual change. It is also written from timer
        /// and background threads.
        /// </summary>
        public bool IsCommandInProgress
        {
            set
            {
                if (value != this.isCommandInProgress)
                {
                    this.isCommandInProgress = value;
                    this.OnPropertyChanged("IsCommandInProgress");
                    RaiseCanExecuteChangedForCommands();
                }
            }

            get
            {
                return this.isCommandInProgress;
            }
        }
        #endregion
        #region Virtual Helpers
        protected virtual void RaiseCanExecuteChangedForCommands()
        {
        }
        #endregion

        #region Private members

        /// <summary>
        /// Unlike EnterActivationMode, this skips the firmware check, starts no timer, and passes
        /// null instead of this object as the callback.
        /// </summary>
        protected void ReEnterActivationMode(Object obj)
        {
            Task.Factory.StartNew(() =>
            {
                BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(daliLoopBeingQueried.LinkNode).EnterAddressingMode(InitializeState.COM_ADDR_CLASS_1, null);
            });
        }

        /// <summary>
        /// Being async void, callers cannot await it. A null or empty firmware revision skips the
        /// check and proceeds. A revision below "0.10.2" stops here with a message, clears the
        /// in-progress flag and runs the error hook.
        /// </summary>
        protected async void EnterActivationMode()
        {
            if (null != daliLoopBeingQueried)
            {
                var daliDevice = (EnclosureDeviceModelView)daliLoopBeingQueried.DeviceModelView;
                var task = BallastCommunicationHelper.FetchFirmwareRevOnDaliDevice(daliDevice);
                await task;
                string firmwareRev = task.Result;
                if (!string.IsNullOrEmpty(firmwareRev))
                {
                    int r = FirmwareRevStatus.CompareFirmwareRevs(firmwareRev, "0.10.2");
                    if (r == -1) //if fetched firmware is less than the minimum firmware required for Advance Addressing
                    {
                        MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.AdvanceAddressingOnDALIDeviceFirmwareUpdate, daliDevice.FullPathWithoutAreaWithAngleSeparator));

                        IsCommandInProgress = false;
                        UpdateDisplayOnAddressingModeError();
                        return;
                    }
                }
                // Armed before the request, so an enter reply that never arrives still cancels the
                // process.
                StartTimer(120000); //Start Timmer

                await Task.Factory.StartNew(() =>
                {
                    // Passing this registers the object as the callback for the enter reply.
                    BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(daliLoopBeingQueried.LinkNode).EnterAddressingMode(InitializeState.COM_ADDR_CLASS_1, this);

                });
            }
        }

        /// <summary>
        /// Acts only when a processor and a loop are set and the mode was entered. This object is
        /// passed as the callback, and its exit reply handler disposes the timer.
        /// </summary>
        protected void ExitActivationMode()
        {
            if ((null != processorBeingQueried) && (null != daliLoopBeingQueried) && isInActivationMode)
            {
                StartTimer(120000); //Start Timmer
                isInActivationMode = false;
                processorBeingQueried.ExitAddressingModeCommandForESN(daliLoopBeingQueried, this);
            }

        }

        #endregion

        #region common methods


        public virtual void ProcessQueryBallastResponse(ushort data)
        {
        }

        public void ProcessAddressedBallastsReponse(List<EnclosureDevice> addressedBallasts)
        {
        }

        public void ProcessFailedBallastsResponse(List<EnclosureDevice> failedBallasts)
        {
        }

        /// <summary>
        /// The dictionary argument is not read here; it only stops the timer and posts the subclass
        /// hook to the UI thread.
        /// </summary>
        public void ProcessUnaddressedBallastsResponse(Dictionary<LinkNode, List<bool>> unaddressedBallasts)
        {
            DisposeTimer();
            RunOnUIThread(new Action(() =>
            {
                HandleUnaddressedBallastResponseCommand();
            }));
        }

        protected virtual void HandleUnaddressedBallastResponseCommand()
        {
        }

        public void ProcessResolveDuplicateAddressesResponse(uint longAddress, ushort shortAddress, CommandType.DuplicateBallastAddressResponseCommand.CommandStatus status)
        {
        }

        public void ProcessEnterAddressingModeResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            RunOnUIThread(new Action(() =>
            {
                HandleEnterAddressingModeResponse(commandStatus);
            }));
        }

        /// <summary>
        /// A null entry for the loop means no usable reply and is reported as an enter failure
        /// naming the processor. On SUCCESS the initialize request is sent in the background. FAIL
        /// or INVALID_REQUEST, and PROCESSOR_BUSY, build a message that appends the device's error
        /// detail. Any other status leaves the message empty, so only the timer is disposed.
        /// </summary>
        public void HandleEnterAddressingModeResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            string errorMessage = string.Empty;
            bool initializeRequested = false;
            if (commandStatus[daliLoopBeingQueried.LinkNode] == null)
            {
                errorMessage = Environment.NewLine + languageManager.GetString(I18NStringKey.EnterActivationModeFailed, processorBeingQueried.DeviceName);
            }
            else if (CommandType.DeviceOrLinkCommandStatusCommand.Status.Success == (CommandType.DeviceOrLinkCommandStatusCommand.Status)System.Convert.ToUInt32(commandStatus[daliLoopBeingQueried.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.CommandStatus)))
            {
                // Marks the mode as entered and arms a 300 s timer for the initialize reply before
                // sending the request.
                initializeRequested = true;
                IsCommandInProgress = true;
                isInActivationMode = true;
                StartTimer(300000);//Start Timmer
                Task.Factory.StartNew(() =>
                {
                    BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(daliLoopBeingQueried.LinkNode).RequestInitializeAddressingModeCommand(InitializeState.COM_ADDR_CLASS_1);
                });
            }
            else if (CommandType.DeviceOrLinkCommandStatusCommand.Status.Fail == (CommandType.DeviceOrLinkCommandStatusCommand.Status)System.Convert.ToUInt32(commandStatus[daliLoopBeingQueried.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.CommandStatus))
                || CommandType.DeviceOrLinkCommandStatusCommand.Status.INVALID_REQUEST == (CommandType.DeviceOrLinkCommandStatusCommand.Status)System.Convert.ToUInt32(commandStatus[daliLoopBeingQueried.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.CommandStatus)))
            {
                string errMessageDetail = System.Convert.ToString(commandStatus[daliLoopBeingQueried.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ErrorMessage));
                errorMessage = languageManager.GetString(I18NStringKey.RequestedOperationFailed) + Environment.NewLine + Environment.NewLine + errMessageDetail;

            }
            else if (CommandType.DeviceOrLinkCommandStatusCommand.Status.PROCESSOR_BUSY == (CommandType.DeviceOrLinkCommandStatusCommand.Status)System.Convert.ToUInt32(commandStatus[daliLoopBeingQueried.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.CommandStatus)))
            {
                string errMessageDetail = System.Convert.ToString(commandStatus[daliLoopBeingQueried.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ErrorMessage));
                errorMessage = languageManager.GetString(I18NStringKey.Dfof_UnitBusyState) + Environment.NewLine + Environment.NewLine + errMessageDetail;

            }

            // Any error clears the in-progress flag, stops the timer and runs the error hook.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                MessageDialogService.ShowError(errorMessage);
                IsCommandInProgress = false;
                DisposeTimerAndUpdateDisplayOnAddressingModeError();
            }
            else if (!initializeRequested)
            {
                DisposeTimer();
            }

        }

        public void ProcessFinalizeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
        }


        public void ProcessInitializeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            RunOnUIThread(new Action(() =>
            {
                HandleInitializeAddressingResponse(commandStatus);
            }));
        }
        /// <summary>
        /// Unlike the enter handler, a null entry is ignored and the timer keeps running. Only
        /// FAIL, INVALID_REQUEST and PROCESSOR_BUSY produce an error. Any other status, SUCCESS
        /// included, does nothing here and leaves the timer armed, for example until the
        /// unaddressed-ballasts reply disposes it.
        /// </summary>
        private void HandleInitializeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            if (commandStatus[daliLoopBeingQueried.LinkNode] == null)
                return;
            string errorMessage = string.Empty;
            CommandType.DeviceOrLinkCommandStatusCommand.Status status = (CommandType.DeviceOrLinkCommandStatusCommand.Status)System.Convert.ToUInt32(commandStatus[daliLoopBeingQueried.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.CommandStatus));
            string errMessageDetail = System.Convert.ToString(commandStatus[daliLoopBeingQueried.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ErrorMessage));
            switch (status)
            {
                case CommandType.DeviceOrLinkCommandStatusCommand.Status.Fail:
                case CommandType.DeviceOrLinkCommandStatusCommand.Status.INVALID_REQUEST:
                    errorMessage = languageManager.GetString(I18NStringKey.RequestedOperationFailed) + Environment.NewLine + Environment.NewLine + errMessageDetail;
                    break;
                case CommandType.DeviceOrLinkCommandStatusCommand.Status.PROCESSOR_BUSY:
                    errorMessage = languageManager.GetString(I18NStringKey.Dfof_UnitBusyState) + Environment.NewLine + Environment.NewLine + errMessageDetail;

                    break;
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                MessageDialogService.ShowError(errorMessage);
                DisposeTimerAndUpdateDisplayOnAddressingModeError();
                IsCommandInProgress = false;
            }
        }

        /// <summary>
        /// The timer is disposed on the calling thread before the hook is posted to the UI thread.
        /// </summary>
        public void ProcessExitAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            DisposeTimer();
            RunOnUIThread(new Action(() =>
            {
                HandleExitAddressingModeResponse();
            }));
        }

        protected virtual void HandleExitAddressingModeResponse()
        {

        }
        public void ProcessChangingComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
        }

        public void ProcessUnassignComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
        }

        #region AreaProgrammingInformation Modifications
        public void ProcessAreasAffectedByFailedBallastsResponse(List<uint> areasAffected)
        {
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The binary string is reversed so that index 0 is the least significant bit: 12 is
        /// "1100", reversed to "0011", giving 2. For 0 the string "0" has no '1', so the result is
        /// -1.
        /// </summary>
        protected static int GetIndexOfFirstSetBit(ushort data)
        {
            return Convert.ToString(data, 2).Reverse().ToList().IndexOf('1');
        }

        /// <summary>
        /// QueryGroups0To7 (groups 0-7) is paired with QueryGroups8To16; every other type returns null.
        /// </summary>
        protected static BallastCommandType? GetAdditionalCommand(BallastCommandType ballastCommandType)
        {
            if (ballastCommandType == BallastCommandType.QueryGroups0To7)
            {
                return BallastCommandType.QueryGroups8To16;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// A null loop gives an empty list. Each set bit index i in the communicator's MIA bitmap
        /// becomes a ballast with address i + 1 and status MIA, so bits 2 and 7 give addresses 3
        /// and 8. When a node on the loop's link that is not flagged as link owner has that
        /// address, its assigned load is attached.
        /// </summary>
        protected List<AdvanceBallastInfo> FetchMIABallastsFromDALILoop(LinkNodeModelView daliLoop)
        {
            List<AdvanceBallastInfo> miaBallasts = new List<AdvanceBallastInfo>();
            if (daliLoop != null) //Fetch MIA Ballasts on DALILoop
            {
                var miaBallastsBitMap = BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(daliLoop.LinkNode).MIABallasts;
                foreach (var bitIndex in Enumerable.Range(0, miaBallastsBitMap.Count).Where(index => miaBallastsBitMap[index]).Select(index => index).ToList())
                {
                    AdvanceBallastInfo advanceBallastInfo = new AdvanceBallastInfo();
                    advanceBallastInfo.Address = bitIndex + 1;
                    var zonable = daliLoop.LinkAssignedTo.LinkNodeModelViewCollection.FirstOrDefault(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner && linkNode.AddressOnLink == advanceBallastInfo.Address);
                    if (zonable != null)
                    {
                        advanceBallastInfo.OwnerZonable = zonable.AssignedLoadModelView;
                    }
                    advanceBallastInfo.Status = DaliBallastStatus.MIA;
                    miaBallasts.Add(advanceBallastInfo);
                }
            }
            return miaBallasts;
        }

        #endregion
    }
}
