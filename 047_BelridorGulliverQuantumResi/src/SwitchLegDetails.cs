/*
 * Wraps one circuit (an IZonable, usually a SwitchLeg) for data binding, so the view can read and
 * write its name, feed, fixture count and interface and get change notifications. Feed edits go
 * through EditFeed, which refuses blank values and may ask whether to change this circuit only or
 * the related ones. The interface choices are built lazily by GetInterfaceCollectionForSwitchLeg
 * and cached in supportedInterfaces, and changing the fixture count clears that cache. A
 * PreValidationException raised by an edit is shown in an error dialog instead of reaching the
 * binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
    public class SwitchLegDetails : ViewModelBase
    {
        /// <summary>
        /// Holds the owner cast to SwitchLeg, or null when the owner is some other IZonable such as
        /// an Emitter; zonable always holds the owner as passed.
        /// </summary>
        private SwitchLeg switchLeg;
        private IZonable zonable;

        public SwitchLegDetails(IZonable ownerSwitchLeg)
        {
            switchLeg = ownerSwitchLeg as SwitchLeg;
            zonable = ownerSwitchLeg;
        }

        /// <summary>
        /// True only for a SwitchLeg whose load type is not HVAC, so HVAC circuits and owners that
        /// are not a SwitchLeg cannot edit the feed.
        /// </summary>
        public bool IsFeedEditable => zonable as SwitchLeg is { } switchLeg ? !switchLeg.LoadType.IsHvac() : false;

        /// <summary>
        /// Both this and IsFeedEditable are false when the owner is not a SwitchLeg.
        /// </summary>
        public bool IsHvacLoad => zonable as SwitchLeg is { } switchLeg ? switchLeg.LoadType.IsHvac() : false;

        public string Feed
        {
            get
            {
                return switchLeg.Feed;
            }

            set
            {
                try
                {
                    // The text is trimmed first, so whitespace-only input reaches EditFeed as an
                    // empty string and hits the empty-feed check.
                    EditFeed(value.Trim(), switchLeg);
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message, false);
                }
            }
        }

        public UInt32 FixtureQuantity
        {
            get
            {
                // Only the first fixture assignment is used; First() throws if the circuit has
                // none.
                return switchLeg.GetFixtureAssignments().First().NumberOfFixtures;
            }
            set
            {
                var fixtureAssignment = switchLeg.GetFixtureAssignments().First();
                if (fixtureAssignment.NumberOfFixtures != value)
                {
                    fixtureAssignment.SetProperty(nameof(FixtureAssignment.NumberOfFixtures), value);
                    RaisePropertyChangedEvent(nameof(FixtureQuantity));

                    // Clearing the cache makes SupportedInterfaces rebuild on its next read, and
                    // the three notifications make bound controls read the list, its visibility
                    // flag and the selection again.
                    supportedInterfaces = null;
                    RaisePropertyChangedEvent(nameof(IsInterfaceSupported));
                    RaisePropertyChangedEvent(nameof(SupportedInterfaces));
                    RaisePropertyChangedEvent(nameof(SelectedInterface));
                }
            }
        }

        /// <summary>
        /// A choice is offered only when more than one interface is available; a list of one gives
        /// false. Reading this builds the cached list if needed.
        /// </summary>
        public bool IsInterfaceSupported => SupportedInterfaces.Count > 1;

        private List<ModelInfo> supportedInterfaces;

        public List<ModelInfo> SupportedInterfaces
        {
            get
            {
                // Built once and reused until the FixtureQuantity setter sets it back to null.
                if (supportedInterfaces == null)
                {
                    supportedInterfaces = GetInterfaceCollectionForSwitchLeg(zonable);
                }
                return supportedInterfaces;
            }
        }

        public ModelInfo SelectedInterface
        {
            get
            {
                return switchLeg.GetInterfaceSolution();
            }
            set
            {
                // Only a different value runs the update and its dialogs; the notification is
                // raised even if the update is cancelled or fails, so the view rereads the
                // interface the circuit actually has.
                if (switchLeg.GetInterfaceSolution() != value)
                {
                    InterfaceUpdated(value);
                    RaisePropertyChangedEvent(nameof(SelectedInterface));
                }
            }
        }

        public string Name
        {
            get
            {
                return zonable.ZonableName;
            }

            set
            {
                // For an emitter inside a SmartLamp the lamp is renamed, otherwise the emitter
                // itself; any other owner is renamed through switchLeg.
                if (zonable is Emitter)
                {
                    if (zonable.BelridorParent is SmartLamp)
                    {
                        (zonable.BelridorParent as SmartLamp).Name = value;
                    }
                    else
                    {
                        (zonable as Emitter).Name = value;
                    }
                }
                else
                {
                    switchLeg.Name = value;
                }
                RaisePropertyChangedEvent(nameof(Name));
            }
        }

        public IZonable OwnerSwitchLeg
        {
            get
            {
                return zonable;
            }
        }

        private TapeLightConfigurationViewModel tapeLightConfiguration;

        public TapeLightConfigurationViewModel TapeLightConfiguration
        {
            get
            {
                return tapeLightConfiguration;
            }
            set
            {
                SetProperty(ref tapeLightConfiguration, value, nameof(TapeLightConfiguration));
            }
        }

        private void EditFeed(string newValue, SwitchLeg parentSwl)
        {
            // A blank feed is refused with an error unless the circuit allows an empty one, and
            // the method returns without changing anything.
            if (String.IsNullOrWhiteSpace(newValue) && (!parentSwl.CanSetEmptyFeed()))
            {
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(DomainObjectResources.FeedCannotBeEmpty), false);
                return;
            }

            // When the change needs validation and the circuit reports that related feeds need
            // updating, the user chooses: Button2 (edit all) applies the value through UpdateFeedValue,
            // Button1 (edit only this) applies it to this circuit only, and any other result leaves the feed unchanged.
            if (DeviceUtils.IsValidationRequiredForFeedValue(parentSwl.Feed, newValue) && parentSwl.IsFeedUpdationRequired())
            {
                TriStateDialogResult triStateDialogResult = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(
                            VisualIdManager.GetManager().GetString(CommonWpfControlsResources.PromptMultipleFeedValuesAvailable),
                            VisualIdManager.GetManager().GetString(UIFrameworkResources.SelectAnotherLC_MessageBox_No),
                            VisualIdManager.GetManager().GetString(UIFrameworkResources.EditOnlyThis),
                            VisualIdManager.GetManager().GetString(UIFrameworkResources.EditAll),
                            VisualIdManager.GetManager().GetString(ToolTipKeys.Cancel),
                            CustomDialogIcons.Warning,
                            dialogWidth: 550,
                            positionOfGrayButton: GrayButtonPosition.Third);

                if (triStateDialogResult == TriStateDialogResult.Button2)
                {
                    parentSwl.UpdateFeedValue(newValue);
                }
                else if (triStateDialogResult == TriStateDialogResult.Button1)
                {
                    parentSwl.UpdateFeedValueOnCurrentSwitchLeg(newValue);
                }
            }
            else
            {
                // No prompt is needed, so the new value is assigned directly.
                parentSwl.Feed = newValue;
            }
        }

        /// <summary>
        /// Returns an empty list unless the owner is a SwitchLeg assigned to a controller.
        /// Otherwise the source is chosen in order: the zone's compatible interfaces when the zone
        /// has a local control UI or a link address, else the ballast interface results when the
        /// circuit is on a link, else the controller's compatible load interfaces.
        /// </summary>
        private List<ModelInfo> GetInterfaceCollectionForSwitchLeg(IZonable zonable)
        {
            var modelCollection = new List<ModelInfo>();
            var switchLeg = zonable as SwitchLeg;
            if (switchLeg != null && switchLeg.IsAssignedToSwitchLegController)
            {
                // if the switch leg has LCU, then use the LCU's value
                var zone = switchLeg.AssociatedZone;
                if (zone != null && (zone.LocallyAssignedZoneControlUI != null || zone.AddressOnLink != null))
                {
                    // Each source is copied into a new list, so the Add below never changes the
                    // source collection.
                    modelCollection = new List<ModelInfo>(zone.CompatibleInterfaceSolutionModelInfos);
                }
                else
                {
                    if (switchLeg.IsAssignedToLink)
                    {
                        modelCollection = new List<ModelInfo>(switchLeg.BallastInterfaceResults);
                    }
                    else
                    {
                        modelCollection = new List<ModelInfo>(switchLeg.SwitchLegControllerAssignedTo.CompatibleLoadInterfaceModelInfos);
                    }
                }

                // add the power booster model if it is selected and not already an allowed interface
                if (switchLeg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo != null
                    && (!DomainObjectUtilities.IsInterfaceAllowed(switchLeg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo)))
                {
                    // Added after the other entries, so when present it is always last in the
                    // list.
                    modelCollection.Add(switchLeg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo);
                }
            }
            return modelCollection;
        }

        private void InterfaceUpdated(ModelInfo newInterface)
        {
            try
            {
                // ShowMessageForExtra10VoltModule is passed as the callback that decides whether
                // the change goes ahead.
                DomainObjectUtilities.UpdateInterface(newInterface, switchLeg, ShowMessageForExtra10VoltModule);
            }
            catch (PreValidationException exception)
            {
                ServiceLocator.Instance.GetMessageDialogService().ShowError(exception.Message);
            }
        }

        /// <summary>
        /// Returns false only when the new interface is a TVM interface and the user cancels the
        /// extra ten-volt module message; for any other interface it returns true without showing a
        /// dialog.
        /// </summary>
        private bool ShowMessageForExtra10VoltModule(ModelInfo newInterface, SwitchLegController swlController)
        {
            var shouldUpdateInterface = true;
            if (newInterface.LoadInterfaceInfo.InterfaceType.IsTVMInterface())
            {
                if (DevicePropertiesChangeHandler.ShowMessageForExtraTenVoltModule(swlController, switchLeg.GetZoneParameters()) == CustomDialogResults.Cancel)
                {
                    shouldUpdateInterface = false;
                }
            }
            return shouldUpdateInterface;
        }
    }
}
