/*
 * Runs the replaced or unaddressed ballast addressing screen. After ballasts are fetched it keeps
 * only those whose status is not Good and tells other screens whether any remain. The UI is
 * disabled while addressing mode is entered and while un-addressing runs, and re-enabled after
 * fetching or on error. Incoming messages reach OnAdvanceBallastAddressing, which hands the exit
 * and flash-next/previous states to base handlers. When un-addressing finishes, the updated
 * ballasts are collected on the dispatcher and published so other screens can continue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Behaviours;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Unity;
using Belridor.Gulliver.QuantumResi.Activate;
using AddressingActivationState = Belridor.Gulliver.QuantumResi.Activate.ActivationState;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public class ReplacedUnaddressBallastViewModel : UnaddressBallastViewModelBase
    {
        /// <summary>
        /// Assigned to ClearInformation in ConfigureCommands and stays null until ConfigureCommands
        /// has run.
        /// </summary>
        public ICommand ClearInformationCommand { get; private set; }

        public bool IsAnyUnaddressedBallastFound
        {
            // True when any entry of the inherited unaddressedBallasts flags is true; with no
            // entries Any returns false.
            get { return unaddressedBallasts.Any(x => x); }
        }

        /// <summary>
        /// Work is queued at Background dispatcher priority, so it runs on the UI thread after
        /// pending higher-priority work.
        /// </summary>
        protected override void OnUnassigningBallastsCompleteted()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(param =>
            {
                IsInAddressingMode = false;
                OnAddressingResponseFinalized();

                // Copies the first TotalBallastsUpdated entries of BallastsToUpdate, so that count
                // must not exceed the list's size; with TotalBallastsUpdated 3, entries 0 to 2 are
                // sent.
                List<BallastInfo> unAddressedOsramBallastEventList = new List<BallastInfo>();
                for (int i = 0; i < TotalBallastsUpdated; i++)
                {
                    unAddressedOsramBallastEventList.Add(BallastsToUpdate[i]);
                }

                UICommunicationEventArgs obj = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.AdvanceBallastAddressing, unAddressedOsramBallastEventList);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(obj);
                return null;
            }), new object());
        }

        protected override void OnUnAddressingBallastsStarted()
        {
            // In this class only OnBallastsFetched and UpdateDisplayOnAddressingModeError call
            // EnableUI again.
            DisableUI();
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // The base commands are configured first, and ClearInformationCommand is added on top
            // of them.
            ClearInformationCommand = new DelegateCommand<object>(ClearInformation);
        }

        protected override void OnAdvanceBallastAddressing(UICommunicationEventArgs args)
        {
            base.OnAdvanceBallastAddressing(args);

            // The base handles the event first; the switch acts only when Data is an
            // ActivationState value, and other data or other states do nothing here.
            object currentArgData = args.Data;
            if (currentArgData is AddressingActivationState)
            {
                AddressingActivationState activationState = (AddressingActivationState)currentArgData;

                switch (activationState)
                {
                    case AddressingActivationState.ExitingAddressingModeCorrectly:
                        OnExitingActivationMode(args);
                        break;

                    case AddressingActivationState.FlashingNextBallast:
                    case AddressingActivationState.FlashingPreviousBallast:
                        FlashTheBallasts(args);
                        break;
                }
            }
        }

        protected override bool FilterPredicate(object item)
        {
            // Every item passes, so no status filter applies here; non-Good filtering is done in
            // OnBallastsFetched instead.
            return true;
        }

        protected override void OnBallastsFetched()
        {
            base.OnBallastsFetched();

            // Replaces the collection with a new one holding only ballasts whose Status is not
            // Good; for example, 5 fetched with 2 Good leaves 3.
            BallastInfoFetchedFromSpace =
                new System.Collections.ObjectModel.ObservableCollection<BallastInfo>(
                    BallastInfoFetchedFromSpace.Where(ballast => ballast.Status != DaliBallastStatus.Good)
                    );

            // Raised by name because IsAnyUnaddressedBallastFound has no setter that could notify
            // bindings.
            OnPropertyChanged("IsAnyUnaddressedBallastFound");

            UICommunicationEventArgs obj = null;
            // With ballasts left, other screens are told they are prepared and given the
            // inactivated count; with none, addressing mode ends and the left activation screen is
            // disabled by passing false.
            if (BallastInfoFetchedFromSpace.Count > 0)
            {
                obj = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.ActivationEvents, AddressingActivationState.BallastsPreparedForActivation);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(obj);
                PublishInactivatedBallastsCount();

            }
            else
            {
                IsInAddressingMode = false;
                obj = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.EnableDisbaleLeftBallastActivationScreen, false);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(obj);
            }
            // Sent in both cases, after the branch, to announce the ReplacedUnAddressBallast mode.
            obj = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.ActivationEvents, BallastActivationMode.ReplacedUnAddressBallast);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(obj);

            EnableUI();
        }

        protected override void StartActivation()
        {
            // Set before the base runs, so IsCurrentViewActive already matches this view from then
            // on.
            SelectedBallastAddressingMode = BallastAddressingMode.ReplacedUnAddressBallast;

            base.StartActivation();
        }

        protected override void OnEnteringActivationMode()
        {
            base.OnEnteringActivationMode();

            DisableUI();
        }

        public override void ProcessUnaddressedBallastsResponse(Dictionary<LinkNode, List<bool>> unaddressedBallasts)
        {
            // Addressing mode is flagged before the base processes the response.
            IsInAddressingMode = true;
            base.ProcessUnaddressedBallastsResponse(unaddressedBallasts);
        }

        protected override void UpdateDisplayOnAddressingModeError()
        {
            // Captured before the base call, because the branches below depend on the state that
            // the error interrupted.
            BallastActivationState previousActivationState = ActivationState;
            base.UpdateDisplayOnAddressingModeError();

            EnableUI();

            // If un-addressing was under way and at least one ballast was updated, expectancy
            // parameters are reset and the normal completion path publishes the partial result.
            if (previousActivationState == BallastActivationState.UnAddressingBallasts && TotalBallastsUpdated > 0)
            {
                QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();
                OnUnassigningBallastsCompleteted();
            }
            else if (previousActivationState == BallastActivationState.EnteringAddressingMode ||
                     previousActivationState == BallastActivationState.FetchingBallastStatus)
            {
                // Errors while entering addressing mode or fetching status reset the mode to
                // UnKnown and announce that addressing mode was exited, at Background priority.
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(param =>
                {
                    SelectedBallastAddressingMode = BallastAddressingMode.UnKnown;
                    UICommunicationEventArgs obj = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.ActivationEvents, AddressingActivationState.AddressingModeExited);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(obj);
                    return null;
                }), new object());
            }
            else
            {
                // Any other state publishes a zero inactivated count through the dispatcher.
                Dispatcher.BeginInvoke(new Action(() => { PublishZeroInactivatedBallastsCount(); }));
            }
        }

        protected override bool IsCurrentViewActive()
        {
            return SelectedBallastAddressingMode == BallastAddressingMode.ReplacedUnAddressBallast;
        }

        private void ClearInformation(object commandParameters)
        {
            // Ends the current activation loop, re-enables the left activation screen by passing
            // true, then returns to the basic ballast screen.
            ExitActivationForCurrentLoop();

            UICommunicationEventArgs obj = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts,
               QuantumResiUICommunicationType.EnableDisbaleLeftBallastActivationScreen, true);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(obj);

            DisplayBasicBallastScreen();
        }
    }
}
