/*
 * Answers a Design-context request to choose the dimming phase for a switch leg, a switch leg
 * model view or a fixture. It reads the target's load type and current phase and asks
 * PhaseControlHelper for a default. When a default comes back, it is applied at once. Otherwise
 * stand-alone products get forward phase, and other products get PhaseControlHelperView as a modal
 * dialog whose forward and reverse commands apply the choice later. The target is kept in a field
 * between the request and the dialog command.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class PhaseControlHelperViewModel : ViewModelBase
    {
        #region Constructor

        public PhaseControlHelperViewModel()
        {
        }
        #endregion

        #region Properties

        public ICommand SetForwardPhaseCommand { get; private set; }
        public ICommand SetReversePhaseCommand { get; private set; }
        public ICommand OpenPhaseControlHelperPDFCommand { get; private set; }

        #endregion

        #region Data Members
        /// <summary>
        /// Built from the folder of the executing assembly plus a fixed relative help path joined
        /// with backslashes, so the PDF must ship beside the assembly.
        /// </summary>
        private readonly string phaseControlHelperFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\help\\PhaseControlHelp.pdf";

        /// <summary>
        /// Shared between CalculatePhaseControl and the dialog commands; SetPhaseControl clears it,
        /// so a second forward or reverse command after one has been applied matches no type and
        /// changes nothing.
        /// </summary>
        object selectedSwitchLegForPhaseControlSelection;
        #endregion

        #region Private Methods

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            SetForwardPhaseCommand = new DelegateCommand<object>(SetForwardPhase);
            SetReversePhaseCommand = new DelegateCommand<object>(SetReversePhase);
            OpenPhaseControlHelperPDFCommand = new DelegateCommand<object>(OpenPhaseControlHelperPDF);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only requests raised from the Design UI context reach CalculatePhaseControl.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(CalculatePhaseControl, UICommunicationType.OpenPhaseControlSelector, args => args.UIContext == UIContext.Design, false);
        }
        private void CalculatePhaseControl(UIEventArgs args)
        {
            // The payload must be exactly two items, model info first and the target second; any
            // other shape is ignored without feedback.
            if (args.Data is object[] parameters && parameters.Length == 2)
            {
                if (parameters[0] is ModelInfo modelInfo)
                {
                    selectedSwitchLegForPhaseControlSelection = parameters[1];
                    LoadType? loadType = null;
                    PhaseControl? phaseControl = null;
                    if (selectedSwitchLegForPhaseControlSelection is SwitchLeg switchLeg)
                    {
                        loadType = switchLeg.LoadType;
                        phaseControl = switchLeg.PhaseControl;
                    }
                    else if (selectedSwitchLegForPhaseControlSelection is SwitchLegModelView switchLegModelView)
                    {
                        loadType = switchLegModelView.LoadType;
                        phaseControl = switchLegModelView.PhaseControl;
                    }
                    else if (selectedSwitchLegForPhaseControlSelection is Fixture divider)
                    {
                        loadType = divider.LoadType;
                        phaseControl = divider.PhaseControl;
                    }
                    // loadType stays null when the target is none of the three handled types, and
                    // then nothing is applied and the field keeps the target.
                    if (loadType != null)
                    {
                        PhaseControl? defaultPhaseControl = PhaseControlHelper.GetDefaultPhaseControlForDeviceAndLoadType(modelInfo, loadType.Value, phaseControl.Value, false);
                        // A null default means device and load type alone don't settle the phase,
                        // so the user or the product rule decides.
                        if (defaultPhaseControl != null)
                        {
                            SetPhaseControl(defaultPhaseControl.Value);
                        }
                        else 
                        {
                            // EX and LS products dont show the popup, make the phase control as forward
                            if (!GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
                            {
                                DialogHandle dialogHandle = PrepareDialog(nameof(PhaseControlHelperView));
                                // The dialog message is two localized strings joined by a single
                                // space.
                                ShowViewAsModalDialog(dialogHandle, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AreYouNotSure) + " " + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DifferentPhaseControlAndHighEndSwitchMessage));
                            }
                            else
                            {
                                SetPhaseControl(PhaseControl.Forward);
                            }
                        }
                    }
                }
            }
        }

        private void ClosePopup()
        {
            ClosePopupView(nameof(PhaseControlHelperView));
        }

        private void SetForwardPhase(object args)
        {
            // The popup is closed before the phase is applied, so both forward and reverse leave
            // the dialog shut even when the target is gone.
            ClosePopup();
            SetPhaseControl(PhaseControl.Forward);
        }

        private void SetReversePhase(object args)
        {
            ClosePopup();
            SetPhaseControl(PhaseControl.Reverse);
        }

        /// <summary>
        /// For a switch leg or its model view every assigned fixture gets the same phase, so a leg
        /// with three fixtures sets all three; a lone fixture is set directly.
        /// </summary>
        private void SetPhaseControl(PhaseControl phaseControl)
        {
            if (selectedSwitchLegForPhaseControlSelection is SwitchLeg switchLeg)
            {
                foreach (FixtureAssignment fixtureAssignment in switchLeg.ObservableFixtureAssignments)
                {
                    fixtureAssignment.AssignedFixture.PhaseControl = phaseControl;
                }
            }
            else if (selectedSwitchLegForPhaseControlSelection is SwitchLegModelView switchLegModelView)
            {
                foreach (FixtureAssignmentModelView fixtureAssignmentModelView in switchLegModelView.AssociatedFixtureAssignmentModelViewCollection)
                {
                    fixtureAssignmentModelView.AssignedFixtureModelView.PhaseControl = phaseControl;
                }
            }
            else if (selectedSwitchLegForPhaseControlSelection is Fixture divider)
            {
                divider.PhaseControl = phaseControl;
            }
            // Cleared after every application so a stale target is never changed by a later
            // command.
            selectedSwitchLegForPhaseControlSelection = null;            
        }

        private void OpenPhaseControlHelperPDF( object obj)
        {
            QuantumResiUtilities.LaunchSelectedFile(phaseControlHelperFilePath, true);
        }
        #endregion
    }
}
