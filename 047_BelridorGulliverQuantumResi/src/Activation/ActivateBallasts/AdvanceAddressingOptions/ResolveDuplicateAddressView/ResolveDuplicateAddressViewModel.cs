/*
 * Counts how many light drivers on the selected loop answer at each short address, then lists only
 * the addresses shared by more than one driver so the installer can pick which ones to clear. Each
 * Success response to ProcessResolveDuplicateAddressesResponse adds one to the address count map
 * and re-arms an 8000 ms timer. The first non-success response builds the list on the UI thread.
 * UnAddressSelectedBallast then sends one change-component-number request for each selected entry,
 * and HandleUnassignComponentNumberResponse sends the next request until TotalBallastsUpdated
 * equals TotalBallastsSelected, after which addressing is finalized and then exited. The
 * isAddressingNewBallastMode flag decides whether several overrides act for this view or hand off
 * to the base new-driver addressing flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using System.Threading.Tasks;
namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions.ResolveDuplicateAddressView {

    /// <summary>
    /// The view model associated with the Resolve duplicate Address View
    /// </summary>
    public class ResolveDuplicateAddressViewModel: AddressNewBallastViewModelBase{

        /// <summary>
        /// Dictionary containing the address as key and count as value fetchedfrom the loop
        /// </summary>
        Dictionary<ushort, UInt32> ballastAddressCountMap = null;

        private List<BallastInfo> ballastsBeingUnaddressed = new List<BallastInfo>();

        /// <summary>
        /// Created lazily on first read, so callers never see null; ResetActivationState empties it
        /// between runs.
        /// </summary>
        public Dictionary<ushort, UInt32> BallastAddressCountMap {
            get {
                if(ballastAddressCountMap == null)
                {
                    ballastAddressCountMap = new Dictionary<ushort,uint>();
                }
                return ballastAddressCountMap;
            }
        }

        /// <summary>
        /// Responses that carry this short address are never counted in the map.
        /// </summary>
        private const ushort DeActivatedBallastAddress = 255;
        /// <summary>
        /// Outside new-driver addressing mode this always reports IdleState and ignores the base
        /// state.
        /// </summary>
        internal override DevOrLinkInitializeCommand.InitializeState InitializeState
        {
            get
            {
                if (!isAddressingNewBallastMode)
                {
                    return DevOrLinkInitializeCommand.InitializeState.IdleState;
                }
                return base.InitializeState;
            }
        }

        /// <summary>
        /// The getter returns true or false when every entry has the same IsSelected value, null
        /// when they differ, and false when the list is empty. The setter applies the value to
        /// every entry and raises the change so the header checkbox refreshes.
        /// </summary>
        public bool? AreAllBallastsSelected {
            get { return GetIfAllBallastsSelected(); }
            set
            {
               BallastInfoFetchedFromSpace.ToList().ForEach(info =>
               {
                   info.IsSelected = value.Value;

               });
               OnPropertyChanged(ViewModelPropertiesMember.AreAllBallastsSelected);
               Message = null;
            }
        }

        /// <summary>
        /// The list of ballasts, whose short addresses to be cleared
        /// </summary>
        public List<BallastInfo> BallastsToUpdate
        {
            // Recomputed on every read from the current selections; a run captures it once, and
            // UnaddressBallast indexes that copy with TotalBallastsUpdated.
            get
            {
                return BallastInfoFetchedFromSpace.Where(b => b.IsSelected==true).ToList();
            }
        }

        /// <summary>
        /// Gets the command for unaddressing the selected ballasts
        /// </summary>
        public ICommand UnAddressSelectedBallastCommand { get; private set; }
        public ICommand SelectDeselectBallastCommand { get; private set; }

        /// <summary>
        /// In new-driver mode only the list and both counters are reset, instead of doing the base
        /// reset; the count map and AssignableBallasts are cleared in both cases.
        /// </summary>
        protected override void ResetActivationState()
        {
            if (!isAddressingNewBallastMode)
            {
                base.ResetActivationState();
            } else {
                BallastInfoFetchedFromSpace.Clear();
                TotalBallastsUpdated = 0;
                TotalBallastsSelected = 0;
            }
            BallastAddressCountMap.Clear();
            AssignableBallasts = null;            
        }

        /// <summary>
        /// Re-evaluates the unaddress command as well, because its CanExecute depends on
        /// IsWaitingForResponse.
        /// </summary>
        protected override void RecalculateCommandsExecutionState()
        {
            base.RecalculateCommandsExecutionState();
            RaiseCanExecuteChanged<object>(UnAddressSelectedBallastCommand);
        }

       
        /// <summary>
        /// Overrides this method. if the ballasts are not being adressed( means instead of address new ballast, the user has entered into the current view( by escaping)), nothing
        /// should happen.
        /// </summary>
        protected override void OnEnteringActivationMode()
        {
            if (!isAddressingNewBallastMode)
            {
                ActivityMessageCollection.Add(new ActivityMessage(languageManager.GetString(I18NStringKey.OpenFieldResolveAddressDescription)));
                OnPropertyChanged(ViewModelPropertiesMember.AreAllBallastsSelected);
            }
        }

        /// <summary>
        /// Left empty because the list is filled by PopulateDuplicateBallasts from processor
        /// responses, not by the base population.
        /// </summary>
        protected override void PopulateBallasts()
        {
        }

        /// <summary>
        /// Setting DuplicateUnaddressingDone makes the next UnAddressSelectedBallast call move on
        /// to addressing the selected drivers instead of clearing addresses.
        /// </summary>
        protected override void AfterBallastFetched()
        {
            ActivationState = BallastActivationState.DuplicateUnaddressingDone;
            UpdateStatusOfLastActivity(ActivityTaskStatus.Succeeded);            
            ActivityMessageCollection.Add(new ActivityMessage(languageManager.GetString(I18NStringKey.OpenFieldResolveAddressConclusion)));
        }

        /// <summary>
        /// Gets the ballasts  assigned to the current loop.
        /// </summary>
        protected override IEnumerable<LinkNodeModelView> GetAssignableBallasts()
        {
            // Limited to the devices assigned to the selected loop's link.
            return SelectedLoop.LinkAssignedTo.AssignedDeviceNodes;
        }


        /// <summary>
        ///  Configures the commands used in view
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Disabled while a response is pending, which prevents a second unaddress chain from
            // overlapping the first.
            UnAddressSelectedBallastCommand = new DelegateCommand<object>(UnAddressSelectedBallast, parameters => !IsWaitingForResponse);
            SelectDeselectBallastCommand = new DelegateCommand<object>(SelectDeselectBallast);
        }

        /// <summary>
        /// Handles the unassign component number response received from the processor, while unassigning ballasts
        /// If its success, it unassigns the next ballast unless all ballasts are unassigned
        /// If its NAK, it might have happened because the ballat did not respond ( Its truly offline) or the ballast might have become offline while
        /// unassigning the address. Either ways, the buller will stop unaddressing all ballasts and display the faulty operation to the user.
        /// Once all ballasts are successfully unassigned, the FinalizeAddressing Message is sent.
        /// </summary>
        public override void HandleUnassignComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            // A null response for the loop's link node means the processor is not communicating,
            // so the chain stops with an error dialog.
            if (commandStatus[SelectedLoop.LinkNode] == null)
            {
                string errorString = Environment.NewLine + Environment.NewLine + languageManager.GetString(I18NStringKey.ProcessorNotCommunicatingError,processorModelView.DeviceName);
                MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.commonCloseFieldTitleString) + errorString);
                UpdateDisplayOnAddressingModeError();
                return;
            }
            DisposeTimerAndStopWaitingForResponse();
            // The status code and the processor's message text are both read from the response
            // parameters of the loop's link node.
            DeviceOrLinkCommandStatusCommand.Status status =
                (DeviceOrLinkCommandStatusCommand.Status) 
                    Convert.ToUInt32(commandStatus[SelectedLoop.LinkNode].GetParameterValue
                                    (ParameterTypeInIncomingCommandParametersDictionary.CmdResponse));
            string errorMessage =
                Convert.ToString(commandStatus[SelectedLoop.LinkNode].GetParameterValue
                    (ParameterTypeInIncomingCommandParametersDictionary.ResponseMessage));
            
            // Any status not handled below stops the chain without showing a message, because no
            // further request is sent.
            switch (status)
            {
                case DeviceOrLinkCommandStatusCommand.Status.Success:
                     DisposeTimerAndStopWaitingForResponse();
                     // Incremented through the Dispatcher because the counter is shown in the UI.
                     // Example: with 3 selected, the third success makes 3 == 3 and finalizes;
                     // after the first, the next request uses index 1.
                     Dispatcher.Invoke(new Action(() => { TotalBallastsUpdated++; }));   
                     if (TotalBallastsUpdated == TotalBallastsSelected)
                     {
                         OnUnassigningBallastsCompleteted();                     
                     }
                     else
                     {
                         UnaddressBallast();
                     }
                     break;

                // Both failure statuses are reported as the processor not communicating, and the
                // remaining drivers are not processed.
                case DeviceOrLinkCommandStatusCommand.Status.FAILWITHOUTDETAIL:
                case DeviceOrLinkCommandStatusCommand.Status.Fail:
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.ProcessorNotCommunicatingError,processorModelView.DeviceName));
                    UpdateDisplayOnAddressingModeError();
                    break;

                // A failure on a driver shows the processor's own message text under the common
                // title.
                case DeviceOrLinkCommandStatusCommand.Status.OperationFailedBallast:
                     string fullErrorString = Environment.NewLine + Environment.NewLine + errorMessage;
                     MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.commonCloseFieldTitleString) + fullErrorString);
                     UpdateDisplayOnAddressingModeError();
                    break;
            }
        }

        /// <summary>
        /// At the time of entering activation, the loop will be in address mode, thus manipulate the rule for
        /// activating the view.
        /// </summary>
        protected override bool IsCurrentViewActive()
        {
            // The view counts as active whenever the selected addressing mode is
            // ResolveDuplicateAddress.
            return SelectedBallastAddressingMode == BallastAddressingMode.ResolveDuplicateAddress;
        }

        /// <summary>
        /// When all ballasts are unassigned, the finalize addressing command is sent.
        /// </summary>
        private void OnUnassigningBallastsCompleteted()
        {
            // The list is cleared before finalizing, and the timer allows up to 720000 ms (12
            // minutes) for the finalize response.
            BallastInfoFetchedFromSpace.Clear();
            StartTimerAndWaitForResponse(720000);
            ProcessorModelView.FinalizeAddressingModeCommand(this.SelectedLoop);
        }

        /// <summary>
        /// Outside new-driver mode the exit response turns the flag on and restarts activation, so
        /// later overrides hand off to the base flow.
        /// </summary>
        protected override void HandleExitAddressingResponse()
        {
            if (isAddressingNewBallastMode)
            {
                base.HandleExitAddressingResponse();
            }
            else
            {
                isAddressingNewBallastMode = true;
                StartActivation();
            }
        }

        /// <summary>
        /// In this view's mode the finalize response is followed by an exit-addressing request,
        /// whose reply arrives in HandleExitAddressingResponse.
        /// </summary>
        protected override void OnAddressingResponseFinalized()
        {
            DisposeTimerAndStopWaitingForResponse();
            if (isAddressingNewBallastMode)
            {
                base.OnAddressingResponseFinalized();
            }
            else
            {
                StartTimerAndWaitForResponse(timeoutForBallastUpdation);
                processorModelView.ExitAddressingModeCommandForESN(this.SelectedLoop, this);
            }
        }

       

        /// <summary>
        /// Unaddress the selected ballasts and send the finalize addressing command.
        /// </summary>
        private void UnAddressSelectedBallast(object commandParameters)
        {
            // After the duplicates were fetched and handled, pressing the command again moves on
            // to addressing the selected drivers.
            if (ActivationState == BallastActivationState.DuplicateUnaddressingDone)
            {
                UpdateStatusOfLastActivity(ActivityTaskStatus.Succeeded);
                ActivityMessageCollection.Add(new ActivityMessage(languageManager.GetString(I18NStringKey.OpenFieldResolveAddressConclusionUnaddress)));
                AddressSelectedBallasts(null);
                return;
            }

            // With nothing selected, only a message is set and no request is sent.
            if (BallastsToUpdate.Count == 0)
            {
                Message = languageManager.GetString(I18NStringKey.MessageNoDevicesToUnaddress);
                return;
            }
            // The target count is captured once before the chain starts, and the response handler
            // compares against it.
            ballastsBeingUnaddressed = BallastsToUpdate;
            TotalBallastsSelected = ballastsBeingUnaddressed.Count;
            TotalBallastsUpdated = 0;
            this.StopBallastFlashing();
            ActivationState = BallastActivationState.UnAddressingBallasts;
            UnaddressBallast();
        }

        /// <summary>
        /// Example: selections [true, true] give true, [false, false] give false, and [true, false]
        /// give null, so the header checkbox shows its indeterminate state.
        /// </summary>
        private Nullable<bool> GetIfAllBallastsSelected()
        {
            Nullable<Boolean> isAllSelected = false;
            var firstballast = BallastInfoFetchedFromSpace.FirstOrDefault();
            if (firstballast != null)
            {
                Boolean? isSameValue = BallastInfoFetchedFromSpace.All(ballast => ballast.IsSelected == firstballast.IsSelected) ? new Nullable<bool>(firstballast.IsSelected) : null;
                
                isAllSelected = isSameValue;
            }
            return isAllSelected;
        }

        private void UnaddressBallast()
        {
            // Runs on a background task. The timer is started before the request is sent so the
            // response handler can dispose of it, and each call takes the entry at index
            // TotalBallastsUpdated.
            var taskAddBallast = Task.Factory.StartNew(() =>
            {
                var ballastToUpdate = ballastsBeingUnaddressed[TotalBallastsUpdated];
                StartTimerAndWaitForResponse(timeoutForBallastUpdation);
                processorModelView.ChangeComponentNumberOfDevice(SelectedLoop, ballastToUpdate.ZeroBasedAddress, ComponentNumberToUnAssignBallast);
            });
            
        }

        /// <summary>
        /// Ignores arguments that are not a BallastInfo; otherwise toggles the entry and refreshes
        /// the header checkbox.
        /// </summary>
        private void SelectDeselectBallast(object args)
        {
            BallastInfo ballastInfo = args as BallastInfo;
            if (ballastInfo != null)
            {
                ballastInfo.IsSelected = !ballastInfo.IsSelected;
                OnPropertyChanged(ViewModelPropertiesMember.AreAllBallastsSelected);
                Message = null;
            }
        }


        /// <summary>
        /// The PC sends a ResolveDuplicateAddress to the processor for a particular address.
        /// The processor sends a response with status =0 until no ballast with the address is present.
        /// Here, the short address is added to dictionary, with count as one. 
        /// However, if there are more than one ballasts, with the given address, the processor sends a response with the address and the count.
        /// Thus, the GetByAddress response is sent again until, the status is not 0.
        /// </summary>
        public override void ProcessResolveDuplicateAddressesResponse(UInt32 longAddress, UInt16 shortAddress, DuplicateBallastAddressResponseCommand.CommandStatus status)
        {
            // Each Success response records one address and waits up to 8000 ms for the next
            // response; any other status ends collection and builds the list.
            DisposeTimerAndStopWaitingForResponse();
            if (status == DuplicateBallastAddressResponseCommand.CommandStatus.Success)
            {
                AddBallastAddressToAddressMap(shortAddress);
                StartTimerAndWaitForResponse(8000);
            }
            else
            {
                PopulateDuplicateBallasts();
            }
        }

        private void AddBallastAddressToAddressMap(UInt16 shortAddress)
        {
            // Example: responses with addresses 4, 4 and 7 produce the map {4: 2, 7: 1}.
            if (shortAddress != DeActivatedBallastAddress)
            {
                if (BallastAddressCountMap.ContainsKey(shortAddress))
                {
                    BallastAddressCountMap[shortAddress]++;
                }
                else
                {
                    BallastAddressCountMap.Add(shortAddress, 1);
                }
            }
        }

        private void PopulateDuplicateBallasts()
        {
            RunOnUIThread(() =>
            {
                // Example: the map {4: 3, 7: 1} yields a single entry with Address 5 and Count 3.
                // The query is deferred, so Any() below evaluates it again against the same map.
                var duplicateAddresses = (from keyValuePair in BallastAddressCountMap
                                          where keyValuePair.Value > 1
                                          select keyValuePair.Key);
                duplicateAddresses.ToList().ForEach(ballastAddress =>
                       {
                           // Add 1 so that Balast addresses match those in ballast pages
                           // Device Oriented starts from 1; in legacy ZERO
                           BallastInfoFetchedFromSpace.Add(new BallastInfo() { Address = ballastAddress + 1, Count = (int)BallastAddressCountMap[ballastAddress] });
                       });

                // Any() is true only when at least one address had more than one driver, so the
                // status message appears only then.
                ActivationState = BallastActivationState.BallastStatusFetched;                
                UpdateStatusOfLastActivity(ActivityTaskStatus.Succeeded);
                if (duplicateAddresses.Any())
                {
                    ActivityMessageCollection.Add(new ActivityMessage(languageManager.GetString(I18NStringKey.OpenFieldResolveAddressingStatus)));
                }
            });
        }
    }
}
