/*
 * Decides, before a command runs, whether it may go ahead, by checking that a leaf area tied to a
 * myRoom link would not end up holding both wired and wireless occupancy/vacancy sensors. The
 * command-based ValidateRule branches on the command type (paste, add, move, assign, replace, link
 * creation). Each branch finds the area that will receive the change and the sensor type being
 * brought in, then hands them to VerifyOccSensorsCanExistTogether, which holds the one
 * wired/wireless test. Multi-shape moves and area pastes go through the private ValidateRule
 * overload, which first builds the area's sensor set as it would be after the move. Paste handling
 * reads shared state from ClipboardContext.Instance, so its result depends on which paste is in
 * progress when the rule runs.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.DomainObjects.Interfaces;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.GuiFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// This rule ensures that wired and wireless occupancy/vacancy sensors do not exist together in an area assigned on a myRoom link.
    /// </summary>
    [I18NStringKey(I18NStrings.ValidateOccSensorsAssignmentOnMyRoomRule_DisplayName)]
    [I18NStringKey(I18NStrings.ValidateOccSensorsAssignmentOnMyRoomRule_Description)]
    internal class ValidateOccSensorsAssignmentOnMyRoomRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Command-bound constructor. Both constructors are private, so instances come only from
        /// the Create factories, and both set the same error code, so a rejection reports
        /// CannotHaveMoreThanOneOccOrVacSensorOnMyRoom however the rule was registered.
        /// </summary>
        private ValidateOccSensorsAssignmentOnMyRoomRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotHaveMoreThanOneOccOrVacSensorOnMyRoom;
        }

        /// <summary>
        /// Property-bound constructor. It attaches the rule to a named property of the domain
        /// object, whose value reaches the property-based ValidateRule as propertyValue.
        /// </summary>
        private ValidateOccSensorsAssignmentOnMyRoomRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotHaveMoreThanOneOccOrVacSensorOnMyRoom;
        }

        /// <summary>
        /// Creates a new instance of the ValidateOccSensorsAssignmentOnMyRoomRule class.
        /// </summary>
        /// <param name="commandType">The type of command to which the rule is to be applied. Restriction: Must be a ICommand or a class derived from ICommand.</param>
        /// <param name="domainObjectType">The type of domain object on which the rule is to be applied.</param>
        /// <param name="errorMessageStringKey">The key of the string resource from a .resx file for the message of ValidationError thrown on rule violation.</param>
        /// <returns>A new instance of the ValidateOccSensorsAssignmentOnMyRoomRule class.</returns>
        public static ValidateOccSensorsAssignmentOnMyRoomRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new ValidateOccSensorsAssignmentOnMyRoomRule(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Creates a new instance of the ValidateOccSensorsAssignmentOnMyRoomRule class.
        /// </summary>
        /// <param name="domainObjectType">The type of domain object on which the rule is to be applied.</param>
        /// <param name="propertyName">The name of the property, as a string, on the domain object. The property must be declared on the domain object as a public non-static property.</param>
        /// <param name="errorMessageStringKey">The key of the string resource from a .resx file for the message of ValidationError thrown on rule violation.</param>
        /// <returns>A new instance of the ValidateOccSensorsAssignmentOnMyRoomRule class.</returns>
        public static ValidateOccSensorsAssignmentOnMyRoomRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ValidateOccSensorsAssignmentOnMyRoomRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validate the ValidateOccSensorsAssignmentOnMyRoomRule for the specified target domain object.
        /// </summary>
        /// <param name="target">The target domain object.</param>
        /// <param name="propertyValue">The value of the target domain object's property if the rule is property-specific; otherwise, null.</param>
        /// <returns>true, if the target domain object passes the rule validation; otherwise, false.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Defaults to passing: a target whose parent is not an area, or whose area has no
            // myRoom link, is always accepted.
            bool isOccSensorsCanExist = true;
            // The hard cast means this overload expects the target to be a Sensor. If
            // BelridorParent is not an Area, the as-cast yields null and the rule passes.
            Area targetArea = ((Sensor)target).BelridorParent as Area;
            if (targetArea != null && targetArea.HasAssignedMyRoomLink)
            {
                // propertyValue is read as the ModelInfo being applied to the sensor, so its
                // FirstSensorInfo describes the sensor type the target is about to become.
                ModelInfo modelInfo = propertyValue as ModelInfo;
                
                // The check runs only when the new model is an occ/vac sensor and the area already
                // lists more than one occ/vac sensor. With zero or one listed, the change is
                // accepted without comparison.
                if (modelInfo.FirstSensorInfo != null && modelInfo.FirstSensorInfo.SensorTypes.IsOccVacSensor() && targetArea.GetAllOccVaccSensors().Count > 1)
                {
                    // The list still holds the target with its old type. Example: the area has
                    // wired A and wired B, and B is switched to a wireless model; the incoming
                    // type is wireless, wired sensors exist, so the result is false.
                    isOccSensorsCanExist = VerifyOccSensorsCanExistTogether(targetArea.GetAllOccVaccSensors(), modelInfo.FirstSensorInfo.SensorTypes);
                }
            }

            return isOccSensorsCanExist;
        }

        /// <summary>
        /// Validates the rule.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="target">The target.</param>
        /// <returns>A value indicating the result of the validation.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Command types not matched by any branch below fall through and pass.
            bool returnValue = true;
            // Entered for a PasteCommand or whenever any clipboard paste is running. While a paste
            // is in progress, every command lands here and never reaches the later branches. If
            // such a command is not a PasteCommand, it passes unchecked.
            if ((command is PasteCommand) || ClipboardContext.Instance.IsPasteInProgress)
            {
                // A whole-floor paste is never checked by this rule.
                if (PasteTypes.Floor.IsInProgress())
                {
                    return true;
                }
                else if ((PasteTypes.Area.IsInProgress()))
                {
                    // Looks up the first clipboard cache entry whose key is an Area.
                    // FirstOrDefault returns a default pair when there is none.
                    KeyValuePair<object, object> keyValuePairInCache = ClipboardContext.Instance.Cache.Where(c => c.Key is Area).FirstOrDefault();
                    // Comparing with a freshly built empty pair tells whether the lookup found an
                    // area entry or returned the default.
                    if (!keyValuePairInCache.Equals(new KeyValuePair<object, object>()))
                    {
                        Area clippedArea = (Area)keyValuePairInCache.Key;
                        // When the pasted area is a sheet, the paste is accepted without further
                        // checks.
                        if (clippedArea.IsSheet())
                        {
                            return true;
                        }
                    }
                }

                PasteCommand pasteCommand = command as PasteCommand;
                if (pasteCommand != null)
                {
                    // The receiving area defaults to the target. The branches below may replace it
                    // or unwrap it from a sheet.
                    Area assignedAreaOnLink = target as Area;
                    DomainObjectBase sourcetoBePasted = pasteCommand.Source;
                    if (pasteCommand.Source is Link)
                    {
                        if (((Link)pasteCommand.Source).LinkInfo.LinkType.IsMyRoomLink())
                        {
                            // Collects the distinct areas that hold the devices to be assigned to
                            // the pasted myRoom link. Example: two devices in area A and one in
                            // area B give [A, B], so the count is 2 and the check below is
                            // skipped.
                            List<Area> myRoomLinkAssignedAreas = pasteCommand.DevicesToAssign
                                                                                .Select(device => device.GetAncestorObject(ObjectType.Area))
                                                                                .OfType<Area>()
                                                                                .Distinct()
                                                                                .ToList();

                            //Validation in case of Multiple areas is already done in ValidateMultipleAreasAssignmentOnMyRoomRule. Hence ignoring in case of Multiple Areas
                            if (myRoomLinkAssignedAreas.Count == 1)
                            {
                                assignedAreaOnLink = myRoomLinkAssignedAreas.First();
                                if (!assignedAreaOnLink.IsWarehouseArea)
                                {
                                    // Passing Undefined checks the area as it stands. It fails
                                    // only if the area already mixes wired and wireless occ/vac
                                    // sensors, because the link itself adds no sensor.
                                    returnValue = VerifyOccSensorsCanExistTogether(assignedAreaOnLink
                                                                                   .GetAllOccVaccSensors(), SensorTypes.Undefined);
                                }
                            }
                        }
                    }
                    else if (pasteCommand.Source is Area)
                    {
                        Area movingArea = pasteCommand.Source as Area;
                        // A pasted area is checked only through its own sensors and links; see
                        // VerifyOccSensorsCanExistTogetherInMovingArea.
                        returnValue = VerifyOccSensorsCanExistTogetherInMovingArea(movingArea);
                    }
                    else if ((sourcetoBePasted.ObjectType == ObjectType.Enclosure) ||
                             (sourcetoBePasted.ObjectType == ObjectType.Sensor) ||
                             (sourcetoBePasted.ObjectType == ObjectType.ControlStation))
                    {
                        // When pasting onto a graphical sheet, both sides are unwrapped to domain
                        // objects: the sheet's area and the pasted item's associated object. The
                        // ObjectType tests that follow then see domain types.
                        if (target is GraphicalSheet)
                        {
                            assignedAreaOnLink = ((GraphicalSheet)target).AssociatedDomainObject;
                            sourcetoBePasted = ((IGraphicalDomainObject)sourcetoBePasted).GetAssociatedDomainObject();
                        }

                        // With a myRoom link already on the area, the incoming sensor's own type,
                        // or its control station's sensor type, is compared against the area's
                        // existing sensors.
                        if (assignedAreaOnLink.HasAssignedMyRoomLink)
                        {
                            if (sourcetoBePasted.ObjectType == ObjectType.Sensor)
                            {
                                returnValue = VerifyOccSensorsCanExistTogether(assignedAreaOnLink.GetAllOccVaccSensors(), ((OccupancySensor)sourcetoBePasted).SensorTypes);
                            }
                            else if (sourcetoBePasted.ObjectType == ObjectType.ControlStation)
                            {
                                // Only the first device of the control station is read. Its
                                // model's first sensor info decides whether the station counts as
                                // an occ/vac sensor.
                                SensorInfo csSensorInfo = ((ControlStation)sourcetoBePasted).ObservableControlStationDevices[0].ModelInfo.FirstSensorInfo;

                                if (csSensorInfo != null && csSensorInfo.SensorTypes.IsOccVacSensor())
                                {
                                    returnValue = VerifyOccSensorsCanExistTogether(assignedAreaOnLink.GetAllOccVaccSensors(), csSensorInfo.SensorTypes);
                                }
                            }
                        }
                        else
                        {
                            // The area has no myRoom link yet, but pasting an enclosure with a
                            // myRoom processor into a non-warehouse leaf area brings it under
                            // myRoom. The sensors already there must therefore be all wired or all
                            // wireless.
                            if (!assignedAreaOnLink.IsWarehouseArea && assignedAreaOnLink.IsLeaf && sourcetoBePasted.ObjectType == ObjectType.Enclosure && ((Enclosure)sourcetoBePasted).HasMyRoomProcessor)
                            {
                                returnValue = VerifyOccSensorsCanExistTogether(assignedAreaOnLink.GetAllOccVaccSensors(), SensorTypes.Undefined);
                            }
                        }
                    }
                }
            }
            else if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)
            {
                AddNewGraphicalObjectAndAssociatedDomainObjectCommand addNewGraphicalObjectAndAssociatedDomainObjectCommand = command as AddNewGraphicalObjectAndAssociatedDomainObjectCommand;
                // The new object's parent is taken as the receiving area.
                Area areaAssigned = addNewGraphicalObjectAndAssociatedDomainObjectCommand.ParentObject as Area;
                // Warehouse areas and areas with child areas are exempt from every check in this
                // branch.
                if (!areaAssigned.IsWarehouseArea && areaAssigned.IsLeaf)
                {
                    // A new enclosure whose model is a myRoom processor only needs the existing
                    // sensors to be uniform, hence Undefined.
                    if (addNewGraphicalObjectAndAssociatedDomainObjectCommand.ChildObjectType == ObjectType.Enclosure && addNewGraphicalObjectAndAssociatedDomainObjectCommand.ModelInfo.EnclosureInfo != null && addNewGraphicalObjectAndAssociatedDomainObjectCommand.ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
                    {
                        returnValue = VerifyOccSensorsCanExistTogether(areaAssigned.GetAllOccVaccSensors(), SensorTypes.Undefined);
                    }
                    else if (addNewGraphicalObjectAndAssociatedDomainObjectCommand.ChildObjectType == ObjectType.OccupancySensor && addNewGraphicalObjectAndAssociatedDomainObjectCommand.ModelInfo.FirstSensorInfo != null && addNewGraphicalObjectAndAssociatedDomainObjectCommand.ModelInfo.FirstSensorInfo.SensorTypes.IsOccVacSensor() && areaAssigned.HasAssignedMyRoomLink)
                    {
                        returnValue = VerifyOccSensorsCanExistTogether(areaAssigned.GetAllOccVaccSensors(), addNewGraphicalObjectAndAssociatedDomainObjectCommand.ModelInfo.FirstSensorInfo.SensorTypes);
                    }
                }
            }
            else if (command is AddNewGraphicalControlStationCommand && target is GraphicalSheet)
            {
                // Adding a control station onto a graphical sheet is checked only when its model's
                // first sensor is an occ/vac sensor and the parent area already carries a myRoom
                // link.
                AddNewGraphicalControlStationCommand addNewGraphicalControlStationCommand = command as AddNewGraphicalControlStationCommand;
                Area areaAssigned = addNewGraphicalControlStationCommand.ParentObject as Area;
                SensorInfo csSensorInfo = addNewGraphicalControlStationCommand.ModelInfo.FirstSensorInfo;

                if (areaAssigned.HasAssignedMyRoomLink && csSensorInfo != null && csSensorInfo.SensorTypes.IsOccVacSensor())
                {
                    returnValue = VerifyOccSensorsCanExistTogether(areaAssigned.GetAllOccVaccSensors(), csSensorInfo.SensorTypes);
                }
            }
            else if (command is AddNewAreaChildSensorCommand && target is Area)
            {
                AddNewAreaChildSensorCommand addNewAreaChildSensorCommand = command as AddNewAreaChildSensorCommand;
                Area assignedAreaOnLink = target as Area;
                ObjectType newChildObjectType = addNewAreaChildSensorCommand.ChildObjectType;
                // The sensor info comes from the model being added and is compared with the area's
                // sensors only when the new child is a sensor.
                SensorInfo sensorInfo = addNewAreaChildSensorCommand.ModelInfo.FirstSensorInfo;

                if (assignedAreaOnLink.HasAssignedMyRoomLink && newChildObjectType == ObjectType.Sensor)
                {
                    returnValue = VerifyOccSensorsCanExistTogether(assignedAreaOnLink.GetAllOccVaccSensors(), sensorInfo.SensorTypes);
                }
            }
            else if (command is MoveChildCommand && target is Area)
            {
                // The target is the area the child is moved into. The checks below depend on
                // whether that area already has a myRoom link.
                Area assignedAreaOnLink = target as Area;
                DomainObjectBase childObjectMove = (command as MoveChildCommand).Child;

                if (assignedAreaOnLink.HasAssignedMyRoomLink)
                {
                    if (childObjectMove.ObjectType == ObjectType.Sensor)
                    {
                        // Moving a sensor into a linked area compares that sensor's type with the
                        // sensors already there.
                        returnValue = VerifyOccSensorsCanExistTogether(assignedAreaOnLink.GetAllOccVaccSensors(), ((OccupancySensor)childObjectMove).SensorTypes);
                    }
                    else if (childObjectMove.ObjectType == ObjectType.ControlStation)
                    {
                        SensorInfo csSensorInfo = ((ControlStation)childObjectMove).ObservableControlStationDevices[0].ModelInfo.FirstSensorInfo;

                        if (csSensorInfo != null && csSensorInfo.SensorTypes.IsOccVacSensor())
                        {
                            returnValue = VerifyOccSensorsCanExistTogether(assignedAreaOnLink.GetAllOccVaccSensors(), csSensorInfo.SensorTypes);
                        }
                    }
                }
                else
                {
                    // When the receiving area has no myRoom link, the checks depend on what is
                    // moving.
                    if (childObjectMove.ObjectType == ObjectType.Area)
                    {
                        Area movingArea = childObjectMove as Area;
                        Area targetArea = target as Area;
                        // An area moving within its own floor is accepted; only a move to a
                        // different floor checks the moving area.
                        if (movingArea.AssociatedGraphicalFloorPlan != targetArea.DefaultParentFloor)
                        {
                            returnValue = VerifyOccSensorsCanExistTogetherInMovingArea(movingArea);
                        }
                    }
                    else if (!assignedAreaOnLink.IsWarehouseArea && assignedAreaOnLink.IsLeaf)
                    {
                        // Moving a myRoom-processor enclosure into a non-warehouse leaf area
                        // brings that area under myRoom, so its existing sensors must be uniform.
                        if (childObjectMove.ObjectType == ObjectType.Enclosure &&
                        ((Enclosure)childObjectMove).HasMyRoomProcessor)
                        {
                            returnValue = VerifyOccSensorsCanExistTogether(assignedAreaOnLink.GetAllOccVaccSensors(), SensorTypes.Undefined);
                        }
                        else if ((childObjectMove as ProjectDomainObjectBase).GetLinksAssignedTo().Where(link => link.LinkInfo.LinkType.IsMyRoomLink()).Count() > 0)
                        {
                            returnValue = VerifyOccSensorsCanExistTogether(assignedAreaOnLink.GetAllOccVaccSensors(), SensorTypes.Undefined);
                        }
                    }                    
                }
            }
            else if (command is AssignItemCommand && target is Area)
            {
                Area assignedAreaOnLink = target as Area;
                // The link is read from the second command parameter; a missing or non-link
                // parameter yields null and the assignment passes.
                Link linkgettingAssigned = (command as AssignItemCommand).CommandParameters[1] as Link;

                if (!assignedAreaOnLink.IsWarehouseArea && assignedAreaOnLink.IsLeaf)
                {
                    // Only MyRoomOccSensorGroupPrimePlusLink triggers the check. Other myRoom link
                    // types are not matched here.
                    if (linkgettingAssigned != null && linkgettingAssigned.LinkInfo.LinkType == LinkType.MyRoomOccSensorGroupPrimePlusLink)
                    {
                        returnValue = VerifyOccSensorsCanExistTogether(assignedAreaOnLink.GetAllOccVaccSensors(), SensorTypes.Undefined);
                    }
                }
            }
            else if (command is AddNewAreaChildCommand)
            {
                AddNewAreaChildCommand addNewAreaChildCommand = command as AddNewAreaChildCommand;
                // The parent area is read from the first command parameter.
                Area parentArea = addNewAreaChildCommand.CommandParameters[0] as Area;
                ModelInfo modelInfo = addNewAreaChildCommand.ModelInfo;

                if (!parentArea.IsWarehouseArea && parentArea.IsLeaf)
                {
                    // Same split as for graphical adds: a myRoom-processor enclosure checks the
                    // existing mix, and a control station with an occ/vac sensor needs an existing
                    // myRoom link.
                    if (addNewAreaChildCommand.ChildObjectType == ObjectType.Enclosure && modelInfo.EnclosureInfo != null && modelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
                    {
                        returnValue = VerifyOccSensorsCanExistTogether(parentArea.GetAllOccVaccSensors(), SensorTypes.Undefined);
                    }
                    else if (parentArea.HasAssignedMyRoomLink && addNewAreaChildCommand.ChildObjectType == ObjectType.ControlStation && modelInfo.FirstSensorInfo != null && modelInfo.FirstSensorInfo.SensorTypes.IsOccVacSensor())
                    {
                        returnValue = VerifyOccSensorsCanExistTogether(parentArea.GetAllOccVaccSensors(), modelInfo.FirstSensorInfo.SensorTypes);
                    }
                }
            }
            else if (command is ReplaceCanvasChildItemCommand)
            {
                ReplaceCanvasChildItemCommand replaceCanvasChildItemCommand = command as ReplaceCanvasChildItemCommand;
                // The area holding the item being replaced; the replacement's model comes from the
                // command's template.
                Area parentArea = replaceCanvasChildItemCommand.ParentObject as Area;
                ModelInfo replacingModelInfo = replaceCanvasChildItemCommand.Template.ModelInfo;

                if (!parentArea.IsWarehouseArea && parentArea.IsLeaf)
                {
                    if (replacingModelInfo.EnclosureInfo != null && replacingModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
                    {
                        // Replacing an occ/vac sensor with a myRoom processor removes that sensor
                        // from the set before the check. Example: wired A and wireless B, B
                        // replaced by a processor, leaves [A], which passes.
                        IEnumerable<Sensor> allexistingOccvacSensors = parentArea.GetAllOccVaccSensors();
                        if (replaceCanvasChildItemCommand.DomainObjectToBeReplaced is Sensor)
                        {
                            Sensor existingsensor = (Sensor)replaceCanvasChildItemCommand.DomainObjectToBeReplaced;
                            if (existingsensor != null && existingsensor.SensorTypes.IsOccVacSensor())
                            {
                                allexistingOccvacSensors = parentArea.GetAllOccVaccSensors().Except(new List<Sensor>() { existingsensor });
                            }
                        }
                        returnValue = VerifyOccSensorsCanExistTogether(allexistingOccvacSensors, SensorTypes.Undefined);
                    }
                    else if (replacingModelInfo.FirstSensorInfo != null && replacingModelInfo.FirstSensorInfo.SensorTypes.IsOccVacSensor() && parentArea.GetAllOccVaccSensors().Count > 1)
                    {
                        // Devices of the item being replaced, whether enclosure or control station
                        // devices, are set aside. Any other kind of item yields an empty set.
                        IEnumerable<DomainDeviceBase> deviceAssigned = GetAllDevices(replaceCanvasChildItemCommand.DomainObjectToBeReplaced);
                        // Graphical objects of the area's remaining devices. Only these decide
                        // whether the area stays tied to myRoom after the swap.
                        List<GraphicalDomainObjectBase> graphicalControlStationDevices = parentArea.GetAllDevices().Except(deviceAssigned).Select(device => device.DefaultAssignedGraphicalObject).OfType<GraphicalDomainObjectBase>().ToList();
                        // The occ/vac replacement is compared with the area's sensors only when a
                        // remaining device is a myRoom-processor enclosure or sits on a myRoom
                        // link.
                        if (IsAnyDeviceAssignedOnPrimePlusLink(graphicalControlStationDevices))
                        {
                            returnValue = VerifyOccSensorsCanExistTogether(parentArea.GetAllOccVaccSensors(), replacingModelInfo.FirstSensorInfo.SensorTypes);
                        }
                    }
                }
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                MoveGraphicalShapeCommand moveGraphicalShapeCommand = command as MoveGraphicalShapeCommand;
                DomainObjectBase MovingGraphicalObject = moveGraphicalShapeCommand.Child;
                // The target is cast straight to Area, so this branch expects the move to land in
                // an area.
                Area TargetArea = (Area)target;
                returnValue = VaildateMoveChild(TargetArea, MovingGraphicalObject);
            }
            else if (command is MoveAllDevicesFromEnclosureCommand)
            {
                // Devices are pulled out of an enclosure into the area that contains that
                // enclosure.
                Enclosure fromcabinet = (Enclosure)command.CommandParameters[0];
                IEnumerable<ProjectDomainObjectBase> deviceTobemoved = command.CommandParameters[1] as IEnumerable<ProjectDomainObjectBase>;
                Area tobeMovedArea = (Area)fromcabinet.GetAncestorObject(ObjectType.Area);
                foreach (ProjectDomainObjectBase device in deviceTobemoved)
                {
                    // Devices whose parent is already that area are skipped. The loop stops at the
                    // first device that fails.
                    if (!(device.BelridorParent.Equals(tobeMovedArea)))
                    {
                        returnValue = VaildateMoveChild(tobeMovedArea, device);
                        if (!returnValue)
                        {
                            break;
                        }
                    }
                }
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                MoveGraphicalShapesCommandParameter param = ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;
                // Each GetAllChildObjectsToMove call supplies the same moved set. It serves as the
                // full moving set, and its occ/vac-bearing subset marks the sensors leaving their
                // current areas.
                param.GetAllChildObjectsToMove();
                ReadOnlyCollection<GraphicalDomainObjectBase> allObjectsTobeMove = param.GetAllChildObjectsToMove();
                // Keeps moving objects that carry at least one occ/vac sensor, either a sensor or
                // a control station with one.
                IEnumerable<GraphicalDomainObjectBase> allMovingGraphicalSensors = param.GetAllChildObjectsToMove().Where(child => this.GetOccVacSensor(child).Any());
                foreach (var affectedArea in param.GetAllAffectedAreas())
                {
                    // An affected area may be reported as the area itself or as a GraphicalArea
                    // wrapping it; the fallback unwraps the latter.
                    Area affectedArea_1 = affectedArea.GraphicalDomainObject as Area;
                    if (affectedArea_1 == null)
                    {
                        affectedArea_1 = ((GraphicalArea)affectedArea.GraphicalDomainObject).AssociatedDomainObject;
                    }
                    // Each affected area is checked with only the objects moving into it, while
                    // every moving object counts as leaving. The first failing area ends the
                    // validation.
                    returnValue = ValidateRule(param.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(affectedArea_1), allObjectsTobeMove, allMovingGraphicalSensors, affectedArea_1);
                    if (!returnValue)
                    {
                        return returnValue;
                    }
                }
            }
            else if (command is PasteAreaCommand)
            {
                PasteAreaCommand paramPasteAreaCommand = (PasteAreaCommand)command;
                // Only the first pasted object is examined; if it is not a GraphicalArea, the
                // paste passes.
                GraphicalArea graphicalArea = (paramPasteAreaCommand.PasteParameter.ObjectsToPaste.Select(pasteParameter => pasteParameter.GraphicalObjectToPaste).FirstOrDefault()) as GraphicalArea;
                if (graphicalArea != null)
                {
                    Area targetArea = (Area)graphicalArea.GetAssociatedDomainObject();
                    // Nothing is treated as moving out of the pasted area.
                    List<GraphicalDomainObjectBase> empty = new List<GraphicalDomainObjectBase>();
                    // Objects being pulled into the pasted area that carry occ/vac sensors. They
                    // are treated as the moving sensors, so the area's own copies of them are not
                    // counted twice.
                    IEnumerable<GraphicalDomainObjectBase> graphicalObjectsToMoveOut = paramPasteAreaCommand.ObjectsToMoveInArea.OfType<GraphicalDomainObjectBase>()
                                                                                                                                .Where(child => this.GetOccVacSensor(child).Any());
                    returnValue = ValidateRule(paramPasteAreaCommand.ObjectsToMoveInArea.OfType<GraphicalDomainObjectBase>(), empty, graphicalObjectsToMoveOut, targetArea);
                    return returnValue;
                }
            }
            else if (command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand)
            {
                AddNewMyRoomPrimeLinkAndAssignDevicesCommand addNewMyRoomPrimeLinkAndAssignDevicesCommand = (AddNewMyRoomPrimeLinkAndAssignDevicesCommand)command;
                // The area is taken from the first device to be assigned; the other devices are
                // assumed to share it.
                Area areaAssigned = addNewMyRoomPrimeLinkAndAssignDevicesCommand.DevicesToAssignOnLink.First().GetAncestorObject(ObjectType.Area) as Area;
                if (!areaAssigned.IsWarehouseArea && areaAssigned.IsLeaf)
                {
                    returnValue = VerifyOccSensorsCanExistTogether(areaAssigned.GetAllOccVaccSensors(), SensorTypes.Undefined);
                }
            }
            else if (command is AddNewLinkCommand)
            {
                AddNewLinkCommand addNewLinkCommand = (AddNewLinkCommand)command;
                IRootAreaParent declaredOn = (IRootAreaParent)target;
                LinkInfo linkInfo = addNewLinkCommand.LinkInfo;
                // This branch concerns link creation rather than sensors. For owner-less link
                // types with area restrictions, creation is refused when the root area offers no
                // assignable area for that link.
                if (linkInfo.AreaRestrictions > 0 && linkInfo.LinkType.IsOwnerLess())
                {
                    // When any leaf area under the root is a warehouse area, the availability
                    // check is skipped and creation passes.
                    if (!declaredOn.RootArea.GetAllLeafAreas(false).Any(area => area.IsWarehouseArea))
                    {
                        returnValue = declaredOn.RootArea.GetAvailableAssignableAreasOnLink(linkInfo).Any();
                    }
                }
            }
            else if (command is MoveBeforeOrAfterChildCommand)
            {
                MoveBeforeOrAfterChildCommand moveBeforeOrAfterChildCommand = command as MoveBeforeOrAfterChildCommand;
                Area movingArea = moveBeforeOrAfterChildCommand.Child as Area;
                Area targetArea = target as Area;
                // Same cross-floor rule as MoveChildCommand: only an area leaving for a different
                // floor is checked, and non-area children pass.
                if (movingArea != null && movingArea.AssociatedGraphicalFloorPlan != targetArea.DefaultParentFloor)
                {
                    returnValue = VerifyOccSensorsCanExistTogetherInMovingArea(movingArea);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the domain occ/vac sensors carried by a graphical item. For a sensor, that is
        /// the sensor itself; for a control station, every occ/vac sensor across all its devices;
        /// for any other item, an empty list. Callers use Any() on it as a "carries occ/vac" test.
        /// </summary>
        private IEnumerable<SensorBase> GetOccVacSensor(GraphicalDomainObjectBase graphicalObject)
        {
            List<SensorBase> occVacSensors = new List<SensorBase>();

            switch (graphicalObject.GraphicalItemType)
            {
                case GraphicalItemType.Sensor:
                    SensorBase sensor = ((GraphicalSensor)graphicalObject).AssociatedDomainObject;
                    if (sensor.SensorTypes.IsOccVacSensor())
                    {
                        occVacSensors.Add(sensor);
                    }
                    break;
                case GraphicalItemType.ControlStation:
                    occVacSensors.AddRange(((GraphicalControlStation)(graphicalObject))
                                            .AssociatedDomainObject.ObservableControlStationDevices.SelectMany(csd => csd.ObservableSensors).Where(s => s.SensorTypes.IsOccVacSensor()));
                    break;
            }

            return occVacSensors;
        }
        
        /// <summary>
        /// Validates the rule by considering moving objects that will be part of area.
        /// </summary>
        /// <param name="allGraphicalObjectsMoveIn">All graphical objects that need to be moved in the parent area.</param>
        /// <param name="allGraphicalDevicesMoveOut">All graphical objects that are already present and need to be moved out from the parent area.</param>
        /// <param name="allMovingGraphicalSensors">All graphical sensors that are already present.</param>
        /// <param name="parentArea">The parent area in which child objects need to be moved.</param>
        private bool ValidateRule(IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectsMoveIn, IEnumerable<GraphicalDomainObjectBase> allGraphicalDevicesMoveOut, IEnumerable<GraphicalDomainObjectBase> allMovingGraphicalSensors, Area parentArea)
        {
            if (!parentArea.IsWarehouseArea && parentArea.IsLeaf)
            {
                // Starts the post-move sensor set with the occ/vac sensors carried by the incoming
                // objects.
                List<SensorBase> allMovingOccSensorAndEnclosures = allGraphicalObjectsMoveIn.SelectMany(gDO => this.GetOccVacSensor(gDO)).ToList();
                foreach (Sensor sensor in parentArea.GetAllOccVaccSensors())
                {
                    // Existing sensors stay in the set unless their graphical object is among the
                    // moving sensors. Example: the area holds wired S1 and wireless S2, S2 leaves
                    // and wireless S3 arrives; the set is [S3, S1].
                    if (!allMovingGraphicalSensors.Contains(sensor.GetAssignedGraphicalObject()))
                    {
                        allMovingOccSensorAndEnclosures.Add(sensor);
                    }
                }
                // True when any incoming object is a myRoom-processor enclosure or sits on a
                // myRoom link.
                bool isTgtAreaIsAlreadyOnMyRoomLink = IsAnyDeviceAssignedOnPrimePlusLink(allGraphicalObjectsMoveIn);
                // Graphical objects of devices that remain in the area after the outgoing objects
                // are removed.
                List<GraphicalDomainObjectBase> allDeviceGraphicalObjecttoConsider = parentArea.GetAllDevices()
                                                                                                .Select(device => device.DefaultAssignedGraphicalObject)
                                                                                                .OfType<GraphicalDomainObjectBase>()
                                                                                                .Except(allGraphicalDevicesMoveOut).ToList();
                bool isTargetAreaAssociatedWithMyRoom = IsAnyDeviceAssignedOnPrimePlusLink(allDeviceGraphicalObjecttoConsider);
                // When no devices remain, the area's own myRoom link decides instead.
                if (allDeviceGraphicalObjecttoConsider.Count < 1)
                {
                    isTargetAreaAssociatedWithMyRoom = parentArea.HasAssignedMyRoomLink; //as the originating area is having "MyRoom" link, and we are moving all the devices on "MyRoom" link to anotherarea, the originating area's Occ/Vac sensor need to recheck
                }

                // Only the first incoming object that matches a case is evaluated, and its result
                // is returned at once. If none matches, the move passes.
                foreach (GraphicalDomainObjectBase graphicalObject in allGraphicalObjectsMoveIn)
                {
                    if (graphicalObject is GraphicalSensor && ((GraphicalSensor)graphicalObject).AssociatedDomainObject.SensorTypes.IsOccVacSensor() && (isTargetAreaAssociatedWithMyRoom || isTgtAreaIsAlreadyOnMyRoomLink))
                    {
                        // OfType<Sensor> drops SensorBase items that are not Sensor before the
                        // wired/wireless comparison.
                        return VerifyOccSensorsCanExistTogether(allMovingOccSensorAndEnclosures.OfType<Sensor>(), ((GraphicalSensor)graphicalObject).AssociatedDomainObject.SensorTypes);
                    }
                    else if (graphicalObject is GraphicalControlStation)
                    {
                        SensorInfo csSensorInfo = ((GraphicalControlStation)graphicalObject).AssociatedDomainObject.ObservableControlStationDevices[0].ModelInfo.FirstSensorInfo;
                        if (csSensorInfo != null && csSensorInfo.SensorTypes.IsOccVacSensor() && (isTargetAreaAssociatedWithMyRoom || isTgtAreaIsAlreadyOnMyRoomLink))
                        {
                            return VerifyOccSensorsCanExistTogether(allMovingOccSensorAndEnclosures.OfType<Sensor>(), csSensorInfo.SensorTypes);
                        }
                    }
                    else if (graphicalObject is GraphicalEnclosure && ((GraphicalEnclosure)graphicalObject).AssociatedDomainObject.HasMyRoomProcessor)
                    {
                        // An incoming myRoom processor, or an object on a myRoom link, puts the
                        // area under myRoom, so the combined set must be uniform. This applies
                        // whether or not the area was linked before.
                        return VerifyOccSensorsCanExistTogether(allMovingOccSensorAndEnclosures.OfType<Sensor>(), SensorTypes.Undefined);
                    }
                    else if (graphicalObject.GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType.IsMyRoomLink()))
                    {
                        return VerifyOccSensorsCanExistTogether(allMovingOccSensorAndEnclosures.OfType<Sensor>(), SensorTypes.Undefined);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Single-child version of the move checks, shared by shape moves and enclosure-device
        /// moves. Warehouse and non-leaf areas always pass.
        /// </summary>
        private bool VaildateMoveChild(Area area, DomainObjectBase child)
        {
            bool returnValue = true;
            if (!area.IsWarehouseArea && area.IsLeaf)
            {
                if (child.ObjectType == ObjectType.Enclosure &&
                    ((Enclosure)child).ModelInfo.EnclosureInfo != null &&
                    ((Enclosure)child).HasMyRoomProcessor)
                {
                    returnValue = VerifyOccSensorsCanExistTogether(area.GetAllOccVaccSensors(), SensorTypes.Undefined);
                }
                else if (child.ObjectType == ObjectType.ControlStation)
                {
                    // Only the control station's first device's model is read, as in the other
                    // control-station branches.
                    SensorInfo csSensorInfo = ((child as ControlStation).ObservableControlStationDevices[0]).ModelInfo.FirstSensorInfo;
                    if (area.HasAssignedMyRoomLink && csSensorInfo != null && csSensorInfo.SensorTypes.IsOccVacSensor())
                    {
                        returnValue = VerifyOccSensorsCanExistTogether(area.GetAllOccVaccSensors(), csSensorInfo.SensorTypes);
                    }
                }
                else if (child.ObjectType == ObjectType.Sensor)
                {
                    if (area.HasAssignedMyRoomLink)
                    {
                        returnValue = VerifyOccSensorsCanExistTogether(area.GetAllOccVaccSensors(), ((OccupancySensor)child).SensorTypes);
                    }
                }
                else if ((child as ProjectDomainObjectBase).GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType.IsMyRoomLink()))
                {
                    returnValue = VerifyOccSensorsCanExistTogether(area.GetAllOccVaccSensors(), SensorTypes.Undefined);
                }
            }
            return returnValue;
        }

        private bool VerifyOccSensorsCanExistTogetherInMovingArea(Area areaToBeMoved)
        {
            bool returnValue = true;
            // Paste Special options come from the shared clipboard context, so the result depends
            // on the current paste's settings.
            var dictOption = Belridor.Gulliver.Infrastructure.GuiFramework.ClipboardContext.Instance.Options;

            // Devices and equipment count as selected unless the options explicitly say otherwise.
            bool isDevicesAndEquipmentsSelected = true;
            if (dictOption.ContainsKey(Preferences.PasteSpecialAreaOptionType.DevicesAndEquipments))
            {
                isDevicesAndEquipmentsSelected = ((Preferences.PasteSpecialAreaOption)dictOption[Preferences.PasteSpecialAreaOptionType.DevicesAndEquipments]).IsOptionSelected;
            }

            // Only warehouse areas that carry devices and are themselves assigned to a myRoom link
            // are checked; every other area passes.
            if (isDevicesAndEquipmentsSelected && areaToBeMoved.IsWarehouseArea)
            {
                if (areaToBeMoved.GetAssignedLinks().Any(link => link.LinkInfo.LinkType.IsMyRoomLink()))
                {
                    returnValue = VerifyOccSensorsCanExistTogether(areaToBeMoved.GetAllOccVaccSensors(), SensorTypes.Undefined);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Check wheather device is assigned on any myroom link.
        /// </summary>
        private bool IsAnyDeviceAssignedOnPrimePlusLink(IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectsMoveIn)
        {
            // An empty input returns false. Each pass overwrites the flag, so the break is what
            // keeps a true once found.
            bool isAnyDeviceAssignedOnPrimePlusLink = false;
            foreach (GraphicalDomainObjectBase graphicalObject in allGraphicalObjectsMoveIn)
            {
                if (graphicalObject is GraphicalEnclosure && ((GraphicalEnclosure)graphicalObject).AssociatedDomainObject.HasMyRoomProcessor)
                {
                    isAnyDeviceAssignedOnPrimePlusLink = true;
                }
                else
                {
                    isAnyDeviceAssignedOnPrimePlusLink = graphicalObject.GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType.IsMyRoomLink());
                }
                if (isAnyDeviceAssignedOnPrimePlusLink)
                {
                    break;
                }
            }
            return isAnyDeviceAssignedOnPrimePlusLink;
        }

        /// <summary>
        /// Empty input always passes. Example: Undefined with [wired, wireless] gives false; wired
        /// with [wired] gives true; wireless with [wired] gives false. Any non-Undefined type that
        /// is not wired is handled like wireless.
        /// </summary>
        private bool VerifyOccSensorsCanExistTogether(IEnumerable<Sensor> occVacSensors, SensorTypes senosTypesToCheckWith)
        {
            bool returnValue = true;
            // Count(...) > 0 walks the whole sequence. Callers may pass a deferred Except result,
            // which is evaluated here.
            bool anyWiredSensorAlreadyExists = occVacSensors.Count(sensor => sensor.SensorTypes.IsWired()) > 0;
            bool anyWirelessSensorAlreadyExists = occVacSensors.Count(sensor => sensor.SensorTypes.IsWireless()) > 0;

            if (senosTypesToCheckWith == SensorTypes.Undefined)
            {
                returnValue = !(anyWiredSensorAlreadyExists && anyWirelessSensorAlreadyExists);
            }
            else if (senosTypesToCheckWith.IsWired())
            {
                returnValue = !anyWirelessSensorAlreadyExists;
            }
            else
            {
                returnValue = !anyWiredSensorAlreadyExists;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the devices held by an enclosure or control station; any other object type
        /// yields an empty list, so nothing is excluded.
        /// </summary>
        private IEnumerable<DomainDeviceBase> GetAllDevices(ProjectDomainObjectBase domainObject)
        {
            IEnumerable<DomainDeviceBase> toBeDevices = new List<DomainDeviceBase>();
            if (domainObject.ObjectType == ObjectType.Enclosure)
            {
                toBeDevices = ((Enclosure)domainObject).ObservableEnclosureDevices;
            }
            else if (domainObject.ObjectType == ObjectType.ControlStation)
            {
                toBeDevices = ((ControlStation)domainObject).ObservableControlStationDevices;
            }
            return toBeDevices;
        }
    }
}
