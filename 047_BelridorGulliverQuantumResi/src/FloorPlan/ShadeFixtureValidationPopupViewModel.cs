/*
 * Fills the validation popup's state and message list whenever a Shades-context
 * InitializeWarningPopUp event arrives. The handler picks an overload by payload type. A
 * ShadeSwitchLeg gives its own state plus messages chosen by that state: one localized pairing
 * message for OffPair, error messages for Error, and otherwise warnings followed by notices. A
 * ShadePanelListItemViewModel gives only the fixture's aggregated state, with the message list
 * left empty. Both overloads run the base Initialize and empty the list before filling it, so no
 * messages carry over from the previously shown shade or fixture.
 */
using System.Collections.Generic;
using Belridor.Common.DTO;
using System.Linq;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ShadeFixtureValidationPopupViewModel : ViewModelBase
    {
        private ShadeValidationState shadeValidationState;
        /// <summary>
        /// Created here and never replaced: both Initialize overloads clear and refill this same
        /// instance rather than assigning a new list.
        /// </summary>
        private List<string> shadeValidationMessages = new List<string>();

        public ShadeValidationState ShadeValidationState
        {
            get
            {
                return this.shadeValidationState;
            }

            set
            {
                // The equality guard means bindings are only notified when the state actually
                // changes.
                if (this.shadeValidationState != value)
                {
                    this.shadeValidationState = value;
                    this.OnPropertyChanged("ShadeValidationState");
                }
            }
        }


        public List<string> ShadeValidationMessages
        {
            get
            {
                return this.shadeValidationMessages;
            }

            private set
            {
                if (this.shadeValidationMessages != value)
                {
                    this.shadeValidationMessages = value;
                    this.OnPropertyChanged("ShadeValidationMessages");
                }
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only events whose UIContext is Shades reach the handler, so popups raised from other
            // panels leave this view model untouched.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnInitializeWarningPopUp, QuantumResiUICommunicationType.InitializeWarningPopUp, args => args.UIContext == QuantumResiUIContext.Shades, false);
        }

        /// <summary>
        /// Builds the message list from the leg's own state and result. For example, Error with two
        /// errors gives two lines, while Warning with one warning and one notice gives the
        /// warning's message first and then the notice.
        /// </summary>
        private void Initialize(ShadeSwitchLeg shadeSwitchLeg)
        {
            Initialize();
            this.ShadeValidationMessages.Clear();
            this.ShadeValidationState = shadeSwitchLeg.ShadeValidationState;

            ShadeValidationResultDetail shadeValidationResult = shadeSwitchLeg.ShadeValidationResult;
            if (this.ShadeValidationState == ShadeValidationState.OffPair)
            {
                this.ShadeValidationMessages.Add(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.MessageOffPairShadeValidationPopup));
            }
            else if (this.ShadeValidationState == ShadeValidationState.Error)
            {
                // Only the Message text of each error is kept; nothing else about the error
                // reaches the popup.
                this.ShadeValidationMessages.AddRange(shadeValidationResult.Errors.Select(err => err.Message));
            }
            else
            {
                // This branch covers every state other than OffPair and Error, so it lists
                // whatever warnings and notices the result holds. Notices are concatenated as they
                // are, so they are already strings.
                this.ShadeValidationMessages.AddRange(shadeValidationResult.Warnings.Select(err => err.Message).Concat(shadeValidationResult.Notices));
            }
        }

        /// <summary>
        /// The fixture-level path only copies the aggregated state; the message list stays empty
        /// after the Clear.
        /// </summary>
        public void Initialize(ShadePanelListItemViewModel shadeViewModel)
        {
            Initialize();
            this.ShadeValidationMessages.Clear();
            this.ShadeValidationState = shadeViewModel.ShadeValidationState;
        }

        /// <summary>
        /// Null arguments or null data are ignored. The payload is tested for ShadeSwitchLeg first,
        /// and any other payload is cast to ShadePanelListItemViewModel.
        /// </summary>
        private void OnInitializeWarningPopUp(UICommunicationEventArgs obj)
        {
            if (obj != null && obj.Data != null)
            {
                var inputData = obj.Data;
                var shadeSwitchLeg = inputData as ShadeSwitchLeg;
                if (shadeSwitchLeg != null)
                {
                    Initialize(shadeSwitchLeg);
                }
                else
                {
                    ShadePanelListItemViewModel shadeViewModel = (ShadePanelListItemViewModel)obj.Data;
                    if (shadeViewModel != null)
                    {
                        this.Initialize(shadeViewModel);
                    }
                }
            }
        }
    }
}
