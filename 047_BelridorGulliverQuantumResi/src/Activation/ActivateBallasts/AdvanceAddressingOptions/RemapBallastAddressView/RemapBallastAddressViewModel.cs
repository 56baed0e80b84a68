/*
 * Lets the user pick new addresses for the ballasts on the selected loop and then changes them one
 * device at a time. PopulateBallasts builds one RemapBallastInfo for each occupied address that
 * has a non-owner link node. In the grid, ModifyBallast pairs each ballast with a target taken
 * from AssignableBallastInfos. RemapSelectedBallasts checks the pairings and starts a chain:
 * RemapNextBallast sends one change, and ProcessChangingComponentNumberResponse either sends the
 * next one or finalizes. TotalBallastsUpdated is shared state that indexes BallastsToRemap, so the
 * pairings must stay the same while the chain runs.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions.RemapBallastAddressView
{
    public class RemapBallastAddressViewModel: AdvanceBallastDiagnosticViewModelBase
    {
        public ICommand RemapSelectedBallastsCommand { get; private set; }
        public ICommand ModifyBallastCommand { get; private set; }

        /// <summary>
        /// The empty choice comes first so a grid cell can clear its assignment, followed by every
        /// fetched ballast; a new list is built on each read.
        /// </summary>
        public IEnumerable<RemapBallastInfo> AssignableBallastInfos
        {
            get
            {
                var ballastInfoList = new List<RemapBallastInfo>();
                ballastInfoList.Add(RemapBallastInfo.EmptyRemapBallastInfo);
                ballastInfoList.AddRange(BallastInfoFetchedFromSpace.OfType<RemapBallastInfo>());
                return ballastInfoList;
            }
        }

        /// <summary>
        /// Rebuilt on every read, in the order of BallastInfoFetchedFromSpace; RemapNextBallast
        /// indexes this list by TotalBallastsUpdated, so that order decides which device is sent
        /// next.
        /// </summary>
        public List<RemapBallastInfo> BallastsToRemap
        {
            get
            {
                return BallastInfoFetchedFromSpace.OfType<RemapBallastInfo>().Where(b => !b.RemappedBallastInfo.IsEmpty).ToList();
            }
        }

        /// <summary>
        /// Acts only on edits in the "NewGUIAssignment" column that carry a RemapBallastInfo;
        /// choosing the object that is already assigned does nothing.
        /// </summary>
        private void ModifyBallast(DataGridCellArgs parameter)
        {
            var selectedBallastInfo = parameter.DataContext as RemapBallastInfo;

            if (selectedBallastInfo != null && parameter.ColumnIdentifier == "NewGUIAssignment")
            {
                var newRemappedBallastInfo = parameter.NewValue as RemapBallastInfo;
                if (newRemappedBallastInfo != null && !ReferenceEquals(selectedBallastInfo.RemappedBallastInfo, newRemappedBallastInfo))
                {
                    Message = null;

                    // Releases the previous target so it no longer counts as taken or pending.
                    if (!selectedBallastInfo.RemappedBallastInfo.IsEmpty)
                    {
                        selectedBallastInfo.RemappedBallastInfo.NeedsRemapping = false;
                        selectedBallastInfo.RemappedBallastInfo.IsAssigned = false;
                    }

                    selectedBallastInfo.RemappedBallastInfo = newRemappedBallastInfo;

                    if(!newRemappedBallastInfo.IsEmpty)
                    {
                        // The chosen target stays pending until it has a target of its own; for
                        // example, choosing ballast 5 for ballast 3 marks 5 as pending if 5 has no
                        // target yet, and clears the pending flag on 3.
                        newRemappedBallastInfo.NeedsRemapping = newRemappedBallastInfo.RemappedBallastInfo.IsEmpty;
                        selectedBallastInfo.NeedsRemapping = false;
                        newRemappedBallastInfo.IsAssigned = true;
                    }
                    else
                    {
                        // Clearing the choice leaves this ballast pending if another ballast still
                        // has it as its target.
                        selectedBallastInfo.NeedsRemapping = AssignableBallastInfos.Any(x => ReferenceEquals(x.RemappedBallastInfo, selectedBallastInfo));
                    }
                }
            }
        }

        private void RemapSelectedBallasts(object commandParameters)
        {
            // Remapping starts only if at least one ballast has a target and no ballast is still
            // flagged as pending.
            if(BallastsToRemap.Count == 0)
            {
                Message = languageManager.GetString(I18NStringKey.Please_select_a_ballast_to_remap);
                return;
            }
            if (BallastInfoFetchedFromSpace.OfType<RemapBallastInfo>().Any(b => b.NeedsRemapping))
            {
                Message = languageManager.GetString(I18NStringKey.Please_complete_remapping_of_all_selected_ballasts);
                return;
            }
            Message = null;
            UpdateStatusOfLastActivity(ActivityTaskStatus.Succeeded);
            ActivityMessageCollection.Add(new ActivityMessage(languageManager.GetString(I18NStringKey.Starting_to_remap_ballast_addresses)));
            ActivationState = BallastActivationState.RemappingBallastAddressesInProgress;
            // Both counters drive the chain: TotalBallastsUpdated starts at zero and picks each
            // ballast in turn, and the chain ends when it reaches TotalBallastsSelected.
            TotalBallastsSelected = BallastsToRemap.Count();
            TotalBallastsUpdated = 0;
            StopBallastFlashing();
            if (TotalBallastsSelected > 0)
            {
                RemapNextBallast();
            }
            else
            {
                UpdateStatusOfLastActivity(ActivityTaskStatus.Succeeded);
                FinalizeBallastAddressing();
            }
        }

        private void RemapNextBallast()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Runs on a background task; only one ballast is in flight at a time because the
                // next send happens only from the response handler.
                var ballastInfo = BallastsToRemap[TotalBallastsUpdated];
                StartTimerAndWaitForResponse(timeoutForBallastUpdation);
                // The device is found by its current zero-based address and receives the target's
                // Address, which is the one-based value set in PopulateBallasts, cast to ushort.
                ProcessorModelView.ChangeComponentNumberOfDevice(SelectedLoop, ballastInfo.ZeroBasedAddress, (ushort) ballastInfo.RemappedBallastInfo.Address);
            });
        }

        protected override void OnEnteringActivationMode()
        {
            ActivityMessageCollection.Add(new ActivityMessage(languageManager.GetString(I18NStringKey.Loop_will_now_be_checked_for_available_ballast_addresses)));
        }

        protected override void OnBallastsFetched()
        {
            ActivityMessageCollection.Add(new ActivityMessage(languageManager.GetString(I18NStringKey.Ballast_information_fetched)));
        }

        /// <summary>
        /// Base-class handling applies only while remap mode is selected.
        /// </summary>
        protected override bool IsCurrentViewActive()
        {
            return SelectedBallastAddressingMode == BallastAddressingMode.RemapBallastAddress;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ModifyBallastCommand = new DelegateCommand<DataGridCellArgs>(ModifyBallast);
            // Remapping is disabled while a device response is awaited;
            // RecalculateCommandsExecutionState refreshes this state.
            RemapSelectedBallastsCommand = new DelegateCommand<object>(RemapSelectedBallasts, parameters=> !IsWaitingForResponse);
        }

        protected override void RecalculateCommandsExecutionState()
        {
            base.RecalculateCommandsExecutionState();
            RaiseCanExecuteChanged<object>(RemapSelectedBallastsCommand);
        }

        protected override BallastInfo CreateNewBallastInfo()
        {
            return new RemapBallastInfo();
        }

        protected override void PopulateBallasts()
        {
            // addressedBallasts holds one flag per zero-based address; the indexes whose flag is
            // true become the candidate addresses.
            var addressesWithBallast = Enumerable.Range(0, addressedBallasts.Count).Where(index => addressedBallasts[index]).Select(index => index).ToList();
            addressesWithBallast.Sort();
            addressesWithBallast.ForEach(ballastAddress =>
            {
                // Only an address matched by a link node that is not the link owner gets an entry;
                // for example, index 4 becomes Address 5, with that node's assigned load as
                // OwnerZonable.
                if (SelectedLoop.LinkAssignedTo.LinkNodeModelViewCollection
                                    .FirstOrDefault(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner && linkNode.AddressOnLinkZeroBased == ballastAddress) != null)
                {
                    BallastInfoFetchedFromSpace.Add(new RemapBallastInfo
                    {
                        Address = ballastAddress + 1,
                        OwnerZonable = SelectedLoop.LinkAssignedTo.LinkNodeModelViewCollection
                                                   .First(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner && linkNode.AddressOnLinkZeroBased == ballastAddress)
                                                   .AssignedLoadModelView,
                        Status = DaliBallastStatus.Good,
                        IsSelected = false

                    });
                }
            });
        }

        public override void ProcessChangingComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            // The pending timeout is closed first, so each response ends the current wait before
            // the next one starts.
            DisposeTimerAndStopWaitingForResponse();
            // The count is changed through the Dispatcher and then compared; if it equals
            // TotalBallastsSelected the run is finalized, otherwise the next ballast is sent using
            // the new index.
            Dispatcher.Invoke(() => TotalBallastsUpdated++);
            if (TotalBallastsUpdated == TotalBallastsSelected)
            {
                FinalizeBallastAddressing();
            }
            else
            {
                RemapNextBallast();
            }
        }
    }
}
