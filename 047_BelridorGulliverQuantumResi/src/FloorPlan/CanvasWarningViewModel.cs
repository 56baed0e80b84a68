/*
 * Builds the list of warnings shown in the floor-plan warning popup for one selected object, and
 * handles dismissing them. Initialize or a DevicePaletteWarning UI event passes in an object.
 * CreateDevicePaletteViewWarningViewData then sorts it by runtime type and hands it to a per-type
 * helper. The helpers share the warningDatas list: some add entries directly, others return flags
 * that the caller turns into one final entry. WarningMessages is computed fresh from that list on
 * each read, so every rebuild must be followed by a property-changed notification. Dismissing
 * calls DismissWarning on every entry, publishes the DevicePaletteWarning event and closes the
 * popup along with all callout popups.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;

    /// <summary>
    /// Represent the view model for <see cref="CanvasWarningPopupControl"/>
    /// </summary>
    public class CanvasWarningViewModel : ViewModelBase
    {
        /// <summary>
        /// List of all warning data
        /// </summary>
        List<IDevicePaletteViewWarningViewData> warningDatas;

        /// <summary>
        /// Gets the warning messages string
        /// </summary>
        public List<string> WarningMessages
        {
            get
            {
                // Recomputed from warningDatas on every read with no cached copy, so bindings only
                // refresh when PropertyChanged is raised for this name.
                return GetWarningMessages();
            }
        }

        /// <summary>
        /// Gets or sets the command text that deploys command
        /// </summary>
        public string CommandText { get; set; }

        /// <summary>
        /// Gets the CanvasViewWarning command
        /// </summary>
        public ICommand CanvasViewWarningCommand { get; private set; }

        /// <summary>
        /// Gets the CloseWarningPopup command
        /// </summary>
        public ICommand CloseWarningPopupCommand { get; private set; }

        /// <summary>
        /// Initializes the view model
        /// </summary>
        public void Initialize(ProjectDomainObjectBase template)
        {
            // The parameterless overload runs first. The list must be created before the build
            // step, because CreateDevicePaletteViewWarningViewData and its helpers add to
            // warningDatas and would throw on a null list.
            this.Initialize();
            this.warningDatas = new List<IDevicePaletteViewWarningViewData>();
            this.CreateDevicePaletteViewWarningViewData(template);
        }

        /// <summary>
        /// Configure the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Lets other parts of the UI request a rebuild for a new object by publishing
            // DevicePaletteWarning; the handler ignores events whose Data is not a
            // DeviceTemplateBase.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.InitializeDevicePaletteWarningPopup, (UICommunicationType)QuantumResiUICommunicationType.DevicePaletteWarning, null, false);
        }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // CanvasViewWarningCommand dismisses every warning and then closes the popups, while
            // CloseWarningPopupCommand only closes them.
            this.CanvasViewWarningCommand = new DelegateCommand<object>(this.RemoveWarning);
            this.CloseWarningPopupCommand = new DelegateCommand<object>(this.CloseWarningPopup);
        }

        /// <summary>
        /// Closes the warning popup and all callout popups
        /// </summary>
        /// <param name="parameters">object paramater</param>
        private void CloseWarningPopup(object parameters)
        {
            // Closes the popup by its view name, then clears every callout popup on the shared
            // canvas, not only those opened from this popup.
            this.ClosePopupView("PalleteWarningView");
            ((DrawingCanvas)FloorPlanViewCommonData.Instance.FloorPlanCanvas).RemoveAllCallOutPopup();
        }

        /// <summary>
        /// Mouse down command for the warning text
        /// </summary>
        /// <param name="parameters">object paramater</param>
        private void RemoveWarning(object parameters)
        {
            // Each entry handles its own dismissal. Hub entries clear ShowWarning on all ETP hub
            // templates in the project, while the light and LTE entries do nothing, so their
            // warnings are created again on the next rebuild.
            this.warningDatas.ForEach(data => data.DismissWarning());
            // Published after dismissal so listeners see the updated template flags; the args
            // carry this view's UIContext and the DevicePaletteWarning type.
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.DevicePaletteWarning));
            this.CloseWarningPopup(parameters);
        }

        /// <summary>
        /// Open troubleshooting guide link
        /// </summary>
        /// <param name="parameter">command parameter</param>
        protected override void OpenTroubleshootingLink(object parameter)
        {
            // Records where the link was opened from before opening the troubleshooting guide; the
            // string is a fixed source label, not a localized message.
            UICommunicationEventArgs uiCommEvent = new UICommunicationEventArgs(UICommunicationType.TroubleshootingLinkOpened, "From Canvas Warning Popup");
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommEvent);
            QuantumResiUtilities.OpenTapeLightGuideLink(GuideType.Troubleshooting);
        }

        /// <summary>
        /// Initialize device palette warning popup
        /// </summary>
        /// <param name="args">UI comm event args</param>
        private void InitializeDevicePaletteWarningPopup(UICommunicationEventArgs args)
        {
            // Only device templates trigger a rebuild through this event; fixtures, lamps and
            // graphical objects reach the popup only through Initialize.
            DeviceTemplateBase template = args.Data as DeviceTemplateBase;
            if (template != null)
            {
                // The open popup and its callouts are closed before the list is replaced, so the
                // previous selection's popup does not stay on screen.
                this.CloseWarningPopup(null);
                // A new list replaces the old one. Both properties are then announced, because
                // WarningMessages is computed on read and CommandText has a plain setter that
                // raises no notification of its own.
                this.warningDatas = new List<IDevicePaletteViewWarningViewData>();
                this.CreateDevicePaletteViewWarningViewData(template);
                this.OnPropertyChanged(nameof(this.WarningMessages));
                this.OnPropertyChanged(nameof(this.CommandText));
            }
        }

        /// <summary>
        /// Create Warning Data for Device Palette view
        /// </summary>
        /// <param name="projDomainObjBase">Project domain object</param>
        private void CreateDevicePaletteViewWarningViewData(ProjectDomainObjectBase projDomainObjBase)
        {
            // Default link text; the ETP hub branch of CreateWarningDataForDeviceTemplate
            // overwrites it with the hub-specific text.
            CommandText = VisualIdManager.GetManager().GetString(I18NStringKey.ClickHereToSeeDevicesWithWarning);
            bool showBelridorLightSpecificWarning = false;
            bool showLegacyOKNETRestrictionWarningManager = false;
            // The type tests run in order and the first match wins; an object of any other type
            // adds nothing and keeps the default CommandText.
            if (projDomainObjBase is Fixture fixture)
            {
                // Because && binds tighter than ||, this is true when the fixture is a Belridor
                // light, or when it is not and its controller model reports
                // IsClearConnectTypeXDevice; a null FixtureControllerModelInfo counts as false.
                showBelridorLightSpecificWarning = !fixture.IsBelridorLight && (fixture.FixtureControllerModelInfo?.IsClearConnectTypeXDevice() ?? false) || fixture.IsBelridorLight;
                showLegacyOKNETRestrictionWarningManager = fixture.LoadType.IsLegacyKNET();
            }
            else if (projDomainObjBase is SmartLamp smartLamp)
            {
                (showBelridorLightSpecificWarning, showLegacyOKNETRestrictionWarningManager) = this.CreateWarningDataForSmartLamp(smartLamp);
            }
            else if (projDomainObjBase is DeviceTemplateBase deviceTemplate)
            {
                (showBelridorLightSpecificWarning, showLegacyOKNETRestrictionWarningManager) = this.CreateWarningDataForDeviceTemplate(deviceTemplate);
            }
            else if (projDomainObjBase is GraphicalDomainObjectBase gdo)
            {
                // Graphical objects never set the legacy flag, so only the Belridor light entry can
                // follow from this branch.
                showBelridorLightSpecificWarning = this.CreateWarningDataForGraphicalObject(gdo);
            }

            // At most one of the two flag warnings is added, and the Belridor light one wins: with
            // both flags true, only IsBelridorLight_Warning is listed. Entries added inside the
            // helpers come before it in the list.
            if (showBelridorLightSpecificWarning)
            {
                warningDatas.Add(new DevicePaletteViewBelridorLightWarningViewData(true, I18NStringKey.IsBelridorLight_Warning));
            }
            else if (showLegacyOKNETRestrictionWarningManager)
            {
                warningDatas.Add(new DevicePaletteViewBelridorLightWarningViewData(true, I18NStringKey.LegacyOKNETWarningManager));
            }
        }

        /// <summary>
        /// Create warning data for SmartLamp
        /// </summary>
        /// <param name="smartLamp">Smart Lamp</param>
        /// <returns>Flag to tell whether to show Belridor light or CCD warnings</returns>
        private (bool showBelridorLightSpecificWarning, bool showLegacyOKNETRestrictionWarningManager) CreateWarningDataForSmartLamp(SmartLamp smartLamp)
        {
            bool showBelridorLightSpecificWarning = false;
            bool showLegacyOKNETRestrictionWarningManager = false;
            // The checks run on the lamp's assigned graphical object; with none assigned, both
            // flags stay false and no warning follows.
            GraphicalDomainObjectBase gdo = smartLamp.GetAssignedGraphicalObject();

            if (gdo != null)
            {
                // Both flags require the object to qualify for the wireless hub range check and
                // ValidateIsInWirelessHubRange to return a non-empty string. They differ only in
                // the device test, and if both hold, the caller shows just the Belridor light
                // warning.
                bool shouldShowWarning = gdo.IsValidForWirelessHubRangeWarning()
                    && !string.IsNullOrEmpty(gdo.ValidateIsInWirelessHubRange());

                showBelridorLightSpecificWarning = shouldShowWarning
                    && gdo.IsCompatibleWithCCXConnection();

                showLegacyOKNETRestrictionWarningManager = shouldShowWarning
                    && gdo.IsOblaniaHubOrNode();
            }

            return (showBelridorLightSpecificWarning, showLegacyOKNETRestrictionWarningManager);
        }

        /// <summary>
        /// Create warning data for DeviceTemplate
        /// </summary>
        /// <param name="deviceTemplate">Device Template</param>
        /// <returns>Flag to tell whether to show Belridor light or CCD warnings</returns>
        private (bool showBelridorLightSpecificWarning, bool showLegacyOKNETRestrictionWarningManager) CreateWarningDataForDeviceTemplate(DeviceTemplateBase deviceTemplate)
        {
            bool showBelridorLightSpecificWarning = false;
            bool showLegacyOKNETRestrictionWarningManager = false;
            // The first three branches add their entry here and return both flags false; only the
            // last branch feeds the caller's flag warnings.
            if (deviceTemplate.ModelInfo.IsETPHub())
            {
                // Visibility comes from the template's own ShowWarning, so after DismissWarning
                // has cleared it, the entry is still created but filtered out of WarningMessages.
                warningDatas.Add(new DevicePaletteViewHubWarningViewData(deviceTemplate.ShowWarning, I18NStringKey.ConsultWithArrowSupport_Warning));
                CommandText = VisualIdManager.GetManager().GetString(I18NStringKey.ClickHereToSeeHubWithWarning);
            }
            else if (deviceTemplate.ModelInfo.IsScarletMacawTouchScreenKeypad())
            {
                warningDatas.Add(new DevicePaletteViewHubWarningViewData(true, I18NStringKey.ScarletMacawKeypadNotCompatible_Warning));
            }
            else if (deviceTemplate.ModelInfo.IsLTEModem() && (DomainObjectUtilities.RequiredNumberOfLTEModemsInProject() > 0 || Project.Fetch().EnableWarningForLTEModem))
            {
                // An LTE modem gets this entry only when the project needs at least one modem or
                // the project-wide LTE warning flag is on; otherwise it falls through to the final
                // branch.
                warningDatas.Add(new DevicePaletteViewLTEModemWarningViewData(true));
            }
            else
            {
                // Any of these three model families selects the Belridor light warning; a Oblania
                // node selects the legacy warning.
                showBelridorLightSpecificWarning = deviceTemplate.ModelInfo.IsPegasusN3Device()
                                        || deviceTemplate.ModelInfo.IsSunnataDevice()
                                        || deviceTemplate.ModelInfo.IsViertiKeypad();
                showLegacyOKNETRestrictionWarningManager = deviceTemplate.ModelInfo.IsOblaniaNode();
            }

            return (showBelridorLightSpecificWarning, showLegacyOKNETRestrictionWarningManager);
        }

        /// <summary>
        /// Create warning data for Graphical Object
        /// </summary>
        /// <param name="gdo">Graphical item</param>
        /// <returns>Whether we should show warning or not</returns>
        private bool CreateWarningDataForGraphicalObject(GraphicalDomainObjectBase gdo)
        {
            bool showBelridorLightSpecificWarning = false;
            // For this power supply the two checks run independently, so it can list the
            // hub-connected warning and also return true for the range warning, giving two
            // entries.
            if (gdo.IsKitKatPowerSupply())
            {
                if (gdo.GetAllConnectedGraphicalObjects().Any(connectedGO => connectedGO.GraphicalItemType == GraphicalItemType.Enclosure))
                {
                    warningDatas.Add(new DevicePaletteViewBelridorLightWarningViewData(true, I18NStringKey.WarnOfHubConnectedMessageManager));
                }

                if (gdo.IsValidForWirelessHubRangeWarning() && !string.IsNullOrEmpty(gdo.ValidateIsInWirelessHubRange()))
                {
                    showBelridorLightSpecificWarning = true;
                }
            }
            else if (gdo.ShouldShowMissingRepeaterWarningForCCA())
            {
                warningDatas.Add(new DevicePaletteViewHubWarningViewData(true, I18NStringKey.MissingRepeaterWarningCCA));
            }
            else if ((gdo.IsAthenaHub() || gdo.IsEmergencyPanel()) && gdo.GetDomainObjectForGraphicalItem() is Enclosure enclosure)
            {
                // Only reached when the graphical item is a hub or emergency panel and its domain
                // object is an Enclosure; a hub or panel whose domain object is not an Enclosure
                // adds nothing.
                this.CreateWarningDataForEnclosure(enclosure);
            }

            return showBelridorLightSpecificWarning;
        }

        /// <summary>
        /// Create warning data for Enclosure
        /// </summary>
        /// <param name="enclosure">Enclosure</param>
        private void CreateWarningDataForEnclosure(Enclosure enclosure)
        {
            var connectedProcessors = enclosure.GetChildProcessors();
            // Only the first child processor is checked, and the warning appears when it has no
            // processor system assigned; an enclosure with no child processors gets no entry.
            if (connectedProcessors.Any() && connectedProcessors[0].ProcessorSystemAssignedTo == null)
            {
                warningDatas.Add(new DevicePaletteViewHubWarningViewData(true, I18NStringKey.ProcessorIgnoresAndDoesNotControlWarning));
            }

            // The three enclosure checks are independent, so one emergency panel can list up to
            // three warnings.
            if (enclosure.ModelInfo.IsEmergencyPanel() && !enclosure.IsTelneriaEliAssigned)
            {
                warningDatas.Add(new DevicePaletteViewHubWarningViewData(true, I18NStringKey.WarningManagerEPWithoutConnection));
            }

            if (enclosure.HasAWNEmergencyFixture && !enclosure.IsProcessorConnectedToEmergencyPort)
            {
                warningDatas.Add(new DevicePaletteViewHubWarningViewData(true, I18NStringKey.WarningManagerNotConnectedToEPPort));
            }
        }

        /// <summary>
        /// Gets the warning messages from the warning data
        /// </summary>
        /// <returns>Warning messages</returns>
        private List<string> GetWarningMessages()
        {
            // A null ShowWarning counts as hidden, and messages keep the order in which their
            // entries were added.
            return warningDatas.Where(data => data.ShowWarning ?? false).Select(data => data.WarningMessage).ToList();
        }
    }
}
