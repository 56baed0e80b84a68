/*
 * Checks a pending edit against a cap of 15 slider keypad devices per area and returns false to
 * block it. ValidateRule switches on the command type and does two things along the way: it works
 * out which area the edit lands in, and it finds the object that is being added, moved or pasted.
 * Some command branches decide the answer on the spot. Move and paste commands instead set a
 * pending child, which one shared check at the end tests against the resolved area. The private
 * helpers count slider devices in an area. Each call starts fresh and keeps no state of its own.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MaxNumberOfQSSliderInArea : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The limit is inclusive, so an area may hold exactly 15 slider devices but never 16.
        /// </summary>
        private const int MaxQSSliderInArea = 15;

        /// <summary>
        /// The constructor takes the domain object type first and hands the two types to the base
        /// in the opposite order, command type first. It also tags this rule's error code.
        /// </summary>
        private MaxNumberOfQSSliderInArea(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxNumberOfQSSliderInAreaRule;
        }

        /// <summary>
        /// Create takes the command type first, the same order the base constructor uses, and
        /// reorders the arguments to match the private constructor.
        /// </summary>
        public static MaxNumberOfQSSliderInArea Create(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfQSSliderInArea(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Starts with canAdd true, so a command type that matches no branch, or a branch that
        /// finds no slider, lets the edit through. When childToMove is left null, the shared check
        /// below is skipped.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            Area area = target as Area;
            DomainObjectBase childToMove = null;
            bool isMoveCommand = false;
            bool canAdd = true;

            if (command is AddNewAreaChildCommand)
            {
                AddNewAreaChildCommand addNewAreaChildCommand = (AddNewAreaChildCommand)command;

                // Adding a plain child only counts when its model is a slider.
                if (CannotAddAnotherQSSlider(area, addNewAreaChildCommand.ModelInfo))
                {
                    canAdd = false;
                }
            }
            else if (command is AddNewGraphicalControlStationCommand)
            {
                // Here the area comes from the command's parent object rather than the target. A
                // parent that is not an Area skips the check.
                area = ((AddNewGraphicalControlStationCommand)command).ParentObject as Area;

                if (area != null && CannotAddAnotherQSSlider(area, ((AddNewGraphicalControlStationCommand)command).Template.ModelInfo))
                {
                    canAdd = false;
                }
            }
            else if (command is MoveChildCommand)
            {
                // Moves only record the child here; the shared check below decides once the target
                // area is known.
                childToMove = ((MoveChildCommand)command).Child;
                isMoveCommand = true;
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                childToMove = ((MoveGraphicalShapeCommand)command).Child;
                isMoveCommand = true;
            }
            else if (command is PasteCommand)
            {
                PasteCommand pasteCommand = (PasteCommand)command;
                // The pasted source goes through the shared check. When pasting onto a control
                // station, the area is that station's parent. When pasting onto a sheet, the area
                // is the source's parent.
                childToMove = pasteCommand.Source;

                if (target is ControlStation)
                {
                    area = ((ControlStation)target).BelridorParent as Area;
                }
                else if (target is GraphicalSheet)
                {
                    area = pasteCommand.SourceParent as Area;
                }
            }
            else if (command is DeleteGraphicalObjectAndAssociatedDomainObject && target is GraphicalArea)
            {
                GraphicalArea graphicalArea = (target as GraphicalArea);

                area = graphicalArea.AssociatedDomainObject;

                // Deleting a graphical area on a sheet with no warehouse area always passes. With
                // a warehouse area, the slider devices of the deleted area and of the warehouse
                // area must together fit within 15. For example, 9 and 7 give 16, which blocks the
                // delete.
                var deletedFloor = graphicalArea.BelridorParent as GraphicalSheet;

                if (deletedFloor.IsWareHouseAreaExist)
                {
                    var warehouseArea = deletedFloor.GetWarehouseArea();
                    canAdd = (GetQSSlidersDeviceCount(area) + GetQSSlidersDeviceCount(warehouseArea)) <= MaxQSSliderInArea;
                }
                else
                {
                    return true;
                }
            }
            else if (command is DeleteAreaGraphicalObjectCommand && target is GraphicalArea)
            {
                var deletedFloor = (target as GraphicalArea).DefaultParentFloor;

                if (deletedFloor.IsWareHouseAreaExist)
                {
                    // This branch counts the slider devices held by the control stations of the
                    // deleted area. It then adds that number to the warehouse area's device count.
                    var allQSSliders = (((DeleteAreaGraphicalObjectCommand)command).ChildObjects).OfType<GraphicalControlStation>().Where(gCS => gCS.AssociatedDomainObject.ObservableControlStationDevices.Any(csd => csd is SliderControlStationDevice)).Select(gCS => gCS.AssociatedDomainObject);
                    var warehouseArea = deletedFloor.GetWarehouseArea();
                    canAdd = (allQSSliders.SelectMany(cs => cs.ObservableControlStationDevices).Count(csd => csd.ObjectType == ObjectType.QSSliderControlStationDevice) + GetQSSlidersDeviceCount(warehouseArea)) <= MaxQSSliderInArea;
                }
                else
                {
                    return true;
                }
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                MoveGraphicalShapesCommandParameter moveShapeParams = ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;
                // The query is lazy, so it is re-evaluated for each affected area in the loop
                // below. It gathers the domain stations, among all moved objects, that hold a
                // slider.
                IEnumerable<ControlStation> allQSSliders = moveShapeParams.GetAllChildObjectsToMove().OfType<GraphicalControlStation>().Where(gCS => gCS.AssociatedDomainObject.ObservableControlStationDevices.Any(csd => csd is SliderControlStationDevice)).Select(gCS => gCS.AssociatedDomainObject);

                // Every area the move touches must stay within the limit, and the first area that
                // would exceed it rejects the whole move.
                foreach (GraphicalDomainObjectParameter d in moveShapeParams.GetAllAffectedAreas())
                {
                    Area targetArea = d.GraphicalDomainObject as Area;

                    if (targetArea == null)
                    {
                        // An affected object that is not an Area is taken to be a GraphicalArea,
                        // and its domain area is used instead.
                        targetArea = ((GraphicalArea)d.GraphicalDomainObject).AssociatedDomainObject;
                    }

                    if (!CanAddObjectsInArea(targetArea, moveShapeParams.GetChildObjectsToMoveIn<GraphicalControlStation>(targetArea), allQSSliders))
                    {
                        return false;
                    }
                }
            }
            else if (command is PasteAreaCommand)
            {
                PasteAreaCommand pasteAreaCommand = (PasteAreaCommand)command;
                // Only the first pasted object is looked at. If it is not a GraphicalArea, the
                // command falls through and is allowed.
                GraphicalArea area1 = pasteAreaCommand.PasteParameter.ObjectsToPaste.Select((pasteParameter) => pasteParameter.GraphicalObjectToPaste).FirstOrDefault() as GraphicalArea;
                if (area1 != null)
                {
                    // Pasted stations are new to the area, so nothing is excluded from its
                    // existing count.
                    return CanAddObjectsInArea(area1.GetAssociatedDomainObject() as Area, pasteAreaCommand.ObjectsToMoveInArea.OfType<GraphicalControlStation>(), new List<ControlStation>());
                }
            }
            else if (command is ReplaceCanvasChildItemCommand)
            {
                ReplaceCanvasChildItemCommand replaceCanvasChildItemCommand = (ReplaceCanvasChildItemCommand)command;
                area = replaceCanvasChildItemCommand.ParentObject as Area;

                // Swapping a slider for another slider leaves the count unchanged, so a replace is
                // blocked only when a slider takes the place of something that is not a slider.
                if (area != null && CannotAddAnotherQSSlider(area, replaceCanvasChildItemCommand.Template.ModelInfo) && !ModelInfo.IsQSSlider(replaceCanvasChildItemCommand.ModelInfoToBeReplaced.Id))
                {
                    canAdd = false;
                }
            }

            if (childToMove != null)
            {
                ControlStation targetControlStation = null;

                if (childToMove is ControlStation)
                {
                    targetControlStation = (ControlStation)childToMove;
                }
                else if (childToMove is ControlStationDevice)
                {
                    targetControlStation = ((ControlStationDevice)childToMove).BelridorParent as ControlStation;
                }
                else if (childToMove is GraphicalControlStation && area != null)
                {
                    targetControlStation = ((GraphicalControlStation)childToMove).AssociatedDomainObject;
                }

                if (targetControlStation != null)
                {
                    // A move whose station already belongs to the target area changes no count, so
                    // it is skipped. Non-move commands (paste) are always checked.
                    if ((isMoveCommand && targetControlStation.BelridorParent != area) || !isMoveCommand)
                    {
                        if (DoesControlStationHaveQSSlider(targetControlStation))
                        {
                            // The check counts every slider device arriving with the station, or
                            // one for a single moved device, on top of the area's current count.
                            int arrivingQSSliders = childToMove is ControlStationDevice ? 1 : targetControlStation.GetControlStationDevices().Count(p => p.ObjectType == ObjectType.QSSliderControlStationDevice);
                            if (GetQSSlidersDeviceCount(area) + arrivingQSSliders > MaxQSSliderInArea)
                            {
                                canAdd = false;
                            }
                        }
                    }
                }
            }

            return canAdd;
        }

        /// <summary>
        /// Adds two counts: the slider devices carried by the moving stations, and the slider
        /// devices already in the area. Stations that are part of the move are left out of the
        /// area's own count, so a move within one area is not counted twice. Example: an area with
        /// 12 sliders, 3 of them moving, plus 5 arriving gives 9+5=14, which passes.
        /// </summary>
        private bool CanAddObjectsInArea(Area area, IEnumerable<GraphicalControlStation> allGraphicalObjectsToMove, IEnumerable<ControlStation> allMovingQSSliders)
        {
            int noOfMovingQsSlidersInChild = allGraphicalObjectsToMove.SelectMany(graphicalControlStation => graphicalControlStation.AssociatedDomainObject.ObservableControlStationDevices).Count(csd => csd.ObjectType == ObjectType.QSSliderControlStationDevice);

            int noOfQsSlidersInTarget = area.GetControlStations().Except(allMovingQSSliders).SelectMany(cs => cs.ObservableControlStationDevices).Count(csd => csd.ObjectType == ObjectType.QSSliderControlStationDevice);

            if ((noOfMovingQsSlidersInChild + noOfQsSlidersInTarget) > MaxQSSliderInArea)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the model is a slider and the area holds 15 or more slider
        /// devices. With 14, adding one reaches 15 and passes.
        /// </summary>
        private static bool CannotAddAnotherQSSlider(Area area, ModelInfo modelInfo)
        {
            bool canAdd = false;

            if (modelInfo.ControlStationDeviceInfo != null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QSSlider)
            {
                if (GetQSSlidersDeviceCount(area) >= MaxQSSliderInArea)
                {
                    canAdd = true;
                }
            }

            return canAdd;
        }

        /// <summary>
        /// Looks up each model id in the mapping and adds its count to the area's current total
        /// when that model is a slider. It reports true when the total reaches 15 or more.
        /// </summary>
        private static bool CannotAddAnotherQSSlider(Area area, Dictionary<uint, int> modelInfoToCountMapping)
        {
            int csCounter = GetQSSlidersDeviceCount(area);

            foreach (uint key in modelInfoToCountMapping.Keys)
            {
                ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(key);

                if (modelInfo.ControlStationDeviceInfo != null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QSSlider)
                {
                    csCounter += modelInfoToCountMapping[key];
                }
            }

            return (csCounter >= MaxQSSliderInArea);
        }

        private static bool DoesControlStationHaveQSSlider(ControlStation cs)
        {
            return cs.GetControlStationDevices().Count(p => p.ObjectType == ObjectType.QSSliderControlStationDevice) > 0;
        }

        private static int GetQSSlidersDeviceCount(Area area)
        {
            return area.GetControlStations().SelectMany(p => p.GetControlStationDevices()).Count(p => p.ObjectType == ObjectType.QSSliderControlStationDevice);
        }
    }
}
