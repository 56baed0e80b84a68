/*
 * Keeps a panel's control-module solution in step with the devices it holds, and derives sensor
 * lookups and tooltip text from those devices. The query methods walk GetEnclosureDevices and
 * flatten each device's sensor associations or assigned switch legs. Solution changes are made
 * through UpdatePowerPanelModelSolution, which executes an UpdatePowerPanelModelSolutionCommand.
 * UpdatePowerPanelModelSolutionInternal adjusts TVMModuleCount through UpdateTVMCount, asks
 * PowerPanelCalculator for a solution, stores it, refreshes each device's load interface and may
 * set the emergency status. GetMatchingPowerPanelModel runs the same adjustment and calculation on
 * a clone, so the stored solution is left untouched. ChangeQP2PanelModelInfoInternal adds or
 * deletes child devices, relinks DBI link nodes, and only then replaces ModelInfo.
 */
#nullable disable
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Autofac;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Factory;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects
{
  /// <summary>
  /// Represents enclosure of Qspace,EA or DMD
  /// Enclosure can contain multiple devices of its own kind or some other kind
  /// </summary>
  public partial class Enclosure : ProjectDomainObjectBase, IFinishedGood, IDeviceTemplateUser
  {
    /// <summary>
    /// Gets the device sensor association collection having unassigned sensors.
    /// </summary>
    /// <param name="sensorType">Type of the sensor.</param>
    /// <returns></returns>
    public IEnumerable<DeviceSensorAssociation> GetDeviceSensorAssociationCollectionHavingUnassignedSensors(SensorTypes sensorType)
    {
      // Only associations with no sensor attached are kept, so the result is the free slots of the
      // given type across every enclosure device; the query is lazy and is re-evaluated on each
      // enumeration.
      return GetEnclosureDevices().SelectMany(device => device.GetDeviceSensorAssociations()).
        Where(sensorAssociation => sensorAssociation.AssociatedSensor == null &&
          sensorAssociation.DeviceSensorAssociationInfo.SensorTypes == sensorType);
    }

    /// <summary>
    /// Gets the device sensor association collection.
    /// </summary>
    /// <param name="sensorType">Type of the sensor.</param>
    /// <returns>IEnumerable DeviceSensorAssociation</returns>
    public IEnumerable<DeviceSensorAssociation> GetDeviceSensorAssociationCollection(SensorTypes sensorType)
    {
      // Unlike the method above, assigned and unassigned associations are both returned for the
      // given type.
      return GetEnclosureDevices().SelectMany(device => device.GetDeviceSensorAssociations()).
          Where(sensorAssociation => sensorAssociation.DeviceSensorAssociationInfo.SensorTypes == sensorType);
    }

    /// <summary>
    /// Gets the associated emergency lighting interface sensor.
    /// </summary>
    /// <returns>Emergency lighting interface sensor</returns>
    public Sensor GetAssociatedEmergencyLightingInterfaceSensor()
    {
      Sensor sensor = null;

      // Devices are searched in GetEnclosureDevices order, and the first device whose association
      // of this type has a sensor attached wins; if no device has one, null is returned.
      foreach (var enclosureDevice in GetEnclosureDevices())
      {
        var deviceSensorAssociation = enclosureDevice.GetDeviceSensorAssociations().FirstOrDefault(
          sensorAssociation => sensorAssociation.AssociatedSensor != null &&
            sensorAssociation.DeviceSensorAssociationInfo.SensorTypes == SensorTypes.EmergencyLightingInterface);

        if (deviceSensorAssociation != null)
        {
          sensor = deviceSensorAssociation.AssociatedSensor;
          break;
        }
      }

      return sensor;
    }

    /// <summary>
    /// Gets the switch leg description string.
    /// </summary>
    /// <returns>Switch leg description</returns>
    public string GetSwitchLegDescriptionString()
    {
      string description = string.Empty;
      var switchLegGroupString = new List<string>();
      var filteredSwitchLegs = new List<SwitchLeg>();
      
      // Circuit selector devices are left out, so their switch legs never show up in the
      // description.
      filteredSwitchLegs.AddRange(GetEnclosureDevices().Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.CircuitSelector).SelectMany(device => device.GetAssignedSwitchLegs()));

      // The key is an anonymous type, so legs that share both voltage and dimmability fall into
      // one group; for example, two 277 V dimmable legs and one 120 V switched leg give two
      // groups.
      var groupedSwitchLegs = filteredSwitchLegs.GroupBy(switchLeg => new { switchLeg.Voltage, IsDimmed = switchLeg.LoadType.IsLoadTypeDimmable() });

      // Form the strings that will be placed in the tool tip for the unrouted controller brackets.
      groupedSwitchLegs.ToList().ForEach(groupSwitchLeg =>
        {
          // A group with one leg takes the singular word and a group with more takes the plural.
          I18NStringKey stringKey = I18NStringKey.SWITCH_SWITCH;

          if (groupSwitchLeg.Count() > 1)
          {
            stringKey = I18NStringKey.SWITCH_SWITCHES;
          }

          I18NStringKey dimOrSwitchKey = I18NStringKey.UNROUTED_SWLEGS_SWITCH;

          if (groupSwitchLeg.Key.IsDimmed)
          {
            dimOrSwitchKey = I18NStringKey.ENCLOSURE_DIMS;
          }

          // E.g: 1 120VAC switch
          // E.g: 2 277VAC dimmers
          switchLegGroupString.Add(string.Format(CultureInfo.CurrentUICulture, "{0} {1} {2} {3}", 
            groupSwitchLeg.Count(),
            GetVoltageString(groupSwitchLeg.Key.Voltage),
            VisualIdManager.GetManager().GetString(dimOrSwitchKey),
            VisualIdManager.GetManager().GetString(stringKey)));
        });

      // With no groups the description stays empty; with one group it is wrapped directly in the
      // contained pattern.
      if (switchLegGroupString.Count == 1)
      {
        description = VisualIdManager.GetManager().GetString(I18NStringKey.CONTAINED_PATTERN, new[] { switchLegGroupString[0] });
      }
      else if (switchLegGroupString.Count > 1)
      {
        // For several groups, all but the last are joined with the culture's list separator plus a
        // space and the last is added through the double pattern; with three groups, A and B are
        // joined as "A, B" (when the separator is a comma) and then passed to the pattern along
        // with C.
        string concatenatedString = VisualIdManager.GetManager().GetString(
          I18NStringKey.DOUBLE_MODELFORMAT_PATTERN,
          new[] { 
            string.Join((CultureInfo.CurrentUICulture.TextInfo.ListSeparator + " "), switchLegGroupString.ToArray(), 0, switchLegGroupString.Count - 1), 
            switchLegGroupString.Last() 
          });

        description = VisualIdManager.GetManager().GetString(I18NStringKey.CONTAINED_PATTERN, new[] { concatenatedString });
      }

      return description;
    }

    /// <summary>
    /// Gets the matching power panel model.
    /// </summary>
    /// <param name="drivingProperty">The driving property.</param>
    /// <returns>current PowerPanelModulCount and TVMCount</returns>
    public PowerPanelModelSolution GetMatchingPowerPanelModel(PowerPanelPropertyChangeArguments drivingProperty)
    {
      // Clone power panel solution because this method is called in UI only 
      // to increment or decrement TVM count or to get power panel for
      // specified TVM count. Enclosure solution should be changed later after
      // validation is complete 
      PowerPanelModelSolution powerPanelSolution = this.PowerPanelModelSolution.CloneInternal();

      // UpdateTVMCount may overwrite TVMModuleCount on the clone before the calculator sees it, so
      // the returned solution reflects the requested module change.
      UpdateTVMCount(drivingProperty, powerPanelSolution);

      return PowerPanelCalculator.Instance.GetPowerPanelModelSolution(drivingProperty, powerPanelSolution);
    }

    /// <summary>
    /// Updates the power panel model solution.
    /// </summary>
    /// <param name="propertyChangedArguments">The property changed arguments.</param>
    public void UpdatePowerPanelModelSolution(PowerPanelPropertyChangeArguments propertyChangedArguments)
    {
      UpdatePowerPanelModelSolutionCommand command = new UpdatePowerPanelModelSolutionCommand(this, propertyChangedArguments);
      command.Execute();
    }

    /// <summary>
    /// Passes an already calculated solution on to the command, so the internal update can store
    /// that solution without calculating again.
    /// </summary>
    public void UpdatePowerPanelModelSolution(PowerPanelPropertyChangeArguments propertyChangedArguments, PowerPanelModelSolution powerPanelModelSolution)
    {
      UpdatePowerPanelModelSolutionCommand command = new UpdatePowerPanelModelSolutionCommand(this, propertyChangedArguments, powerPanelModelSolution);
      command.Execute();
    }

    /// <summary>
    /// Updates the power panel model solution.
    /// </summary>
    /// <param name="propertyChangedArguments">The property changed arguments.</param>
    /// <param name="calculatedPowerPanelSolution">Calculated power panel solution</param>
    internal void UpdatePowerPanelModelSolutionInternal(PowerPanelPropertyChangeArguments propertyChangedArguments, PowerPanelModelSolution calculatedPowerPanelSolution)
    {
      // Captured before the solution is replaced, so UpdateLoadInterfaceAndRemoveIncompatibleLoads
      // can tell whether the used count went down.
      uint previousTVMCount = UsedTVMOnPanel;
      // Captured before the change so the check below fires only when the rule moves from not
      // applying to applying.
      var shouldLoadsHaveSameEmergencyStatus = ShouldAllLoadsHaveSameEmergencyStatus();

      // With no solution passed in, the stored solution itself is adjusted and handed to the
      // calculator, so the TVM count changes in place rather than on a copy.
      if (calculatedPowerPanelSolution == null)
      {
        // This method is called from some places where calculation of power panel is not done, so do it now
        UpdateTVMCount(propertyChangedArguments, this.PowerPanelModelSolution);

        calculatedPowerPanelSolution = PowerPanelCalculator.Instance.GetPowerPanelModelSolution(propertyChangedArguments, this.PowerPanelModelSolution);
      }

      this.PowerPanelModelSolution = calculatedPowerPanelSolution;
      // Runs after the new solution is stored, so contained models and controllers are
      // recalculated against the new values.
      RecalculateContainedModelAndSwitchLegControllers();
      if (ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.EAF)
      {
        // A TVM interface change is requested only when the panel type is what changed; module
        // count changes just refresh interfaces.
        bool isTVMInterfaceRequired = (propertyChangedArguments.ChangedProperty == PowerPanelProperty.PanelType);
        UpdateLoadInterfaceAndRemoveIncompatibleLoads(previousTVMCount, isTVMInterfaceRequired);
      }

      // Applies only when ELCDs are not available, the same-status rule has just started to apply,
      // and the panel is not already emergency.
      if (!Project.Fetch().AreELCDsAvailable && !shouldLoadsHaveSameEmergencyStatus && ShouldAllLoadsHaveSameEmergencyStatus() && !IsEmergency)
      {
        // The first locally assigned switch leg of a non-circuit-selector device decides the
        // status; if there is none, isEmergency is false and the panel is set to non-emergency.
        var loadTobeCheckedForEmergency = GetEnclosureDevices().Where(ed => !ed.IsCircuitSelector).SelectMany(ed => ed.GetLocallyAssignedSwitchLegs()).FirstOrDefault();

        var isEmergency = loadTobeCheckedForEmergency != null && EmergencyModeTypeExtensionMethods.IsEmergencyModeType(loadTobeCheckedForEmergency.EmergencyModeType);
        SetEmergencyStatus(isEmergency);
      }
    }

    /// <summary>
    /// Update power panel model solution on tvm Module count override
    /// </summary>
    public void UpdatePowerPanelModelSolutionOnTVMModuleCountChange()
    {
      // During the calculation of powerpanel solution, we might interchange the TVMOnPanel property value hence it results in exception due to mis-match.
      // Hence we are checking for !IsDeleted condition, This is a dependent TVM property updation without command usage.
      if (!IsDeleted && null != this.PowerPanelModelSolution &&
        this.PowerPanelModelSolution.TVMModuleCount != TotalTVMOnPanel)
      {
        // The arguments carry TotalTVMOnPanel as the new value and the solution's current
        // TVMModuleCount as the previous one.
        var powerSolutionChangeArgs = new PowerPanelPropertyChangeArguments(PowerPanelProperty.TVMModuleCount, TotalTVMOnPanel,
                                                                       this.PowerPanelModelSolution.TVMModuleCount);

        if (this.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.EAFX)
        {
          // EAFX panels have the count set directly as a property named after the changed
          // property, and do not go through the command path.
          SetProperty(powerSolutionChangeArgs.ChangedProperty.ToString(), powerSolutionChangeArgs.NewValueForChangedProperty);
        }
        else
        {
          UpdatePowerPanelModelSolution(powerSolutionChangeArgs);
        }
        // Raised on both paths; the three count notifications that follow are skipped for EAF
        // panels.
        OnPropertyChanged("PowerPanelModelSolution");

        if (this.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.EAF)
        {
          OnPropertyChanged("TotalTVMOnPanel");
          OnPropertyChanged("UsedTVMOnPanel");
          OnPropertyChanged("MaximumTVMCount");
        }
      }
    }

    /// <summary>
    /// Update load interface and remove incompatible loads
    /// </summary>
    /// <param name="previousTVMCount">Previous TVM count on Panel</param>
    /// <param name="isTVMInterfaceRequired">Is tvm interface required</param>
    internal void UpdateLoadInterfaceAndRemoveIncompatibleLoads(uint previousTVMCount, bool isTVMInterfaceRequired)
    {
      // Every device has its load interface refreshed; the other two steps are conditional.
      foreach (EnclosureDevice device in GetEnclosureDevices())
      {
        device.UpdateLoadInterface();
        // Loads are unassigned only when the used count has shrunk; for example, when the count
        // goes from 3 to 2 loads are unassigned, but when it goes from 2 to 3 they are not.
        if (UsedTVMOnPanel < previousTVMCount)
        {
          device.UnassignIncompatibleLoads();
        }
        if (isTVMInterfaceRequired)
        {
          device.UpdateInterfaceToTVMInterface();
        }
      }
    }

    #region Private methods

    /// <summary>
    /// Update TVM Count
    /// </summary>
    /// <param name="propertyChangedArguments">Property changed arguments</param>
    /// <param name="calculatedPowerPanelSolution">Calculated Power panel solution</param>
    private void UpdateTVMCount(PowerPanelPropertyChangeArguments propertyChangedArguments, PowerPanelModelSolution calculatedPowerPanelSolution)
    {
      // Stays 0 unless a module count case sets it, and 0 turns off the trim step at the end.
      int totalDeviceCount = 0;
      EnclosureDevice lastValidEnclosureDevice = null;

      switch (propertyChangedArguments.ChangedProperty)
      {
        case PowerPanelProperty.DimmingModuleCount:
          // The new dimming count plus the current XP count gives the total module count being
          // requested.
          totalDeviceCount = (int)propertyChangedArguments.NewValueForChangedProperty + calculatedPowerPanelSolution.XPModuleCount;
          break;
        case PowerPanelProperty.XPModuleCount:
          // Signed change in XP modules; for example, a new value of 4 against a current 3 gives
          // +1.
          int xpModuleCountChange = (int)propertyChangedArguments.NewValueForChangedProperty - calculatedPowerPanelSolution.XPModuleCount;
          // The last device in ChildEnclosureDevices order that has a controller with a TVM
          // interface anchors the recalculation; when no device qualifies, nothing is changed.
          lastValidEnclosureDevice = ChildEnclosureDevices.LastOrDefault(device => device.LastSwitchLegControllerHavingTVMInterface != null);
          if (lastValidEnclosureDevice != null)
          {
            switch (lastValidEnclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType)
            {
              case EnclosureDeviceSecondaryType.Dimming:
                totalDeviceCount = (int)propertyChangedArguments.NewValueForChangedProperty + calculatedPowerPanelSolution.DimmingModuleCount;
                break;
              case EnclosureDeviceSecondaryType.XP:
                var lastSwitchLegController = lastValidEnclosureDevice.LastSwitchLegControllerHavingTVMInterface;
                // The anchor device's position is moved by the XP change before the count is
                // looked up; an anchor at position 2 with a change of +1 is looked up as position
                // 3 at the controller's output number.
                calculatedPowerPanelSolution.TVMModuleCount = (int)PowerPanelCalculator.GetTVMCountForPanel((uint)(lastValidEnclosureDevice.Position + xpModuleCountChange), lastSwitchLegController.OutputNumber);
                break;
            }
          }
          break;
        case PowerPanelProperty.PanelType:
          if ((PanelType)propertyChangedArguments.NewValueForChangedProperty == PanelType.IOP)
          {
            ModelInfo modelInfo = null;
            // Devices are scanned from the highest position down and controllers from the highest
            // output down, so the first match is the last load on the panel.
            foreach (var enclosureDevice in ChildEnclosureDevices.OrderByDescending(device => device.Position))
            {
              foreach (var switchLegController in enclosureDevice.ChildSwitchLegControllers.OrderByDescending(swlc => swlc.OutputNumber))
              {
                // The interface found for the first controller that yields one is kept and reused
                // to test every later controller.
                modelInfo = (modelInfo == null) ? switchLegController.SwitchLegControllerInfo.GetCompatibleTVMInterface() : modelInfo;

                // A controller counts only when its assigned load type is controllable by that
                // interface; the first such controller sets TVMModuleCount and stops both loops.
                if (modelInfo != null && switchLegController.AssignedSwitchLeg != null && modelInfo.LoadInterfaceInfo.ControllableLoadTypeList.Contains(switchLegController.AssignedSwitchLeg.LoadType))
                {
                  lastValidEnclosureDevice = (EnclosureDevice)switchLegController.BelridorParent;
                  calculatedPowerPanelSolution.TVMModuleCount = (int)PowerPanelCalculator.GetTVMCountForPanel(lastValidEnclosureDevice.Position, switchLegController.OutputNumber);
                  break;
                }
              }

              if (lastValidEnclosureDevice != null)
              {
                break;
              }
            }
          }
          break;
      }

      // The TVM count is recalculated only when the requested total is below the current dimming
      // plus XP sum; with 2 dimming and 3 XP modules and a new dimming value of 1, the total is 4,
      // so only the first four devices by position are counted.
      if ((totalDeviceCount > 0 && totalDeviceCount < (calculatedPowerPanelSolution.DimmingModuleCount + calculatedPowerPanelSolution.XPModuleCount)))
      {
        var validEnclosureDevices = ChildEnclosureDevices.OrderBy(device => device.Position).Take(totalDeviceCount);
        calculatedPowerPanelSolution.TVMModuleCount = (int)GetTVMCountForDevices(validEnclosureDevices);
      }
    }

    /// <summary>
    /// Gets the total number of TVM in Power Panel for given enclosure device
    /// </summary>
    /// <returns>Total TVM</returns>
    private uint GetTVMCountForDevices(IEnumerable<EnclosureDevice> enclosureDevices)
    {
      uint tvmCountForDevices = 0;
      // When none of the given devices has a TVM-interface controller, the count stays 0.
      var lastValidEnclosureDevice = enclosureDevices.LastOrDefault(device => device.LastSwitchLegControllerHavingTVMInterface != null);
      if (lastValidEnclosureDevice != null)
      {
        var lastValidSwitchLegController = lastValidEnclosureDevice.LastSwitchLegControllerHavingTVMInterface;
        tvmCountForDevices = PowerPanelCalculator.GetTVMCountForPanel(lastValidEnclosureDevice.Position, lastValidSwitchLegController.OutputNumber);
      }

      return tvmCountForDevices;
    }

    /// <summary>
    /// Determines whether [contains available option] [the specified optional model type].
    /// </summary>
    /// <param name="availableOptionModelType">Type of the optional model.</param>
    /// <returns> True if enclosure have specified option</returns>
    public bool ContainAvailableOption(AvailableOptionalModelType availableOptionModelType)
    {
      bool contains = false;

      uint? availableOptionModelInfoId = ModelInfo.GetAvailableOptionModelInfoId(availableOptionModelType);
      // A model with no id for this option type always gives false.
      if (availableOptionModelInfoId != null)
      {
        contains = (this.ChildAvailableOptions.FirstOrDefault(availableOption => availableOption.AvailableOptionalModelInfo.Id == availableOptionModelInfoId) != null);
      }

      return contains;
    }
    #endregion

    #region IHardwareHardwareModelSolution members

    /// <summary>
    /// Updates the desktop model solution.
    /// </summary>
    /// <param name="propertyChangedArguments">The property changed arguments.</param>
    public void UpdateDesktopModelSolution(DesktopServerPropertyChangeArguments propertyChangedArguments)
    {
      // The current HardwareModelSolution is cast to DesktopModelSolution, so it must be of that
      // type or null.
      this.HardwareModelSolution = DesktopServerCalculator.Instance.GetDesktopModelSolution(propertyChangedArguments, (DesktopModelSolution)this.HardwareModelSolution);
    }

    /// <summary>
    /// Updates the server model solution.
    /// </summary>
    /// <param name="propertyChangedArguments">The property changed arguments.</param>
    public void UpdateServerModelSolution(DesktopServerPropertyChangeArguments propertyChangedArguments)
    {
      // As above, the current solution must be a ServerModelSolution or null for the cast to
      // succeed.
      this.HardwareModelSolution = DesktopServerCalculator.Instance.GetServerModelSolution(propertyChangedArguments, (ServerModelSolution)this.HardwareModelSolution);
    }

    #endregion

    /// <summary>
    /// Changes QP2 Panel type with respect to the boxes
    /// </summary>
    /// <param name="newModelInfo">ModelInfo of the new QP2 Panel</param>
    internal void ChangeQP2PanelModelInfoInternal(ModelInfo newModelInfo)
    {
      // Counts are taken from the contained model lists of the new and old models, so the branches
      // below compare bracket and back box counts between the two.
      int newSwitchingBracketsCount = newModelInfo.ContainedModelInfoList.Count(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Switching);
      int newBackBoxCount = newModelInfo.ContainedModelInfoList.Count(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BPHE);
      int oldBackBoxCount = ModelInfo.ContainedModelInfoList.Count(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BPHE);
      int oldSwitchingBrackCount = this.ModelInfo.ContainedModelInfoList.Count(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Switching);
      List<LinkNode> newBackBoxLinks = new List<LinkNode>();

      if (newSwitchingBracketsCount < oldSwitchingBrackCount)
      {
        // When the new model has no switching brackets, every child device is deleted, back boxes
        // included.
        if (newSwitchingBracketsCount == 0)
        {
          ChildEnclosureDevices.DeleteAll();
        }
        else
        {
          // The highest-position processor is deleted until the processor count matches the new
          // bracket count.
          while (ChildProcessors.Count != newSwitchingBracketsCount)
          {
            ChildProcessors.OrderBy(processor => processor.Position).Last().Delete();
          }

          // ToList forces the lazy Select to run, which is what applies the position decrement to
          // each BPHE device.
          ChildEnclosureDevices.Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BPHE).Select(device => device.Position -= 1).ToList();
        }
      }
      else if (newBackBoxCount < oldBackBoxCount)
      {
        // The highest-position BPHE device is deleted until the device total equals the new
        // model's switching plus back box count.
        while (ChildEnclosureDevices.Count != (newSwitchingBracketsCount + newBackBoxCount))
        {
          ChildEnclosureDevices.Where
            (device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BPHE).OrderBy(device => device.Position).Last().Delete();
        }
      }
      else
      {
        if (newSwitchingBracketsCount > oldSwitchingBrackCount)
        {
          // ToList forces the position increment to run on each BPHE device.
          ChildEnclosureDevices.Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BPHE).Select(device => device.Position += 1).ToList();
        }
        Sensor emergencyInterfaceSensor = null;
        // ModelInfo still holds the old model here, so this checks the type of the panel being
        // changed from.
        if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Q24DBPME)
        {
          emergencyInterfaceSensor = GetEnclosureDevices().SelectMany(device => device.GetAssignedSensors(SensorTypes.EmergencyLightingInterface)).FirstOrDefault();
        }
        foreach (ContainedModelInfo containedModelInfo in newModelInfo.ContainedModelInfoList)
        {
          // Only positions that are still empty get a new device, so devices kept from the old
          // model are reused.
          if (GetEnclosureDeviceAtPosition(containedModelInfo.Position) == null)
          {
            var newEnclosureDevice = (EnclosureDevice)(AddNewChildInternal(ObjectType.Processor, (int)(containedModelInfo.Position - 1), containedModelInfo.HeldModelInfo, containedModelInfo.Position));
            if (newEnclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BPHE)
            {
              // Each new back box records its DBI link node that is not the owner, so it can be
              // attached to the owner link after relinking.
              newBackBoxLinks.Add(newEnclosureDevice.ChildLinkNodes.First(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkType == LinkType.Dbi));
              if (emergencyInterfaceSensor != null)
              {
                // While changing Quantum Panel type from regular Q24 or Q48 Panel to Emergency one, add DEI sensor for 
                // back box, so that first power device may get assigned to it. Had to add this code here as back box is not 
                // getting added if help over configuration.
                newEnclosureDevice.AssignToNextAvailableDeviceSensorAssociation(emergencyInterfaceSensor);
              }
            }
          }
        }
      }
      LinkNode dbiOwnerLinkNode = null;
      // Since dbiOwnerLinkNode is reassigned on each owned link, the value from the last owned
      // link is the one used below.
      foreach (ContainedModelLinkInfo containedModelLinkInfo in newModelInfo.ContainedModelLinkInfoList)
      {
        if (containedModelLinkInfo.LinkInfo.LinkHasOwner)
        {
          // Any stops at the first processor that has an owning DBI link node, and leaves that
          // node in dbiOwnerLinkNode.
          ChildProcessors.ToList().Any(device =>
          {
            dbiOwnerLinkNode = device.ChildLinkNodes.FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkType == LinkType.Dbi);
            return dbiOwnerLinkNode != null;
          });

          if (dbiOwnerLinkNode == null)
          {
            // This will be the case for Q24DB/Q48DB panels contain Q24P/Q48P bracket
            EnclosureDevice enclosureDevice = GetEnclosureDeviceAtPosition(containedModelLinkInfo.LinkOwnerPosition.Value);
            // The owner is taken from the position and link node number that the link info gives,
            // and its link type is set to match the link info.
            dbiOwnerLinkNode = enclosureDevice.GetLinkNodeWithLinkNodeInfoNumber(containedModelLinkInfo.LinkOwnerLinkNodeInfoNumber.Value);
            dbiOwnerLinkNode.LinkType = containedModelLinkInfo.LinkInfo.LinkType;
          }
        }
      }

      // for q24ppme reomve back box if we dont have DB after that 
      if (!ChildEnclosureDevices.Any(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BPHE))
      {
        // With no BPHE device left, the first DBI link node found on a processor is changed to a
        // power link.
        var listOfPP = ChildProcessors.SelectMany(processor => processor.ChildLinkNodes);
        LinkNode listOfPPLinkedLinkNode = listOfPP.FirstOrDefault(linkNode => linkNode.LinkType == LinkType.Dbi);

        if (listOfPPLinkedLinkNode != null)
        {
          listOfPPLinkedLinkNode.LinkType = LinkType.Power;
        }
      }

      if (newBackBoxCount > 0 && dbiOwnerLinkNode != null)
      {
        newBackBoxLinks.ForEach(linkNode =>
        {
          // uint.MaxValue from GetFirstFreeAddress means the owner has no free address, and then
          // that back box link is left unassigned.
          if (dbiOwnerLinkNode.LinkAssignedTo.GetFirstFreeAddress(linkNode) != uint.MaxValue)
          {
            dbiOwnerLinkNode.LinkAssignedTo.AssignLinkNode(linkNode);
          }
        });
      }

      // The new model is stored last, so every earlier step reads the old ModelInfo.
      this.ModelInfo = newModelInfo;
    }
  }
}
