/*
 * Adds, places and moves the area's child objects: switch legs, switch leg groups, daylighting
 * regions, partition walls, shade groups and smart lamps. Each public add or move runs a command
 * object; an add casts the command's Execute result to Area and reads the new child back from that
 * area's child collection, either at the requested index or at the last position. The private
 * helpers carry related objects along when a child changes area: a switch leg's enclosure, a
 * network interface enclosure's port link, and a group's switch legs. They rename clashing
 * enclosures before moving them. GetNewNameBasedOnCutObjectName picks the child collection that
 * matches an object's type and asks it for a free name. The internal smart lamp helpers add
 * straight to ChildSmartLamps without a command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
  public partial class Area : IAssociationObject<Area, OccupancyGroup>,
                              IAssociationObject<Area, DaylightingGroup>,
                              IAssociationObject<Area, Processor>,
                              IAssociationObject<Area, NaturalLightOptimizer>,
                              IAssociationObject<Area, AreaTemplate>,
                              IAssociationObject<Area, GraphicalSheet>,
                              ILampSettingsContainerOwner,
                              IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>,
                              IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
                              IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>,
                              IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
                              IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>,
                              IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
                              IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>,
                              IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>,
                              IAreaBasedAssignableObject
  {
    #region Public Methodss

    /// <summary>
    /// Add a new Switch Leg to the end at the specified index.
    /// </summary>
    /// <returns>Newly added SwitchLeg object</returns>
    public SwitchLeg AddNewSwitchLeg(int index)
    {
      // The new switch leg is read back at the requested index, so the read relies on the command
      // having inserted the child exactly there; an index beyond the collection after insertion
      // has no child to return.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.SwitchLeg, index).Execute();
      return currentArea.ChildSwitchLegs[index];
    }

    /// <summary>
    /// Add a new Switch Leg to the end at the specified index.
    /// </summary>
    /// <returns>Newly added SwitchLeg object</returns>
    public SwitchLeg AddNewSwitchLeg(int index, string name)
    {
      // The command takes the name before the index, the reverse of this method's parameters; the
      // result is read back at the requested index as in the overload above.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.SwitchLeg, name, index).Execute();
      return currentArea.ChildSwitchLegs[index];
    }

    public ShadeSwitchLeg AddNewShadeSwitchLeg(ShadeType shadeType)
    {
      // With no index the command appends, so the new leg is the last element; the as cast yields
      // null if that last leg is not a ShadeSwitchLeg.
      Area currentArea = (Area)new AddNewShadeSwitchLegToAreaCommand(this, shadeType).Execute();
      return currentArea.ChildSwitchLegs[currentArea.ChildSwitchLegs.Count - 1] as ShadeSwitchLeg;
    }

    public SwitchLeg AddNewShadeSwitchLeg(ShadeType shadeType, FabricType fabric, string name)
    {
      // The result is returned as the base SwitchLeg type with no cast, unlike the shorter
      // overloads that return ShadeSwitchLeg.
      Area currentArea = (Area)new AddNewShadeSwitchLegToAreaCommand(this, shadeType, fabric, name).Execute();
      return currentArea.ChildSwitchLegs[currentArea.ChildSwitchLegs.Count - 1];
    }

    public SwitchLeg AddNewShadeSwitchLeg(ShadeType shadeType, FabricType fabric, string name, ShadeCommunicationType shadeCommunicationType)
    {
      // Same as the fabric-and-name overload, with the communication type also passed to the
      // command; the new leg is again read from the last position.
      Area currentArea = (Area)new AddNewShadeSwitchLegToAreaCommand(this, shadeType, fabric, name, shadeCommunicationType).Execute();
      return currentArea.ChildSwitchLegs[currentArea.ChildSwitchLegs.Count - 1];
    }

    public ShadeSwitchLeg AddNewShadeSwitchLeg(ShadeType shadeType, string name)
    {
      // Appends a named shade leg and reads it from the end; the as cast gives null for a
      // non-shade leg.
      Area currentArea = (Area)new AddNewShadeSwitchLegToAreaCommand(this, shadeType, name).Execute();
      return currentArea.ChildSwitchLegs[currentArea.ChildSwitchLegs.Count - 1] as ShadeSwitchLeg;
    }

    public ShadeSwitchLeg AddNewShadeSwitchLeg(ShadeType shadeType, int index)
    {
      // The index form reads the leg back at that index, so it relies on the command inserting
      // there rather than appending.
      Area currentArea = (Area)new AddNewShadeSwitchLegToAreaCommand(this, shadeType, index).Execute();
      return currentArea.ChildSwitchLegs[index] as ShadeSwitchLeg;
    }

    public ShadeSwitchLeg AddNewShadeSwitchLeg(ShadeType shadeType, int index, string name)
    {
      // The command takes the name before the index, the reverse of this method's parameter order.
      Area currentArea = (Area)new AddNewShadeSwitchLegToAreaCommand(this, shadeType, name, index).Execute();
      return currentArea.ChildSwitchLegs[index] as ShadeSwitchLeg;
    }

    /// <summary>
    /// Method use to move SwitchLeg at last of area.
    /// </summary>
    /// <param name="child"></param>
    public void MoveSwitchLeg(SwitchLeg child)
    {
      // Without an index MoveChildCommand places the switch leg at the end of this area's list.
      new MoveChildCommand(this, child).Execute();
    }

    /// <summary>
    /// Method used to move selected switchleg at any index in area.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="child"></param>
    public void MoveSwitchLeg(int index, SwitchLeg child)
    {
      // The index fixes where the moved switch leg lands in this area's list.
      new MoveChildCommand(this, child, index).Execute();
    }

    /// <summary>
    /// Method used to check for associated enclosure of the SwitchLeg to be moved under this Area and move them together. 
    /// </summary>
    /// <param name="child">SwitchLeg to be moved</param>
    private void MoveAssociatedEnclosureAlongWithSwitchLeg(SwitchLeg child)
    {
      // The enclosure is followed when the leg is assigned to a link, or when it has a shade load
      // type and a controller assigned; in both cases it is found by walking up from
      // ZonableControllerAssignedTo to its Enclosure ancestor.
      if (child.IsAssignedToLink || (child.LoadType.IsShadeLoadType() && child.ZonableControllerAssignedTo != null))
      {
        var associatedEnclosure = (Enclosure)child.ZonableControllerAssignedTo.GetAncestorObject(ObjectType.Enclosure);
        // Renaming and moving are handed to MoveBallastEnclosure, which does nothing when no
        // Enclosure ancestor was found.
        this.MoveBallastEnclosure(associatedEnclosure);
      }
    }

    /// <summary>
    /// Move the associated Ballast Enclosure
    /// </summary>
    /// <param name="associatedEnclosure">associated ballast enclosure</param>
    private void MoveBallastEnclosure(Enclosure associatedEnclosure)
    {
      // A null enclosure does nothing, so a controller with no Enclosure ancestor leaves the move
      // to the switch leg alone.
      if (associatedEnclosure != null)
      {
        // Renaming is needed only when this area already holds an enclosure with the same exact
        // name; otherwise the enclosure moves with its name unchanged.
        if (this.AreaContainsEnclosureName(associatedEnclosure.Name))
        {
          // The new name is worked out against this area's enclosures through the Enclosure case
          // of GetNewNameBasedOnCutObjectName.
          string newEnclosureName = this.GetNewNameBasedOnCutObjectName(associatedEnclosure);
          // The name that is free here may still belong to a sibling in the enclosure's current
          // area. Renaming straight to it would leave two enclosures with one name in that area
          // until the move completes.
          if (((Area)associatedEnclosure.BelridorParent).AreaContainsEnclosureName(newEnclosureName))
          {
            // Starts as the moved enclosure itself; the loop replaces it with the last enclosure
            // in the source area whose name exactly equals the new name.
            Enclosure otherEnclosure = associatedEnclosure;
            foreach (Enclosure enclosure in ((Area)associatedEnclosure.BelridorParent).GetEnclosures())
            {
              if (enclosure.Name.Equals(newEnclosureName))
              {
                otherEnclosure = enclosure;
              }
            }

            // A three-step swap: park the sibling under a placeholder name, give the moved
            // enclosure the new name, move it, then give the sibling the new name back. For
            // example, moving enclosure A into an area that already has A, suppose the free name
            // is B and the source area also holds a B; that B is parked, A becomes B and moves,
            // and the parked one becomes B again, unique once the moved one has left.
            otherEnclosure.RenameEnclosure(@"tempName");
            associatedEnclosure.RenameEnclosure(newEnclosureName);
            this.MoveChildInternal(associatedEnclosure);
            otherEnclosure.RenameEnclosure(newEnclosureName);
          }
          else
          {
            // No clash in the source area, so the rename happens first and the enclosure never
            // sits in this area under a duplicate name.
            associatedEnclosure.RenameEnclosure(newEnclosureName);
            this.MoveChildInternal(associatedEnclosure);
          }
        }
        else
        {
          // No name clash in this area, so the enclosure moves as it is.
          this.MoveChildInternal(associatedEnclosure);
        }
      }
    }

    /// <summary>
    /// Method used for moving Network Interface with its associated Enclosure as the Network Interface lives on the Container Area (and not directly on the Enclosure) 
    /// </summary>
    /// <param name="associatedEnclosure">The associated Enclosure of the Network Interface</param>
    private void MoveAssociatedEnclosureAlongWithNetworkInterface(Enclosure associatedEnclosure)
    {
      // Each link of the chain is checked in turn, so missing model or device info skips the
      // update; only enclosures whose device type is NetworkInterface are handled.
      if (
        associatedEnclosure != null
        && associatedEnclosure.ModelInfo != null
        && associatedEnclosure.ModelInfo.EnclosureDeviceInfo != null
        && associatedEnclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.NetworkInterface)
      {
        // Takes the first enclosure device and its first integration port, so this assumes a
        // network interface enclosure has at least one of each; that port's container area
        // association is refreshed after the enclosure moves.
        associatedEnclosure.GetEnclosureDevices()[0].GetChildIntegrationPorts()[0].UpdateAssociationWithContainerArea();
      }
    }

    /// <summary>
    /// This method checks if the area contains an enclosure wth the given name
    /// </summary>
    /// <param name="name">
    /// the name of the enclosure
    /// </param>
    /// <returns>
    /// true if a enclosure with the given name exists else false
    /// </returns>
    public bool AreaContainsEnclosureName(string name)
    {
      // Every enclosure is checked with no early exit. string.Equals is ordinal and
      // case-sensitive, so names that differ only in case count as different here, unlike the
      // control station check below.
      bool nameExists = false;
      foreach (Enclosure enclosure in this.GetEnclosures())
      {
        if (enclosure.Name.Equals(name))
        {
          nameExists = true;
        }
      }

      return nameExists;
    }

    /// <summary>
    /// This method gets the next usable name for a ControlStation 
    /// Device within an exact List's name if it already exists.
    /// This method returns the next available name if the existing name
    /// exists in the related list. Otherwise, it returns the existing
    /// name.        
    /// </summary>
    /// <param name="controlStationToMove">
    /// The child ControlStation object which is to be moved
    /// </param>
    /// <param name="controlStationList">
    /// The DomainObject List in which ControlStation name is to be checked
    /// </param>
    /// <returns>
    /// Name of the ControlStation Device
    /// </returns>
    private string GetNextAvailableNameOnMovingControlStationDevice(ControlStation controlStationToMove, ReadOnlyCollection<ControlStation> controlStationList)
    {
      // The match ignores case under the invariant culture. The list searched is the parameter,
      // but the next name comes from this area's ChildControlStations, so the two lists may
      // differ.
      if (controlStationList.Any(child => string.Compare(child.Name, controlStationToMove.Name, true, I18NManager.InvariantCulture) == 0))
      {
        // Only a clash produces a new name; otherwise the control station keeps its own.
        return this.ChildControlStations.GetNextObjectNameBasedOf(controlStationToMove.Name);
      }

      return controlStationToMove.Name;
    }

    /// <summary>
    /// Dispatches on the object's ObjectType to the child collection that holds that kind of
    /// object, and returns that collection's next available name if the object's name is already
    /// used there. Callers must handle null, returned for every type not listed.
    /// </summary>
    public string GetNewNameBasedOnCutObjectName(ProjectDomainObjectBase projectDomainObjectBeingPasted)
    {
      switch (projectDomainObjectBeingPasted.ObjectType)
      {
        case ObjectType.Area:
          {
            // Child areas, control stations and enclosures each have their own collection, so a
            // name only needs to be unique within its own kind.
            return this.childAreas.GetNextAvailableNameIfExistsInList(projectDomainObjectBeingPasted);
          }

        case ObjectType.ControlStation:
          {
            return this.childControlStations.GetNextAvailableNameIfExistsInList(projectDomainObjectBeingPasted);
          }

        case ObjectType.Enclosure:
          {
            return this.childEnclosures.GetNextAvailableNameIfExistsInList(projectDomainObjectBeingPasted);
          }

        // Zones, buttons, keypads, wall devices and button stations share the zone collection, so
        // their names are made unique against each other and not in separate lists.
        case ObjectType.Zone:
        case ObjectType.StandaloneButton:
        case ObjectType.BlindControlButton:
        case ObjectType.VirtualEnclosureBlindButton:
        case ObjectType.Keypad:
        case ObjectType.WallDevice:
        case ObjectType.DIN10ButtonStation:
          {
            return this.childZones.GetNextAvailableNameIfExistsInList(projectDomainObjectBeingPasted);
          }

        // Plain and integrated switch leg types share one collection and one name space.
        case ObjectType.SwitchLeg:
        case ObjectType.IntegratedLampableSwitchLeg:
        case ObjectType.IntegratedShadeableSwitchLeg:
          {
            return this.childSwitchLegs.GetNextAvailableNameIfExistsInList(projectDomainObjectBeingPasted);
          }

        // Switch leg groups use the ChildSwitchLegGroups property rather than a backing field as
        // the cases above do.
        case ObjectType.SwitchLegGroup:
          {
            return this.ChildSwitchLegGroups.GetNextAvailableNameIfExistsInList(projectDomainObjectBeingPasted);
          }

        // All sensor kinds share ChildSensors, so an occupancy sensor and a photosensor cannot end
        // up with the same name.
        case ObjectType.Sensor:
        case ObjectType.OccupancySensor:
        case ObjectType.Photosensor:
          {
            return this.ChildSensors.GetNextAvailableNameIfExistsInList(projectDomainObjectBeingPasted);
          }

        case ObjectType.ShadeGroup:
          {
            // Shade groups get their own name space, separate from the switch leg collection that
            // also holds shade switch legs.
            return this.ChildShadeGroups.GetNextAvailableNameIfExistsInList(projectDomainObjectBeingPasted);
          }
        // Any other type, such as a smart lamp, partition wall or daylighting region, gets null
        // rather than a name.
        default:
          {
            return null;
          }
      }
    }

    /// <summary>
    /// Method used to set all the SwitchLegs to Non-Night Lights.
    /// </summary>
    internal void SetAllSwitchLegsToNonNightLights()
    {
      // The flag is set directly on each leg with no command around it, so the change is not
      // wrapped the way the add and move methods are.
      foreach (var switchLeg in this.ChildSwitchLegs)
      {
        switchLeg.IsNightLight = false;
      }
    }

    /// <summary>
    /// Add a new SwitchLeg Group to the end.
    /// </summary>
    /// <returns>Newly added SwitchLegGroup object</returns>
    internal SwitchLegGroup AddNewSwitchLegGroup()
    {
      // With no index the command appends, so the new group is the last element of
      // ChildSwitchLegGroups.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.SwitchLegGroup).Execute();
      return currentArea.ChildSwitchLegGroups[currentArea.ChildSwitchLegGroups.Count - 1];
    }

    /// <summary>
    /// Add a new SwitchLeg Group to the end.
    /// </summary>
    /// <returns>Newly added SwitchLegGroup object</returns>
    internal SwitchLegGroup AddNewSwitchLegGroup(string name)
    {
      // A named group is also appended and read from the last position.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.SwitchLegGroup, name).Execute();
      return currentArea.ChildSwitchLegGroups[currentArea.ChildSwitchLegGroups.Count - 1];
    }

    /// <summary>
    /// Add a new SwitchLeg Group to the end at the specified index.
    /// </summary>
    /// <returns>Newly added SwitchLegGroup object</returns>
    internal SwitchLegGroup AddNewSwitchLegGroup(int index)
    {
      // The new group is read at the requested index, relying on the command inserting there.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.SwitchLegGroup, index).Execute();
      return currentArea.ChildSwitchLegGroups[index];
    }

    /// <summary>
    /// Add a new SwitchLeg Group to the end at the specified index.
    /// </summary>
    /// <returns>Newly added SwitchLegGroup object</returns>
    internal SwitchLegGroup AddNewSwitchLegGroup(int index, string name)
    {
      // The command takes the name before the index, the reverse of this method's parameter order.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.SwitchLegGroup, name, index).Execute();
      return currentArea.ChildSwitchLegGroups[index];
    }

    internal SwitchLegGroup AddNewSwitchLegGroupAndAssignSwitchLeg(SwitchLeg switchleg)
    {
      // One command both creates the group and assigns the switch leg to it; the new group is then
      // read from the last position.
      Area currentArea = (Area)new AddNewSwitchLegGroupAndAssignSwitchLegCommand(this, switchleg).Execute();
      return currentArea.ChildSwitchLegGroups[currentArea.ChildSwitchLegGroups.Count - 1];
    }

    /// <summary>
    /// Method used to move SwitchLeg Group to area.
    /// </summary>
    /// <param name="child"></param>
    public void MoveSwitchLegGroup(SwitchLegGroup child)
    {
      // Moving to the end uses the group-specific MoveSwitchlegGroupCommand, while the index
      // overload below uses the generic MoveChildCommand.
      new MoveSwitchlegGroupCommand(this, child).Execute();
    }

    /// <summary>
    /// Method used to move SwitchLeg Group in any index of area.
    /// </summary>
    /// <param name="child"></param>
    public void MoveSwitchLegGroup(int index, SwitchLegGroup child)
    {
      // The index form goes through MoveChildCommand like the other child types.
      new MoveChildCommand(this, child, index).Execute();
    }

    /// <summary>
    /// Method used to check for associated SwitchLegs of the SwitchLeg Group to be moved under this Area and move them together. 
    /// </summary>
    /// <param name="childSwitchLegGroup">SwitchLeg Group to be moved</param>
    private void MoveAssociatedSwitchLegs(SwitchLegGroup childSwitchLegGroup)
    {
      // Only legs whose parent is not already this area are moved, so legs already here stay in
      // place. ToList takes the filtered legs into a list before any move changes their parent
      // collections.
      childSwitchLegGroup.GetAssociatedSwitchLegs().Where(swl => !swl.BelridorParent.Equals(this)).ToList().ForEach(switchLeg => this.MoveChildInternal(switchLeg));
    }

    /// <summary>
    /// Get all SwitchLeg Groups.
    /// </summary>
    /// <returns>Pseudo-readonly list of all SwitchLegGroup objects</returns>
    public ReadOnlyCollection<SwitchLegGroup> GetSwitchLegGroups()
    {
      // Returns a read-only view of the group list; callers cannot add or remove groups through
      // it.
      return this.ChildSwitchLegGroups.GetContents();
    }

    public BelridorObservableReadOnlyCollection<SwitchLegGroup> ObservableSwitchLegGroups
    {
      get
      {
        // The observable form lets a bound view follow changes to the group list without
        // re-reading it.
        return this.ChildSwitchLegGroups.GetObservableContents();
      }
    }


    /// <summary>
    /// Add a new DaylightingRegion to the end.
    /// </summary>
    /// <returns>Newly added DaylightingRegion object</returns>
    public DaylightingRegion AddNewDaylightingRegion()
    {
      // With no index the command appends, so the new region is the last element.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.DaylightingRegion).Execute();
      return currentArea.ChildDaylightingRegions[currentArea.ChildDaylightingRegions.Count - 1];
    }

    /// <summary>
    /// Add a new DaylightingRegion to the end.
    /// </summary>
    /// <returns>Newly added DaylightingRegion object</returns>
    public DaylightingRegion AddNewDaylightingRegion(string name)
    {
      // A named region is also appended and read from the end.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.DaylightingRegion, name).Execute();
      return currentArea.ChildDaylightingRegions[currentArea.ChildDaylightingRegions.Count - 1];
    }

    /// <summary>
    /// Add a new DaylightingRegion to the end at the specified index.
    /// </summary>
    /// <returns>Newly added DaylightingRegion object</returns>
    public DaylightingRegion AddNewDaylightingRegion(int index)
    {
      // The region is read back at the requested index, relying on the command inserting there.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.DaylightingRegion, index).Execute();
      return currentArea.ChildDaylightingRegions[index];
    }

    /// <summary>
    /// Add a new DaylightingRegion to the end at the specified index.
    /// </summary>
    /// <returns>Newly added DaylightingRegion object</returns>
    public DaylightingRegion AddNewDaylightingRegion(int index, string name)
    {
      // The command takes the name before the index, the reverse of this method's parameter order.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.DaylightingRegion, name, index).Execute();
      return currentArea.ChildDaylightingRegions[index];
    }

    /// <summary>
    /// Method use to move DaylightingRegion at last of area.
    /// </summary>
    /// <param name="child"></param>
    public void MoveDaylightingRegion(DaylightingRegion child)
    {
      // Without an index MoveChildCommand places the region at the end of this area's list.
      new MoveChildCommand(this, child).Execute();
    }

    /// <summary>
    /// Method used to move selected DaylightingRegion at any index in area.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="child"></param>
    public void MoveDaylightingRegion(int index, DaylightingRegion child)
    {
      // The index fixes where the moved region lands.
      new MoveChildCommand(this, child, index).Execute();
    }

    /// <summary>
    /// Add a new PartitionWall to the end.
    /// </summary>
    /// <returns>Newly added PartitionWall object</returns>
    public PartitionWall AddNewPartitionWall()
    {
      // Appended, so the new wall is the last element of ChildPartitionWalls.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.PartitionWall).Execute();
      return currentArea.ChildPartitionWalls[currentArea.ChildPartitionWalls.Count - 1];
    }

    /// <summary>
    /// Add a new PartitionWall to the end.
    /// </summary>
    /// <returns>Newly added PartitionWall object</returns>
    public PartitionWall AddNewPartitionWall(string name)
    {
      // A named wall is also appended and read from the end.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.PartitionWall, name).Execute();
      return currentArea.ChildPartitionWalls[currentArea.ChildPartitionWalls.Count - 1];
    }

    /// <summary>
    /// Add a new PartitionWall to the end at the specified index.
    /// </summary>
    /// <returns>Newly added PartitionWall object</returns>
    public PartitionWall AddNewPartitionWall(int index)
    {
      // The wall is read back at the requested index, relying on the command inserting there.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.PartitionWall, index).Execute();
      return currentArea.ChildPartitionWalls[index];
    }

    /// <summary>
    /// Add a new PartitionWall to the specified index.
    /// </summary>
    /// <returns>Newly added PartitionWall object</returns>
    public PartitionWall AddNewPartitionWall(int index, string name)
    {
      // The command takes the name before the index, the reverse of this method's parameter order.
      Area currentArea = (Area)new AddNewChildCommand(this, ObjectType.PartitionWall, name, index).Execute();
      return currentArea.ChildPartitionWalls[index];
    }
    /// <summary>
    /// Method use to move PartitionWall at last of area.
    /// </summary>
    /// <param name="child"></param>
    public void MovePartitionWall(PartitionWall child)
    {
      // Without an index the wall moves to the end of this area's list.
      new MoveChildCommand(this, child).Execute();
    }

    /// <summary>
    /// Method used to move selected PartitionWall at any index in area.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="child"></param>
    public void MovePartitionWall(int index, PartitionWall child)
    {
      // The index fixes where the moved wall lands.
      new MoveChildCommand(this, child, index).Execute();
    }

    /// <summary>
    /// Add a new Shade Group to the end.
    /// </summary>
    /// <returns>Newly added Shade Group object</returns>
    public ShadeGroup AddNewShadeGroup(ShadeType shadeType, uint? shadeGroupNumber)
    {
      // shadeGroupNumber is passed to the command unchanged and may be null; the new group is read
      // from the last position.
      Area currentArea = (Area)new AddNewShadeGroupToAreaCommand(this, shadeType, shadeGroupNumber).Execute();
      return currentArea.ChildShadeGroups[currentArea.ChildShadeGroups.Count - 1];
    }

    /// <summary>
    /// Add a new Shade Group to the end.
    /// </summary>
    /// <returns>Newly added Shade Group object</returns>
    public ShadeGroup AddNewShadeGroup(ShadeType shadeType, FabricType fabric, uint? shadeGroupNumber)
    {
      // Same as above with a fabric type; read from the end.
      Area currentArea = (Area)new AddNewShadeGroupToAreaCommand(this, shadeType, fabric, shadeGroupNumber).Execute();
      return currentArea.ChildShadeGroups[currentArea.ChildShadeGroups.Count - 1];
    }

    /// <summary>
    /// Add a new Shade Group to the end.
    /// </summary>
    /// <returns>Newly added Shade Group object</returns>
    public ShadeGroup AddNewShadeGroup(ShadeType shadeType, string name, uint? shadeGroupNumber)
    {
      // A named group is also appended and read from the last position.
      Area currentArea = (Area)new AddNewShadeGroupToAreaCommand(this, shadeType, name, shadeGroupNumber).Execute();
      return currentArea.ChildShadeGroups[currentArea.ChildShadeGroups.Count - 1];
    }

    /// <summary>
    /// Add a new Shade Group to the end at the specified index.
    /// </summary>
    /// <returns>Newly added Shade Group object</returns>
    public ShadeGroup AddNewShadeGroup(ShadeType shadeType, int index, uint? shadeGroupNumber)
    {
      // The group is read back at the requested index, relying on the command inserting there.
      Area currentArea = (Area)new AddNewShadeGroupToAreaCommand(this, shadeType, index, shadeGroupNumber).Execute();
      return currentArea.ChildShadeGroups[index];
    }

    /// <summary>
    /// Add a new Shade Group to the end at the specified index.
    /// </summary>
    /// <returns>Newly added Shade Group object</returns>
    public ShadeGroup AddNewShadeGroup(ShadeType shadeType, int index, string name, uint? shadeGroupNumber)
    {
      // The command takes the name before the index, the reverse of this method's parameter order.
      Area currentArea = (Area)new AddNewShadeGroupToAreaCommand(this, shadeType, name, index, shadeGroupNumber).Execute();
      return currentArea.ChildShadeGroups[index];
    }

    public ShadeGroup AddNewShadeGroup(uint? shadeGroupNumber = null)
    {
      // With no shade type or name the command is given only the number; the new group is still
      // read from the end.
      Area currentArea = (Area)new AddNewShadeGroupToAreaCommand(this, shadeGroupNumber).Execute();
      return currentArea.ChildShadeGroups[currentArea.ChildShadeGroups.Count - 1];
    }

    /// <summary>
    /// Add a new Shade Group to the end.
    /// </summary>
    /// <returns>Newly added Shade Group object</returns>
    public ShadeGroup AddNewShadeGroup(string name, uint? shadeGroupNumber)
    {
      // Named, with no shade type; appended and read from the end.
      Area currentArea = (Area)new AddNewShadeGroupToAreaCommand(this, name, shadeGroupNumber).Execute();
      return currentArea.ChildShadeGroups[currentArea.ChildShadeGroups.Count - 1];
    }

    /// <summary>
    /// Add a new Shade Group to the specified index.
    /// </summary>
    /// <returns>Newly added Shade Group object</returns>
    public ShadeGroup AddNewShadeGroup(int index, uint? shadeGroupNumber)
    {
      // Index form with no shade type; the group is read back at that index.
      Area currentArea = (Area)new AddNewShadeGroupToAreaCommand(this, index, shadeGroupNumber).Execute();
      return currentArea.ChildShadeGroups[index];
    }

    /// <summary>
    /// Add a new Shade Group to the specified index.
    /// </summary>
    /// <returns>Newly added Shade Group object</returns>
    public ShadeGroup AddNewShadeGroup(int index, string name, uint? shadeGroupNumber)
    {
      // The command takes the name before the index, the reverse of this method's parameter order.
      Area currentArea = (Area)new AddNewShadeGroupToAreaCommand(this, name, index, shadeGroupNumber).Execute();
      return currentArea.ChildShadeGroups[index];
    }
    /// <summary>
    /// Method use to move Shade Group at last of area.
    /// </summary>
    /// <param name="child"></param>
    public void MoveShadeGroup(ShadeGroup child)
    {
      // Without an index the shade group moves to the end of this area's list.
      new MoveChildCommand(this, child).Execute();
    }

    /// <summary>
    /// Method used to move selected Shade Group at any index in area.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="child"></param>
    public void MoveShadeGroup(int index, ShadeGroup child)
    {
      // The index fixes where the moved shade group lands.
      new MoveChildCommand(this, child, index).Execute();
    }

    public SmartLamp AddNewSmartLamp(SmartLampFixtureType oblaniaFixtureType, LoadType loadType = LoadType.Dimming, Processor processor = null)
    {
      // The command receives processor before loadType, the reverse of this method's parameters.
      // The new lamp is taken as the last child and cast to SmartLamp, which throws if that last
      // child is some other SmartLampBase type.
      Area currentArea = (Area)new AddNewSmartLampCommand(this, oblaniaFixtureType, processor, loadType).Execute();
      return (SmartLamp)currentArea.ChildSmartLamps.Last();
    }

    public SmartLamp AddNewSmartLamp(SmartLampFixtureType oblaniaFixtureType, Zone zone, LoadType loadType = LoadType.Dimming, Processor processor = null)
    {
      // Same as above with a zone also given to the command.
      Area currentArea = (Area)new AddNewSmartLampCommand(this, oblaniaFixtureType, zone, processor, loadType).Execute();
      return (SmartLamp)currentArea.ChildSmartLamps.Last();
    }

    public SmartLamp AddNewSmartLamp(String name, SmartLampFixtureType oblaniaFixtureType, Zone zone)
    {
      Area currentArea = (Area)new AddNewSmartLampCommand(this, name, oblaniaFixtureType, zone).Execute();
      // Named form with a zone; the result is again the last child, cast to SmartLamp.
      return (SmartLamp)currentArea.ChildSmartLamps.Last();
    }

    public SmartLamp AddNewSmartLamp(Fixture fixture)
    {
      Area currentArea = (Area)new AddNewSmartLampCommand(this, fixture).Execute();
      // Fixture-based forms take no fixture type, load type or processor arguments.
      return (SmartLamp)currentArea.ChildSmartLamps.Last();
    }

    public SmartLamp AddNewSmartLamp(String name, Fixture fixture)
    {
      Area currentArea = (Area)new AddNewSmartLampCommand(this, name, fixture).Execute();
      return (SmartLamp)currentArea.ChildSmartLamps.Last();
    }

    public SmartLamp AddNewSmartLamp(String name, Fixture fixture, Zone zone)
    {
      Area currentArea = (Area)new AddNewSmartLampCommand(this, name, fixture, zone).Execute();
      return (SmartLamp)currentArea.ChildSmartLamps.Last();
    }

    internal SmartLamp AddNewSmartLamp(Fixture fixture, Zone zone, GraphicalSheet parentSheet)
    {
      // The internal form also passes the parent sheet to the command.
      Area currentArea = (Area)new AddNewSmartLampCommand(this, fixture, zone, parentSheet).Execute();
      return (SmartLamp)currentArea.ChildSmartLamps.Last();
    }

    internal SmartLampBase AddNewSmartLampBaseInternal(ObjectType objectType, Fixture fixture)
    {
      // No command wraps these internal helpers; they add straight to ChildSmartLamps and return
      // what the collection created.
      return this.ChildSmartLamps.AddNew(objectType, fixture);
    }

    internal SmartLampBase AddNewSmartLampBaseInternal(ObjectType objectType, String name, Fixture fixture)
    {
      return this.ChildSmartLamps.AddNew(objectType, name, fixture);
    }

    internal SmartLampBase AddNewSmartLampBaseInternal(ObjectType objectType, String name, SmartLampFixtureType fixtureType, LoadType loadType = LoadType.Dimming, Processor processor = null)
    {
      SmartLampBase child;
      
      // A null or empty name makes the collection's nameless AddNew overload do the naming.
      if (!String.IsNullOrEmpty(name))
      {
        child = this.ChildSmartLamps.AddNew(objectType, name, fixtureType, processor, loadType);
      }
      else
      {
        child = this.ChildSmartLamps.AddNew(objectType, fixtureType, processor, loadType);
      }

      return child;
    }

    public void MoveSmartLamp(SmartLamp child)
    {
      // Without an index MoveChildCommand places the smart lamp at the end of this area's list.
      new MoveChildCommand(this, child).Execute();
    }
    #endregion Public Methodss
  }
}
