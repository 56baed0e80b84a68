/*
 * Keeps an area from holding both devices for which IsMyRoomExclusiveDevice holds and devices that
 * are not IsMyRoomLinkCompatibleDevice. The check covers every command that can bring a device
 * into an area: adding a child or graphical object, adding a control station from a template,
 * replacing a canvas item, pasting, moving a child and moving graphical shapes. Each branch finds
 * the destination area and the model infos involved, then routes them to IsValid, IsReplaceValid
 * or IsMoveOrPasteValid. Multi-shape moves are judged inline by rebuilding each affected area's
 * stations and enclosures as they will be after the move. Warehouse areas and Floor pastes are
 * exempt.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

using System;
using System.Collections.Generic;
using System.Linq;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates that an Area cannot have both MyRoom devices and non-MyRoom devices
    /// </summary>
    internal class AreaCannotHaveBothMyRoomAndNonMyRoomDevices : PreValidationBusinessRuleBase
    {
        private AreaCannotHaveBothMyRoomAndNonMyRoomDevices(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
           :
           base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.AreaCannotHaveBothMyRoomAndNonMyRoomDevices;
        }

        internal static AreaCannotHaveBothMyRoomAndNonMyRoomDevices Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // The factory takes the command type first but the constructor takes it second; the
            // swap here restores the constructor's order.
            AreaCannotHaveBothMyRoomAndNonMyRoomDevices concreteModelConstraint = new AreaCannotHaveBothMyRoomAndNonMyRoomDevices(domainObjectType, commandType, errorMessageStringKey);
            return concreteModelConstraint;
        }

        /// <summary>
        /// Validation logic
        /// </summary>
        /// <param name="command">command that is being validated</param>
        /// <param name="target">target object</param>
        /// <returns> validation passed - true - otherwise false</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            //The rule does not apply to Quantum Resi or RadioRA 3
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                return true;
            }

            // The add, paste and move branches treat the command target as the destination area;
            // the graphical, control-station and replace branches take it from the command's
            // ParentObject instead.
            Area area = target as Area;


            if (command is AddNewAreaChildCommand)
            {               
                var modelInfo = ((AddNewAreaChildCommand)command).ModelInfo;
                return IsValid(area, modelInfo);
            }

            if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)
            {
                var cmd = command as AddNewGraphicalObjectAndAssociatedDomainObjectCommand;
                area = cmd.ParentObject as Area;
                // Adding an Area carries no device model, so only other child types are checked.
                if (cmd.ChildObjectType != ObjectType.Area)
                {
                    var modelInfo = ((AddNewGraphicalObjectAndAssociatedDomainObjectCommand)command).ModelInfo;
                    return IsValid(area, modelInfo);
                } 
                return true;
            }
            if (command is AddNewGraphicalControlStationCommand)
            {
                DeviceTemplateReadOnly addedTemplate = ((AddNewGraphicalControlStationCommand)command).Template;
                area = ((AddNewGraphicalControlStationCommand)command).ParentObject as Area;
                // With no template or no parent area, this branch falls through to the final
                // return true.
                if (addedTemplate != null && area != null)
                {
                    return IsValid(area, addedTemplate.ModelInfo);
                }
            }
            else if (command is ReplaceCanvasChildItemCommand)
            {
                var cmd = command as ReplaceCanvasChildItemCommand;
                var replacedDomainObject = cmd.DomainObjectToBeReplaced;

                // The object being replaced is passed along so that its own devices are ignored
                // when the area is scanned.
                return IsReplaceValid(cmd.ParentObject as Area, cmd.Template.ModelInfo, replacedDomainObject);
            }
            else if (command is PasteCommand)
            {
                var child = ((PasteCommand)command).Source as ProjectDomainObjectBase;
                // A paste is checked like a move, but without the area-restricted link test, which
                // applies only when isChildMoving is true.
                return IsMoveOrPasteValid(area, child);
            }
            else if (command is MoveChildCommand)
            {
                var child = ((MoveChildCommand)command).Child as ProjectDomainObjectBase;
                return IsMoveOrPasteValid(area, child, true);
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                var child = ((MoveGraphicalShapeCommand)command).Child;
                return IsMoveOrPasteValid(area, ((MoveGraphicalShapeCommand)command).Child as ProjectDomainObjectBase, true);
            }          
            else if (command is MoveGraphicalShapesCommand)
            {
                // Several shapes can move at once into several areas, so each affected area is
                // judged on its contents after the whole move.
                MoveGraphicalShapesCommandParameter param = ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;
                // get all objects to be moved.
                List<GraphicalDomainObjectBase> movedObjects = param.GetAllChildObjectsToMove().Where(obj => obj is GraphicalControlStation || obj is GraphicalEnclosure).ToList();
                // These are the stations and enclosures leaving their current areas; they are
                // removed from every area's set before incoming objects are added.
                var asctDomainObjetsToBeMoved = (from gObj in movedObjects
                                                 select ((IGraphicalDomainObject)gObj).GetAssociatedDomainObject()).ToList();
                foreach (GraphicalDomainObjectParameter areaDomain in param.GetAllAffectedAreas())
                {
                    if (areaDomain.GraphicalDomainObject is GraphicalArea)
                    {

                        Area area1 = ((GraphicalArea)areaDomain.GraphicalDomainObject).AssociatedDomainObject;
                        // get all control stations and enclosures of the area.
                        List<ControlStation> allCsInArea = area1.GetAllControlStations().ToList();
                        List<Enclosure> allEInArea = area1.GetAllEnclosures().ToList();
                        // get objects to move to this area.
                        var childObjectsToMove = from graphicalDomainObject in param.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(area1)
                                                 select ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedDomainObject();

                        if (childObjectsToMove.Count() > 0)
                        {
                            // The flag starts true if any incoming object is assigned a link with
                            // AreaRestrictions above zero; such a link counts the same as an
                            // exclusive device.
                            bool containsUnsupportedDevice = childObjectsToMove.Any(domainObject => domainObject.GetLinksAssignedTo().Any(link => link.AreaRestrictions > 0));
                            bool containsUnsupportedMyRoomDevice = false;

                            // The area fails once both flags are set, meaning at least one
                            // exclusive device or restricted link and at least one device that is
                            // not link compatible. Example: a remaining station holding an
                            // exclusive device plus an incoming station with a non-compatible
                            // device sets both flags and fails.
                            foreach (ControlStation cs in allCsInArea.Except(asctDomainObjetsToBeMoved.OfType<ControlStation>()).Union(childObjectsToMove.OfType<ControlStation>()).ToList())
                            {
                                foreach (ControlStationDevice csd in cs.ObservableControlStationDevices)
                                {
                                    if (!containsUnsupportedDevice && csd.ModelInfo.IsMyRoomExclusiveDevice())
                                    {
                                        containsUnsupportedDevice = true;
                                    }

                                    if (!containsUnsupportedMyRoomDevice && !csd.ModelInfo.IsMyRoomLinkCompatibleDevice())
                                    {
                                        containsUnsupportedMyRoomDevice = true;
                                    }

                                    if (containsUnsupportedDevice && containsUnsupportedMyRoomDevice)
                                    {
                                        return false;
                                    }
                                }
                            }

                            // The flags carry over from the station loop, so a mix split between a
                            // station and an enclosure is also caught. An enclosure's own
                            // ModelInfo counts toward the compatibility flag, and the combined
                            // test runs once per enclosure, after its devices are scanned.
                            foreach (Enclosure enc in allEInArea.Except(asctDomainObjetsToBeMoved.OfType<Enclosure>()).Union(childObjectsToMove.OfType<Enclosure>()).ToList())
                            {
                                if(!containsUnsupportedMyRoomDevice && !enc.ModelInfo.IsMyRoomLinkCompatibleDevice())
                                {
                                    containsUnsupportedMyRoomDevice = true;
                                }
                                foreach (EnclosureDevice ed in enc.ObservableEnclosureDevices)
                                {
                                    if (!containsUnsupportedDevice && ed.ModelInfo.IsMyRoomExclusiveDevice())
                                    {
                                        containsUnsupportedDevice = true;
                                    }

                                    if (!containsUnsupportedMyRoomDevice && !ed.ModelInfo.IsMyRoomLinkCompatibleDevice())
                                    {
                                        containsUnsupportedMyRoomDevice = true;
                                    }
                                }

                                if (containsUnsupportedDevice && containsUnsupportedMyRoomDevice)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            // Commands not handled above pass, as does the control-station branch when it has no
            // template or no area.
            return true;
        }

        /// <summary>
        /// Decides whether one model may join an area. A non-empty, non-warehouse area with
        /// IsMyRoomArea accepts only link-compatible models. Any other non-empty area refuses an
        /// exclusive model if it already holds a non-compatible device. Empty and warehouse areas
        /// accept anything.
        /// </summary>
        private bool IsValid(Area area, ModelInfo newChildModelInfo)
        {
            IDictionary<object, object> options = ClipboardContext.Instance.Options;
            // While a paste with the Floor option is in progress, every model is accepted.
            bool isFloorPasting = ClipboardContext.Instance.IsPasteInProgress && options.ContainsKey(PasteTypes.Floor);
            if (isFloorPasting)
            {
                return true;
            }

            if (!area.IsWarehouseArea && area.GetAllDevices().Count > 0)
            {
                if (area.IsMyRoomArea)
                {
                    return newChildModelInfo.IsMyRoomLinkCompatibleDevice();
                }
                else if (newChildModelInfo.IsMyRoomExclusiveDevice() && AreaHasNonMyRoomDevices(area))
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsMoveOrPasteValid(Area area, ProjectDomainObjectBase child, bool isChildMoving = false)
        {
            Area currentArea = null;
            // The child's current area is its nearest Area ancestor; with none, with the same area
            // as destination, or with a warehouse destination, nothing is checked.
            var parent = child.GetAncestorObject(ObjectType.Area);
            if (parent != null)
            {
                currentArea = parent as Area;
            }

            if (!area.IsWarehouseArea && currentArea != null && !currentArea.Equals(area))
            {
                /// If the objects are being moved to a new area check for the control stations with link as exception behaviors.
                if (isChildMoving)
                {
                    // A moving object with a link whose AreaRestrictions is above zero cannot
                    // enter an area holding any non-compatible device; CanHaveLinks first rules
                    // out the types this link test skips.
                    if (CanHaveLinks(child) && child.GetLinksAssignedTo().Any(link => link.AreaRestrictions > 0) && AreaHasNonMyRoomDevices(area))
                    {
                        return false;
                    }
                }

                if (child is ControlStation)
                {
                    // A station passes only if each of its devices would pass IsValid when added
                    // alone.
                    foreach (ControlStationDevice csd in ((ControlStation)child).ObservableControlStationDevices)
                    {
                        if (!IsValid(area, csd.ModelInfo))
                        {
                            return false;
                        }
                    }
                }
                else if (child is Enclosure)
                {
                    Enclosure enclosure = child as Enclosure;
                    // An enclosure is checked through its own ModelInfo as well as each of its
                    // devices.
                    if (!IsValid(area, enclosure.ModelInfo))
                    {
                        return false;
                    }
                    foreach (EnclosureDevice csd in enclosure.ObservableEnclosureDevices)
                    {
                        if (!IsValid(area, csd.ModelInfo))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private bool CanHaveLinks(ProjectDomainObjectBase child)
        {
            // Areas, doors, daylighting regions, partition walls, line items and processor systems
            // are left out of the link test in IsMoveOrPasteValid.
            return !(child is Area) && !(child is Door) && !(child is DaylightingRegion) && !(child is PartitionWall) && !(child is LineItem) && !(child is ProcessorSystem);
        }

        /// <summary>
        /// Scans every device of the area except those whose BelridorParent is the object being
        /// replaced. A new model that is not link compatible fails if any remaining device is
        /// exclusive, and a new exclusive model fails if any remaining device is not link
        /// compatible. A model that is compatible but not exclusive always passes, as does any
        /// warehouse area.
        /// </summary>
        private bool IsReplaceValid(Area area, ModelInfo newModelInfo, ProjectDomainObjectBase oldDomainObject)
        {
            if (!area.IsWarehouseArea)
            {
                /// If MyRoom device is being replaced by Non-MyRoom device then Area should not have MyRoom devices
                if (!newModelInfo.IsMyRoomLinkCompatibleDevice())
                {
                    foreach (DomainDeviceBase d in area.GetAllDevices())
                    {
                        if (!d.BelridorParent.Equals(oldDomainObject) && d.ModelInfo.IsMyRoomExclusiveDevice())
                        {
                            return false;
                        }
                    }
                }
                else if (newModelInfo.IsMyRoomExclusiveDevice())
                {
                    foreach (DomainDeviceBase d in area.GetAllDevices())
                    {
                        if (!d.BelridorParent.Equals(oldDomainObject) && !d.ModelInfo.IsMyRoomLinkCompatibleDevice())
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private bool AreaHasNonMyRoomDevices(Area area)
        {
            // Any over no devices is false, so an empty area never counts as holding
            // non-compatible devices.
            return area.GetAllDevices().Any(device => !device.ModelInfo.IsMyRoomLinkCompatibleDevice());
        }

    }
}
