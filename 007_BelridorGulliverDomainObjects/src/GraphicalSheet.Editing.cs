/*
 * Supplies the editing operations of a floor-plan sheet: placing shapes for loads and stations,
 * replacing a shape, duplicating the sheet onto a new floor, adding floor-plan images and moving
 * shapes between rooms. Most public methods build a command from the Commands namespace with this
 * sheet as target, execute it, and read the result from the command or from the sheet's last
 * child. The internal methods do the work directly: duplication copies the area outlines one by
 * one, and moving sorts each room's shapes by zone name. After sorting, a move reparents the
 * loads, zones, shade groups and stations behind those shapes, then applies their new drawing
 * data.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System.Collections;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;


namespace Belridor.Gulliver.DomainObjects
{
  public partial class GraphicalSheet : GraphicalDomainObject<Area, IImageData>, IObjectActivationState
  {
    /// <summary>
    /// The placed shape is read from the command's AddedGraphicalObject after execution; Execute's
    /// own return value is not used.
    /// </summary>
    public GraphicalDomainObjectBase AddNewGraphicalHVACFixtureAssignmentAndAssociatedDomainObject(IShapeData shapeData, Area parentArea, LoadType loadType)
    {
      Commands.AddNewGraphicalHVACFixtureAssignmentCommand cmd = new Commands.AddNewGraphicalHVACFixtureAssignmentCommand(this, shapeData, parentArea, loadType);
      cmd.Execute();
      return cmd.AddedGraphicalObject;
    }

    /// <summary>
    /// Places a fixture assignment with no zone given; the new shape comes from
    /// AddedGraphicalObject, not from the sheet returned by Execute.
    /// </summary>
    public GraphicalDomainObjectBase AddNewGraphicalFixtureAssignmentAndAssociatedDomainObject(IShapeData shapeData, Area parentArea, Fixture fixture, GraphicalFixtureAssignment graphicalFixtureAssignment)
    {
      Commands.AddNewGraphicalFixtureAssignmentCommand cmd = new Commands.AddNewGraphicalFixtureAssignmentCommand(this, shapeData, parentArea, fixture, graphicalFixtureAssignment);
      GraphicalSheet glhs = (GraphicalSheet)cmd.Execute();
      return cmd.AddedGraphicalObject;
    }
    /// <summary>
    /// Same as the zoneless overload, but the command also receives the zone the new assignment
    /// should belong to.
    /// </summary>
    public GraphicalDomainObjectBase AddNewGraphicalFixtureAssignmentAndAssociatedDomainObject(IShapeData shapeData, Area parentArea, Fixture fixture, Zone zone, GraphicalFixtureAssignment graphicalFixtureAssignment)
    {
      Commands.AddNewGraphicalFixtureAssignmentCommand cmd = new Commands.AddNewGraphicalFixtureAssignmentCommand(this, shapeData, parentArea, fixture, zone, graphicalFixtureAssignment);
      GraphicalSheet glhs = (GraphicalSheet)cmd.Execute();
      return cmd.AddedGraphicalObject;
    }

    /// <summary>
    /// Smart-lamp placement for an existing fixture and chroma zone; the shape is read from
    /// AddedGraphicalObject once the command has run.
    /// </summary>
    public GraphicalDomainObjectBase AddNewGraphicalSmartLampAndAssociatedDomainObject(IShapeData shapeData, Area parentArea, Fixture fixture, ChromaZone chromaZone)
    {
      Commands.AddNewGraphicalSmartLampCommand cmd = new Commands.AddNewGraphicalSmartLampCommand(this, shapeData, parentArea, fixture, chromaZone);
      cmd.Execute();
      return cmd.AddedGraphicalObject;
    }

    /// <summary>
    /// Smart-lamp placement from a load type alone, with no fixture or chroma zone supplied.
    /// </summary>
    public GraphicalDomainObjectBase AddNewGraphicalSmartLampAndAssociatedDomainObject(IShapeData shapeData, Area parentArea, LoadType loadType)
    {
      Commands.AddNewGraphicalSmartLampCommand cmd = new Commands.AddNewGraphicalSmartLampCommand(this, shapeData, parentArea, loadType);
      cmd.Execute();
      return cmd.AddedGraphicalObject;
    }

    /// <summary>
    /// Creates the SmartLamp shape for an existing lamp object straight through
    /// AddNewGraphicalObject, with no command around it.
    /// </summary>
    internal GraphicalDomainObjectBase AddGraphicalSmartLampInternal(SmartLampBase smartLampBase, IShapeData shapeData = null)
    {
      return AddNewGraphicalObject(GraphicalItemType.SmartLamp, smartLampBase, shapeData);
    }

    /// <summary>
    /// Places a switch-leg group shape for a fixture group; the shape is taken from
    /// AddedGraphicalObject.
    /// </summary>
    public GraphicalDomainObjectBase AddNewGraphicalSwitchLegGroupAndAssociatedDomainObject(IShapeData shapeData, Area parentArea, FixtureGroup fixtureGroup)
    {
      Commands.AddNewGraphicalSwitchLegGroupCommand cmd = new Commands.AddNewGraphicalSwitchLegGroupCommand(this, shapeData, parentArea, fixtureGroup);
      GraphicalSheet glhs = (GraphicalSheet)cmd.Execute();
      return cmd.AddedGraphicalObject;
    }

    /// <summary>
    /// Overload that hands an existing SwitchLegGroup to the command along with the fixture group.
    /// </summary>
    public GraphicalDomainObjectBase AddNewGraphicalSwitchLegGroupAndAssociatedDomainObject(IShapeData shapeData, Area parentArea, FixtureGroup fixtureGroup, SwitchLegGroup switchLegGroup)
    {
      Commands.AddNewGraphicalSwitchLegGroupCommand cmd = new Commands.AddNewGraphicalSwitchLegGroupCommand(this, shapeData, parentArea, fixtureGroup, switchLegGroup);
      GraphicalSheet glhs = (GraphicalSheet)cmd.Execute();
      return cmd.AddedGraphicalObject;
    }
    
    /// <summary>
    /// The shade command takes a single parameter object, and its result is read from the command's
    /// Child property rather than AddedGraphicalObject.
    /// </summary>
    public GraphicalDomainObjectBase AddNewGraphicalShadeSwitchLeg(Commands.ShadeParameters addNewGraphicalShadeParameters)
    {
      Commands.AddNewGraphicalShadeSwitchLegCommand cmd = new Commands.AddNewGraphicalShadeSwitchLegCommand(this, addNewGraphicalShadeParameters);
      cmd.Execute();
      return cmd.Child;
    }

    /// <summary>
    /// The returned shape is whatever sits last in ChildGraphicalObjects after execution, so it is
    /// the new station only if the command appended it at the end.
    /// </summary>
    public GraphicalDomainObjectBase AddNewGraphicalControlStation(DeviceTemplateReadOnly template, IShapeData shapeData, ProjectDomainObjectBase associatedDOBelridorParent)
    {
      Commands.AddNewGraphicalControlStationCommand cmd = new Commands.AddNewGraphicalControlStationCommand(this, template, shapeData, associatedDOBelridorParent);
      ((ICommand)cmd).Execute();

      return ChildGraphicalObjects.Last();
    }

    /// <summary>
    /// Same as the unnamed overload, with the station name passed first to the command.
    /// </summary>
    public GraphicalDomainObjectBase AddNewGraphicalControlStation(string name,DeviceTemplateReadOnly template, IShapeData shapeData, ProjectDomainObjectBase associatedDOBelridorParent)
    {
      Commands.AddNewGraphicalControlStationCommand cmd = new Commands.AddNewGraphicalControlStationCommand(name, this, template, shapeData, associatedDOBelridorParent);
      ((ICommand)cmd).Execute();

      return ChildGraphicalObjects.Last();
    }

    /// <summary>
    /// Receptacle variant: null is passed in the fifth constructor slot and the existing
    /// ControlStation in the sixth; the result is again the last child shape.
    /// </summary>
    public GraphicalDomainObjectBase AddNewGraphicalReceptacleControlStation(DeviceTemplateReadOnly template, IShapeData shapeData, ProjectDomainObjectBase associatedDOBelridorParent, ControlStation controlStation)
    {
      Commands.AddNewGraphicalControlStationCommand cmd = new Commands.AddNewGraphicalControlStationCommand(this, template, shapeData, associatedDOBelridorParent, null, controlStation);
      ((ICommand)cmd).Execute();

      return ChildGraphicalObjects.Last();
    }

    /// <summary>
    /// Builds a station shape for an already existing domain object; no template or shape data is
    /// supplied.
    /// </summary>
    public GraphicalDomainObjectBase AddNewGraphicalControlStation(ProjectDomainObjectBase associatedDomainObject)
    {
      Commands.AddNewGraphicalControlStationCommand cmd = new Commands.AddNewGraphicalControlStationCommand(this, associatedDomainObject);
      ((ICommand)cmd).Execute();
      return ChildGraphicalObjects.Last();
    }

    /// <summary>
    /// Returns an untyped array in fixed order: [0] the new graphical object, [1] ShowErrorMessage,
    /// [2] NewLinks; callers must index and cast in that order.
    /// </summary>
    public object[] ReplaceCanvasChildItem(IShapeData shapeData, GraphicalObjectBase graphicalObj, DeviceTemplateReadOnly template)
    {
      Commands.ReplaceCanvasChildItemCommand cmd = new Commands.ReplaceCanvasChildItemCommand(this, shapeData, graphicalObj, template);
      GraphicalSheet glhs = (GraphicalSheet)cmd.Execute();
      return new object[] { cmd.NewGraphicalDO, cmd.ShowErrorMessage, cmd.NewLinks };
    }

    /// <summary>
    /// Returns the cloned sheet and the command's Error as a pair; either part may be null.
    /// </summary>
    public (GraphicalSheet, PreValidationException) DuplicateFloorWithAssociatedAreaShapes()
    {
      Commands.DuplicateFloorPlanUsingAddShapeCommand cmd = new Commands.DuplicateFloorPlanUsingAddShapeCommand(this);
      cmd.Execute();
      return (cmd.ClonedGraphicalSheet, cmd.Error);
    }

    internal (GraphicalSheet, PreValidationException) DuplicateFloorWithAssociatedAreaShapesInternal()
    {
      // The whole duplication runs inside the disable block, which the using statement disposes on
      // every return path below.
      using (AutoSaveManager.Instance.DisableBlock())
      {
        Area areaToDuplicate = this.AssociatedDomainObject;
        // When the sheet has no associated area, or its floor's parent is not an Area, nothing is
        // created and (null, null) is returned.
        if (areaToDuplicate != null)
        {
          Area parentArea = ParentFloor?.BelridorParent as Area;
          if (parentArea != null)
          {
            // The new floor is created under the same parent area as this sheet's floor.
            Area newFloor = parentArea.AddNewFloorInternal();
            string name = areaToDuplicate.GetDuplicateSheetName(newFloor);

            // IndexOf yields -1 when the duplicated area is not in the new floor's list, giving
            // index 0, so the cloned area then goes first.
            int index = newFloor.ObservableAreas.IndexOf(areaToDuplicate) + 1;
            GraphicalSheet clonedGraphicalSheet = null;
            try
            {
              // The cloned area's name is derived from the duplicate sheet name and made unique
              // within the new floor's list.
              Area clonedArea = newFloor.AddNewArea(index, newFloor.GetNextAvailableNameInList(ObjectType.Area, name));

              Project project = Project.Fetch();

              // The new sheet gets a unique name based on the cloned area and reuses this sheet's
              // DrawingData; floor height and canvas transform are then set. The sheet is moved
              // relative to this one, and every floor-plan image is pasted into it.
              clonedGraphicalSheet = project.AddNewGraphicalSheet(project.GetNextAvailableNameInList(ObjectType.GraphicalSheet, clonedArea.Name), clonedArea, this.DrawingData);
              clonedGraphicalSheet.FloorHeight = floorSetting.Height;
              clonedGraphicalSheet.CanvasTransformMatrix = this.CanvasTransformMatrix;
              project.MoveGraphicalSheet(clonedGraphicalSheet, this, false);
              this.ChildFloorPlanImages.PasteAllIn(clonedGraphicalSheet);
            }
            catch (PreValidationException error)
            {
              // Rollback for a failed setup: the sheet, if it was already created, and the new
              // floor are deleted, and the error is returned with no sheet.
              clonedGraphicalSheet?.Delete();
              newFloor?.Delete();
              return (null, error);
            }
            // Area outlines are copied one by one; a rejected outline is skipped without stopping
            // the loop, and only the fact that something failed is kept.
            bool chilErrorFound = false;
            foreach (GraphicalArea area in ChildGraphicalObjects.OfType<GraphicalArea>())
            {
              try
              {
                // Each outline shape on the new sheet is tied to the same Area domain object as
                // the original outline.
                clonedGraphicalSheet.AddNewGraphicalObject(GraphicalItemType.Area, area.AssociatedDomainObject, area.DrawingData.Clone());
              }
              catch (PreValidationException)
              {
                if (!chilErrorFound)
                {
                  chilErrorFound = true;
                }
              }
            }
            // Example: of three outlines, one is rejected; the clone is returned with two outlines
            // plus one disallowed-switch-leg-combination error. With no rejection the error part
            // is null.
            return chilErrorFound ? (clonedGraphicalSheet, new PreValidationException(I18NStringKey.D80G_MsgDisallowedSwitchLegCombination)) : (clonedGraphicalSheet, null);
          }
        }
        return (null, null);
      }
    }

    internal FloorPlanImage AddNewFloorPlanImage(string path, int pageNumber, double pixelPerInch)
    {
      Commands.AddNewFloorPlanImageCommand command = new Commands.AddNewFloorPlanImageCommand(this, path, pageNumber, pixelPerInch);
      command.Execute();
      // The image returned is the last entry of ChildFloorPlanImages after the command has run.
      return ChildFloorPlanImages[ChildFloorPlanImages.Count - 1];
    }

    public void MoveGraphicalShapes(Commands.MoveGraphicalShapesCommandParameter moveGraphicalShapesCommandParameter)
    {
      // Public entry point; the reparenting itself is done by MoveGraphicalShapesInternal.
      Commands.MoveGraphicalShapesCommand cmd = new Commands.MoveGraphicalShapesCommand(this, moveGraphicalShapesCommandParameter);
      cmd.Execute();
    }

    internal void MoveGraphicalShapesInternal(Commands.MoveGraphicalShapesCommandParameter moveGraphicalShapesCommandParameter)
    {
      // Each affected area's parameter holds either an Area itself or a GraphicalArea; any other
      // type fails the cast below with InvalidCastException.
      foreach (var graphicalObjectParameter in moveGraphicalShapesCommandParameter.GetAllAffectedAreas())
      {
        Area parentArea = graphicalObjectParameter.GraphicalDomainObject as Area;
        if (parentArea == null)
        {
          parentArea = ((GraphicalArea)graphicalObjectParameter.GraphicalDomainObject).AssociatedDomainObject;
        }
        // The children are moved into the area before the area's own shape receives its new
        // drawing data.
        MoveGraphicalObjectsInArea(parentArea, moveGraphicalShapesCommandParameter);
        UpdateDrawingData(graphicalObjectParameter);
      }
    }

    private void MoveGraphicalObjectsInArea(Area parentArea, Commands.MoveGraphicalShapesCommandParameter moveParameter)
    {
      // Only the parameters for shapes moving into this particular area are handled here.
      IEnumerable<Commands.GraphicalDomainObjectParameter> graphicalParameters = moveParameter.GetChildObjectsParamToMoveIn(parentArea);

      List<Link> areaRestrictedLinks = new List<Link>();
      /*
       * Sorting the GraphicalDomainObjectParameters based on assigned zone name for GraphicalFixtureAssignment and GraphicalSwitchLegGroup
       * This is required to derive TLI, NQI based on existing load names in the Zone
       * For other GraphicalDomainObject objects, sorting based on their names
      */
      graphicalParameters = graphicalParameters.OrderBy(g =>
      {
        // The sort key is a zone name where the shape's load has a zone, or the shape's own name
        // otherwise.
        GraphicalDomainObjectBase gr = (GraphicalDomainObjectBase)g.GraphicalDomainObject;
        string name = null;
        if (gr.GraphicalItemType == GraphicalItemType.FixtureAssignment)
        {
          // For a fixture assignment, the zone is read from the IZonable parent of its domain
          // object, and a missing zone gives a null key.
          var assignedEntity = ((IZonable)((GraphicalFixtureAssignment)gr).AssociatedDomainObject.BelridorParent);
          name = assignedEntity.AssociatedZone == null ? null : assignedEntity.AssociatedZone.Name;
        }
        else if (gr.GraphicalItemType == GraphicalItemType.SwitchLegGroup)  //Switchleggroup can have more than 1 association in case of LQM
        {
          // Zone names are joined without separator; zones "A" and "B" give the key "AB".
          name = String.Join(string.Empty, ((GraphicalSwitchLegGroup)gr).AssociatedZones.Select(selectedZone => selectedZone.Name));
        }
        else if (gr.GraphicalItemType == GraphicalItemType.SmartLamp)
        {
          var zone = ((GraphicalSmartLamp)gr).AssociatedDomainObject.Emitter.AssociatedZone;
          if (zone != null)
          {
            name = zone.Name;
          }
        }
        // The key selector also gathers room-restricted and lighting-scenario-apply links as a
        // side effect; this happens only when the sorted sequence is enumerated.
        areaRestrictedLinks.AddRange(gr.GetLinksAssignedTo().Where(link => link.LinkInfo.LinkType.IsMyRoomLink() || link.LinkInfo.LinkType == LinkType.LightingScenarioApplyAction));  // Update the list when new restricted links come

        if(name == null)
        {
          return gr.Name;
        }
        return name;
      },
      new AlphaNumericStringComparer());
      // ToList runs the sort and the link gathering before any domain object is moved; shapes are
      // then handled in sorted order.
      graphicalParameters.ToList().ForEach(graphicalParameter =>
      {
        switch (((GraphicalDomainObjectBase)graphicalParameter.GraphicalDomainObject).GraphicalItemType)
        {
          case GraphicalItemType.Enclosure:
            parentArea.MoveChildInternal(((GraphicalEnclosure)graphicalParameter.GraphicalDomainObject).AssociatedDomainObject, true);
            break;

          case GraphicalItemType.ControlStation:
            ControlStation controlStation = ((GraphicalControlStation)graphicalParameter.GraphicalDomainObject).AssociatedDomainObject;

            // The receptacle loads and auto-assigned zones are moved before the station itself is
            // reparented.
            MoveAssociatedReceptacleLoad(parentArea, controlStation, graphicalParameters);
            MoveAutoAssignedZones(parentArea, controlStation);

            parentArea.MoveChildInternal(controlStation, true);
            break;

          case GraphicalItemType.Sensor:
            SensorBase sensor = ((GraphicalSensor)graphicalParameter.GraphicalDomainObject).AssociatedDomainObject;
            parentArea.MoveChildInternal(sensor, true);
            break;

          case GraphicalItemType.FixtureAssignment:
            GraphicalFixtureAssignment graphicalFixtureAssignment = (GraphicalFixtureAssignment)graphicalParameter.GraphicalDomainObject;
            var assignedEntityofFixtureassignment = ((graphicalFixtureAssignment.AssociatedDomainObject.BelridorParent as IZonable));
            Zone z = assignedEntityofFixtureassignment.AssociatedZone;
            // The whole zone moves only when every shape of its emitters and switch legs is in
            // this move; otherwise just this assignment's load is moved.
            if (assignedEntityofFixtureassignment.AssociatedZone != null && CanMoveCompleteZone(z, graphicalParameters))
            {
              MoveZone(parentArea, z);
              parentArea.ZoneLoadsWithSameFixtureInternal(z);
            }
            else
            {
              MoveGraphicalFixtureAssignment(parentArea, graphicalFixtureAssignment);
            }
            break;

          case GraphicalItemType.SwitchLegGroup:
            GraphicalSwitchLegGroup graphicalSwitchLegGroup = (GraphicalSwitchLegGroup)graphicalParameter.GraphicalDomainObject;

            var assignedZones = graphicalSwitchLegGroup.AssociatedZones.ToList();
            // Only zones parented outside this area are candidates, and deleted zones are skipped;
            // the group itself is moved afterwards in any case.
            var assignedZonesWhichAreNotInThisArean = assignedZones.Where(associatedZone => associatedZone != null && !(associatedZone.BelridorParent == parentArea));
            foreach (Zone zone in assignedZonesWhichAreNotInThisArean)
            {
              if (!(zone.IsDeleted) && CanMoveCompleteZone(zone, graphicalParameters))
              {
                MoveZone(parentArea, zone);
              }
            }

            MoveGraphicalSwitchLegGroup(parentArea, graphicalSwitchLegGroup);
            break;

          case GraphicalItemType.ShadeSwitchLeg:
            // The cast to ShadeZone throws if the leg's zone is another kind. A leg already in
            // this area changes nothing; otherwise the whole shade group moves if every shape of
            // its switch legs is moving, else only this zone.
            ShadeZone associatedShadeZone = (ShadeZone)(((GraphicalShadeSwitchLeg)graphicalParameter.GraphicalDomainObject).AssociatedDomainObject.AssociatedZone);
            ShadeGroup shadeGroup = associatedShadeZone.ShadeGroupAssignedTo;
            if (associatedShadeZone.BelridorParent != parentArea)
            {
              if (CanMoveCompleteShadeGroup(shadeGroup, graphicalParameters))
              {
                parentArea.MoveChildInternal(shadeGroup, true);
              }
              else
              {
                parentArea.MoveShadeInternal(associatedShadeZone, true);
              }
            }
            break;

          case GraphicalItemType.SmartLamp:
            GraphicalSmartLamp graphicalSmartLamp = (GraphicalSmartLamp)graphicalParameter.GraphicalDomainObject;
            var associatedZone = graphicalSmartLamp.AssociatedDomainObject.Emitter.AssociatedZone;
            // Same whole-zone rule as fixture assignments, with the zone taken from the lamp's
            // emitter.
            if (associatedZone != null && CanMoveCompleteZone(associatedZone, graphicalParameters))
            {
              MoveZone(parentArea, associatedZone);
              parentArea.ZoneLoadsWithSameFixtureInternal(associatedZone);
            }
            else
            {
              MoveGraphicalSmartLamp(parentArea, graphicalSmartLamp);
            }
            break;
        }
        // New drawing data is applied after the domain move, once for each shape.
        UpdateDrawingData(graphicalParameter);
      });
      // The listed area item types are revalidated only when at least one restricted link was
      // found among the moved shapes.
      if(areaRestrictedLinks.Any())
      {
        parentArea.ValidateAreaItemType(true, AreaItemType.GuestPresenceDetection, AreaItemType.GPDPropertyManagement, AreaItemType.GPDDayNightWelcomScene, AreaItemType.HotSOSIntegration); //areaitem types affected by linking future update with this area type 
      }
    }

    private void MoveAssociatedReceptacleLoad(Area parentArea, ControlStation controlStation, IEnumerable<Commands.GraphicalDomainObjectParameter> graphicalParameters)
    {
      // Only receptacle devices are considered, and of those only the ones with a switch leg.
      IEnumerable<ReceptacleControlStationDevice> ccsomds = controlStation.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>();

      if (ccsomds.Any())
      {
        IEnumerable<SwitchLeg> swlsLinkedInCCSOMD = ccsomds.Select(ccsomd => ccsomd.AssociatedSwitchLeg).Where(swl => swl != null).ToList();

        // Switch legs are grouped by zone; two legs in zone A and one in zone B give two groups,
        // each decided separately.
        foreach (IGrouping<Zone, SwitchLeg> groupOfSwitchLegsByAssociatedZone in swlsLinkedInCCSOMD.GroupBy(sl => sl.AssociatedZone))
        {
          // If every shape of the zone moves, the zone goes along; otherwise a new zone is created
          // in this area and only these switch legs are assigned to it.
          if (CanMoveCompleteZone(groupOfSwitchLegsByAssociatedZone.Key, graphicalParameters))
          {
            parentArea.MoveChildInternal(groupOfSwitchLegsByAssociatedZone.Key);
          }
          else
          {
            Zone zone = parentArea.AddNewZone();
            groupOfSwitchLegsByAssociatedZone.ForEach(sl => zone.AssignZonable(sl));
          }
        }
      }
    }
    private void MoveAutoAssignedZones(Area parentArea, ControlStation controlStation)
    {
      // Does nothing for product types without auto-assignment support.
      if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
      {
        var shades = controlStation.GetControlStationDevices().SelectMany(csd => csd.GetZoneControlUIs());
        foreach (ZoneControlUI zcs in shades)
        {
          // Only assigned zones that are not remote are pulled into the area with the station.
          if (zcs.AssignedZone != null && !zcs.IsRemoteZone)
          {
            parentArea.MoveChildInternal(zcs.AssignedZone, true);
          }
        }
      }
    }

    private bool CanMoveCompleteZone(Zone zone, IEnumerable<Commands.GraphicalDomainObjectParameter> graphicalParameters)
    {
      // The shapes of every emitter and switch leg in the zone are collected; other zonable kinds
      // add none.
      var zonables = zone.GetAssignedZonables();
      var graphicalObjectListAssociatedToFixtureAssignmentOrSwitchLegGroup = new List<GraphicalDomainObjectBase>();
      foreach (var zonable in zonables)
      {
        if (zonable is Emitter)
        {
          graphicalObjectListAssociatedToFixtureAssignmentOrSwitchLegGroup.AddRange(((Emitter)zonable).GetAssignedGraphicalObjects());
        }
        else if (zonable is SwitchLeg)
        {
          graphicalObjectListAssociatedToFixtureAssignmentOrSwitchLegGroup.AddRange(((SwitchLeg)zonable).GetAssignedGraphicalObjects());
        }
      }

      // True only if each distinct shape is among the moving parameters; a zone with no shapes
      // gives true. Example: a zone drawn by shapes S1 and S2 with only S1 moving gives false.
      return graphicalObjectListAssociatedToFixtureAssignmentOrSwitchLegGroup.Distinct().All(go => graphicalParameters.Any(gP => gP.GraphicalDomainObject == go));
    }

    private bool CanMoveCompleteShadeGroup(ShadeGroup shadeGroup, IEnumerable<Commands.GraphicalDomainObjectParameter> graphicalParameters)
    {
      // Same test over every switch-leg shape of every zone in the shade group; repeated shapes do
      // not change the result of All.
      var shadeZones = shadeGroup.GetAssignedZones();
      var switchlegs = shadeZones.SelectMany(z => z.GetAssignedSwitchLegs());
      var graphicalObjectList = switchlegs.SelectMany(swl => swl.AssignedGraphicalObjectReadOnlyCollection);
      return graphicalObjectList.All(go => graphicalParameters.Any(gP => gP.GraphicalDomainObject == go));
    }

    private void MoveGraphicalSmartLamp(Area parentArea, GraphicalSmartLamp graphicalSmartLamp)
    {
      SmartLamp smartLamp = graphicalSmartLamp.AssociatedDomainObject;
      Zone zone = smartLamp.Emitter.AssociatedZone;
      // A lamp whose zone is already in this area, or an unzoned lamp already in this area, is
      // left where it is.
      if ((zone != null) ? zone.BelridorParent != parentArea : smartLamp.BelridorParent != parentArea)
      {
        parentArea.MoveChildInternal(smartLamp, true);
        parentArea.ZoneLoadsWithSameFixtureInternal(smartLamp);
      }
    }

    private void MoveGraphicalFixtureAssignment(Area parentArea, GraphicalFixtureAssignment graphicalFixtureAssignment)
    {
      // The fixture assignment's parent must implement IZonable, or the cast throws.
      var assignedEntityofFixtureassignment = ((IZonable)graphicalFixtureAssignment.AssociatedDomainObject.BelridorParent);
      MoveZonable(parentArea, assignedEntityofFixtureassignment);
    }

    private void MoveZonable(Area parentArea, IZonable zonable)
    {
      var z = zonable.AssociatedZone;
      // Where the item is compared depends on its zone: a zoned item in zone Z under room R counts
      // as moved-needed if R is not this area, while an unzoned item checks its own parent.
      if ((z != null) ? z.BelridorParent != parentArea : zonable.BelridorParent != parentArea)
      {
        parentArea.MoveChildInternal((DomainObjectBase)zonable, true);
        parentArea.ZoneLoadsWithSameFixtureInternal((ProjectDomainObjectBase)zonable);
      }
    }

    private void MoveGraphicalSwitchLegGroup(Area parentArea, GraphicalSwitchLegGroup graphicalSwitchLegGroup)
    {
      SwitchLegGroup switchLegGroup = graphicalSwitchLegGroup.AssociatedDomainObject;
      if (switchLegGroup.BelridorParent != parentArea)
      {
        // The group is reparented only when it belongs elsewhere, but
        // ZoneLoadsWithSameFixtureInternal runs for it in both cases.
        parentArea.MoveChildInternal(switchLegGroup, true);
      }
      parentArea.ZoneLoadsWithSameFixtureInternal(switchLegGroup);
    }

    private void MoveZone(Area parentArea, Zone zone)
    {
      // A zone already under this area is left alone, so the repeated calls above do not reparent
      // it twice.
      if (zone.BelridorParent != parentArea)
      {
        parentArea.MoveChildInternal(zone, true);
      }
    }

    private void UpdateDrawingData(Commands.GraphicalDomainObjectParameter graphicalObjectParameter)
    {
      // A null NewDrawingData leaves the shape's geometry unchanged; otherwise the value is set
      // through SetProperty by property name.
      if (graphicalObjectParameter.NewDrawingData != null)
      {
        graphicalObjectParameter.GraphicalDomainObject.SetProperty(nameof(DrawingData), graphicalObjectParameter.NewDrawingData);
      }
    }
  }
}
