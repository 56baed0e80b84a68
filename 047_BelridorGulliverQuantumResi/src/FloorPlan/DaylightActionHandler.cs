/*
 * Turns the floor-plan selection into daylighting changes through one entry point,
 * OnDaylightAssignment, which switches on the requested action. All steps share state in the
 * DaylightPreferences singleton: the canvas, the current list of daylightables, and the
 * IsActionSucessful flag, which every path resets to false and sets to true only on success. The
 * selection and unassociate actions store the daylightables and open the row popup. The
 * row-assignment and sensor-assignment actions then read that stored list, so they depend on an
 * earlier call having filled it. Validation failures and PreValidationExceptions end in an error
 * popup near the mouse, and successful sensor assignments redraw the affected connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public static class DaylightActionHandler
    {
        /// <summary>
        /// Entry point for every daylight action; a null parameter does nothing beyond clearing the
        /// success flag.
        /// </summary>
        public static void OnDaylightAssignment(DaylightCommandParameter daylightParameter)
        { 
            // Cleared first so that callers see false on every path that does not explicitly
            // succeed, including a null parameter or an unhandled action.
            Singleton<DaylightPreferences>.Instance.IsActionSucessful = false;
            if (daylightParameter != null)
            {
                DrawingCanvas canvas = Singleton< DaylightPreferences>.Instance.Canvas;
                // The same mouse position feeds two derived values: a small placement rectangle
                // for the canvas call-out, and a point in main-window coordinates where error
                // popups are shown.
                Point currentMousePosition = Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas); 
                 Rect placementBounds = GetPlacementBounds(canvas);
                bool isMouseInsideDrawingCanvas = canvas.IsMouseOver;
                Point popupReferencePoint = canvas.TranslatePoint(currentMousePosition, Application.Current.MainWindow);
                List<IDaylightable> daylightables = null;
                switch (daylightParameter.DaylightAction) 
                {
                    // Validates and stores the daylightables without opening a popup; on failure
                    // the stored list keeps its previous contents.
                    case DaylightActions.Selection:
                        daylightables = GetDaylightablesfromShapes(daylightParameter.SelectedShapes);
                        Singleton<DaylightPreferences>.Instance.IsActionSucessful = DaylightPreferences.IsValidForDaylighting(daylightables);
                        if (Singleton<DaylightPreferences>.Instance.IsActionSucessful)
                        {
                            Singleton<DaylightPreferences>.Instance.Daylightables = daylightables;
                        }
                        else
                        {
                            string invalidSelectionMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.REQUIREMENT_INVALID_OPERATION_FOR_SELECTED_SHAPE, null);
                            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), invalidSelectionMessage, popupReferencePoint);
                        }
                        break;
                    // Stores the daylightables without validating them, and only when the mouse is
                    // over the canvas; otherwise nothing is stored and the flag stays false.
                    case DaylightActions.OpenPopup:
                        if (isMouseInsideDrawingCanvas)
                        {
                            Singleton<DaylightPreferences>.Instance.Daylightables = GetDaylightablesfromShapes(daylightParameter.SelectedShapes);
                            // An empty selection stores an empty list and opens no popup, so the
                            // flag stays false.
                            if (Singleton<DaylightPreferences>.Instance.Daylightables.Count() > 0)
                            {
                                OpenDaylightRowSelectionPopup(placementBounds);
                            }
                        }
                        break;
                    // Like row selection, but validated first. A valid selection is stored even
                    // when the popup cannot open because the mouse is outside the canvas.
                    case DaylightActions.SelectionAndOpenPopup:
                        daylightables = GetDaylightablesfromShapes(daylightParameter.SelectedShapes);
                        if (DaylightPreferences.IsValidForDaylighting(daylightables))
                        {
                            Singleton<DaylightPreferences>.Instance.Daylightables = daylightables;
                            if (isMouseInsideDrawingCanvas && daylightables.Count() > 0)
                            {
                                OpenDaylightRowSelectionPopup(placementBounds);
                            }
                        }
                        else
                        {
                            var invalidSelectionMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.REQUIREMENT_INVALID_OPERATION_FOR_SELECTED_SHAPE, null);
                            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), invalidSelectionMessage, popupReferencePoint);
                        }
                        break; 
                    case DaylightActions.RowAssignment:
                        AssignDaylightRow(daylightParameter, popupReferencePoint);
                        break;
                    case DaylightActions.SensorAssignment:
                        OnSensorAssignment(daylightParameter, popupReferencePoint);
                        break;
                }
            }
        }

        /// <summary>
        /// Row number 0 is handled immediately: either in-fixture daylighting or removal. Any other
        /// row is only validated here against the daylightables stored by an earlier step; the row
        /// number itself is used later by OnSensorAssignment.
        /// </summary>
        private static void AssignDaylightRow(DaylightCommandParameter daylightParameter, Point popupReferencePoint)
        {
            Singleton<DaylightPreferences>.Instance.IsActionSucessful = false;
            try
            {
                // Both the in-fixture row and the "no daylighting" row carry row number 0, so they
                // are told apart by comparing against GetInFixtureDaylightRow.
                if (daylightParameter.DaylightRow.RowNumber == 0)
                {
                    if (daylightParameter.DaylightRow == DaylightRow.GetInFixtureDaylightRow())
                    {
                        AssignIFSDaylighting();
                    }
                    else
                    {
                            RemoveExistingDaylighting();
                    }
                        
                        // Success is reported even if some daylightables refused in-fixture
                        // daylighting, because AssignIFSDaylighting handles those failures one
                        // item at a time.
                        Singleton<DaylightPreferences>.Instance.IsActionSucessful = true;
                        // Redraws each selected shape's parent item so the new daylighting state
                        // becomes visible.
                        daylightParameter.SelectedShapes.ToList().ForEach(s => s.ParentGraphicalItem.UpdateGraphicalData(true));
                    }
                else
                {
                    IEnumerable<IDaylightable> daylightables = Singleton<DaylightPreferences>.Instance.Daylightables;
                    if (daylightables.Count() > 0)
                    {
                        Singleton<DaylightPreferences>.Instance.IsActionSucessful = ValidateDaylightableForAssignment(daylightables, popupReferencePoint);
                    }
                    else
                    {
                        // With nothing stored, the list is reset to a fresh empty one and the flag
                        // stays false.
                        Singleton<DaylightPreferences>.Instance.Daylightables = new List<IDaylightable>();
                    }
                }
            }
            catch (PreValidationException preValidationException)
            {
                // Only exceptions escaping the row-0 path or validation reach here; the flag stays
                // false.
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), preValidationException.Message, popupReferencePoint);
            }
        }

        /// <summary>
        /// A PreValidationException on one daylightable shows a soft warning at that item's shape
        /// and moves on to the next, so valid items are still switched to in-fixture daylighting.
        /// </summary>
        private static void AssignIFSDaylighting()
        {
            foreach (IDaylightable daylightable in Singleton<DaylightPreferences>.Instance.Daylightables)
            {
                try
                {
                    daylightable.DaylightingDesignType = DaylightingDesignType.InternalSensor;
                }
                catch (PreValidationException preValidationException)
                {
                    // Switch legs are cast to SwitchLeg and all other kinds to IConnectable, each
                    // to reach its first assigned graphical object for locating the warning shape.
                    GraphicalDomainObjectBase assignedGraphicalObject = daylightable.ObjectType != ObjectType.SwitchLeg ? ((IConnectable)daylightable).GetAssignedGraphicalObjects().FirstOrDefault() : ((SwitchLeg)daylightable).GetAssignedGraphicalObjects().FirstOrDefault();
                    IDrawableShape parentShape = Singleton<DaylightPreferences>.Instance.Canvas.GetCompositeShape(assignedGraphicalObject);
                    CommonActionHandler.ShowSoftWarningMessage(preValidationException.Message, parentShape);
                }
            }
        }

        /// <summary>
        /// A gain-group membership is removed through the group; otherwise only an in-fixture
        /// setting is reset to NoDaylighting. Items with neither are left unchanged.
        /// </summary>
        private static void RemoveExistingDaylighting()
        {
            foreach (IDaylightable daylightable in Singleton<DaylightPreferences>.Instance.Daylightables)
            {
                if (daylightable.GainGroupAssignedTo != null)
                {
                    daylightable.GainGroupAssignedTo.UnassignDaylightable(daylightable);
                }
                else if (daylightable.DaylightingDesignType == DaylightingDesignType.InternalSensor)
                {
                    daylightable.DaylightingDesignType = DaylightingDesignType.NoDaylighting;
                }
            }
        }

        /// <summary>
        /// Checks each parent area in turn, stops at the first failing area, and shows one error
        /// popup for it. An empty list has no areas and returns true.
        /// </summary>
        private static bool ValidateDaylightableForAssignment(IEnumerable<IDaylightable> daylightables, Point popupReferencePoint)
        {
            bool isValidDaylightableForAssignment = true;
            IEnumerable<Area> parentAreas = GetParentAreas(daylightables);
            I18NStringKey invalidSelectionMessageKey = I18NStringKey.DAYLIGHT_ROW_ASSIGNMENT_CONTROL_TYPE_MISMATCH;
            foreach (Area parentArea in parentAreas)
            {
                // Control types are taken from the shared stored list, filtered to this area, and
                // made distinct.
                IEnumerable<ControlType> controlTypes = Singleton<DaylightPreferences>.Instance.Daylightables.Where(daylightable => daylightable.ParentArea == parentArea).Select(daylightable => daylightable.ControlType).Distinct();
                // Mixed control types in one area pass only if all of them are dimmed daylight
                // types. For example, two different dimmed types pass, while a dimmed type mixed
                // with SPECTRUM_TUNABLE fails.
                if (controlTypes.Count() > 1)
                {
                    if (!controlTypes.All(controlType => controlType.IsDimmedDaylightControlType()))
                    {
                        // A mix of types that all support daylighting keeps the
                        // control-type-mismatch message; if any type in the mix lacks daylighting
                        // support, the generic invalid-operation message is used instead.
                        if (!controlTypes.All(controlType => controlType.DoesControlTypeSupportDaylighting()))
                        {
                             invalidSelectionMessageKey = I18NStringKey.REQUIREMENT_INVALID_OPERATION_FOR_SELECTED_SHAPE;
                        }
                        isValidDaylightableForAssignment = false;
                        break;
                    }
                }
                ControlType firstControlType = controlTypes.First();
                // The first type must be dimmed or spectrum tunable, and it must match the area. A
                // DIMMING area accepts only dimmed types and a HUE_TUNING area only
                // SPECTRUM_TUNABLE. Any other area daylighting type leaves the result true.
                if (firstControlType.IsDimmedDaylightControlType() || firstControlType == ControlType.SPECTRUM_TUNABLE)
                {
                    switch (parentArea.DaylightingType)
                    {
                        case DaylightingType.Dimming:
                            isValidDaylightableForAssignment = firstControlType.IsDimmedDaylightControlType();
                            break;
                        case DaylightingType.HUE_TUNING:
                            isValidDaylightableForAssignment = firstControlType == ControlType.SPECTRUM_TUNABLE;
                            break;
                    }
                }
                else
                {
                    // A control type that is neither dimmed nor spectrum tunable cannot be daylit
                    // at all, so the generic message replaces the mismatch message.
                    invalidSelectionMessageKey = I18NStringKey.REQUIREMENT_INVALID_OPERATION_FOR_SELECTED_SHAPE;
                    isValidDaylightableForAssignment = false;
                }
                if (!isValidDaylightableForAssignment)
                {
                    break;
                }
            }
            if (!isValidDaylightableForAssignment)
            {
                string invalidSelectionMessage = BelridorI18NReader.GetReader().GetInstance().GetString(invalidSelectionMessageKey, null);
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), invalidSelectionMessage, popupReferencePoint);
            }
            return isValidDaylightableForAssignment;
        }

        /// <summary>
        /// Resolves a sensor from the selection and assigns the stored daylightables to it on the
        /// parameter's row. If no sensor is found, or the sensor has another object type, nothing
        /// happens and the flag stays false.
        /// </summary>
        private static void OnSensorAssignment(DaylightCommandParameter daylightParameter, Point popupReferencePoint)
        {
            Singleton<DaylightPreferences>.Instance.IsActionSucessful = false;
            SensorBase sensor = GetSensorFromShape(daylightParameter.SelectedShapes);
            try
            {
                if (sensor != null)
                {
                    switch (sensor.ObjectType)
                    {
                        case ObjectType.Sensor:
                        case ObjectType.CCO_SENSOR:
                            AssociateSensorAndDaylightables((Sensor)sensor, Singleton<DaylightPreferences>.Instance.Daylightables, daylightParameter.DaylightRow.RowNumber, popupReferencePoint);
                            break;
                        case ObjectType.SensorGroup:
                            // For a sensor group, only its first child sensor receives the
                            // assignment.
                            AssociateSensorAndDaylightables(((SensorGroup)sensor).GetChildSensors().First(), Singleton<DaylightPreferences>.Instance.Daylightables, daylightParameter.DaylightRow.RowNumber, popupReferencePoint);
                            break;
                    }
                }
               
            }
            catch (PreValidationException preValidationException)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), preValidationException.Message, popupReferencePoint);
            }
            finally
            {
                // Connections are redrawn in the finally block, but only when a sensor was found
                // and the flag reports success.
                if (sensor != null && Singleton<DaylightPreferences>.Instance.IsActionSucessful)
                {
                    ConnectShapes(daylightParameter.ConnectionShapes);
                }
            }
        }

        /// <summary>
        /// Uses only the first selected shape that qualifies as a daylighting device. A sensor
        /// graphic yields its own domain object. A control station yields the first sensor of its
        /// first daylighting-sensor device. Anything else yields null.
        /// </summary>
        private static SensorBase GetSensorFromShape(IEnumerable<IDrawableShape> shapes)
        {
            IDrawableShape sensorShapeBase = shapes.FirstOrDefault(shape => DaylightPreferences.IsValidDeviceforDaylightAssignment(shape));
            SensorBase sensor = null;
            if (sensorShapeBase != null)
            {
                switch (sensorShapeBase.ParentGraphicalItem.GraphicalItemType)
                {
                    case GraphicalItemType.Sensor:
                    {
                        sensor = ((GraphicalSensor)sensorShapeBase.ParentGraphicalItem).AssociatedDomainObject;
                    }
                    break;
                    case GraphicalItemType.ControlStation:
                    {
                       var devices = ((GraphicalControlStation)sensorShapeBase.ParentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices;
                       ControlStationDevice device1 = devices.FirstOrDefault(c =>c.IsDaylightingSensor);
                        if (device1 != null)
                        {
                            sensor = device1.GetSensors().FirstOrDefault();
                        }
                    }
                        break;
                }
            }
            return sensor;
        }

        /// <summary>
        /// Validates first and changes nothing if validation fails. Otherwise it assigns the row
        /// area by area and then redraws the sensor.
        /// </summary>
        private static void AssociateSensorAndDaylightables(Sensor sensor, IEnumerable<IDaylightable> daylightables, uint daylightRowNumber, Point popupReferencePoint)
        {
            Singleton<DaylightPreferences>.Instance.IsActionSucessful = ValidateDaylightableForAssignment(daylightables, popupReferencePoint);
            if (Singleton<DaylightPreferences>.Instance.IsActionSucessful)
            {
                // Grouping by parent area lets each area assign only its own daylightables.
                var daylightableGroupingByArea = daylightables.GroupBy(d => d.ParentArea);
                foreach (var groupedDaylightables in daylightableGroupingByArea)
                {
                    // Row numbers arrive 1-based and the area methods take a 0-based index, so row
                    // 2 is passed as 1. When the area accepts the row, gain-group assignments of
                    // that area's daylightables are cleared first.
                    if (groupedDaylightables.Key.CanAssignDaylightRow(sensor, groupedDaylightables, daylightRowNumber - 1))
                    {
                        UnassignAllDaylightables(groupedDaylightables);
                    }
                    // AssignDaylightRow is called even when CanAssignDaylightRow returned false.
                    groupedDaylightables.Key.AssignDaylightRow(sensor, groupedDaylightables, daylightRowNumber - 1);
                }
                sensor.GetAssignedGraphicalObject().UpdateGraphicalData(true);
            }
        }
        /// <summary>
        /// Only daylightables that belong to a gain group are touched; each one is removed through
        /// its own group.
        /// </summary>
        private static void UnassignAllDaylightables(IEnumerable<IDaylightable> daylightables)
        {
            foreach (IDaylightable daylightable in daylightables)
            {
                if (daylightable.GainGroupAssignedTo !=null)
                {
                   daylightable.GainGroupAssignedTo.UnassignDaylightable(daylightable);
                }
               
            }
        }
        /// <summary>
        /// Distinct areas, so each area is validated once however many of its daylightables are
        /// selected.
        /// </summary>
        private static IEnumerable<Area> GetParentAreas(IEnumerable<IDaylightable> daylightables)
        {
            return daylightables.Select(d => d.ParentArea).Distinct();
        }

        private static Rect GetPlacementBounds(DrawingCanvas canvas)
        {
            Point currentMousePosition = canvas.GetTranslatedMousePosition(null);
            // A 10-by-10 rectangle centred on the mouse; a mouse position of (100, 40) gives the
            // rectangle (95, 35, 10, 10).
            Rect placementBounds = new Rect(currentMousePosition.X - 5d, currentMousePosition.Y - 5d, 10d, 10d);
            return placementBounds;
        }

        /// <summary>
        /// Maps each selected shape's domain object to daylightables. A switch leg is taken itself,
        /// a switch-leg group contributes its switch legs, a fixture assignment contributes its
        /// parent, and a smart lamp contributes its emitter. Other object types are ignored.
        /// </summary>
        private static List<IDaylightable> GetDaylightablesfromShapes(IEnumerable<IDrawableShape> shapes)
        {
            List<IDaylightable> daylightables = new List<IDaylightable>();
            foreach (var shape in shapes)
            {
                ProjectDomainObjectBase associatedDomainObject = shape.UnderneathDomainObject;
                switch (associatedDomainObject.ObjectType)
                {
                    case ObjectType.SwitchLeg:
                        daylightables.Add((IDaylightable)associatedDomainObject);
                        break;
                    case ObjectType.SwitchLegGroup:
                        daylightables.AddRange(((SwitchLegGroup)associatedDomainObject).GetAssociatedSwitchLegs());
                        break;
                    case ObjectType.FixtureAssignment:
                        daylightables.Add((IDaylightable)((FixtureAssignment)associatedDomainObject).BelridorParent);
                        break;
                    case ObjectType.SmartLamp:
                        var smartLamp = (SmartLamp)associatedDomainObject;
                        daylightables.Add((IDaylightable)smartLamp.Emitter);
                        break;
                }
            }
            // Duplicates are removed, for example when a switch leg is selected both directly and
            // through its group, or through two of its fixture assignments.
            return daylightables.Distinct().ToList();
        }

        /// <summary>
        /// Opening the call-out counts as success for the selection actions, so the flag is set
        /// here rather than by the callers.
        /// </summary>
        private static void OpenDaylightRowSelectionPopup(Rect placementBounds)
        {
            var daylightPreference = Singleton<DaylightPreferences>.Instance;
            ICallOutView view = Singleton<ServiceLocator>.Instance.Get<ICanvasChildViewProvider>().GetDaylightRowPopupView();
            var parameter = new Belridor.Gulliver.FloorPlan.Drawing.CallOutPopupParameters(placementBounds, view);
            daylightPreference.Canvas.AddCallOutPopupFor(parameter);
            daylightPreference.IsActionSucessful = true;
        }

        /// <summary>
        /// For each connection source, picks the graphical object to refresh. Where the current
        /// default graphic has only daylight connections, it first moves the default to the shape
        /// closest to the connections. It then redraws that object, updates its cross-sheet
        /// references, and recreates its connections.
        /// </summary>
        private static void ConnectShapes(IEnumerable<ConnectionShape> connectionShapes)
        {
            var dictionary = GroupByRelatedConnectionShapes(connectionShapes);
            foreach (var keyValue in dictionary)
            {
                var keyObject = keyValue.Key;
                GraphicalDomainObjectBase graphicalObject = null;
                switch (keyObject.ObjectType)
                {
                    case ObjectType.FixtureAssignment:
                        var assignment = keyObject as FixtureAssignment;
                        var switchLeg = assignment.BelridorParent as SwitchLeg;
                        // A fixture whose switch leg belongs to a switch-leg group is refreshed
                        // through that group's graphic rather than through its own.
                        if (switchLeg != null && switchLeg.GetAssociatedSwitchLegGroups().Any())
                        {
                            // The cast requires the first connection for this source to start at a
                            // switch-leg-group graphic.
                            var switchLegGroup = ((GraphicalSwitchLegGroup)keyValue.Value.First().ConnectionSource.ParentGraphicalItem).AssociatedDomainObject;
                            if (assignment.AssignedFixture.IsSmartLoadFixture)
                            {
                                graphicalObject = switchLegGroup.GetAssignedGraphicalObject();
                            }
                            else
                            {
                                graphicalObject = switchLegGroup.DefaultAssignedGraphicalObject; 
                                // A default graphic whose connections are all daylight connections
                                // has its default moved to the closest shape; one with any other
                                // connection type keeps its current default.
                                if(((IGraphicalDomainObject)graphicalObject).ConnectionInfo.ConnectedConnectionTypes.Count(type=>type != ConnectionType.Daylight) == 0) 
                                { 
                                   FloorPlanRenderer.Instance.SetClosestShapeAsDefault(keyValue.Value, null);
                                }
                                // Read again because SetClosestShapeAsDefault may have changed the
                                // group's default graphic.
                                graphicalObject = switchLegGroup.DefaultAssignedGraphicalObject;
                            }
                        }
                        else
                        {
                            if (((IGraphicalDomainObject)keyObject.DefaultAssignedGraphicalObject).ConnectionInfo.ConnectedConnectionTypes.Count(type => type != ConnectionType.Daylight) == 0)
                            {
                                FloorPlanRenderer.Instance.SetClosestShapeAsDefault(keyValue.Value, null);
                            }
                            graphicalObject = keyObject.DefaultAssignedGraphicalObject;
                        }
                        break;
                    // Switch-leg groups and smart lamps always move their default to the closest
                    // shape before the refresh.
                    case ObjectType.SwitchLegGroup:
                    case ObjectType.SmartLamp:
                        FloorPlanRenderer.Instance.SetClosestShapeAsDefault(keyValue.Value, null);
                        graphicalObject = keyObject.DefaultAssignedGraphicalObject;
                        break;
                }
                graphicalObject.UpdateGraphicalData(true);
                graphicalObject.UpdateAllCrossSheetReferences();
                graphicalObject.RecreateConnections();
            }
        }

        /// <summary>
        /// Keys are the distinct source domain objects. For example, shapes from sources A, A and B
        /// give A with two shapes and B with one.
        /// </summary>
        private static Dictionary<ProjectDomainObjectBase, IEnumerable<ConnectionShape>> GroupByRelatedConnectionShapes(IEnumerable<ConnectionShape> connectionShapes)
        {
            var connectionSources = connectionShapes.Select(connectionShape => connectionShape.ConnectionSource.UnderneathDomainObject);
            var result = new Dictionary<ProjectDomainObjectBase, IEnumerable<ConnectionShape>>();
            foreach (var domainObject in connectionSources.Distinct())
            {
                // Each value is a deferred Where query over the input sequence, so it is evaluated
                // again every time it is enumerated.
                result.Add(domainObject, connectionShapes.Where(connectionShape => connectionShape.ConnectionSource.UnderneathDomainObject == domainObject));
            }
            return result;
        }
    }
}
