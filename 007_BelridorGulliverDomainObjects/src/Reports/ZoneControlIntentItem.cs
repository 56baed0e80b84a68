/*
 * Turns one zone into seven uppercase report strings: label, total wattage, fixture types with
 * counts, load types, interfaces, control equipment and emergency status. The constructor runs
 * PopulateData once and every property has a private setter, so the item is a snapshot of the zone
 * at construction. PopulateData reads a ChromaZone through its assigned zonables, and any other
 * zone through its switch legs and zone control UIs. Both paths collect counts, controller labels
 * and emergency flags before formatting them. Controller labels come from
 * GetIntegratedControllerLabel or GetControllerLabel, and GetHashCode folds all seven strings
 * together.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Belridor.Gulliver.CoreInfrastructure.Logging;
  using Belridor.Gulliver.DomainObjects;
  using Belridor.Gulliver.InfoObjects.ModelInfo;
  using Belridor.Gulliver.Infrastructure.I18N;
  using Microsoft.Extensions.Logging;

  /// <summary>
  /// ZoneControlIntentItem is used to hold subset of Zone information that we use to populate the Zone Control Intent report.
  /// </summary>
  [BelridorLogging]
  public class ZoneControlIntentItem : IControlIntentItem
  {
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the ZoneControlIntentItem class.
    /// </summary>
    /// <param name="zone">The zone for which we are generating the report.</param>
    public ZoneControlIntentItem(Zone zone)
    {
      this.PopulateData(zone);
    }

    #endregion Public Constructors

    #region Public Properties

    /// <summary>
    /// Gets the filed Label.
    /// </summary>
    public string Label { get; private set; }

    /// <summary>
    /// Gets the filed TotalWattage.
    /// </summary>
    public string TotalWattage { get; private set; }

    /// <summary>
    /// Gets the filed FixtureType.
    /// </summary>
    public string FixtureType { get; private set; }

    /// <summary>
    /// Gets the filed ControlType.
    /// </summary>
    public string ControlType { get; private set; }

    /// <summary>
    /// Gets the filed Interface.
    /// </summary>
    public string Interface { get; private set; }

    /// <summary>
    /// Gets the filed ControlEquipment.
    /// </summary>
    public string ControlEquipment { get; private set; }

    /// <summary>
    /// Gets the filed Emergency.
    /// </summary>
    public string Emergency { get; private set; }

    #endregion Public Properties

    #region Private Methods

    /// <summary>
    /// Fills in the data for the various fields.
    /// </summary>
    /// <param name="zone">The zone for which we are generating the report.</param>
    private void PopulateData(Zone zone)
    {
      this.Label = zone.Name.ToUpper();

      // A nonzero wattage is followed directly by the localized watt text, with no separator; for
      // example 120 gives 120 and then that suffix. Zero gives the localized not-applicable text
      // instead.
      this.TotalWattage = zone.TotalWattage != 0
          ? string.Join(string.Empty,
          [
            zone.TotalWattage.ToString().ToUpper(),
            VisualIdManager.GetManager().GetString(I18NStringKey.UI_condstringWattString, ReportUtilities.ReportCultureInfo)
          ])
          : VisualIdManager.GetManager().GetString(I18NStringKey.Report_NASpace_NAString, ReportUtilities.ReportCultureInfo);

      // Fill Fixture Type, Fixture Control Type and interface Device names, and count. Also fill Control Equipment names.
      Dictionary<string, uint> fixtureTypeNameAggregrateDictionary = new Dictionary<string, uint>();
      List<ModelInfo> interfaceModelInfoList = new List<ModelInfo>();
      // Maps each interface model to the number of interfaces it stands for; the count can exceed
      // the number of switch legs when power boosters are chained.
      Dictionary<ModelInfo, int> interfaceModelInfoAggregrateDictionary = new Dictionary<ModelInfo, int>();
      // Unique controller labels in first-seen order; unlike fixture types they are never sorted.
      List<string> controlEquipmentNameList = new List<string>();

      // Set once any emitter or switch leg in the zone is in emergency mode.
      bool hasEmergencySwitchLeg = false;
      // Drives the Mixed value, which takes precedence over Y in the Emergency field.
      bool hasMixedEmergencyFixtures = false;

      // Chroma zones are read per zonable; every other zone is read per switch leg and then per
      // zone control UI.
      if (zone is ChromaZone)
      {
        bool hasNonEmergencyEmitter = false;
        foreach (var zonable in zone.GetAssignedZonables())
        {
          // Each zonable is represented by its first associated fixture; First() throws if it has
          // none.
          Fixture fixture = zonable.GetAssociatedFixtures().First();
          var emitter = zonable as Emitter;

          // Recording Fixture Type and counts into a dictionary. Key = Name of the fixture, Value = Number of zonables in the chroma zone that supports the same model.
          string fixtureKey = fixture.IsUserDefined ? fixture.Name : VisualIdManager.GetManager().GetString(I18NStringKey.Report_Generic_Unknown, ReportUtilities.ReportCultureInfo);
          // Here the count rises by one per zonable, whereas the switch-leg path below adds each
          // assignment's NumberOfFixtures. Fixtures that are not user defined are pooled under the
          // localized Unknown text.
          if (fixtureTypeNameAggregrateDictionary.ContainsKey(fixtureKey))
            fixtureTypeNameAggregrateDictionary[fixtureKey]++;
          else
            fixtureTypeNameAggregrateDictionary.Add(fixtureKey, 1);

          // Recording Controller and its models. Key = Controller Model, Value = Number of Fixtures that this controller is driving.
          // This controller is the same as the zone, so we are going to be using the zone assignment because it surfaces them all.
          // We could use the Fixture Assignment because they duplicate the Zone Assignment that's more than 1.
          if (emitter.ZonableControllerAssignedTo != null)
          {
            // A fixture with an integrated controller takes priority. Only when none exists is the
            // controller found through the first link assigned to the assigned controller's
            // parent.
            FixtureAssignment fixtureAssignmentWithIntegratedController = emitter.ObservableFixtureAssignments.FirstOrDefault(fa => fa.AssignedFixture.FixtureControllerModelInfo != null);
            if (fixtureAssignmentWithIntegratedController != null)
            {
              string controllerLabel = this.GetIntegratedControllerLabel(fixtureAssignmentWithIntegratedController, zone);
              if (controllerLabel != null)
                controlEquipmentNameList.AddIfNew(controllerLabel);
            }
            else
            {
              Link link = (emitter.ZonableControllerAssignedTo.BelridorParent as ProjectDomainObjectBase).GetLinksAssignedTo().FirstOrDefault();
              if (link != null)
                controlEquipmentNameList.AddIfNew(this.GetControllerLabel(link.GetOwnerLinkNode().BelridorParent as DomainDeviceBase, zone));
            }

            // Having emergency chroma zone consisting of one or more Emitters with EmergencyModePresetType.CircuitLevel automatically defaults the entire zone to be emergency mode.
            // Does NOT check if all emitters are found to be emergency mode as that is process during design time.
            if (!hasEmergencySwitchLeg && emitter.EmergencyModeType.IsEmergencyModeType())
              hasEmergencySwitchLeg = true;

            // Mixed is set once both an emergency and a non-emergency emitter have been seen, in
            // any order. Only emitters with an assigned controller take part in either flag.
            if (!emitter.EmergencyModeType.IsEmergencyModeType())
              hasNonEmergencyEmitter = true;
            if (!hasMixedEmergencyFixtures && hasEmergencySwitchLeg && hasNonEmergencyEmitter)
              hasMixedEmergencyFixtures = true;
          }
        }
      }
      else
      {
        // Consider cases when there are more than one distinct emergency preset levels.
        hasMixedEmergencyFixtures = GetEmergencyModesOfSwitchLegs(zone).Count() > 1 ||
          zone.GetAssignedSwitchLegs().Any(swl => swl.ContainsMixedEmergencyFixtures);

        // Record the rest of the fields that need to be fill in from data available in SwitchLeg.
        foreach (var switchLeg in zone.GetAssignedSwitchLegs())
        {
          // Record any interfaces
          if (switchLeg.GetInterfaceSolution() is ModelInfo interfaceAssigned)
          {
            // Add to interface model info list.
            interfaceModelInfoList.AddIfNew(interfaceAssigned);

            // Add to dictionary.
            if (!interfaceModelInfoAggregrateDictionary.Keys.Contains(interfaceAssigned))
              interfaceModelInfoAggregrateDictionary.Add(interfaceAssigned, 0);
            // Each leg adds its controller's PowerBoosterChainCount when that controller has a
            // power booster model, and 1 otherwise. Example: two legs with the same interface, one
            // on a booster chain of 3, give 3 + 1 = 4, shown as the model base followed by (4).
            interfaceModelInfoAggregrateDictionary[interfaceAssigned] += switchLeg.SwitchLegControllerAssignedTo != null && switchLeg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo != null
              ? switchLeg.SwitchLegControllerAssignedTo.PowerBoosterChainCount
              : 1;
          }

          // Record any control equipments
          if (switchLeg.ZonableControllerAssignedTo != null)
          {
            // Get any device that has an integrated controller
            // qualification for INtegrated Systems where today devices acting as controllers through LinkNodeAssignment
            FixtureAssignment fixtureAssignmentWithIntegratedController = switchLeg.ObservableFixtureAssignments.FirstOrDefault(fa => fa.AssignedFixture.FixtureControllerModelInfo != null);
            // Uses the same priority as the chroma path. Without an integrated controller, the
            // label comes from the communications master device of the assigned controller's
            // parent.
            if (fixtureAssignmentWithIntegratedController != null)
            {
              // A null label, which comes from a gateway fixture with no link, is left out of the
              // list.
              string controllerLabel = this.GetIntegratedControllerLabel(fixtureAssignmentWithIntegratedController, zone);
              if (controllerLabel != null)
                controlEquipmentNameList.AddIfNew(controllerLabel);
            }
            else
            {
              // No integrated controllers, check for LinkNodeAssignment
              controlEquipmentNameList.AddIfNew(this.GetControllerLabel(((DomainDeviceBase)switchLeg.ZonableControllerAssignedTo.BelridorParent).CommunicationsMasterDevice, zone));
            }
          }

          // Having emergency switch leg automatically defaults the entire zone to be emergency mode.
          // Does NOT check if all switch legs are found to be emergency, as that is process during design time.
          if (!hasMixedEmergencyFixtures)
            hasEmergencySwitchLeg = hasEmergencySwitchLeg || switchLeg.EmergencyModePresetAssignment != null;

          // Record the Fixture type and count
          foreach (var fixtureAssignment in switchLeg.ObservableFixtureAssignments)
          {
            // Sums NumberOfFixtures per fixture name across all legs; assignments of 4 and 6 for
            // the same fixture give a count of 10.
            string key = fixtureAssignment.AssignedFixture.IsUserDefined ? fixtureAssignment.AssignedFixture.Name : VisualIdManager.GetManager().GetString(I18NStringKey.Report_Generic_Unknown, ReportUtilities.ReportCultureInfo);
            if (fixtureTypeNameAggregrateDictionary.ContainsKey(key))
              _ = fixtureTypeNameAggregrateDictionary[key] += fixtureAssignment.NumberOfFixtures;
            else
              fixtureTypeNameAggregrateDictionary.Add(key, fixtureAssignment.NumberOfFixtures);
          }
        }

        // Handle the leftover control types taht was not captured within assigned switch legs.
        foreach (var ZoneControlUI in zone.GetAllAssignedZoneControlUIs())
        {
          // Zone control UIs are added after the switch-leg controllers. AddIfNew compares labels
          // as strings, so a label already recorded is dropped.
          controlEquipmentNameList.AddIfNew(this.GetControllerLabel(ZoneControlUI.BelridorParent as DomainDeviceBase, zone));
        }
      }

      // Populate Emergency field
      this.Emergency = hasMixedEmergencyFixtures
          ? VisualIdManager.GetManager().GetString(I18NStringKey.UI_condstringMixed, ReportUtilities.ReportCultureInfo)
          : hasEmergencySwitchLeg ? "Y" : VisualIdManager.GetManager().GetString(I18NStringKey.UI_condstringNASpace, ReportUtilities.ReportCultureInfo);

      // Prepare by hyphentated comma separate string for Fixture Type and Control Type.
      List<string> fixtureTypeNameCountList = fixtureTypeNameAggregrateDictionary.Select(pair => string.Format("{0} ({1})", pair.Key, pair.Value).ToUpper()).ToList();
      // Sorting the formatted, uppercased strings orders fixture types by name; cove with 2 and
      // dl1 with 3 become COVE (2), DL1 (3).
      fixtureTypeNameCountList.Sort();
      this.FixtureType = string.Join(", ", fixtureTypeNameCountList);
      // Load type names are deduplicated but not sorted. A zone with no assigned fixtures gets an
      // empty string here, not the not-applicable text used by ControlEquipment and Interface.
      this.ControlType = string.Join(", ", zone.AssignedFixture.Distinct().Select(fixture => ReportUtilities.GetFixtureLoadTypeName(fixture)).Distinct()).ToUpper();

      // Prepare hyphentated comma separate strings for control equipment names and interface names.
      this.ControlEquipment = controlEquipmentNameList.Count > 0 ? string.Join(", ", controlEquipmentNameList).ToUpper() : VisualIdManager.GetManager().GetString(I18NStringKey.UI_condstringNASpace, ReportUtilities.ReportCultureInfo);
      // A count is appended only when it is above 1, so a single interface shows its bare model
      // base and four show the base followed by (4).
      this.Interface = interfaceModelInfoAggregrateDictionary.Count > 0
        ? string.Join(", ", interfaceModelInfoAggregrateDictionary.Select(interfaceModelInfo => interfaceModelInfo.Key.BelridorModelNumberBase + (interfaceModelInfo.Value > 1 ? string.Format(" ({0})", interfaceModelInfo.Value) : string.Empty))).ToUpper()
        : VisualIdManager.GetManager().GetString(I18NStringKey.UI_condstringNASpace, ReportUtilities.ReportCultureInfo);
    }

    /// <summary>
    /// Generates the controller label for fixture assignment with integrated fixture controller
    /// </summary>
    private string GetIntegratedControllerLabel(FixtureAssignment faWithIntegratedController, Zone zone)
    {
      string controllerLabel = null;
      // The controller type decides the label. Gateways are named by the device owning the link
      // node they are assigned to, and a fixture power supply by its device class in report text.
      // Any other type gets the localized no-integrated-controller text.
      var fixtureControllerInfo = FixtureControllerCalculator.GetCalculator().GetFixtureControllerInfo(faWithIntegratedController.AssignedFixture.FixtureControllerModelInfo);
      switch (fixtureControllerInfo.FixtureControllerType)
      {
        case FixtureControllerType.GatewayX:
        case FixtureControllerType.MultiEqGateway:
          Link link = faWithIntegratedController.GetLinksAssignedTo().FirstOrDefault();
          // Without a link the label stays null, which both callers skip.
          if (link != null)
            controllerLabel = this.GetControllerLabel(link.GetOwnerLinkNode().BelridorParent as DomainDeviceBase, zone);
          break;
        case FixtureControllerType.FixturePowerSupply:
          controllerLabel = BelridorEnum.GetValueString(fixtureControllerInfo.FixtureControllerModelInfo.GetDeviceClass(), TextFlavor.Report, ReportUtilities.ReportCultureInfo);
          break;
        default:
          controllerLabel = VisualIdManager.GetManager().GetString(I18NStringKey.UI_condstringNoIntegratedController, ReportUtilities.ReportCultureInfo);
          break;
      }
      return controllerLabel;
    }

    /// <summary>
    /// Gets the formatted string that identifies the controller or device and where it is located.
    /// </summary>
    /// <param name="device">The device that is in the zone.</param>
    /// <param name="zone">The zone that has the fixtures that the device controls.</param>
    private string GetControllerLabel(DomainDeviceBase device, Zone zone)
    {
      // The device's area name is prefixed with a backslash only when it differs from the zone's
      // area. Keypad 1 in Lobby controlling a zone in Office gives Lobby\Keypad 1, followed by its
      // model number in parentheses.
      string pathToDevice = device.DisplayName;
      DomainObjectBase locationObject = device.GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area);
      if (!locationObject.Equals(zone.GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area)))
      {
        pathToDevice = string.Format("{0}\\{1}", locationObject.Name, pathToDevice);
      }

      string deviceName = "Figure it out";

      // The model number depends on the device kind. A processor is not given one of its own here,
      // so its parent Enclosure's ModelInfo is used.
      ControlStationDevice controlStationDevice = device as ControlStationDevice;
      Processor processor = device as Processor;
      EnclosureDevice enclosureDevice = device as EnclosureDevice;
      if (controlStationDevice != null)
      {
        deviceName = new DeviceControlIntentItem(controlStationDevice).ModelNumber;
      }
      else if (processor != null)
      {
        deviceName = new DeviceControlIntentItem((processor.BelridorParent as Enclosure).ModelInfo).ModelNumber;
      }
      else if (enclosureDevice != null)
      {
        deviceName = new DeviceControlIntentItem(enclosureDevice).ModelNumber;
      }
      else
      {
        // Any other device kind is logged at information level, and deviceName keeps its initial
        // text.
        Log.LogInformation("We are expecting the DomainDeviceBase to be a ControlStationDevice or EnclosureDevice, but we got {DeviceType} for id {DeviceId}", device.GetType(), device.Id);
      }

      return string.Format("{0} ({1})", pathToDevice, deviceName);
    }

    /// <summary>
    /// Gets the emergency modes of switch legs.
    /// </summary>
    /// <param name="zone">The zone.</param>
    private static IEnumerable<int> GetEmergencyModesOfSwitchLegs(Zone zone)
    {
      // Collects the distinct emergency preset levels of the zone's switch legs, recording -1 once
      // for legs without an emergency preset. The caller treats more than one value as mixed:
      // levels 50 and -1 give two values, while every leg at 50 gives one. A zone without switch
      // legs yields an empty list.
      List<int> EmergencySwitchLegs = new List<int>();

      foreach (SwitchLeg switchLeg in zone.GetAssignedSwitchLegs())
      {
        if (switchLeg.EmergencyModePresetAssignment != null)
        {
          if (!EmergencySwitchLegs.Contains(switchLeg.EmergencyModePresetAssignment.LevelParameter.ParameterValue))
            EmergencySwitchLegs.Add(switchLeg.EmergencyModePresetAssignment.LevelParameter.ParameterValue);
        }
        else
        {
          if (!EmergencySwitchLegs.Contains(-1))
            EmergencySwitchLegs.Add(-1);
        }
      }

      return EmergencySwitchLegs;
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
    /// </returns>
    public override int GetHashCode()
    {
      // Joins all seven strings and hashes the result; Equals is not overridden here, so equality
      // stays by reference.
      return (this.Label
        + this.TotalWattage
        + this.FixtureType
        + this.ControlType
        + this.Interface
        + this.ControlEquipment
        + this.Emergency).GetHashCode();
    }
    #endregion Private Methods
  }
}
