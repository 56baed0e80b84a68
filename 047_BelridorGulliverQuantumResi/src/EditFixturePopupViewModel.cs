/*
 * Drives the popup that describes whatever fixture, lamp, load group or keypad button the user
 * picked on the floor plan. A selection arrives as an ObjectSelectedEvent carrying a two-element
 * array, and OnGraphicalItemSelected turns its first element into IZonable objects, wraps each in
 * a SwitchLegDetails, and then raises change notifications for every bound property. Nearly all
 * read-only properties are computed on demand from SwitchLegsDetails, ShowOnlyZoneDetails and
 * SelectedGraphicalDomainObject, so those three must be set before the notifications go out.
 * Commands pass HVAC edits to the zone's model view and guide links to QuantumResiUtilities. When
 * the first load's auto-associated controller supports local occupancy, a further event is
 * published to open sensor settings.
 */
#pragma warning disable SA1309

namespace Belridor.Gulliver.QuantumResi;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

/// <summary>
/// View model for <see cref="EditFixturePopupDialog"/>.
/// </summary>
[BelridorLogging]
public class EditFixturePopupViewModel : ViewModelBase
{
    #region Private Members

    /// <summary>
    /// Backing field for SelectedGraphicalDomainObject, which IsNumberOfFixturesInLoadVisible reads
    /// to decide whether the fixture count can be edited.
    /// </summary>
    private GraphicalObjectBase graphicalDomainObject;

    /// <summary>
    /// Backing field for SwitchLegsDetails; the selection handler reads it directly when it
    /// publishes the sensor settings event.
    /// </summary>
    private List<SwitchLegDetails> switchLegsDetails;

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets a value indicating whether only Zone details to be shown.
    /// </summary>
    public bool ShowOnlyZoneDetails
    {
        // Auto-property with no change notification of its own; the selection handler raises the
        // notification after it assigns a new value.
        get;
        set;
    }

    /// <summary>
    /// Gets the selected zones.
    /// </summary>
    public IEnumerable<Zone> SelectedZones
    {
        get
        {
            // Skips legs with no zone and removes duplicates, so two legs in the same zone yield
            // that zone once; before any selection it returns an empty array instead of null.
            return this.SwitchLegsDetails == null ? Array.Empty<Zone>() : this.SwitchLegsDetails.Where(swl => swl.OwnerSwitchLeg.AssociatedZone != null).Select(swl => swl.OwnerSwitchLeg.AssociatedZone).Distinct();
        }
    }

    /// <summary>
    /// Gets or sets the switch legs details.
    /// </summary>
    public List<SwitchLegDetails> SwitchLegsDetails
    {
        get
        {
            return switchLegsDetails;
        }

        // Private because only the selection handler replaces the list; each replacement notifies
        // the view even though OnPropertiesChanged notifies again later.
        private set
        {
            switchLegsDetails = value;
            OnPropertyChanged(nameof(this.SwitchLegsDetails));
        }
    }

    /// <summary>
    /// Gets or sets the selected graphical domain object.
    /// </summary>
    public GraphicalObjectBase SelectedGraphicalDomainObject
    {
        get
        {
            return graphicalDomainObject;
        }

        set
        {
            // Raises a notification only when a different object is assigned.
            if (graphicalDomainObject != value)
            {
                graphicalDomainObject = value;
                OnPropertyChanged(nameof(this.SelectedGraphicalDomainObject));
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether Is zone name visible.
    /// </summary>
    public bool IsZoneNameVisible
    {
        get
        {
            // All returns true on an empty list, so a selection that resolved to no loads still
            // reports the zone name as visible.
            return SwitchLegsDetails.All(sw => sw.OwnerSwitchLeg.AssociatedZone != null);
        }
    }

    /// <summary>
    /// Gets a value indicating whether Is HVAC Zone Details visible.
    /// </summary>
    public bool IsHvacZoneDetailsVisible => SwitchLegsDetails.Any() ? SwitchLegsDetails.All(sw => sw.IsHvacLoad) : false;

    /// <summary>
    /// Gets the selected HVAC Zone Model View.
    /// </summary>
    public HVACZoneModelView SelectedHvacZoneModelView => SwitchLegsDetails.Where(sw => sw.IsHvacLoad && sw.OwnerSwitchLeg.AssociatedZone is not null).Select(sw => sw.OwnerSwitchLeg.AssociatedZone).Distinct().Select(zone => ModelViewCache.GetModelView<HVACZoneModelView>(zone)).FirstOrDefault();

    /// <summary>
    /// Gets a value indicating whether Is device name is supported.
    /// </summary>
    public bool IsDeviceNameSupported
    {
        get
        {
            if (!this.ShowOnlyZoneDetails)
            {
                // && binds tighter than ||, so a SwitchLeg qualifies either with an integrated
                // controller that has an auto-associated device, or with any associated receptacle
                // device. An Emitter needs both of the first two conditions, and any other owner
                // type never qualifies. A single qualifying leg is enough.
                return SwitchLegsDetails.Any(swd => swd.OwnerSwitchLeg switch { SwitchLeg sl => sl.HasIntegratedController && sl.GetAutoAssociatedControllerDevice() is not null || sl.GetAllAssociatedReceptacleDevices().Any(), Emitter em => em.HasIntegratedController && em.GetAutoAssociatedControllerDevice() is not null, _ => false });
            }

            return false;
        }
    }

    /// <summary>
    /// Gets a value indicating whether should show in fixture sensor settings for target units.
    /// Items will be shown after this point are based on <see cref="FlushMountedLoadDevicesFeatureFlag"/> equals Disabled flag.
    /// </summary>
    public bool ShouldShowInFixtureSensorSettings
    {
        get
        {
            // Applies only while the flush-mounted load devices flag is off, the popup shows more
            // than zone details, and a selection has been made.
            if (!FeatureFlagType.FlushMountedLoadDevicesFeatureFlag.IsFeatureFlagEnabled() && !this.ShowOnlyZoneDetails && SwitchLegsDetails != null)
            {
                // Only the first leg is checked. The null-conditional chain turns a missing leg,
                // owner or device into false, so a true result guarantees that element 0 exists
                // and has a device.
                return SwitchLegsDetails.FirstOrDefault()?.OwnerSwitchLeg?.GetAutoAssociatedControllerDevice()?.DeviceClassType.IsLocalOccupancySupported() ?? false;
            }

            return false;
        }
    }

    /// <summary>
    /// Gets a value indicating whether tape light assistant can be used for the currently selected SwitchLegDetails.
    /// </summary>
    public bool CanUseTapeLightAssistant => this.SwitchLegsDetails?.FirstOrDefault()?.OwnerSwitchLeg?.GetAssociatedFixtures()?.FirstOrDefault()?.FixtureSupportsTapeLightAssistant() ?? false;

    /// <summary>
    /// Gets the physical scale unit string, see VID 1970, VID 1975.
    /// </summary>
    public string PhysicalScaleUnitString => VisualIdManager.GetManager().GetString(ProjectModelView.Instance.IsMetricSystemEnabled ? I18NStringKey.PhysicalUnitMeters : I18NStringKey.PhysicalUnitFeet, []);

    /// <summary>
    /// Gets the maximum tape length message.
    /// </summary>
    public string MaximumTapeLengthMessage
    {
        // The doubled limit applies when the first selected zone is a tape luminaire zone. This
        // getter uses the same rule as MaximumTapeLength, so the message and the numeric limit
        // always agree.
        get
        {
            if (this.SelectedZones.Any() && this.SelectedZones.First().LoadType is LoadType.LuminaireTape)
            {
                // Metric projects use the meters constant with one string key, and imperial
                // projects use the feet constant's Value with the other key. A limit of 20, for
                // example, becomes 40 for a tape zone.
                return ProjectModelView.Instance.IsMetricSystemEnabled
                    ? languageManager.GetString(I18NStringKey.MaxTapeLengthForPowerPakQColor, new object[] { ApplicationConstants.MaximumTapeLengthInMeters * 2 })
                    : languageManager.GetString(I18NStringKey.MaxTapeLengthForPowerPak, new object[] { ApplicationConstants.MaximumTapeLength.Value * 2 });
            }

            return ProjectModelView.Instance.IsMetricSystemEnabled
                ? languageManager.GetString(I18NStringKey.MaxTapeLengthForPowerPakQColor, new object[] { ApplicationConstants.MaximumTapeLengthInMeters })
                : languageManager.GetString(I18NStringKey.MaxTapeLengthForPowerPak, new object[] { ApplicationConstants.MaximumTapeLength.Value });
        }
    }

    /// <summary>
    /// Gets the maximum tape length.
    /// </summary>
    public double MaximumTapeLength
    {
        get
        {
            // When no zone is selected, SelectedZones is empty, so the undoubled limit is
            // returned.
            if (this.SelectedZones.Any() && this.SelectedZones.First().LoadType is LoadType.LuminaireTape)
            {
                return ProjectModelView.Instance.IsMetricSystemEnabled ? ApplicationConstants.MaximumTapeLengthInMeters * 2 : ApplicationConstants.MaximumTapeLength.Value * 2;
            }

            return ProjectModelView.Instance.IsMetricSystemEnabled ? ApplicationConstants.MaximumTapeLengthInMeters : ApplicationConstants.MaximumTapeLength.Value;
        }
    }

    #endregion

    #region Commands

    /// <summary>
    /// Gets the done command.
    /// </summary>
    public ICommand DoneCommand { get; private set; }

    /// <summary>
    /// Gets the open external link command.
    /// </summary>
    public ICommand OpenExternalLinkCommand { get; private set; }

    /// <summary>
    /// Gets the update operating mode command.
    /// </summary>
    public ICommand UpdateOperatingModeCommand { get; private set; }

    /// <summary>
    /// Gets the update fan speed command.
    /// </summary>
    public ICommand UpdateFanSpeedCommand { get; private set; }

    /// <summary>
    /// Gets the toggle fan type command.
    /// </summary>
    public ICommand ToggleFanTypeCommand { get; private set; }

    #endregion

    /// <summary>
    /// Gets the logger.
    /// </summary>
    private static ILogger<EditFixturePopupViewModel> Log => BelridorLogging<EditFixturePopupViewModel>.Log;

    #region ViewModelBase Overrides

    /// <summary>
    /// Configure event subscriptions.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        // Lets the base class register its own subscriptions before this one is added.
        base.ConfigureEventSubscriptions();
        // The filter passes only payloads that are object arrays. The event this class publishes
        // for sensor settings carries a single device, so the filter keeps it out of this handler.
        SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnGraphicalItemSelected, args => args.Data is object[]);
    }

    /// <summary>
    /// Configures commands.
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        // The command parameter is ignored and the popup is closed by its view name.
        DoneCommand = new DelegateCommand<object>(Close);
        OpenExternalLinkCommand = new DelegateCommand<GuideType?>(OpenExternalLink);
        // Operating mode and fan speed share one handler, which tells them apart by the type of
        // the second list element.
        UpdateOperatingModeCommand = new DelegateCommand<object>(UpdateHvacZoneSetting);
        UpdateFanSpeedCommand = new DelegateCommand<object>(UpdateHvacZoneSetting);
        ToggleFanTypeCommand = new DelegateCommand<object>(ToggleFanType);
    }

    /// <summary>
    /// Updates the zone setting for the selected HVAC zone.
    /// </summary>
    /// <param name="parameter">A list containing the HVAC Zone Model View and one of: OperatingModes or FanSpeeds enum.</param>
    private void UpdateHvacZoneSetting(object parameter)
    {
        // The parameter must be a List<object>, not an array, holding exactly two items with the
        // zone model view first. Any other shape is logged as a warning and changes nothing.
        if (parameter is List<object> commandParameterList && commandParameterList.Count == 2 && commandParameterList[0] is HVACZoneModelView hvacModelView)
        {
            switch (commandParameterList[1])
            {
                case OperatingModes selectedOperatingMode:
                    Log.LogInformation("Toggling operating mode {OperatingMode} for HVAC zone {ZoneName}", selectedOperatingMode, hvacModelView.Name);
                    hvacModelView.UpdateSupportedOperatingModes(selectedOperatingMode);
                    break;
                case FanSpeeds selectedFanSpeed:
                    Log.LogInformation("Toggling fan speed {FanSpeed} for HVAC zone {ZoneName}", selectedFanSpeed, hvacModelView.Name);
                    hvacModelView.UpdateSupportedFanSpeeds(selectedFanSpeed);
                    break;
                // Reached when the second item is neither enum, for example a plain string, and no
                // setting changes.
                default:
                    Log.LogWarning($"{nameof(UpdateHvacZoneSetting)} received an unexpected command parameter: {{Parameter}}", parameter);
                    break;
            }
        }
        else
        {
            Log.LogWarning($"{nameof(UpdateHvacZoneSetting)} received an unexpected command parameter: {{Parameter}}", parameter);
        }
    }

    /// <summary>
    /// Toggles the fan type for the selected HVAC zone.
    /// </summary>
    /// <param name="parameter">The HVAC Zone Model View.</param>
    private void ToggleFanType(object parameter)
    {
        // Only a zone model view is accepted. The toggle is delegated to the fixture model view
        // assigned to that zone.
        if (parameter is HVACZoneModelView hvacModelView)
        {
            Log.LogInformation("Toggling fan type between Gas and No Fan for HVAC zone {ZoneName}", hvacModelView.Name);
            hvacModelView.AssignedFixtureModelView.ToggleFanTypeBetweenGasAndNoFan();
        }
        else
        {
            Log.LogWarning($"{nameof(ToggleFanType)} received an unexpected command parameter: {{Parameter}}", parameter);
        }
    }

    /// <summary>
    /// Open troubleshooting URL on the default browser.
    /// </summary>
    /// <param name="parameter">The parameter to the command.</param>
    protected override void OpenTroubleshootingLink(object parameter)
    {
        // Always opens the troubleshooting guide, whatever the command parameter holds.
        QuantumResiUtilities.OpenTapeLightGuideLink(GuideType.Troubleshooting);
    }

    /// <summary>
    /// Open link on the default browser.
    /// </summary>
    /// <param name="guideType">The type of the guide to open.</param>
    public static void OpenExternalLink(GuideType? guideType)
    {
        // A null guide type from the view is sent as GuideType.Unknown, so the utility never
        // receives null.
        QuantumResiUtilities.OpenTapeLightGuideLink(guideType ?? GuideType.Unknown);
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Indicates whether the number of fixtures can be changed for the currently selected graphical fixture.
    /// </summary>
    /// <param name="graphicalFixtureAssignment">The selected graphical fixture.</param>
    /// <returns>True only if the number of fixtures can be changed for the currently selected graphical fixture.</returns>
    private bool CanChangeFixtureQuantityForGraphicalFixture(GraphicalFixtureAssignment graphicalFixtureAssignment)
    {
        // The && chain stops at the first false test. The cast through object to SwitchLeg is
        // reached only for a non-HVAC fixture that is not a Belridor light and allows multiple
        // fixtures, and it requires the fixture's parent to be a SwitchLeg. The count is editable
        // only when that leg has exactly one assigned graphical object.
        return graphicalFixtureAssignment != null && !graphicalFixtureAssignment.AssociatedFixture.IsBelridorLight &&
            !graphicalFixtureAssignment.AssociatedFixture.LoadType.IsHvac() &&
            graphicalFixtureAssignment.AssociatedFixture.CanAllowMultipleFixtures &&
            ((SwitchLeg)(object)graphicalFixtureAssignment.AssociatedDomainObject.BelridorParent).GetAssignedGraphicalObjects().Count == 1;
    }

    /// <summary>
    /// Handles the <see cref="ObjectSelectedEvent"/> when graphical item is selected.
    /// </summary>
    /// <param name="eventArgs">The message.</param>
    private void OnGraphicalItemSelected(UIEventArgs eventArgs)
    {
        // The subscription filter guarantees an object array here, so this cast cannot fail.
        var eventData = (object[])eventArgs.Data;

        // two elements in eventData means that they are [drawComponent, FlushLoadDevice]
        if (eventData.Count() == 2)
        {
            // A second element that is not a bool keeps the previous ShowOnlyZoneDetails value. It
            // is set before the details are rebuilt because IsDeviceNameSupported and the sensor
            // check both read it.
            if (eventData[1] is bool)
            {
                this.ShowOnlyZoneDetails = (bool)eventData[1];
                OnPropertyChanged(nameof(this.ShowOnlyZoneDetails));
            }

            if (eventData[0] is IDrawableShape drawComponent)
            {
                // The details list is replaced first, because CanUseTapeLightAssistant and
                // ShouldShowInFixtureSensorSettings below both read its first element.
                var previousTapeLightConfiguration = this.SwitchLegsDetails?.FirstOrDefault()?.TapeLightConfiguration;
                this.SwitchLegsDetails = this.GetSwitchLegDetails(this.GetZonables(drawComponent));

                if (drawComponent.UnderneathDomainObject is SmartLamp && this.CanUseTapeLightAssistant)
                {
                    // The previous tape light configuration is disposed before a new one is
                    // created for the lamp, so a repeated selection of the same lamp does not
                    // leave the old view model alive.
                    previousTapeLightConfiguration?.Dispose();
                    // The lambdas defer wait indicator and URL handling to the moment the tape
                    // light view model uses them.
                    this.SwitchLegsDetails[0].TapeLightConfiguration = new TapeLightConfigurationViewModel(new TapeLightConfigurationViewModelContext(
                        EventMessenger: new Lazy<IUIEventMessenger>(this.EventMessenger),
                        CreateWaitScope: () => BusyAnimationIndicator.Instance,
                        StartProcess: url => QuantumResiUtilities.StartProcessWithURL(url)));
                }

                // The parent graphical item, not the picked child shape, drives the fixture
                // quantity check.
                this.SelectedGraphicalDomainObject = drawComponent.ParentGraphicalItem;

                if (this.ShouldShowInFixtureSensorSettings)
                {
                    // Index 0 is safe because the check above returns true only when the first leg
                    // has an auto-associated device. The cast yields null when that device is not
                    // an EnclosureDevice, and null is published as is.
                    var autoAssociatedDevice = this.switchLegsDetails[0].OwnerSwitchLeg.GetAutoAssociatedControllerDevice() as EnclosureDevice;
                    var message = new UIEventArgs(QuantumResiUIContext.EditSensorSettings, autoAssociatedDevice);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(message);
                }
            }
            else
            {
                // Any first element that is neither a shape nor a List<IZonable> becomes null
                // here, and the result is an empty details list.
                this.SwitchLegsDetails = this.GetSwitchLegDetails(eventData[0] as List<IZonable>);
            }

            // Runs for both branches so that every derived property is re-read after the selection
            // changes.
            this.OnPropertiesChanged();
        }
    }

    /// <summary>
    /// Notifies all property change.
    /// </summary>
    private void OnPropertiesChanged()
    {
        // The commands never change after setup. Raising them here together with every computed
        // property makes the view re-evaluate all bindings in one pass.
        OnPropertyChanged(nameof(DoneCommand));
        OnPropertyChanged(nameof(OpenExternalLinkCommand));
        OnPropertyChanged(nameof(UpdateOperatingModeCommand));
        OnPropertyChanged(nameof(UpdateFanSpeedCommand));
        OnPropertyChanged(nameof(ToggleFanTypeCommand));
        OnPropertyChanged(nameof(IsDeviceNameSupported));
        OnPropertyChanged(nameof(IsNumberOfFixturesInLoadVisible));
        OnPropertyChanged(nameof(ShouldShowInFixtureSensorSettings));
        OnPropertyChanged(nameof(IsZoneNameVisible));
        OnPropertyChanged(nameof(IsHvacZoneDetailsVisible));
        OnPropertyChanged(nameof(SelectedHvacZoneModelView));
        OnPropertyChanged(nameof(SelectedGraphicalDomainObject));
        OnPropertyChanged(nameof(SelectedZones));
        OnPropertyChanged(nameof(ShowOnlyZoneDetails));
        OnPropertyChanged(nameof(SwitchLegsDetails));
        OnPropertyChanged(nameof(CanUseTapeLightAssistant));
        OnPropertyChanged(nameof(MaximumTapeLength));
        OnPropertyChanged(nameof(MaximumTapeLengthMessage));
    }

    #endregion

    #region Private Method

    /// <summary>
    /// Indicavtes whether Number Fixtures in Load field should be visible or hidden.
    /// </summary>
    public bool IsNumberOfFixturesInLoadVisible => this.CanChangeFixtureQuantityForGraphicalFixture(this.SelectedGraphicalDomainObject as GraphicalFixtureAssignment);

    /// <summary>
    /// Gets the Zonables from selected UI shape.
    /// </summary>
    /// <param name="selectedShape">Selected UI shape.</param>
    /// <returns>The Zonables of selected UI shape.</returns>
    private List<IZonable> GetZonables(IDrawableShape selectedShape)
    {
        List<IZonable> zonables = null;

        var selectedDomainObject = selectedShape.UnderneathDomainObject;

        switch (selectedDomainObject)
        {
            case FixtureAssignment fixtureAssignment:
                // For a fixture assignment, the zonable is its Belridor parent, one load per
                // fixture.
                zonables = new List<IZonable> { (IZonable)(object)fixtureAssignment.BelridorParent };
                break;
            case SmartLamp smartLamp:
                // A smart lamp is represented by its emitter, which SwitchLegDetails treats as the
                // owning load.
                zonables = new List<IZonable> { smartLamp.Emitter };
                break;
            case SwitchLegGroup switchLegGroup:
                // A group expands to each associated switch leg that is an IZonable, so one
                // selection can produce several details rows.
                zonables = switchLegGroup.GetAssociatedSwitchLegs().OfType<IZonable>().ToList();
                break;
            default:
                // For a keypad button, the shape's position among the sibling shapes flagged as
                // switch buttons gives the index of the matching control station device. Three
                // buttons give positions 0 to 2, and a shape outside that list gives -1.
                int count = (from childShape in selectedShape.GetParentDrawingCanvas().GetShape<CompositeShape>(selectedShape.ParentGraphicalItem).ChildShapes
                             where childShape.SupportedFeatureType.HasFlag(Belridor.Gulliver.FloorPlan.Drawing.SupportedFeatureType.SwitchButton)
                             select childShape).ToList().IndexOf(selectedShape);

                // This branch requires the domain object to be a ControlStation.
                // ElementAtOrDefault returns null for -1 or an index past the end, and the as cast
                // returns null for devices that are not receptacle devices; both cases leave the
                // list empty.
                var controlDevice = ((ControlStation)(object)selectedDomainObject).ObservableControlStationDevices.ElementAtOrDefault(count) as ReceptacleControlStationDevice;
                zonables = new List<IZonable>();
                if (controlDevice != null)
                {
                    zonables.Add(controlDevice.AssociatedSwitchLeg);
                }

                break;
        }

        return zonables;
    }

    /// <summary>
    /// Populates the SwitchLegs Details list based on the entered IZonable.
    /// </summary>
    /// <param name="zonables">Zonables from the selected Shape.</param>
    private List<SwitchLegDetails> GetSwitchLegDetails(List<IZonable> zonables)
    {
        // Always returns a list, possibly empty, so SwitchLegsDetails is never null after a
        // selection has been handled.
        List<SwitchLegDetails> details = new List<SwitchLegDetails>();
        if (zonables != null)
        {
            zonables.ForEach(zonable =>
            {
                // One details object per zonable, in the order the zonables were supplied.
                SwitchLegDetails switchLegDetails = new SwitchLegDetails(zonable);

                details.Add(switchLegDetails);
            });
        }

        return details;
    }

    /// <summary>
    /// Closes the specified parameter.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void Close(object parameter)
    {
        ClosePopupView("EditFixturePopupView");
    }

    #endregion
}
