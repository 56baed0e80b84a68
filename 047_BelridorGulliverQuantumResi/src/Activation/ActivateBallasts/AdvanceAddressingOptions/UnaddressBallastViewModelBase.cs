/*
 * Clears the addresses of the chosen ballasts on the selected loop, sending one request per
 * processor round trip. Fetched ballasts are shown through a filtered collection view, and only
 * ballasts that are both selected and passing the status filter are sent. A command starts the
 * run. Each unassign request goes out on a background task with a response timer, and the response
 * handler either advances the counter and sends the next request or reports the error. When the
 * response phase is finalized, the devices owning every confirmed ballast are deactivated. Derived
 * view models hook in through OnUnAddressingBallastsStarted and OnUnassigningBallastsCompleteted,
 * which are empty here.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using CommandType = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public class UnaddressBallastViewModelBase : AdvanceBallastDiagnosticViewModelBase
    {
        private List<BallastInfo> ballastsBeingUnaddressed = new List<BallastInfo>();

        #region Public Properties

        /// <summary>
        /// Backs a three-state select-all checkbox. It is true or false when every fetched ballast
        /// agrees, and null when their selections differ.
        /// </summary>
        public bool? AreAllBallastsSelected
        {
            get => GetIfAllBallastsSelected();

            set
            {
                // This applies to every fetched ballast, including ones the status filter hides.
                // The property change is raised by hand because the getter is computed.
                BallastInfoFetchedFromSpace.ToList().ForEach(info => info.IsSelected = value.Value);
                OnPropertyChanged(nameof(AreAllBallastsSelected));
                Message = null;
            }
        }

        /// <summary>
        /// This list is rebuilt on every access from the current selection and filter. A ballast
        /// hidden by the filter is therefore never unaddressed, even if it is still selected.
        /// </summary>
        public List<BallastInfo> BallastsToUpdate => BallastInfoFetchedFromSpace.Where(b => b.IsSelected && FilterPredicate(b)).ToList();

        public ICommand UnAddressSelectedBallastCommand { get; private set; }

        public ICommand SelectDeselectBallastCommand { get; private set; }

        #endregion Public Properties

        #region Private Methods

        private void UnAddressSelectedBallast(object commandParameters)
        {
            // With nothing both selected and visible, only a message is shown and no state
            // changes.
            if (BallastsToUpdate.Count == 0)
            {
                Message = languageManager.GetString(I18NStringKey.AdvanceBallastAdressing_NoBallastsSelected);
                return;
            }
            OnUnAddressingBallastsStarted();
            ActivationState = BallastActivationState.UnAddressingBallasts;
            // The total is fixed here. The response handler compares the running
            // TotalBallastsUpdated count against it to know when the run is done.
            ballastsBeingUnaddressed = BallastsToUpdate;
            TotalBallastsSelected = ballastsBeingUnaddressed.Count;
            TotalBallastsUpdated = 0;
            StopBallastFlashing();
            UnaddressBallast();
        }

        protected virtual void OnUnAddressingBallastsStarted()
        {
        }

        protected override void OnBallastsFetched()
        {
            // Installing the filter on the default view means any control bound to
            // BallastInfoFetchedFromSpace shows only ballasts that match the selected statuses.
            var view = CollectionViewSource.GetDefaultView(BallastInfoFetchedFromSpace);
            if (view != null)
            {
                view.Filter = FilterPredicate;
            }
        }

        private void SelectDeselectBallast(object args)
        {
            if (args is BallastInfo info)
            {
                info.IsSelected = !info.IsSelected;
                OnPropertyChanged(nameof(AreAllBallastsSelected));
                Message = null;
            }
        }

        /// <summary>
        /// A Good ballast matches only when Good is among the selected statuses. Other statuses are
        /// treated as bit flags: the ballast matches when some selected non-Good status has all its
        /// bits set in the ballast's status, so a ballast whose status combines two flags appears
        /// under either one. Items that are not BallastInfo never match.
        /// </summary>
        protected virtual bool FilterPredicate(object item)
        {
            var isMatched = false;
            if (item is BallastInfo info)
            {
                if (info.Status.Equals(DaliBallastStatus.Good))
                {
                    isMatched = SelectedBallastStatuses.Contains(DaliBallastStatus.Good);
                }
                else
                {
                    isMatched = SelectedBallastStatuses.Any(status => !status.Equals(DaliBallastStatus.Good) && (status & info.Status) == status);
                }
            }
            return isMatched;
        }

        private bool? GetIfAllBallastsSelected()
        {
            // An empty list yields false. For example, selections true, true give true, while
            // true, false give null.
            bool? isAllChecked = false;
            var firstballast = BallastInfoFetchedFromSpace.FirstOrDefault();
            if (firstballast != null)
            {
                isAllChecked = !BallastInfoFetchedFromSpace.All(ballast => ballast.IsSelected == firstballast.IsSelected) ? (bool?)null : firstballast.IsSelected;
            }
            return isAllChecked;
        }

        private void UnaddressBallast()
        {
            // Runs on a background task and sends the ballast at index TotalBallastsUpdated after
            // the response timer starts. The run therefore moves through the ballasts captured at
            // the start of the run, one ballast per response.
            Task.Factory.StartNew(() =>
            {
                var ballastToUpdate = ballastsBeingUnaddressed[TotalBallastsUpdated];
                StartTimerAndWaitForResponse(timeoutForBallastUpdation);
                ProcessorModelView.ChangeComponentNumberOfDevice(SelectedLoop, ballastToUpdate.ZeroBasedAddress, ComponentNumberToUnAssignBallast);
            });
        }

        #endregion Private Methods

        #region Protected Methods

        protected override void OnEnteringActivationMode()
        {
            OnPropertyChanged(nameof(AreAllBallastsSelected));
        }

        #endregion Protected Methods

        #region Overriden Methods

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command is disabled while a response is awaited, so a second run can't start
            // partway through.
            UnAddressSelectedBallastCommand = new DelegateCommand<object>(UnAddressSelectedBallast, parameters => !IsWaitingForResponse);
            SelectDeselectBallastCommand = new DelegateCommand<object>(SelectDeselectBallast);
        }

        public override void HandleUnassignComponentNumberResponse(Dictionary<Belridor.Gulliver.DomainObjects.LinkNode, Infrastructure.RuntimeDomainObjectFramework.IncomingCommandValue> commandStatus)
        {
            // A null entry for the loop's link node is reported as the processor not
            // communicating, and the run ends through UpdateDisplayOnAddressingModeError.
            if (commandStatus[SelectedLoop.LinkNode] == null)
            {
                string errorMessage = Environment.NewLine + Environment.NewLine + languageManager.GetString((I18NStringKey)ProcessorNotCommunicatingErrorStringId, processorModelView.DeviceName);
                MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.GlobalMessage_Information) + errorMessage, null, false);
                UpdateDisplayOnAddressingModeError();
            }
            else
            {
                DisposeTimerAndStopWaitingForResponse();
                var status = (Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(commandStatus[SelectedLoop.LinkNode].GetParameterValue(Infrastructure.RuntimeDomainObjectFramework.ParameterTypeInIncomingCommandParametersDictionary.Status));
                var callThroughReason = Convert.ToString(commandStatus[SelectedLoop.LinkNode].GetParameterValue(Infrastructure.RuntimeDomainObjectFramework.ParameterTypeInIncomingCommandParametersDictionary.ErrorString));
                switch (status)
                {
                    // Statuses not listed below take no action here.
                    default:
                        break;
                    case Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceOrLinkCommandStatusCommand.Status.OK:
                        DisposeTimerAndStopWaitingForResponse();
                        // The counter is incremented on the UI thread. For example, with three
                        // ballasts, the third OK brings the count to 3, which equals
                        // TotalBallastsSelected, so completion runs; each earlier OK sends the
                        // next request.
                        Dispatcher.Invoke(() => TotalBallastsUpdated++);
                        if (TotalBallastsUpdated == TotalBallastsSelected)
                        {
                            OnUnassigningBallastsCompleteted();
                        }
                        else
                        {
                            UnaddressBallast();
                        }
                        break;

                    case Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceOrLinkCommandStatusCommand.Status.NAKd:
                    case Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceOrLinkCommandStatusCommand.Status.NetworkBusy:
                        MessageDialogService.ShowInformation(languageManager.GetString((I18NStringKey)ProcessorNotCommunicatingErrorStringId, processorModelView.DeviceName), null, false);
                        UpdateDisplayOnAddressingModeError();
                        break;

                    case Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceOrLinkCommandStatusCommand.Status.Timeout:
                        // For a timeout, the error string carried in the response is shown below
                        // the generic information heading.
                        string errorMessage = Environment.NewLine + Environment.NewLine + callThroughReason;
                        MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.GlobalMessage_Information) + errorMessage, null, false);
                        UpdateDisplayOnAddressingModeError();
                        break;
                }
            }
        }

        protected virtual void OnUnassigningBallastsCompleteted()
        {
        }

        protected override void OnAddressingResponseFinalized()
        {
            base.OnAddressingResponseFinalized();
            // Only the first TotalBallastsUpdated entries of the run's captured list are
            // deactivated, which are the ballasts confirmed unaddressed. The owner's device is
            // reached through the switch-leg controller or the emitter controller.
            for (int i = 0; i < TotalBallastsUpdated; i++)
            {
                if (ballastsBeingUnaddressed[i].OwnerZonable is SwitchLegModelView switchLeg)
                {
                    switchLeg.SwitchLegControllerAssignedTo.DeviceModelView.DeactivateDevice();
                }
                else if (ballastsBeingUnaddressed[i].OwnerZonable is EmitterModelView emitter)
                {
                    emitter.EmitterControllerModelView.DeviceModelView.DeactivateDevice();
                }
            }
        }

        #endregion Overriden Methods
    }
}
