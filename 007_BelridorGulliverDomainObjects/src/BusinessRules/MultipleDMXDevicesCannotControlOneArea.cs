/*
 * Blocks commands that would leave an area with zones controlled by more than one DMX control
 * station device. For each supported command type, ValidateRule works out the area that will
 * receive zones and the DMX device controlling the incoming zones. IsValidOperation then compares
 * that device with the controllers of the area's zones. Delete commands use the floor's warehouse
 * area as the receiving area. GetAssignedDMXInput finds the device from a set of graphical
 * objects. Other command types, and cases where the area or the device stays null, pass.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class MultipleDMXDevicesCannotControlOneArea: PreValidationBusinessRuleBase
    {

        #region Constructure

        /// <summary>
        /// Rejections from this rule carry the CommandCreationFailed error code.
        /// </summary>
        private MultipleDMXDevicesCannotControlOneArea(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CommandCreationFailed;
        }

        internal static MultipleDMXDevicesCannotControlOneArea Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MultipleDMXDevicesCannotControlOneArea(domainObjectType, commandType, errorMessageStringKey);
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Returning false rejects the command.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            Area targetArea = null;
            DMXControlStationDevice assignedDMXInput = null;
            if (command is AssignItemCommand)
            {
                // The target is cast to Zone without a check. The assignment passes when the
                // child's parent is not a DMX device or when PreValidateAllRules is false.
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                targetArea = ((Zone)target).BelridorParent as Area;
                assignedDMXInput = assignItemCommand.Child.BelridorParent as DMXControlStationDevice;
                return (assignedDMXInput == null || assignItemCommand.PreValidateAllRules == false || this.IsValidOperation(assignedDMXInput, targetArea));
            }
            else if (command is MoveChildCommand)
            {
                // A zone moved into an area brings its DMX controller with it; zones without one
                // leave both values null and pass.
                Zone childZone = (((MoveChildCommand)command).Child) as Zone;
                if (childZone != null && childZone.GetAssignedDMXChannelZoneControlUI() != null)
                {
                    targetArea = target as Area;
                    assignedDMXInput = childZone.GetAssignedDMXChannelZoneControlUI().BelridorParent as DMXControlStationDevice;
                }
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                Zone childZone = (((MoveGraphicalShapeCommand)command).Child) as Zone;
                if (childZone != null && childZone.GetAssignedDMXChannelZoneControlUI() != null)
                {
                    targetArea = target as Area;
                    assignedDMXInput = childZone.GetAssignedDMXChannelZoneControlUI().BelridorParent as DMXControlStationDevice;
                }
            }
            else if (command is DeleteGraphicalObjectAndAssociatedDomainObject)
            {
                // When the floor has a warehouse area, it is checked as the receiving area. Only
                // the first zone with a DMX controller in the deleted area supplies the device.
                GraphicalArea targetGarea = (GraphicalArea)target;
                GraphicalSheet floorPlan = targetGarea.DefaultParentFloor;
                if (floorPlan.IsWareHouseAreaExist == true)
                {
                    targetArea = floorPlan.GetWarehouseArea();
                    Zone assoZone = targetGarea.AssociatedDomainObject.GetZones().FirstOrDefault(z => z.GetAssignedDMXChannelZoneControlUI() != null);
                    assignedDMXInput = (assoZone != null) ? (DMXControlStationDevice)assoZone.GetAssignedDMXChannelZoneControlUI().BelridorParent : null;
                }
            }
            else if (command is DeleteAreaGraphicalObjectCommand)
            {
                GraphicalArea targetGarea = (GraphicalArea)target;
                GraphicalSheet floorPlan = targetGarea.DefaultParentFloor;
                // Here the device comes from the command's child objects rather than from the
                // area's zones.
                DeleteAreaGraphicalObjectCommand command1 = (DeleteAreaGraphicalObjectCommand)command;
                if (floorPlan.IsWareHouseAreaExist == true)
                {
                    targetArea = floorPlan.GetWarehouseArea();
                    assignedDMXInput = this.GetAssignedDMXInput(command1.ChildObjects);
                }
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                // A multi-shape move may touch several areas. Each area is checked against its own
                // incoming objects, and the first conflict rejects the whole command. An affected
                // item that is not an Area is cast to GraphicalArea to reach its domain area.
                MoveGraphicalShapesCommandParameter cp = ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;
                foreach (var affectedArea in cp.GetAllAffectedAreas())
                {
                    targetArea = affectedArea.GraphicalDomainObject as Area;
                    if (targetArea == null)
                    {
                        targetArea = ((GraphicalArea)affectedArea.GraphicalDomainObject).AssociatedDomainObject;
                    }
                    var childrens = cp.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(targetArea);
                    assignedDMXInput = this.GetAssignedDMXInput(childrens);
                    if (assignedDMXInput != null && targetArea != null && this.IsValidOperation(assignedDMXInput, targetArea) == false)
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (command is PasteAreaCommand)
            {
                PasteAreaCommand command1 = (PasteAreaCommand)command;
                // Only the first pasted object is considered, and only when it is a graphical
                // area. Its associated domain object is cast to Area without a check.
                GraphicalArea graphicalArea = command1.PasteParameter.ObjectsToPaste.Select(pasteParameter => pasteParameter.GraphicalObjectToPaste).FirstOrDefault() as GraphicalArea;
                if (graphicalArea != null)
                {
                    var childrens = command1.ObjectsToMoveInArea.OfType<GraphicalDomainObjectBase>();
                    assignedDMXInput = this.GetAssignedDMXInput(childrens);
                    if (assignedDMXInput != null && this.IsValidOperation(assignedDMXInput, (Area)graphicalArea.GetAssociatedDomainObject()) == false)
                    {
                        return false;
                    }           
                }
                return true;
            }
            if (assignedDMXInput != null && targetArea != null)
                return this.IsValidOperation(assignedDMXInput, targetArea);
            else
                return true;
          
        }

        /// <summary>
        /// Returns false if any zone in the area has DMX control from a device other than the
        /// incoming one. Zones without DMX control, or controlled by the same device, pass, and an
        /// area with no zones passes.
        /// </summary>
        private bool IsValidOperation(DMXControlStationDevice assignedDMXInput, Area targetArea)
        {
            foreach (Zone zone in targetArea.GetZones())
            {
                DMXChannelZoneControlUI dmxChannelZoneControlUI = zone.GetAssignedDMXChannelZoneControlUI();
                if (dmxChannelZoneControlUI != null && (DMXControlStationDevice)dmxChannelZoneControlUI.BelridorParent != assignedDMXInput)
                {
                    //Return here, since allow us to assign only one DMX input in an area.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Collects the zones behind the given fixture assignments and switch-leg groups, dropping
        /// nulls and duplicates. A zone is kept only if every switch leg or group assigned to it
        /// has its default graphical object in the given set, so it counts only when it moves as a
        /// whole. Returns the device of the first kept zone with DMX control, or null if there is
        /// none.
        /// </summary>
        private DMXControlStationDevice GetAssignedDMXInput(IEnumerable<GraphicalDomainObjectBase> graphicalObjects)
        {
            List<Zone> zones = new List<Zone>();
            zones.AddRange(graphicalObjects.OfType<GraphicalFixtureAssignment>().Select(fa => ((IZonable)fa.AssociatedDomainObject.BelridorParent).AssociatedZone).Distinct());
            zones.AddRange(graphicalObjects.OfType<GraphicalSwitchLegGroup>().SelectMany(swlg => swlg.AssociatedDomainObject.GetAssociatedSwitchLegs().Select(swl => swl.AssociatedZone).Distinct()));
            Zone z = zones.Distinct().Where(z1 => z1 != null).ToList().Where(z2 => z2.GetAssignedSwitchLegsAndSwitchLegGroups().All(swl => graphicalObjects.Contains(swl.DefaultAssignedGraphicalObject))).ToList().FirstOrDefault(z3 => z3.GetAssignedDMXChannelZoneControlUI() != null);
            if (z == null)
            {
                return null;
            }
            else
            {
                return (DMXControlStationDevice)z.GetAssignedDMXChannelZoneControlUI().BelridorParent;
            }
        }
        #endregion
    }
}
