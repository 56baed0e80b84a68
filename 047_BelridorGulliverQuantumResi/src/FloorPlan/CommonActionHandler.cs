/*
 * Static helpers that the floor-plan view calls after a user edit, to bring the domain model and
 * the drawing back in step. A move is routed by graphical item type to a routine for that kind.
 * The routine reparents the domain object only when its current parent differs from the target
 * area, then re-runs the mounting-height coverage, wireless-range and modem warnings. Deletion,
 * ganging of control stations and filling enclosures follow the same order: change the model
 * first, then ask the shared renderer and canvas singletons to redraw. Link splitting records
 * which sheets show each connection before the split, so the shapes can be rebuilt afterwards, and
 * every warning ends in one popup routine placed under the shape or at the mouse.
 */
#pragma warning disable format

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// This is a helper class to perform common actions from view layer
    /// </summary>
    public static class CommonActionHandler
    {
        #region MoveShapeInArea Methods

        /// <summary>
        /// THis method will move the Shape's graphical object to the given area
        /// </summary>
        /// <param name="shape">Shape associated with graphical object to be moved</param>
        /// <param name="area">area to move item to</param>
        public static void MoveShapeInArea(IDrawableShape shape, Area area)
        {
            // The shape's owning graphical item is what gets moved. Passing the shape along lets
            // the routines for each kind read its container and bounds when they raise warnings.
            MoveGraphicalObjectInArea(shape.ParentGraphicalItem, area, shape);
        }

        #endregion MoveShapeInArea Methods

        #region MoveGraphicalObjectInArea Methods

        /// <summary>
        /// Helper method which moves the graphcial object to another area
        /// </summary>
        /// <param name="graphicalObject">GraphicalObject of a shape. Shape will be computed from the GraphicalObject</param>
        /// <param name="area">Area to which the graphical object to be moved</param>
        public static void MoveGraphicalObjectInArea(GraphicalObjectBase graphicalObject, Area area)
        {
            // Delegates to the three-argument form with no shape. Only the switch-leg and shade
            // switch-leg paths ignore the shape entirely.
            MoveGraphicalObjectInArea(graphicalObject, area, null);
        }

        /// <summary>
        /// Helper method to move a graphical object to another area.
        /// </summary>
        /// <param name="graphicalObject">Graphical object to move</param>
        /// <param name="area">Area to which the graphical object to be moved</param>
        /// <param name="shape">Shape object which needs to be updated with graphical object</param>
        public static void MoveGraphicalObjectInArea(GraphicalObjectBase graphicalObject, Area area,
            IDrawableShape shape)
        {
            // Dispatch is by GraphicalItemType, and each case casts to the matching graphical
            // class, so the type tag and the runtime class must agree or the cast throws. Kinds
            // not listed fall through and nothing moves. Switch-leg groups and shade switch legs
            // are never given the shape, so no warnings follow their moves.
            switch (graphicalObject.GraphicalItemType)
            {
                case GraphicalItemType.Enclosure:
                    GraphicalEnclosure graphicalEnclosure = (GraphicalEnclosure)graphicalObject;
                    MoveEnclosure(area, graphicalEnclosure, shape);
                    break;

                case GraphicalItemType.ControlStation:
                    GraphicalControlStation graphicalControlStation = (GraphicalControlStation)graphicalObject;
                    MoveControlStation(area, graphicalControlStation, shape);
                    break;

                case GraphicalItemType.Sensor:
                    GraphicalSensor graphicalSensorToMove = (GraphicalSensor)graphicalObject;
                    MoveSensorBase(area, graphicalSensorToMove, shape);
                    break;

                case GraphicalItemType.FixtureAssignment:
                    GraphicalFixtureAssignment gfa = (GraphicalFixtureAssignment)graphicalObject;
                    MoveGraphicalFixtureAssignment(area, gfa, shape);
                    break;

                case GraphicalItemType.SwitchLegGroup:
                    GraphicalSwitchLegGroup graphicalSll = (GraphicalSwitchLegGroup)graphicalObject;
                    MoveGraphicalSwitchLegGroup(area, graphicalSll);
                    break;

                case GraphicalItemType.ShadeSwitchLeg:
                    GraphicalShadeSwitchLeg graphicalShadeSwitchLeg = (GraphicalShadeSwitchLeg)graphicalObject;
                    MoveGraphicalShadeSwitchLeg(area, graphicalShadeSwitchLeg);
                    break;

                case GraphicalItemType.SmartLamp:
                    GraphicalSmartLamp graphicalSmartLampToMove = (GraphicalSmartLamp)graphicalObject;
                    MoveGraphicalSmartLamp(area, graphicalSmartLampToMove, shape);
                    break;
            }
        }

        #endregion MoveGraphicalObjectInArea Methods

        #region Delete Graphical Object Methods

        /// <summary>
        /// Helper method to delete a graphical object
        /// </summary>
        /// <param name="graphicalItem">Graphical object to be deleted</param>
        public static void DeleteGraphicalObject(GraphicalObjectBase graphicalItem)
        {
            // Loads, shade zones, shade fabrics and underground devices are themselves domain
            // objects and are removed with a plain Delete. Every other kind goes through the
            // graphical object's combined delete, followed by a modem warning refresh.
            switch (graphicalItem.GraphicalItemType)
            {
                case GraphicalItemType.IndividualLoad:
                case GraphicalItemType.ShadeZone:
                case GraphicalItemType.ShadeFabric:
                case GraphicalItemType.UndergroundDevice:
                    ((DomainObjectBase)graphicalItem).Delete();
                    break;
                default:
                    // Capturing model info before deleting graphical object
                    // Sometimes associated domainobject is deleted on deleting graphical data
                    ModelInfo deviceModelInfo = graphicalItem.GetDeviceModelInfo();

                    ((GraphicalDomainObjectBase)graphicalItem).DeleteGraphicalObjectAndAssociatedDomainObject();

                    // Uses the model info read before deletion. An enclosure whose processor or
                    // CCOI type drives the LTE modem count therefore still triggers a recount
                    // after its domain object is gone.
                    UpdateDeviceWarning(deviceModelInfo);
                    break;
            }
        }

        #endregion Delete Graphical Object Methods

        #region private helper methods

        /// <summary>
        /// Method to move control station
        /// </summary>
        /// <param name="area">Area where the graphical control station is to be moved</param>
        /// <param name="graphicalControlStation">GraphicalControlStation to move</param>
        /// <param name="shape">Shape data of the graphical control station</param>
        public static void MoveControlStation(Area area, GraphicalControlStation graphicalControlStation, IDrawableShape shape)
        {
            ControlStation controlStation = graphicalControlStation.AssociatedDomainObject;

            // Stairwell stations keep their current area wherever they are dropped, and a station
            // already in the target area is not reparented. The coverage and range warnings still
            // run in both cases.
            if (!controlStation.IsStairwell && controlStation.BelridorParent != area)
            {
                // Command to move control station in area
                graphicalControlStation.MoveControlStationInArea(area);
            }
            // The coverage popup appears only if the drop changed the containing shape, while the
            // wireless-range state is re-evaluated on every move.
            ShowCoverageWarningAfterShapeMove(shape);
            UpdateDeviceWarning(shape);
        }

        /// <summary>
        /// Method to move sensor and associated information
        /// </summary>
        /// <param name="area">Area where the graphical sensor is to be moved</param>
        /// <param name="graphicalSensor">GraphicalSensor to be moved</param>
        /// <param name="Shape">Shape data of the graphical sensor</param>
        public static void MoveSensorBase(Area area, GraphicalSensor graphicalSensor, IDrawableShape Shape)
        {
            // A sensor is reparented only when it actually changes area. Unlike control stations
            // and enclosures, no wireless-range update follows, only the mounting-height coverage
            // check.
            if (graphicalSensor.AssociatedDomainObject.BelridorParent != area)
            {
                graphicalSensor.MoveSensorInArea(area);
            }
            ShowCoverageWarningAfterShapeMove(Shape);
        }

        /// <summary>
        /// Function to move smartlamp in area
        /// </summary>
        /// <param name="area">Area where the graphical smart lamp is to be moved</param>
        /// <param name="graphicalSmartLampToMove">GraphicalSmartLamp to be moved</param>
        /// <param name="shape">Shape data of the graphical smart lamp</param>
        public static void MoveGraphicalSmartLamp(Area area, GraphicalSmartLamp graphicalSmartLampToMove,
            IDrawableShape shape)
        {
            // The lamp is reached through its emitter's zone, and it is the zone's parent that is
            // compared with the target area. With no zone nothing is reparented, but the range
            // warning below still runs.
            Zone zone = graphicalSmartLampToMove.AssociatedDomainObject.Emitter.AssociatedZone;
            if (zone != null && zone.BelridorParent != area)
            {
                // If this lamp is the only zonable in its zone (count 1), the whole zone moves
                // with it so the zone follows its sole member. With two or more zonables only the
                // lamp moves, and the zone stays where it is for the others.
                if (zone.GetAssignedZonables().Count == 1)
                {
                    graphicalSmartLampToMove.MoveZoneInArea(area);
                }
                else
                {
                    graphicalSmartLampToMove.MoveSmartLampInArea(area);
                }
            }
            UpdateDeviceWarning(shape);
        }

        private static void MoveGraphicalFixtureAssignment(Area area, GraphicalFixtureAssignment graphicalFixtureAssignmentToMove, IDrawableShape shape)
        {
            FixtureAssignment fixtureAssignment = graphicalFixtureAssignmentToMove.AssociatedDomainObject;
            // The assignment's parent is cast to IZonable to reach the zone, so a parent that does
            // not implement IZonable makes this cast throw.
            Zone zone = ((IZonable)fixtureAssignment.BelridorParent).AssociatedZone;

            if (zone != null && zone.BelridorParent != area)
            {
                // The zone moves as a whole only when it holds exactly one zonable and the
                // assignment's ParentList holds exactly one item. For example, a zone with one
                // fixture whose ParentList has two entries moves only the assignment. The false
                // argument is passed to MoveFixtureAssignmentInArea as is.
                if (zone.GetAssignedZonables().Count == 1 && ((System.Collections.ICollection)fixtureAssignment.ParentList).Count == 1)
                {
                    graphicalFixtureAssignmentToMove.MoveZoneInArea(area);
                }
                else
                {
                    graphicalFixtureAssignmentToMove.MoveFixtureAssignmentInArea(area, false);
                }
            }
            else if (zone == null && fixtureAssignment.BelridorParent.BelridorParent != area)
            {
                graphicalFixtureAssignmentToMove.MoveFixtureAssignmentInArea(area, false);
            }
            UpdateDeviceWarning(shape);
        }

        /// <summary>
        /// Function to move switchlegs to area
        /// </summary>
        /// <param name="area">Area where the graphical switch leg is to be moved</param>
        /// <param name="graphicalSwitchLegGroupToMove">GraphicalSwitchLegGroup to be moved</param>
        public static void MoveGraphicalSwitchLegGroup(Area area, GraphicalSwitchLegGroup graphicalSwitchLegGroupToMove)
        {
            // Compares the group's domain parent with the target area. No coverage or range
            // warning follows this move.
            if (graphicalSwitchLegGroupToMove.AssociatedDomainObject.BelridorParent != area)
            {
                // Command to move switch leg in area
                graphicalSwitchLegGroupToMove.MoveSwitchLegInArea(area);
            }
        }

        /// <summary>
        /// Function to move shade switchlegs to area
        /// </summary>
        /// <param name="area">Area where the graphical shade switch leg is to be moved</param>
        /// <param name="graphicalShadeSwitchLeg">GraphicalShadeSwitchLeg to be moved</param>
        public static void MoveGraphicalShadeSwitchLeg(Area area, GraphicalShadeSwitchLeg graphicalShadeSwitchLeg)
        {
            // The switch leg's associated zone is cast to ShadeZone, so this path requires a shade
            // zone.
            ShadeZone shadeZone = (ShadeZone)graphicalShadeSwitchLeg.AssociatedDomainObject.AssociatedZone;

            // When the shade zone belongs to a group that contains only this zone, the whole group
            // moves so it follows its sole member; otherwise only the shade zone moves. The move
            // command is issued whatever the current area of the zone is.
            if (shadeZone.ShadeGroupAssignedTo != null && shadeZone.ShadeGroupAssignedTo.ObservableAssignedZones.Count == 1)
            {
                graphicalShadeSwitchLeg.MoveShadeGroupInArea(area, shadeZone.ShadeGroupAssignedTo);
            }
            else
            {
                graphicalShadeSwitchLeg.MoveShadeZoneInArea(area, shadeZone);
            }
        }

        /// <summary>
        /// Refreshes the wireless-hub range soft warning on the moved item. When the item is itself
        /// a hub, it refreshes every device connected to it over the hub's wireless link type
        /// within the same parent.
        /// </summary>
        internal static void UpdateDeviceWarning(IDrawableShape shape)
        {
            // The local action redraws a device only when its warning state changes. It compares
            // whether a warning is needed with whether the shape already has a child on the
            // IsInWirelessHubRangeSoftWarning layer.
            Action<GraphicalDomainObjectBase, CompositeShape> UpdateWarning =
                (gdo, compositeShape) =>
                {
                    // When no composite shape is passed, one is looked up on the shared floor-plan
                    // canvas. If none is found, neither a redraw nor a popup happens.
                    compositeShape = compositeShape ?? ((DrawingCanvas)FloorPlanViewCommonData.Instance.FloorPlanCanvas).GetShape<CompositeShape>(gdo);

                    string errorMessage = gdo.ValidateIsInWirelessHubRange();
                    bool showIndication = !string.IsNullOrEmpty(errorMessage);

                    if (compositeShape != null)
                    {
                        // XOR is true when the two disagree. Example: a message is returned and
                        // the warning layer already exists, so true ^ true = false and unchanged
                        // is true; the method returns without redrawing or repeating the popup. A
                        // message with no layer yet gives true ^ false, so the shape is redrawn
                        // and the popup shown.
                        bool unchanged = !(showIndication ^ compositeShape.ChildShapes.Any(s =>
                               s.LayerType == LayerType.IsInWirelessHubRangeSoftWarning));

                        if (unchanged)
                            return;

                        // Redrawing the graphical data is what adds or removes the warning-layer
                        // child, so it runs on both transitions, into and out of warning. The
                        // popup appears only on entering the warning.
                        gdo.UpdateGraphicalData(true);

                        if (showIndication)
                            ShowSoftWarningMessage(errorMessage, compositeShape);
                    }
                };

            GraphicalDomainObjectBase graphicalObject = shape?.ParentGraphicalItem as GraphicalDomainObjectBase;
            if (graphicalObject == null)
                return;

            // A hub's own range is not checked; moving it affects the devices it serves. Each
            // connected device in the hub's parent is re-evaluated, with its composite shape
            // looked up on the canvas, and devices elsewhere are left alone.
            if (graphicalObject.IsOblaniaHub() || graphicalObject.IsClearConnectTypeXHub())
            {
                foreach (GraphicalDomainObjectBase connectedGdo in
                    ((IGraphicalDomainObject)graphicalObject).ConnectionInfo
                        .GetConnectedGraphicalObjectsByLinkType(LinkType.ClearConnect)
                        .Where(gdo => gdo.BelridorParent == graphicalObject.BelridorParent
                    ))
                {
                    // Connected objects may be child graphics, so the parent graphical domain
                    // object is used, since that is the one whose shape carries the warning.
                    UpdateWarning((GraphicalDomainObjectBase)connectedGdo.GetParentGraphicalDomainObject(), null);
                }
            }
            else if (graphicalObject.IsValidForWirelessHubRangeWarning())
            {
                // For a non-hub item the shape passed in is used directly when it is a
                // CompositeShape. Otherwise UpdateWarning looks the shape up itself.
                UpdateWarning(graphicalObject, shape as CompositeShape);
            }
        }

        /// <summary>
        /// Called after a new device is placed. Electrical-meter enclosures get a fixed range
        /// message and skip the coverage and modem checks. Everything else gets the mounting-height
        /// check, then the LTE modem recount anchored to the added shape.
        /// </summary>
        public static void ShowWarningOnAdd(IDrawableShape addedShape, ModelInfo modelInfo)
        {
            // The null-conditional chain sends a null model info or a missing enclosure info to
            // the else branch.
            if (modelInfo?.EnclosureInfo?.EnclosureType == EnclosureType.ElectricalMeter)
            {
                ShowSoftWarningMessage(
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.H_ELECTRICAL_METER_WIRELESS_HUB_RANGE, (CultureInfo)null),
                    addedShape);
            }
            else
            {
                ShowCoverageWarningMessageForDeviceShape(addedShape);
                UpdateDeviceWarning(modelInfo, addedShape);
            }
        }

        /// <summary>
        /// Recounts the required LTE modems when the given model is an enclosure of a processor or
        /// CCOI type, then refreshes every LTE modem enclosure in the project. Any other model
        /// info, or null, does nothing.
        /// </summary>
        internal static void UpdateDeviceWarning(ModelInfo modelInfo, IDrawableShape shape = null)
        {
            // Each modem graphic is always redrawn. The popup additionally needs a non-empty
            // message, a composite shape to anchor to, and that the graphic itself be an LTE
            // modem.
            Action<GraphicalDomainObjectBase, string, IDrawableShape> UpdateWarning =
                (gdo, errorMessage, addedShape) =>
                {
                    bool showIndication = !string.IsNullOrEmpty(errorMessage);
                    var compositeShape = addedShape as CompositeShape;

                    gdo.UpdateGraphicalData(true);

                    if (
                        showIndication
                        && compositeShape != null
                        && gdo.IsLTEModem()
                    )
                    {
                        ShowSoftWarningMessage(errorMessage, compositeShape);
                    }
                };

            if (modelInfo != null)
            {
                if (modelInfo.EnclosureInfo != null)
                {
                    if (modelInfo.EnclosureInfo.EnclosureType.IsAthenaProcessor() ||
                        modelInfo.EnclosureInfo.EnclosureType == EnclosureType.CCOI)

                    {
                        // The message stays empty when no modems are needed, so modems are redrawn
                        // without a popup. Example: a count of 2 is formatted into the localised
                        // H_PROJECT_REQUIRE_LTEMODEM text.
                        string errorMessage = string.Empty;
                        int numberOfRequiredLTEModems = DomainObjectUtilities.RequiredNumberOfLTEModemsInProject();
                        if (numberOfRequiredLTEModems > 0)
                        {
                            errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.H_PROJECT_REQUIRE_LTEMODEM, numberOfRequiredLTEModems);
                        }

                        // Walks all enclosures under the project's root area and keeps those with
                        // enclosure info whose model is an LTE modem. It then flattens them to
                        // their assigned graphical objects.
                        Project.Fetch().GetRootArea().GetAllEnclosures()
                            .Where(enclosure => enclosure.ModelInfo
                                .EnclosureInfo != null && enclosure.ModelInfo.IsLTEModem())
                            .SelectMany(enclosure => enclosure.AssignedGraphicalObjectReadOnlyCollection)
                            .ForEach(gdo => UpdateWarning(gdo, errorMessage, shape));
                    }
                }
            }
        }

        internal static void UpdateDeviceWarning(GraphicalObjectBase graphicalObjectBase)
        {
            // Reads the model info from the graphical object and passes no shape, so modems are
            // redrawn but a popup never appears from this path.
            UpdateDeviceWarning(graphicalObjectBase.GetDeviceModelInfo());
        }

        /// <summary>
        /// Method to move Enclosure in area
        /// </summary>
        /// <param name="area">Area where the graphical enclosure is to be moved</param>
        /// <param name="graphicalEnclosure">GraphicalEnclosure to be moved</param>
        /// <param name="shape">Shape data of the graphical enclosure</param>
        public static void MoveEnclosure(Area area, GraphicalEnclosure graphicalEnclosure, IDrawableShape shape)
        {
            // An enclosure is reparented only when the target differs. The coverage and range
            // warnings run after either outcome.
            if (graphicalEnclosure.AssociatedDomainObject.BelridorParent != area)
            {
                // Command to move enclosure in area
                graphicalEnclosure.MoveEnclosureInArea(area);
            }
            ShowCoverageWarningAfterShapeMove(shape);
            UpdateDeviceWarning(shape);
        }

        /// <summary>
        /// Compares the container recorded before the move with the current one, so a device
        /// dragged within the same container does not show the mounting-height popup again. Nothing
        /// is shown when the shape is not a CompositeShape.
        /// </summary>
        private static void ShowCoverageWarningAfterShapeMove(IDrawableShape shape)
        {
            CompositeShape compositeShape = shape as CompositeShape;
            if (compositeShape == null)
                return;

            IDrawableShape containerShapeBeforeMove = compositeShape.GetContainerShapeBeforeMove();

            IDrawableShape containerShapeAfterMove = compositeShape.GetParentContainerShape();

            //Show warning only if current parent shape is some other shape than the previous one after move operation.
            // This check required for temporary shapes.
            //This is required because, containing of composite shape is changed after containing check MessageBox is shown.
            if (containerShapeBeforeMove != containerShapeAfterMove)
            {
                ShowCoverageWarningMessageForDeviceShape(shape);
            }
        }

        /// <summary>
        /// Gangs the source stations onto the target only if the target accepts them. If every
        /// source has matching colour info, ganging proceeds silently; any mismatch asks the user,
        /// and only OK continues. Cancel leaves everything unchanged.
        /// </summary>
        internal static void GangGraphicalControlStation(GraphicalControlStation targetGraphicalCS,
            IEnumerable<GraphicalControlStation> sourceGraphicalControlStations)
        {
            if (targetGraphicalCS.CanGangGraphicalControlStations(sourceGraphicalControlStations))
            {
                // The || short-circuits, so the dialog appears only when at least one colour
                // differs. With an empty source list, All is true and no dialog is shown.
                if (sourceGraphicalControlStations.All(gcs => gcs.AssociatedDomainObject.ColorInfo.Equals(targetGraphicalCS.AssociatedDomainObject.ColorInfo))
                    || ServiceLocator.Instance.GetMessageDialogService().ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.H_CS_COLOR_MISMATCH, (CultureInfo)null), CustomDialogIcons.Warning)
                        == CustomDialogResults.OK)
                {
                    targetGraphicalCS.GangGraphicalControlStations(sourceGraphicalControlStations);
                    // After the model change the renderer rebuilds the target's shapes on the
                    // shared canvas. The null third argument is passed as is.
                    FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation((DrawingCanvas)FloorPlanViewCommonData.GetInstance().FloorPlanCanvas,
                        targetGraphicalCS, null);
                }
            }
        }

        /// <summary>
        /// Moves the domain devices behind the dropped graphics into the enclosure. Items that are
        /// not IGraphicalDomainObject are ignored.
        /// </summary>
        internal static void AddDeviceInGraphicalEnclosure(GraphicalEnclosure parentGraphicalEnclosure,
            IEnumerable<GraphicalObjectBase> graphicalObjectsToMove)
        {
            Enclosure enclosure = parentGraphicalEnclosure.AssociatedDomainObject;
            // The query is deferred: Any and MoveAllDevicesFromEnclosure each enumerate it and
            // re-read the associated domain objects.
            var devices = graphicalObjectsToMove.OfType<IGraphicalDomainObject>().Select(go => go.GetAssociatedDomainObject());
            if (devices.Any())
            {
                // The true flag is passed through unchanged. The redraw runs only when there was
                // at least one device.
                enclosure.MoveAllDevicesFromEnclosure(devices, true);
                FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation((DrawingCanvas)FloorPlanViewCommonData.GetInstance().FloorPlanCanvas,
                          parentGraphicalEnclosure, null);
            }
        }

        private static void ShowCoverageWarningMessageForDeviceShape(ModelInfo info, IDrawableShape addedShape)
        {
             // The floor height comes from the shape's containing area, or from its sheet, before
             // the height check is done.
             double floorHeight = GetAreaHeight(addedShape);
            ShowCoverageWarningMessageForDeviceShape(info, addedShape, floorHeight);
        }

        private static void ShowCoverageWarningMessageForDeviceShape(ModelInfo info, IDrawableShape addedShape, double floorHeight)
        {
            // Builds one of three mounting-height messages and shows it. When no warning is
            // required the message stays empty, and ShowSoftWarningMessage then shows nothing.
            string message = string.Empty;
            bool isExcludedHeightZone = false;
            double excludedHeightZoneFromInFeet = 0;

            // Besides the result, IsCoverageWarningRequired reports whether the height falls in an
            // excluded zone and where that zone starts, in feet.
            if (info.IsCoverageWarningRequired(floorHeight, out isExcludedHeightZone,out excludedHeightZoneFromInFeet))
            {
                // The low-mounting text is chosen for this sensor kind when the floor height lies
                // inside any coverage range, with both bounds included. For example, a range of 8
                // to 12 matches a height of 8.
                if (info.IsLOS2Sensor() && info.SensorCoverageInfos.Any(sCI => floorHeight >= sCI.MinimumHeight && floorHeight <= sCI.MaximumHeight))
                {
                    // In metric mode the feet value is converted to meters and rounded to three
                    // decimals before formatting; otherwise the raw feet value is formatted.
                    message = ProjectModelView.Instance.IsMetricSystemEnabled ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.H_LOW_MOUNTING_HEIGHT_MILIMETER, Math.Round(floorHeight.ConvertFeetToMeters(), 3)) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.H_LOW_MOUNTING_HEIGHT, floorHeight);
                }
                else if (isExcludedHeightZone)
                {
                    // An excluded height zone reports where the zone starts, not the floor height.
                    message = ProjectModelView.Instance.IsMetricSystemEnabled ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.H_HIGH_MOUNTING_HEIGHT_MILIMETER, Math.Round(excludedHeightZoneFromInFeet.ConvertFeetToMeters(), 3)) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.H_HIGH_MOUNTING_HEIGHT, excludedHeightZoneFromInFeet);
                }
                else
                {
                    // The default high-mounting text also formats the excluded zone start. That
                    // value keeps its initial 0 unless IsCoverageWarningRequired set it.
                    message = ProjectModelView.Instance.IsMetricSystemEnabled ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.H_HIGH_MOUNTING_HEIGHT_MILIMETER_DEFUALT, Math.Round(excludedHeightZoneFromInFeet.ConvertFeetToMeters(), 3)) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.H_HIGH_MOUNTING_HEIGHT_DEFAULT, excludedHeightZoneFromInFeet);
                }
            }
            ShowSoftWarningMessage(message, addedShape);
        }

        /// <summary>
        /// Central popup for every soft warning in this class. Null or empty text shows nothing, so
        /// callers can pass a message without checking it first.
        /// </summary>
        internal static void ShowSoftWarningMessage(string errorMessage, IDrawableShape shape)
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                // The popup is positioned from the shape, or at the mouse when the shape is null.
                Point point = GetReferencePoint(shape);

                ServiceLocator.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), errorMessage, point);
            }
        }

        /// <summary>
        /// Returns a point in main-window coordinates. Without a current application or main window
        /// it returns (0,0).
        /// </summary>
        private static Point GetReferencePoint(IDrawableShape shape)
        {
            Point point = new Point();

            Application application = Application.Current;

            if (application?.MainWindow == null)
                return point;

            if (shape != null)
            {
                RectangleData physicalBound = shape.GetBounds();

                // The left-bottom corner of the bounds is translated from the shape's drawing
                // canvas into the main window, so the popup appears just under the shape's left
                // edge.
                point = shape.GetParentDrawingCanvas().TranslatePoint(new Point(physicalBound.Left, physicalBound.Bottom), application.MainWindow);
            }
            else
            {
                // With no shape, the mouse position relative to the main window is used. This is
                // the case for validation messages shown without a shape.
                point = ServiceLocator.Instance.GetMouseOperationService().GetPosition(application.MainWindow);
            }
            return point;
        }

        /// <summary>
        /// Shows the mounting-height warning for a placed device using its first associated
        /// template. Nothing happens for a null shape, a shape with no graphical item, test mode,
        /// or a first template that is neither a device template nor a fixture.
        /// </summary>
        internal static void ShowCoverageWarningMessageForDeviceShape(IDrawableShape parentShape)
        {
            if (parentShape != null)
            {
                if (parentShape.ParentGraphicalItem != null && !UtilityFunctions.IsInTestMode)
                {
                    IEnumerable<ProjectDomainObjectBase> associatedTemplates = (parentShape.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedTemplate();

                    // Only the first template returned is considered; any others are ignored.
                    ProjectDomainObjectBase associatedAssignmentTemplate = associatedTemplates.FirstOrDefault();

                    DeviceTemplateReadOnly template = associatedAssignmentTemplate as DeviceTemplateReadOnly;
                    Fixture fixtureAssignmentTemplate = null;
                    // A device template takes precedence. The fixture cast is tried only when the
                    // first template is not a device template.
                    if (template == null)
                    {
                        fixtureAssignmentTemplate = associatedAssignmentTemplate as Fixture;

                        if (fixtureAssignmentTemplate == null)
                        {
                            return;
                        }
                    }

                    // A device template without coverage data shows nothing. Fixtures use the
                    // controller's model info instead, and nothing is shown when that is absent or
                    // has no coverage data.
                    if (template != null && template.ModelInfo.SensorCoverageInfos.Count > 0)
                    {
                        ShowCoverageWarningMessageForDeviceShape(template.ModelInfo, parentShape);
                    }
                    else
                    {
                        if (fixtureAssignmentTemplate != null && fixtureAssignmentTemplate.FixtureControllerModelInfo != null && fixtureAssignmentTemplate.FixtureControllerModelInfo.SensorCoverageInfos.Count > 0)
                        {
                            ShowCoverageWarningMessageForDeviceShape(fixtureAssignmentTemplate.FixtureControllerModelInfo, parentShape);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a pre-validation failure's message next to the shape. A null shape, a null
        /// exception or an empty message shows nothing.
        /// </summary>
        internal static void ShowValidationMessageForShape(IDrawableShape shape, PreValidationException exception)
        {
            if (shape != null && exception != null && !string.IsNullOrEmpty(exception.Message))
            {
                ShowSoftWarningMessage(exception.Message, shape);
            }
        }

        /// <summary>
        /// Like the shape-based coverage check, but it uses the given area's floor height instead
        /// of resolving it from the shape. It handles only device templates and does not check test
        /// mode.
        /// </summary>
        internal static void ShowWarningMessageForDeviceIfRequired(IDrawableShape parentShape, GraphicalArea area)
        {
            if (parentShape != null)
            {
                if (parentShape.ParentGraphicalItem != null)
                {
                    IEnumerable<ProjectDomainObjectBase> associatedTemplates =
                        (parentShape.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedTemplate();

                    ProjectDomainObjectBase associatedAssignmentTemplate = associatedTemplates.FirstOrDefault();

                    DeviceTemplateReadOnly template = associatedAssignmentTemplate as DeviceTemplateReadOnly;

                    if (template != null && template.ModelInfo.SensorCoverageInfos.Count > 0)
                    {
                        ShowCoverageWarningMessageForDeviceShape(template.ModelInfo, parentShape, area.FloorHeight);
                    }
                }
            }
        }

        /// <summary>
        /// For an enclosure, splits every link that runs through its devices, using the split
        /// information the enclosure computes. Any other graphical item is ignored.
        /// </summary>
        internal static void SplitLinksFor(IGraphicalDomainObject graphicalItem, bool includeChildDevices = true)
        {
            if (graphicalItem is GraphicalEnclosure)
            {
                foreach (SplitConnectionInformation connectInfo in ((Enclosure)((GraphicalEnclosure)graphicalItem).GetAssociatedDomainObject()).GetConnectionInformationForSplittingConnections())
                {
                    bool deviceOverloaded = false;
                    // Power-supply outputs are handled first. If the split device is the last on
                    // the output, it is just disconnected; otherwise all powered devices are
                    // unassigned and no link split is attempted.
                    if (connectInfo.Connection is PowerSupplyOutput)
                    {
                        PowerSupplyOutput powerOutput = (PowerSupplyOutput)connectInfo.Connection;
                        if (connectInfo.IsLastDeviceOnConnection)
                        {
                            connectInfo.Connection.Disconnect(connectInfo.DeviceAfterWhichToSplitConnection as IConnectable);
                        }
                        else
                        {
                            // Devices are unassigned in descending link order, for example orders
                            // 3, 2, 1, so the far end of the chain is released first.
                            ConnectionStrategyUtility.Instance.UnassignFromPowerSupplyOutput(powerOutput.ObservableAssignedPowerDrawnDevices.OrderByDescending((device) => device.GetLinkOrder()), powerOutput);

                            // Marks that the output was cleared, so the link split below is
                            // skipped for this entry.
                            deviceOverloaded = true;
                        }
                    }
                    if (!deviceOverloaded)
                    {
                        // Passes false for both unassign-on-failure and reversing the source link.
                        // includeChildDevices is passed through.
                        TrySplitLink(connectInfo.Connection.GetLinkFromConnection(), connectInfo.DeviceAfterWhichToSplitConnection, false, false, includeChildDevices);
                    }
                }
            }
        }

        /// <summary>
        /// Method to split connection.
        /// But if its not possible to split the connection, enclosure will be disconnected. This happens if device already has connection
        /// at the selected node and therefore split is not possible
        /// </summary>
        /// <param name="linkConnection">Link Conection</param>
        /// <param name="device">Device where thelink needs to split</param>
        internal static void TrySplitLink(Link linkConnection, DomainDeviceBase device, bool unasignIfNotSplitted,bool tryToReverseSourceLink, bool includeChildDevices = true)
        {
            // A PreValidationException from the split is swallowed. Before that, when
            // unasignIfNotSplitted is set, the affected devices are disconnected from the link.
            try
            {
                // The mapping from each connection to the sheets that show it is taken before
                // splitting, so ReloadAllConnections knows which sheets to redraw once the split
                // has changed the connections.
                Dictionary<IConnection, List<GraphicalSheet>> allconnectionsFloorPlanMapping = linkConnection.GetAllConnectionsFloorPlanMapping(device);

                // The final true is passed through unchanged. A null result means no new link was
                // made, and nothing is redrawn.
                Link newLink = linkConnection.SplitLink(device,tryToReverseSourceLink, includeChildDevices, true);

                if (newLink != null)
                {
                    // The CAD layer for the new link's default layer type is switched to Show so
                    // the new link is visible.
                    LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.CADLayer, newLink.GetDefaultLayerType()).LayerState = LayerState.On;
                    CommonActionHandler.ReloadAllConnections(linkConnection, newLink, allconnectionsFloorPlanMapping);
                }
            }
            catch (PreValidationException)
            {
                // Without the flag, a failed split leaves the link as it was.
                if (unasignIfNotSplitted)
                {
                    foreach (IConnectableOwner connectableOwner in linkConnection.GetDescendantDevicesOnLink(device, true).OfType<IConnectableOwner>())
                    {
                        // For each descendant owner returned for the device, the first connectable
                        // attached to this link is found and disconnected. Owners without such a
                        // connectable are skipped.
                        IConnectable linkConnectable = connectableOwner.GetConnectables().FirstOrDefault(conn => conn.ConnectedTo().Any(c => linkConnection.Equals(c)));
                        if (linkConnectable != null)
                        {
                            linkConnection.Disconnect(linkConnectable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds link shapes on every sheet in the mapping. A key equal to the old link is drawn
        /// as the new link on that key's sheets; every other connection is reloaded as itself.
        /// </summary>
        internal static void ReloadAllConnections(Link oldLink, Link newLink, Dictionary<IConnection, List<GraphicalSheet>> connectionToFloosMappings)
        {
            LinkConnectionShapeBase shape = null;
            DrawingCanvas canvas = null;
            IConnection connection = null;

            foreach (KeyValuePair<IConnection, List<GraphicalSheet>> item in connectionToFloosMappings)
            {
                connection = (item.Key == oldLink ? newLink : item.Key);
                foreach (GraphicalSheet floorPlan in item.Value)
                {
                    // Sheets that have no drawing canvas are skipped.
                    canvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(floorPlan);
                    if (canvas != null)
                    {
                        shape = canvas.GetLinkConnectionShapeFor(connection);
                        // A connection with no shape on this canvas gets one created and added,
                        // with a null second argument, before its connections are reloaded.
                        if (shape == null)
                        {
                            shape = DrawingShapeCreator.CreateLinkConnectionShape(connection);
                            canvas.AddShape(shape, null);
                        }
                        shape.ReLoadAllConnection();
                    }
                }
            }
        }

        /// <summary>
        /// The floor height comes from the area shape containing the device. When the device sits
        /// directly on the floor plan, it comes from the device's parent sheet instead.
        /// </summary>
        private static double GetAreaHeight(IDrawableShape shape)
        {
            double floorHeight = 0;
            IDrawableShape parentAreaShape = shape.GetParentContainerShape() as IDrawableShape;
            GraphicalArea graphcialAreaShape = null;
            if (parentAreaShape != null)
                graphcialAreaShape = parentAreaShape.ParentGraphicalItem as GraphicalArea;

            // device is assigned to area
            if (graphcialAreaShape != null)
            {
                floorHeight = graphcialAreaShape.FloorHeight;
            }
            // device is assigned to floorplan
            else
            {
                floorHeight = (shape.ParentGraphicalItem.BelridorParent as GraphicalSheet).FloorHeight;
            }
            return floorHeight;
        }

        /// <summary>
        /// Picks the connectable from which rubber-band drawing continues after a connection is
        /// made, and stores it in ConnectionData. If none is found, the stored value is left
        /// unchanged.
        /// </summary>
        public static void AssignShapeForRubberBandContinuation(List<IConnectable> connectables, IConnection connection)
        {
            Link linkConnection = connection as Link;
            IConnectable connectableToRubberbandFrom = null;

            // For link types that only connect to their owner, drawing always continues from the
            // connection owner, provided the owner is an IConnectable.
            if (linkConnection != null && linkConnection.LinkInfo.LinkType.SupportConnectionWithConnectionOwnerOnly())
            {
                connectableToRubberbandFrom = connection.ConnectionOwner as IConnectable;
            }
            else if (connectables.Any() && linkConnection != null)
            {
                // For T-tap links, finds the T-link that holds the first connectable's visible
                // node. It prefers the connectable whose node sort order equals that of that
                // T-link's last child node, with shades excluded.
                if (linkConnection.RequiresTTapLink)
                {
                    TLinkNode linkNode = connectables.FirstOrDefault().GetDeviceFromConnectable().GetVisibleTLinkNodeForDevice();

                    if (linkNode != null)
                    {
                        TLink tLink = (TLink)linkNode.BelridorParent;
                        connectableToRubberbandFrom = connectables.FirstOrDefault(conn => conn.GetDeviceFromConnectable().GetVisibleTLinkNodeForDevice().SortOrder == tLink.ChildTLinkNodesWithoutShades.LastOrDefault().SortOrder);
                    }
                }

                // Fallbacks, in order: the connectable of the last assigned device, then that of
                // the first assigned device, then one whose device shares the last device's
                // parent, then one with a smart lamp underneath that equals the last device.
                if (connectableToRubberbandFrom == null)
                {
                    List<ProjectDomainObjectBase> assignedDevices;

                    // Wired links order the assigned devices by link order and drop those without
                    // one. For example, orders 4, 1, 2 become 1, 2, 4, so the device with order 4
                    // is last. Other link types keep the order returned.
                    if (linkConnection.LinkInfo.LinkType.IsWired())
                    {
                        assignedDevices = linkConnection.GetDirectAssignedDevices(true)
                            .OfType<DomainDeviceBase>()
                            .Where(device => device.GetLinkOrder().HasValue)
                            .OrderBy(device => device.GetLinkOrder().Value)
                            .ToList<ProjectDomainObjectBase>();
                    }
                    else
                    {
                        assignedDevices = linkConnection.GetDirectAssignedDevices(true).ToList();
                    }

                    // Try to get the last device connected to the selected connection
                    ProjectDomainObjectBase lastAssignedDevice = assignedDevices.LastOrDefault();

                    if (lastAssignedDevice != null)
                    {
                        // Try to get the connectable point from the last assigned device
                        // Due to switchleg swap behavior, wall switch - switchleg, the last assigned device is the switchleg (parent of wallswitch)
                        // Therefore we should consider the underneath device of that switchleg as well, so that wallswitch connectable is selected
                        connectableToRubberbandFrom =
                            connectables.FirstOrDefault(connectable =>
                            {
                                DomainDeviceBase device = connectable.GetDeviceFromConnectable();
                                return device != null && device.Equals(lastAssignedDevice);
                            });

                        // Try to get the connectable from the first assigned device
                        if (connectableToRubberbandFrom == null)
                        {
                            connectableToRubberbandFrom =
                                connectables.FirstOrDefault(connectable =>
                                {
                                    DomainDeviceBase device = connectable.GetDeviceFromConnectable();
                                    return device != null && device.Equals(assignedDevices.First());
                                });
                        }

                        // Try to get the connectable from same enclosure of the last device
                        if (connectableToRubberbandFrom == null)
                        {
                            connectableToRubberbandFrom =
                                connectables.FirstOrDefault(connectable =>
                                {
                                    DomainDeviceBase device = connectable.GetDeviceFromConnectable();
                                    return device != null && device.BelridorParent.Equals(lastAssignedDevice.BelridorParent);
                                });
                        }

                        if (connectableToRubberbandFrom == null)
                        {
                            connectableToRubberbandFrom =
                            connectables.FirstOrDefault(connectable =>
                            {
                                SmartLamp underneathDevice = connectable.GetUnderneathDomainObject<SmartLamp>();
                                return underneathDevice != null && underneathDevice.Equals(lastAssignedDevice);
                            });
                        }
                    }
                }
            }

            if (connectableToRubberbandFrom != null)
            {
                ConnectionData.Instance.ShapeForWhichRubberbandIsToBeContinued = connectableToRubberbandFrom;
            }
        }

        /// <summary>
        /// Chooses the device connectable a new link segment should attach to, from the devices
        /// under the source and destination connectables, each ordered by link order.
        /// </summary>
        internal static IConnectable GetConnectableIfLinkConnection(IEnumerable<IConnectable> sourceDOConnectables, IEnumerable<IConnectable> destinationDOConnectables, IConnection connection)
        {
            // OrderBy on a nullable link order puts devices with no order first.
            IEnumerable<DomainDeviceBase> sourceDevices = sourceDOConnectables.Select(connectable => connectable.GetDeviceFromConnectable())
                                        .OfType<DomainDeviceBase>()
                                        .OrderBy(device => device.GetLinkOrder());
            IEnumerable<DomainDeviceBase> destinationDevices = destinationDOConnectables.Select(connectable => connectable.GetDeviceFromConnectable())
                                        .OfType<DomainDeviceBase>()
                                        .OrderBy(device => device.GetLinkOrder());
            DomainDeviceBase deviceToSelectForConnection = null;
            bool hasSourceDevices = sourceDevices.Any();
            bool hasDestinationDevices = destinationDevices.Any();
            // Forward case: the first destination device that has a source device before it.
            // Example: source orders 2 and 5 with destination 3 and 6 pick destination 3. Reverse
            // case: destination 1 with source 2 and 5 picks source 2. Lifted < is false when
            // either side is null.
            if (hasSourceDevices && hasDestinationDevices)
            {
                // This will be the last destination device in the path for connection, i.e. n+1 device in the connection.
                deviceToSelectForConnection = destinationDevices.FirstOrDefault(device => sourceDevices.FirstOrDefault(
                    sourceDevice => sourceDevice.GetLinkOrder() < device.GetLinkOrder() && sourceDevice.GetLinkOrder().HasValue && device.GetLinkOrder().HasValue) != null);

                // If path is not forward then we need to get first device in the path for the reverse connection, i.e. n-1 device in the connection.
                if (deviceToSelectForConnection == null)
                    deviceToSelectForConnection = sourceDevices.FirstOrDefault(device => destinationDevices.Any(
                        destinationDevice => destinationDevice.GetLinkOrder() < device.GetLinkOrder() && destinationDevice.GetLinkOrder().HasValue && device.GetLinkOrder().HasValue));
            }
            else if (hasDestinationDevices)
            {
                // If there is TLinkNode in source, device on the TLinkNode will be the n-1 in the path of connection.
                // Else, first device of destination is last device in the path for connection.
                TLinkNode tLinkNode = sourceDOConnectables.OfType<TLinkNode>().FirstOrDefault();
                // With a T-link node in the source, the device on the first child node (shades
                // excluded) of its first child T-link is used. Index [0] requires both the child
                // T-link and the node to exist.
                deviceToSelectForConnection = tLinkNode != null ?
                                                    tLinkNode.ObservableChildTLinks[0].ChildTLinkNodesWithoutShades[0].GetAssociatedDevice() :
                                                    destinationDevices.First();
            }
            else if (hasSourceDevices)
            {
                // If there is no device in destination, then first device of source is n-1 device in the path of connection.
                deviceToSelectForConnection = sourceDevices.First();
            }

            // When the chosen device is not a connectable owner, or nothing was chosen, smart
            // lamps underneath the connectables are tried instead.
            IConnectableOwner connectableOwner = deviceToSelectForConnection as IConnectableOwner;
            if (connectableOwner == null)
            {
                // This can happen only when we create chain connection between linkconnection and Area directly (may be smartlamp)
                // In this case first try to find smartlamp for source and then for destination and assign connactableowner accordingly.

                var smartLamps = sourceDOConnectables.Select(connectable => connectable.GetUnderneathDomainObject<SmartLamp>()).Where(lamp => lamp != null);
                
                // Connectables without a smart lamp underneath are dropped, so destinations are
                // tried when no source connectable has one.
                if (!smartLamps.Any())
                {
                    smartLamps = destinationDOConnectables.Select(connectable => connectable.GetUnderneathDomainObject<SmartLamp>()).Where(lamp => lamp != null);
                }
                connectableOwner = smartLamps.FirstOrDefault();
            }

            Link linkConnection = connection.GetLinkFromConnection();

            // Returns null when no owner was found. Otherwise First throws if the owner has no
            // connectable whose first connected item is this link.
            if (connectableOwner == null)
                return null;

            // return first link connectable from ConnectableOwner.
            return connectableOwner.GetConnectables().First(connectable => connectable.ConnectedTo().FirstOrDefault() == linkConnection);
        }

        /// <summary>
        /// Returns this link's connectables for the devices on one side that are powered from the
        /// other side.
        /// </summary>
        internal static IEnumerable<IConnectable> GetConnectableIfLinkConnectionInDirectionOfPower(GraphicalObjectBase sourceGDO, GraphicalObjectBase destinationGDO, Link connection)
        {
            IEnumerable<DomainDeviceBase> sourceDevices = GetConnectedDevices(sourceGDO, connection);

            IEnumerable<DomainDeviceBase> destinationDevices = GetConnectedDevices(destinationGDO, connection);

            IEnumerable<DomainDeviceBase> finalDevices = null;

            // When only the destination has devices, all of them are used. Otherwise devices
            // powered from source into destination are sought first, then the reverse direction;
            // if both sides are empty, the result is empty.
            if (sourceDevices.Count() == 0 && destinationDevices.Count() != 0)
            {
                finalDevices = destinationDevices;
            }
            else
            {
                finalDevices = GetFinalDevices(sourceDevices, destinationDevices);

                if (!finalDevices.Any())
                {
                    finalDevices = GetFinalDevices(destinationDevices, sourceDevices);
                }
            }

            // Each final device is cast to IConnectableOwner and contributes its first connectable
            // whose first connected item is this link. First throws if none matches.
            return finalDevices.Select(finalDevice => ((IConnectableOwner)finalDevice).GetConnectables().First(connectable => connectable.ConnectedTo().FirstOrDefault() == connection));
        }

        /// <summary>
        /// Keeps destination devices that are not power supplies and are fed from the source side
        /// in one of these ways. Their output's owner is a source device, or their output's owner
        /// also owns a source device's output. Otherwise they lie forward on the link from a source
        /// power supply, or from the supply powering a source device.
        /// </summary>
        private static IEnumerable<DomainDeviceBase> GetFinalDevices(IEnumerable<DomainDeviceBase> sourceDevices, IEnumerable<DomainDeviceBase> destinationDevices)
        {
            return destinationDevices
                .Where(
                    device => device.ModelInfo.PowerSupplyInfo == null &&

                            ((device.PowerSupplyOutputAssignedTo != null &&

                            (sourceDevices.Contains(device.PowerSupplyOutputAssignedTo.BelridorParent) ||

                            sourceDevices.Any(d => d.PowerSupplyOutputAssignedTo != null &&
                            d.PowerSupplyOutputAssignedTo.BelridorParent == device.PowerSupplyOutputAssignedTo.BelridorParent)))

                            || (sourceDevices.Any(d => d.ModelInfo.PowerSupplyInfo != null &&
                            d.GetVisibleTLinkNodeForDevice() != null && PowerAssignmentManager.GetLinkNodesWithInLinkThatArePoweredAndCanBePoweredBy(d.GetVisibleTLinkNodeForDevice(),
                               SearchDirection.Forward).Select(node => node.Device).Contains(device)) ||
                               sourceDevices.Any(d => d.PowerSupplyOutputAssignedTo != null &&
                               ((DomainDeviceBase)d.PowerSupplyOutputAssignedTo.BelridorParent).GetVisibleTLinkNodeForDevice() != null &&
                                        PowerAssignmentManager.GetLinkNodesWithInLinkThatArePoweredAndCanBePoweredBy(((DomainDeviceBase)d.PowerSupplyOutputAssignedTo.
                                        BelridorParent).GetVisibleTLinkNodeForDevice(), SearchDirection.Forward).Select(node => node.Device).Contains(device))))
                );
        }

        /// <summary>
        /// Collects the devices next to a graphic on the given link, by a rule that depends on the
        /// graphic's kind.
        /// </summary>
        private static IEnumerable<DomainDeviceBase> GetConnectedDevices(GraphicalObjectBase sourceGDO, Link connection)
        {
            if (sourceGDO.GraphicalItemType == GraphicalItemType.TLinkNode)
            {
                TLinkNode sourceTLinkNode = ((GraphicalTLinkNode)sourceGDO).AssociatedDomainObject;

                List<DomainDeviceBase> connectedDevices = new List<DomainDeviceBase>();

                // For a T-link node: the devices on the previous and next device nodes, then the
                // first device of each T-tap before and after the node.
                TLinkNode node = sourceTLinkNode.GetPreviousDeviceNode();
                if (node != null)
                {
                    connectedDevices.Add(node.GetAssociatedDevice());
                }

                node = sourceTLinkNode.GetNextDeviceNode();

                if (node != null)
                {
                    connectedDevices.Add(node.GetAssociatedDevice());
                }

                // OfType drops entries that are not DomainDeviceBase, including nulls.
                IEnumerable<DomainDeviceBase> bfferedDevices = sourceTLinkNode.GetTTapNodesBeforeCurrent().Select(item => item.ObservableChildTLinks[0].ChildTLinkNodesWithoutShades.FirstOrDefault().Device).OfType<DomainDeviceBase>();

                if (bfferedDevices != null && bfferedDevices.Any())
                {
                    connectedDevices.AddRange(bfferedDevices);
                }

                IEnumerable<DomainDeviceBase> afferedDevices = sourceTLinkNode.GetTTapNodesAfterCurrent().Select(item => item.ObservableChildTLinks[0].ChildTLinkNodesWithoutShades.FirstOrDefault().Device).OfType<DomainDeviceBase>();

                if (afferedDevices != null && afferedDevices.Any())
                {
                    connectedDevices.AddRange(afferedDevices);
                }
                return connectedDevices;
            }
            else if (sourceGDO.GraphicalItemType == GraphicalItemType.ShadeFabric)
            {
                // A shade fabric uses the cross-sheet connected graphics of its parent, recursing
                // into each of them.
                return ((GraphicalDomainObjectBase)sourceGDO.BelridorParent).GetCrossSheetConnectedGraphicalObjects()
                            .SelectMany(gdo => GetConnectedDevices(gdo, connection));
            }
            // Every other graphic uses its own GetConnectedDevices for the link.
            return sourceGDO.GetConnectedDevices(connection);
        }

        /// <summary>
        /// Returns the area a drop lands in: the sheet's warehouse area when there is no parent
        /// shape, the area itself, or the parent area of a control station or enclosure. Any other
        /// parent gives null.
        /// </summary>
        internal static Area GetParentArea(IDrawableShape parentShape, GraphicalSheet graphicalFloorPlan)
        {
            Area parentArea = null;
            if (parentShape == null)
            {
                parentArea = graphicalFloorPlan.GetWarehouseArea();
            }
            else if (parentShape.ParentGraphicalItem is GraphicalArea)
            {
                parentArea = ((GraphicalArea)parentShape.ParentGraphicalItem).AssociatedDomainObject;
            }
            else if (parentShape.ParentGraphicalItem is GraphicalControlStation)
            {
                parentArea = (Area)((GraphicalControlStation)parentShape.ParentGraphicalItem).AssociatedDomainObject.BelridorParent;
            }
            else if (parentShape.ParentGraphicalItem is GraphicalEnclosure)
            {
                parentArea = (Area)((GraphicalEnclosure)parentShape.ParentGraphicalItem).AssociatedDomainObject.BelridorParent;
            }
            return parentArea;
        }

        /// <summary>
        /// Re-lays out the child shapes of an area on the canvas of its default floor. Nothing
        /// happens if the area, floor, canvas or area shape is missing.
        /// </summary>
        internal static void RearrangeChildShapesInArea(GraphicalArea graphicalArea, IEnumerable<GraphicalDomainObjectBase> existingGDOsInArea = null)
        {
            if (graphicalArea is not null && graphicalArea.DefaultParentFloor != null)
            {
                DrawingCanvas drawingCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(graphicalArea.DefaultParentFloor);
                if (drawingCanvas != null)
                {
                    AreaShape areaShape = drawingCanvas.GetShape<AreaShape>(graphicalArea);
                    if (areaShape != null)
                    {
                        // With existing objects given, layout is arranged around their shapes; a
                        // null or empty list rearranges all child shapes.
                        if (existingGDOsInArea != null && existingGDOsInArea.Any())
                        {
                            IEnumerable<IDrawableShape> shapesToRearrange = existingGDOsInArea
                            .Select(gdo => drawingCanvas.GetShape<IDrawableShape>(gdo));
                            areaShape.RearrangeChildShapesAroundShapes(shapesToRearrange);
                        }
                        else
                        {
                            areaShape.RearrangeChildShapes();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs every validator for the data and shows all failures together in one message.
        /// Returns true only when a message was shown; null data returns false.
        /// </summary>
        public static bool ValidateGraphicalData(IGraphicalData graphicalData, bool showInformationDialog = false, params object[] parameters)
        {
            bool notifiedViolations = false;

            if (graphicalData != null)
            {
                StringBuilder builder = new StringBuilder();

                foreach (IGraphicalDataValidator validator in graphicalData.GetValidators(parameters))
                {
                    GraphicalDataValidationResult validationResult = validator.Validate(graphicalData);
                    if (!validationResult.IsValid)
                    {
                        // Messages are separated by line breaks; for example, two failures give
                        // the first text, a newline, then the second.
                        if (builder.Length > 0)
                        {
                            builder.AppendLine();
                        }

                        // get error message corresponding to error code
                        builder.Append(validationResult.ErrorCode.GetValueString());
                    }
                }

                string validationMessage = builder.ToString();

                if (!string.IsNullOrEmpty(validationMessage))
                {
                    // Shows either a modal information dialog or the soft popup. The popup is
                    // placed at the mouse because no shape is passed.
                    if (showInformationDialog)
                    {
                        ServiceLocator.Instance.GetMessageDialogService().ShowInformation(validationMessage);
                    }
                    else
                    {
                        ShowSoftWarningMessage(validationMessage, null);
                    }

                    notifiedViolations = true;
                }
            }
            return notifiedViolations;
        }

        /// <summary>
        /// Registers the fixture assignment for connections first, then recreates the chain
        /// connections from the chain owner, if there is one.
        /// </summary>
        public static void RegisterAndRecreateConnections(GraphicalFixtureAssignment parentGFA)
        {
            FloorPlanRenderer.Instance.ConnectionFactory.RegisterForConnection(parentGFA);

            // if fixture assignment is chain connection owner, recreate connections
            IGraphicalData chainOwner = ChainConnectionsCreator.GetChainConnectionOwner(parentGFA);
            if (chainOwner != null)
            {
                FloorPlanRenderer.Instance.ConnectionFactory.RecreateConnections(chainOwner, parentGFA);
            }
        }

        #endregion private helper methods

        /// <summary>
        /// Unassigns the zones of the given slider zone controls (a zone moved to another area cannot stay on a slider
        /// there). Written from its callers, the device and fixture move handlers: when a rule refuses an unassignment,
        /// the given message is shown and false is returned, and the caller undoes the move.
        /// </summary>
        internal static bool UnassignZoneFromQSSlider(IEnumerable<ZoneControlUI> sliderZoneControlUIs, string errorMessage)
        {
            try
            {
                foreach (ZoneControlUI zoneControlUI in sliderZoneControlUIs.ToList())
                {
                    zoneControlUI.UnassignZone();
                }

                return true;
            }
            catch (PreValidationException)
            {
                ServiceLocator.Instance.GetMessageDialogService().ShowError(errorMessage);
                return false;
            }
        }
    }
}
