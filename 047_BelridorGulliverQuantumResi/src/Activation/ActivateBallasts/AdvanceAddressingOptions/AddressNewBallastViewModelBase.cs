/*
 * Lets the user map unaddressed ballasts found on the selected loop to link nodes that are
 * assigned but not yet addressed, then sends one change-component-number request per mapping, one
 * at a time. Grid edits go through ModifyBallast, which updates each row's chosen target and the
 * IsAssigned flags. AddressSelectedBallasts starts a run, AddressNextBallast sends the request at
 * index TotalBallastsUpdated on a background task, and ProcessChangingComponentNumberResponse
 * advances the counter and either sends the next request or finalizes. After finalizing, the
 * device that controls each remapped load is activated. BallastsToRemap is recomputed on every
 * read, so the run relies on it returning the same ordered list each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.ModelViews;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonWpfControls;
using Microsoft.Win32;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DevOrLinkInitializeCommand;
using static Belridor.Gulliver.DomainObjects.EnclosureDevice;
using Belridor.Gulliver.QuantumResi.Activate;
using CommandType = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public class AddressNewBallastViewModelBase : AdvanceBallastDiagnosticViewModelBase
    {
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ModifyBallastCommand = new DelegateCommand<DataGridCellArgs>(ModifyBallast);
            AddressSelectedBallastsCommand = new DelegateCommand<Object>(AddressSelectedBallasts);
        }

        /// <summary>
        /// Only edits of the "NewGUIAssignment" column with a different target are applied. The old
        /// target is marked unassigned and the new one assigned, except the (Empty) entry, which is
        /// never flagged as assigned.
        /// </summary>
        private void ModifyBallast(DataGridCellArgs parameter)
        {
            RemapBallastInfo ballastInfoToRemap = parameter.DataContext as RemapBallastInfo;
            if ((null != ballastInfoToRemap) && (parameter.ColumnIdentifier == "NewGUIAssignment"))
            {
                RemapBallastInfo newRemapBallastInfo = parameter.NewValue as RemapBallastInfo;
                if ((null != newRemapBallastInfo) && (ballastInfoToRemap.RemappedBallastInfo != newRemapBallastInfo))
                {
                    Message = null;
                    ballastInfoToRemap.RemappedBallastInfo.IsAssigned = false;
                    ballastInfoToRemap.RemappedBallastInfo = newRemapBallastInfo;
                    if (!newRemapBallastInfo.IsEmpty)
                    {
                        newRemapBallastInfo.IsAssigned = true;
                    }
                }
            }
        }

        /// <summary>
        /// With no mapped rows it only shows a message and leaves ActivationState and the counters
        /// untouched.
        /// </summary>
        protected void AddressSelectedBallasts(Object commmandParameter)
        {
            if (BallastsToRemap.Count == 0)
            {
                Message = languageManager.GetString(I18NStringKey.NoBallastSelectedToAssignNewAddress);
                return;
            }
            OnAddressingBallastsStarted();
            ActivationState = BallastActivationState.AddressingBallasts;
            TotalBallastsSelected = BallastsToRemap.Count;
            TotalBallastsUpdated = 0;
            StopBallastFlashing();
            // TotalBallastsSelected comes from a second read of BallastsToRemap, so the else
            // branch covers that read finding no mappings.
            if (TotalBallastsSelected > 0)
            {
                AddressNextBallast();
            }
            else
            {
                // User can select empty, hence need to show appropriate state
                UpdateStatusOfLastActivity(ActivityTaskStatus.Succeeded);
                FinalizeBallastAddressing();
            }

        }

        /// <summary>
        /// Called before the state changes to AddressingBallasts; empty by default.
        /// </summary>
        protected virtual void OnAddressingBallastsStarted()
        {

        }

        /// <summary>
        /// The counter TotalBallastsUpdated doubles as the index into BallastsToRemap. The timer is
        /// armed before the request so that a missing reply still times out. Rows hold 1-based
        /// addresses (index + 1 in PopulateUnaddressedBallasts), so the current address is sent as
        /// Address - 1, while the target address is sent as stored: bit index 4 becomes row Address
        /// 5 and is sent as 4.
        /// </summary>
        private void AddressNextBallast()
        {
            Task.Factory.StartNew(() =>
            {
                RemapBallastInfo ballastInfo = BallastsToRemap[TotalBallastsUpdated];
                StartTimerAndWaitForResponse(timeoutForBallastUpdation);
                processorModelView.ChangeComponentNumberOfDevice(SelectedLoop, (ushort)(ballastInfo.Address - 1), (ushort)ballastInfo.RemappedBallastInfo.Address);
            });
        }

        /// <summary>
        /// Runs after the base finalization. A switch leg activates its assigned controller's
        /// device, and an emitter activates its controller's device only when one exists, because
        /// of the null-conditional call.
        /// </summary>
        protected override void OnAddressingResponseFinalized()
        {
            base.OnAddressingResponseFinalized();
            foreach (var ballastInfoToRemap in BallastsToRemap)
            {
                if (ballastInfoToRemap.RemappedBallastInfo.OwnerZonable is SwitchLegModelView switchLeg)
                {
                    switchLeg.SwitchLegControllerAssignedTo.DeviceModelView.ActivateDevice();
                }
                else if (ballastInfoToRemap.RemappedBallastInfo.OwnerZonable is EmitterModelView emitter)
                {
                    emitter.EmitterControllerModelView.DeviceModelView?.ActivateDevice();
                }
            }
        }

        public ICommand ModifyBallastCommand { get; private set; }

        public ICommand AddressSelectedBallastsCommand { get; private set; }

        /// <summary>
        /// Cache for AssignableBallasts; null means it has not been built yet.
        /// </summary>
        private IEnumerable<RemapBallastInfo> assignableBallasts;

        /// <summary>
        /// Built on first read and then cached. Assigning null makes the next read rebuild it from
        /// GetAssignableBallasts.
        /// </summary>
        public IEnumerable<RemapBallastInfo> AssignableBallasts
        {
            get
            {
                if (this.assignableBallasts == null)
                {
                    List<RemapBallastInfo> fetchedAssignableBallasts = new List<RemapBallastInfo>();
                    // This is to show (Empty). We will use EmptyRemapBallastInfo for just the form we need it.
                    fetchedAssignableBallasts.Add(RemapBallastInfo.EmptyRemapBallastInfo);
                    foreach (LinkNodeModelView linkNode in GetAssignableBallasts())
                    {
                        fetchedAssignableBallasts.Add(new RemapBallastInfo() { Address = (int)linkNode.AddressOnLink.Value, OwnerZonable = linkNode.AssignedLoadModelView });
                    }
                    this.assignableBallasts = fetchedAssignableBallasts;
                }
                return this.assignableBallasts;
            }
            set
            {
                this.assignableBallasts = value;
            }
        }

        /// <summary>
        /// By default, the link nodes assigned to the selected loop's link that are not yet
        /// ballast-addressed; subclasses can override this.
        /// </summary>
        protected virtual IEnumerable<LinkNodeModelView> GetAssignableBallasts()
        {
            return this.SelectedLoop.LinkAssignedTo.AssignedDeviceNodes.Where(x => !x.IsBallastAddressed);
        }

        /// <summary>
        /// Keeps only RemapBallastInfo rows whose chosen target is not (Empty), in row order.
        /// AddressNextBallast indexes this list by the running count, so changing rows or
        /// assignments during a run would shift which entry each index reaches.
        /// </summary>
        public List<RemapBallastInfo> BallastsToRemap
        {
            get
            {
                List<RemapBallastInfo> ballastsToRemap = BallastInfoFetchedFromSpace.OfType<RemapBallastInfo>().Where(b => !b.RemappedBallastInfo.IsEmpty).ToList();
                return ballastsToRemap;
            }
        }

        /// <summary>
        /// Left empty, so rows here come only from PopulateUnaddressedBallasts.
        /// </summary>
        protected override void PopulateBallasts()
        {
        }


        /// <summary>
        /// Each set index in the shared unaddressed bitmap becomes a row with the 1-based Address
        /// index + 1; for example, bits set at 0 and 3 give rows with addresses 1 and 4.
        /// </summary>
        protected override void PopulateUnaddressedBallasts()
        {
            List<int> ballastAddresses = Enumerable.Range(0, ActivateBallastsViewModelBase.unaddressedBallasts.Count).Where(index => ActivateBallastsViewModelBase.unaddressedBallasts[index]).ToList();
            ballastAddresses.Sort();
            ballastAddresses.ForEach(ballastAddress => BallastInfoFetchedFromSpace.Add(new RemapBallastInfo() { Address = ballastAddress + 1 }));
        }

        public AddressNewBallastViewModelBase()
        {
        }

        /// <summary>
        /// Ignored unless an addressing run is in progress. Dispatcher.Invoke blocks until the
        /// increment has run on the UI thread, so the comparison below sees the new count. Equal
        /// counts finalize; otherwise the next request is sent.
        /// </summary>
        public override void ProcessChangingComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            if (ActivationState == BallastActivationState.AddressingBallasts)
            {
                DisposeTimerAndStopWaitingForResponse();
                this.Dispatcher.Invoke(new Action(() =>
                {
                    TotalBallastsUpdated++;
                }));
                if (TotalBallastsUpdated == TotalBallastsSelected)
                {
                    FinalizeBallastAddressing();
                }
                else
                {
                    AddressNextBallast();
                }
            }
        }
    }
}
