/*
 * Drives a service dialog that sends a hexadecimal value typed by the user to a ballast loop and
 * shows the reply in hexadecimal. Two event subscriptions feed it. The window-opening event sets
 * the verification mode, and selecting a ballast loop sets both the loop and the processor model
 * view that carries every command. Each command first parses SentValue as hex and does nothing if
 * that fails. Query paths redirect the loop communicator's replies to this object and start an 8
 * second timer before sending. The reply comes back through ProcessQueryBallastResponse, which
 * stops the timer, shows the value and clears IsCommandInProgress, the flag that blocks closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.VerifyBallastCommunication
{
    /// <summary>
    /// Receives ballast replies as an AdvanceBallastAddressingCallbackReceiver, so the communicator
    /// can call ProcessQueryBallastResponse on it once ChangeReceiver has pointed it here.
    /// </summary>
    public class VerifyBallastCommunicationViewModel : AdvanceBallastAddressingCallbackReceiver
    {
        /// <summary>
        /// Null until the window-opening event delivers a mode; only VerificationByCustomer changes
        /// how replies are shown.
        /// </summary>
        private BallastVerificationMode? verificationMode;

        /// <summary>
        /// Built lazily by BallastParameters and reused afterwards.
        /// </summary>
        private IList<BallastParameter> ballastParameters;

        private LinkNodeModelView selectedLoop;

        /// <summary>
        /// Set together with the loop in OnObjectSelected from the loop's controlling processor; it
        /// stays null until a ballast loop is selected.
        /// </summary>
        private ProcessorModelView processorModelView;

        private LinkNodeModelView selectedBallast;

        private BallastFrequencyMode selectedFrequencyMode;

        private BallastParameter selectedBallastParameter;

        /// <summary>
        /// Raw text typed by the user; every command parses it as hexadecimal, so "1A" is sent as
        /// 26.
        /// </summary>
        private string sentValue;

        private string responseReceived;

        /// <summary>
        /// Repeat count passed with SetBallastProperty: 1 matches Once and 2 matches Twice, so the
        /// starting value means a single send.
        /// </summary>
        private byte selectedCommandFrequency = 1;

        /// <summary>
        /// False for set commands, true while a plain query started by QueryBallastProperty is
        /// pending.
        /// </summary>
        private bool isQueryingBallastProperty;

        #region Public Commands

        public ICommand CloseDialogCommand { get; private set; }

        public ICommand SetBallastPropertyCommand { get; private set; }

        public ICommand QueryBallastPropertyCommand { get; private set; }

        public ICommand SetCommandFrequencyModeCommand { get; private set; }

        public ICommand TestDaliParameterCommand { get; private set; }
        #endregion

        #region Constructors

        public VerifyBallastCommunicationViewModel() : base()
        {
        }

        #endregion Constructors

        #region Overrides
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Only closing has a can-execute check, which holds it back while a command is in
            // progress.
            this.CloseDialogCommand = new DelegateCommand<object>(this.CloseDialog, this.CanCloseDialog);
            this.QueryBallastPropertyCommand = new DelegateCommand<object>(this.QueryBallastProperty);
            this.SetBallastPropertyCommand = new DelegateCommand<object>(this.SetBallastProperty);
            this.SetCommandFrequencyModeCommand = new DelegateCommand<object>(SetCommandFrequencyMode);
            this.TestDaliParameterCommand = new DelegateCommand<object>(this.TestDaliParameter);
        }

        private bool CanCloseDialog(object arg)
        {
            return !IsCommandInProgress;
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // The filter admits only ActivateBallasts events whose Data is a
            // BallastVerificationMode, so the cast in OnWindowOpening cannot fail.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnWindowOpening,
                QuantumResiUICommunicationType.VerifyBallastCommunicationWindowOpening,
                args => args.UIContext == QuantumResiUIContext.ActivateBallasts && args.Data is BallastVerificationMode,
                false);

            // Filtered to LinkNodeModelView data; OnObjectSelected narrows further to ballast-type
            // links.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnObjectSelected, args => args.UIContext == QuantumResiUIContext.ActivateBallasts && args.Data is LinkNodeModelView);
        }
        #endregion Overrides

        #region Private Methods
        private void SetCommandFrequencyMode(object frequencyMode)
        {
            // The command parameter must be a boxed BallastFrequencyMode or the cast throws; the
            // property setter then updates the repeat count.
            this.SelectedFrequencyMode = (BallastFrequencyMode)frequencyMode;
        }

        private void CloseDialog(object obj)
        {
            // Clearing the reply first keeps a stale value from showing when the dialog is opened
            // again.
            this.ResponseReceived = null;
            this.ClosePopupView("VerifyBallastCommunicationView");
        }
        #region Verification by Manufacturer

        private void QueryBallastProperty(object commandParameter)
        {
            ushort loadAddress = 0;
            // Hex parse without a 0x prefix: "FF" gives 255, while empty text, "0xFF" or anything
            // over FFFF fails and nothing is sent. The parsed number goes out as the load address.
            if (this.SelectedLoop != null && this.sentValue != null && ushort.TryParse(this.sentValue, System.Globalization.NumberStyles.HexNumber, I18NManager.CurrentCulture, out loadAddress))
            {
                // Replies on this loop are redirected to this object before the query goes out, so
                // ProcessQueryBallastResponse receives the answer.
                BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(this.SelectedLoop.LinkNode).ChangeReceiver(this);

                // The 8000 ms timer starts before sending so a missing reply still ends the wait;
                // ProcessQueryBallastResponse disposes it when an answer arrives.
                this.StartTimer(8000);
                IsQueryingBallastProperty = true;
                processorModelView?.QueryBallastProperty(this.SelectedLoop, loadAddress);
            }
        }

        private void SetBallastProperty(object commandParameter)
        {
            ushort loadAddress = 0;
            if (this.sentValue != null && ushort.TryParse(this.sentValue, System.Globalization.NumberStyles.HexNumber, I18NManager.CurrentCulture, out loadAddress))
            {
                IsQueryingBallastProperty = false;
                // Sends the value with the chosen repeat count; there is no receiver change or
                // timer, so no reply is awaited here.
                processorModelView?.SetBallastProperty(this.SelectedLoop, loadAddress, selectedCommandFrequency);
            }
        }
        #endregion

        private void OnWindowOpening(UICommunicationEventArgs args)
        {
            this.VerificationMode = (BallastVerificationMode)args.Data;
        }

        private void TestDaliParameter(object commandParameter)
        {
            ushort inputAddress = 0;
            
            if (this.SelectedLoop != null && this.sentValue != null && ushort.TryParse(this.sentValue, System.Globalization.NumberStyles.HexNumber, I18NManager.CurrentCulture, out inputAddress))
            {
                // Both command types start at -1, which no case assigns, so a parameter the switch
                // does not handle leaves them unset and the check below sends nothing.
                BallastCommandType setCommandType = (BallastCommandType)(-1), queryCommandType = (BallastCommandType)(-1);
                BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(this.SelectedLoop.LinkNode).ChangeReceiver(this);
                // Here the typed value is the data to write, and the target is the selected
                // ballast's zero-based link address rather than the parsed number.
                ushort ballastLoadAddress = (ushort)(SelectedBallast.AddressOnLinkZeroBased);

                switch (this.SelectedBallastParameter)
                {
                    case BallastParameter.EmergencyLevel:
                        setCommandType = BallastCommandType.StoreDTRAsSystemFailureLevel;
                        queryCommandType = BallastCommandType.QuerySystemFailureLevel;
                        break;
                    case BallastParameter.FadeRate:
                        setCommandType = BallastCommandType.StoreDTRAsFadeRate;
                        queryCommandType = BallastCommandType.QueryFadeTimeFadeRate;
                        break;
                    case BallastParameter.FadeTime:
                        setCommandType = BallastCommandType.StoreDTRAsFadeTime;
                        queryCommandType = BallastCommandType.QueryFadeTimeFadeRate;
                        break;
                    case BallastParameter.HighEndTrim:
                        setCommandType = BallastCommandType.StoreDTRAsMaxLevel;
                        queryCommandType = BallastCommandType.QueryMaxLevel;
                        break;
                    case BallastParameter.LowEndTrim:
                        setCommandType = BallastCommandType.StoreDTRAsMinLevel;
                        queryCommandType = BallastCommandType.QueryMinLevel;
                        break;
                }
                
                if (queryCommandType != (BallastCommandType)(-1) && setCommandType != (BallastCommandType)(-1))
                {
                    // Marked in progress before sending, so the dialog cannot be closed until the
                    // reply clears the flag.
                    this.IsCommandInProgress = true;
                    this.IsQueryingBallastProperty = false;
                    // Order matters: the set goes out first, then the timer starts, then the query
                    // is issued, so the reply shown comes from a read made after the write.
                    this.processorModelView.SetBallastProperty(this.SelectedLoop, ballastLoadAddress, setCommandType, inputAddress);
                    this.StartTimer(8000);
                    this.processorModelView.QueryBallastProperty(this.SelectedLoop, ballastLoadAddress, queryCommandType);
                }
            }
           
        }

        
        /// <summary>
        /// Only CloseDialogCommand has a can-execute check, so it is the only command refreshed.
        /// </summary>
        protected override void RaiseCanExecuteChangedForCommands()
        {
            ((DelegateCommand<object>)this.CloseDialogCommand).RaiseCanExecuteChanged();
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            var select = args.Data as LinkNodeModelView;

            // Selections that are not ballast links are ignored and leave the previous loop and
            // processor in place.
            if (select != null && select.IsLinkTypeBallast == true)
            {
                // The loop's parent must be an EnclosureDeviceModelView whose controlling link
                // node belongs to a ProcessorModelView; the direct casts below throw otherwise.
                this.SelectedLoop = select;

                // get processor modelview for this current loop.
                processorModelView = (ProcessorModelView)((EnclosureDeviceModelView)select.ParentModelView).LinkNodeOnControllingProcessor.DeviceModelView;
            }
        }
        #endregion Private Methods

        #region Public Properties

        public bool IsQueryingBallastProperty
        {
            get => isQueryingBallastProperty;
            set
            {
                if (value != isQueryingBallastProperty)
                {
                    isQueryingBallastProperty = value;
                    this.RaisePropertyChangedEvent(nameof(IsQueryingBallastProperty));
                }
            }
        }
        public BallastVerificationMode? VerificationMode
        {
            get
            {
                return this.verificationMode;
            }

            set
            {
                if (this.verificationMode != value)
                {
                    this.verificationMode = value;
                    this.RaisePropertyChangedEvent(nameof(VerificationMode));
                }
            }
        }
        public BallastParameter SelectedBallastParameter
        {
            get
            {
                return this.selectedBallastParameter;
            }

            set
            {
                if (this.selectedBallastParameter != value)
                {
                    this.selectedBallastParameter = value;
                    this.RaisePropertyChangedEvent(nameof(SelectedBallastParameter));
                }
            }
        }
        public LinkNodeModelView SelectedBallast
        {
            get
            {
                return this.selectedBallast;
            }

            set
            {
                if (this.selectedBallast != value)
                {
                    this.selectedBallast = value;
                    this.RaisePropertyChangedEvent(nameof(SelectedBallast));
                }
            }
        }

        public BallastFrequencyMode SelectedFrequencyMode
        {
            get
            {
                return this.selectedFrequencyMode;
            }

            set
            {
                if (this.selectedFrequencyMode != value)
                {
                    this.selectedFrequencyMode = value;

                    // Once maps to 1 and Twice to 2; any other mode keeps the previous repeat
                    // count.
                    switch (selectedFrequencyMode)
                    {
                        case BallastFrequencyMode.Once:
                            this.SelectedCommandFrequency = 1;
                            break;
                        case BallastFrequencyMode.Twice:
                            this.SelectedCommandFrequency = 2;
                            break;
                    }

                    this.OnPropertyChanged("SelectedFrequencyMode");
                }
            }
        }

        public byte SelectedCommandFrequency
        {
            get
            {
                return this.selectedCommandFrequency;
            }

            set
            {
                if (this.selectedCommandFrequency != value)
                {
                    this.selectedCommandFrequency = value;
                    this.RaisePropertyChangedEvent(nameof(SelectedCommandFrequency));
                }
            }
        }


        public IList<BallastParameter> BallastParameters
        {
            get
            {
                if (this.ballastParameters == null)
                {
                    // All BallastParameter values in declaration order, built on first read; the
                    // same list is returned afterwards.
                    this.ballastParameters = Enum.GetValues(typeof(Common.BallastParameter)).Cast<Common.BallastParameter>().ToList();
                }
                return this.ballastParameters;
            }
        }

        public LinkNodeModelView SelectedLoop
        {
            get
            {
                return this.selectedLoop;
            }

            set
            {
                if (this.selectedLoop != value)
                {
                    this.selectedLoop = value;
                    this.RaisePropertyChangedEvent(nameof(SelectedLoop));
                }
            }
        }
        public string SentValue
        {
            get
            {
                return this.sentValue;
            }

            set
            {
                if (this.sentValue != value)
                {
                    this.sentValue = value;
                    this.RaisePropertyChangedEvent(nameof(SentValue));
                    // Editing the value clears the last reply, so a reply is never shown beside a
                    // value it did not answer.
                    this.ResponseReceived = null;
                }
            }
        }

        public string ResponseReceived
        {
            get
            {
                return this.responseReceived;
            }

            set
            {
                if (this.responseReceived != value)
                {
                    this.responseReceived = value;
                    this.RaisePropertyChangedEvent(nameof(ResponseReceived));
                }
            }
        }
        #endregion Public Properties

        /// <summary>
        /// Called by the communicator with the raw reply. In VerificationByCustomer mode, fade time
        /// and fade rate share one byte. For a reply of 0x5A, FadeTime shows the high nibble 5 and
        /// FadeRate shows the low nibble A. Every other case shows the whole value.
        /// </summary>
        public override void ProcessQueryBallastResponse(ushort data)
        {
            this.DisposeTimer();
            if (this.VerificationMode == BallastVerificationMode.VerificationByCustomer)
            {
                if (this.SelectedBallastParameter == BallastParameter.FadeTime)
                    data = (ushort)((data & 0xF0) >> 4);
                else if (this.SelectedBallastParameter == BallastParameter.FadeRate)
                    data = (ushort)(data & 0x0F);
            }

            // Uppercase hex with no padding: 255 shows as FF and 10 as A.
            this.ResponseReceived = data.ToString("X");
            this.IsCommandInProgress = false;
        }
    }
}
