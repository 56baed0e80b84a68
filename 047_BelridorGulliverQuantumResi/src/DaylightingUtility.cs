/*
 * Saves and restores the daylighting assignments of switch legs, fixtures and smart-lamp emitters
 * around moves on floor plans. Before a move, GetDaylightPersistInfos and GetDaylightRetainInfo
 * snapshot each item's sensor, row order and design type into DaylightRetainInfo objects. After
 * the move, SetDaylightInfo replays those snapshots onto items that lost their gain group, redraws
 * their shapes and draws assignment lines. Two rule-failure codes become popups at the item.
 * CanRetainDaylightingOnMove checks beforehand whether a target area accepts the items' control
 * and design types.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System.Windows.Controls;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Class providing business utility methods for the daylighting operations.
    /// </summary>
    public class DaylightingUtility : Singleton<DaylightingUtility>
    {
        /// <summary>
        /// Callers reach the single object through Instance, as the methods below do.
        /// </summary>
        private DaylightingUtility()
        {
            // Private constructor to prevent instantiation.
        }

        /// <summary>
        /// Gets the daylight retain information for the container/row that daylightables are contained.
        /// </summary>
        /// <param name="daylightables">The daylightables.</param>
        /// <returns>Enumerable of daylightables with their daylight container/row information where they were contained.</returns>
        public IEnumerable<DaylightRetainInfo> GetDaylightRetainInfo(IEnumerable<IDaylightable> daylightables)
        {
            // A null shape leaves Shape empty in each snapshot, so a later popup falls back to the
            // shape drawn on the canvas.
            return GetDaylightRetainInfo(daylightables, null);
        }

        /// <summary>
        /// Gets the daylight retain information for the container/row that daylightables are contained.
        /// </summary>
        /// <remarks>
        /// If provided shape is not null, daylight retained info is created with daylightables with provided shape.
        /// </remarks>
        /// <param name="daylightables">The daylightables.</param>
        /// <param name="shape">The shape which should replace daylightable's shapes.</param>
        /// <returns>Enumerable of daylightables with their daylight container/row information where they were contained.</returns>
        public IEnumerable<DaylightRetainInfo> GetDaylightRetainInfo(IEnumerable<IDaylightable> daylightables, IDrawableShape shape)
        {
            // Items with neither a gain group nor the InternalSensor design type yield null
            // and are left out, so the result can be shorter than the input, or empty.
            List<DaylightRetainInfo> daylightRetainInfos = new List<DaylightRetainInfo>();
            foreach (var daylightable in daylightables)
            {
                DaylightRetainInfo info = GetDaylightRetainInfo(daylightable, shape);
                if (info != null)
                {
                    daylightRetainInfos.Add(info);
                }
            }

            return daylightRetainInfos;
        }

        /// <summary>
        /// Gets the daylight retain information for the container/row that daylightable is contained.
        /// </summary>
        /// <param name="daylightable">The daylightable.</param>
        /// <returns>Instance of class providing daylightable and its daylight container/row information.</returns>
        public DaylightRetainInfo GetDaylightRetainInfo(IDaylightable daylightable)
        {
            // Null shape, so a popup for this item later uses the canvas shape or the mouse
            // position.
            return GetDaylightRetainInfo(daylightable, null);
        }

        /// <summary>
        /// Gets the daylight retain information for the container/row that daylightable is contained.
        /// </summary>
        /// <remarks>
        /// If provided shape is not null, daylight retained info is created with provided shape.
        /// </remarks>
        /// <param name="daylightable">The daylightable.</param>
        /// <param name="shape">The shape which should replace daylightable's shapes.</param>
        /// <returns>Instance of class providing daylightable and its daylight container/row information.</returns>
        public DaylightRetainInfo GetDaylightRetainInfo(IDaylightable daylightable, IDrawableShape shape)
        {
            DaylightRetainInfo daylightRetainInfo = null;
            // A gain-group assignment takes precedence over the design type; the snapshot then
            // records the sensor of the region owning the group and the group's SortOrder as the
            // row.
            if (daylightable.GainGroupAssignedTo != null)
            {
                // The group's parent must be a DaylightingRegion; its Sensor1 is recorded, and
                // SortOrder is cast to uint for the row number.
                daylightRetainInfo = CreateDaylightRetainInfo(((DaylightingRegion)daylightable.GainGroupAssignedTo.BelridorParent).Sensor1, daylightable, (uint)daylightable.GainGroupAssignedTo.SortOrder, shape);
            }
            else if (daylightable.DaylightingDesignType == DaylightingDesignType.InternalSensor)
            {
                // Without a gain group, only InternalSensor items are recorded, with no
                // sensor and row 0.
                daylightRetainInfo = CreateDaylightRetainInfo(null, daylightable, 0, shape);
            }

            // Null means nothing about this item needs restoring.
            return daylightRetainInfo;
        }

        /// <summary>
        /// Gets the daylighting retain information for the GraphicalDomainObject's related to move command.
        /// </summary>
        /// <param name="commandParameter">The command parameter.</param>
        /// <returns>Enumerable of daylightable with their daylight container/row information where they were contained.</returns>
        public IEnumerable<DaylightRetainInfo> GetDaylightPersistInfos(MoveGraphicalShapesCommandParameter commandParameter)
        {
            // Snapshots from every area the move affects are collected into one list, in area
            // order.
            List<DaylightRetainInfo> daylightRetainInfos = new List<DaylightRetainInfo>();
            foreach (var gdAreaParam in commandParameter.GetAllAffectedAreas())
            {
                // An affected area may come as an Area or as a GraphicalArea, whose associated
                // domain object is then used; any other type fails the cast.
                var area = gdAreaParam.GraphicalDomainObject as Area ?? ((GraphicalArea)gdAreaParam.GraphicalDomainObject).AssociatedDomainObject;
                // Only the children of this area that move with it are examined.
                var gdsToMove = commandParameter.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(area);
                foreach (var gdo in gdsToMove)
                {
                    // Graphical item types other than the three below add nothing.
                    switch (gdo.GraphicalItemType)
                    {
                        // A group is expanded into its switch legs, and each is checked on its
                        // own.
                        case GraphicalItemType.SwitchLegGroup:
                            daylightRetainInfos.AddRange(DaylightingUtility.Instance.GetDaylightRetainInfo(
                                ((GraphicalSwitchLegGroup)gdo).AssociatedDomainObject.GetAssociatedSwitchLegs(),
                                null));
                            break;
                        case GraphicalItemType.FixtureAssignment:
                            {
                                // For a fixture assignment the daylightable is the parent of its
                                // associated domain object, which must implement IDaylightable.
                                DaylightRetainInfo daylightRetainInfo = DaylightingUtility.Instance.GetDaylightRetainInfo((IDaylightable)((GraphicalFixtureAssignment)gdo).AssociatedDomainObject.BelridorParent, null);
                                if (daylightRetainInfo != null)
                                {
                                    daylightRetainInfos.Add(daylightRetainInfo);
                                }

                                break;
                            }
                        case GraphicalItemType.SmartLamp:
                            // For a smart lamp the daylightable is its Emitter.
                            DaylightRetainInfo daylightRetainInfoFilament = DaylightingUtility.Instance.GetDaylightRetainInfo(((GraphicalSmartLamp)gdo).AssociatedDomainObject.Emitter, null);
                            if (daylightRetainInfoFilament != null)
                            {
                                daylightRetainInfos.Add(daylightRetainInfoFilament);
                            }
                            break;
                    }
                }
            }

            // Duplicates are not removed; each affected child contributes its own snapshots.
            return daylightRetainInfos;
        }

        /// <summary>
        /// Gets the daylighting retain information for the GraphicalDomainObject's that would be moved as the result of the
        /// graphical area move.
        /// </summary>
        /// <param name="graphicalArea">The graphical area that has been moved.</param>
        /// <returns>Enumerable of daylightable with their daylight container/row information where they were contained.</returns>
        public IEnumerable<DaylightRetainInfo> GetDaylightPersistInfos(GraphicalArea graphicalArea)
        {
            List<DaylightRetainInfo> daylightRetainInfos = new List<DaylightRetainInfo>();
            // A whole-area move captures every daylightable in the area: its own switch legs, the
            // switch legs of its switch leg groups, and the emitters of its smart lamps.
            Area area = graphicalArea.AssociatedDomainObject;
            daylightRetainInfos.AddRange(DaylightingUtility.Instance.GetDaylightRetainInfo(area.GetSwitchLegs(), null));
            daylightRetainInfos.AddRange(DaylightingUtility.Instance.GetDaylightRetainInfo(area.GetSwitchLegGroups().SelectMany(swlg => swlg.GetAssociatedSwitchLegs()), null));
            // OfType keeps only SmartLamp objects before each Emitter is taken.
            daylightRetainInfos.AddRange(DaylightingUtility.Instance.GetDaylightRetainInfo(area.GetSmartLamps().OfType<SmartLamp>().Select(lamp => lamp.Emitter), null));
            return daylightRetainInfos;
        }

        /// <summary>
        /// Sets the daylight info. Daylight assignment lines are also created.
        /// </summary>
        /// <param name="daylightRetainInfos">The daylight retain infos.</param>
        public void SetDaylightInfo(IEnumerable<DaylightRetainInfo> daylightRetainInfos)
        {
            // Without a canvas no graphical object is looked up, so shapes are not refreshed, no
            // assignment lines are drawn and no popups appear; failures with the two handled rule
            // codes then pass silently.
            SetDaylightInfo(daylightRetainInfos, null);
        }

        /// <summary>
        /// Sets the daylight info. Daylight assignment lines are also created.
        /// </summary>
        /// <param name="daylightRetainInfos">The daylight retain infos.</param>
        /// <param name="canvas">The Drawing canvas.</param>
        /// <exception cref="System.Exception">rethrowing exception.</exception>
        public void SetDaylightInfo(IEnumerable<DaylightRetainInfo> daylightRetainInfos, DrawingCanvas canvas)
        {
            foreach (var daylightRetainInfo in daylightRetainInfos)
            {
                // Preview Daylighting Settings will be done during move operation in Sheet as it is not associated to the Area.
                Area area = daylightRetainInfo.Daylightable.ParentArea;
                // Both stay null when no canvas is given, which turns off every drawing and popup
                // step below.
                IEnumerable<GraphicalDomainObjectBase> gdos = null;
                GraphicalDomainObjectBase gdo = null;
                // Only items that sit in an area and have no gain group now are restored; an item
                // that kept its assignment through the move is left untouched.
                if ((area != null) && (daylightRetainInfo.Daylightable.GainGroupAssignedTo == null))
                {
                    // guard we have the drawing canvas and find gdo corresponding to daylightables.
                    if (canvas != null)
                    {
                        // A switch leg uses its own lookup; any other daylightable is treated as
                        // IConnectable and fails the cast if it is not one.
                        gdos = daylightRetainInfo.Daylightable.ObjectType != ObjectType.SwitchLeg ?
                            ((IConnectable)daylightRetainInfo.Daylightable).GetAssignedGraphicalObjects() :
                            ((SwitchLeg)daylightRetainInfo.Daylightable).GetAssignedGraphicalObjects();
                        // The first graphical object is refreshed and used to place popups, while
                        // all of them supply the floors below.
                        gdo = gdos.FirstOrDefault();
                    }

                    try
                    {
                        // The design type captured in the snapshot decides the action, not the
                        // item's current value; any other type does nothing.
                        switch (daylightRetainInfo.DaylightingDesignType)
                        {
                            case DaylightingDesignType.InternalSensor:
                                // no sensor or don't have row and default assignaments can be made based area daylighting.
                                daylightRetainInfo.Daylightable.DaylightingDesignType = DaylightingDesignType.InternalSensor;
                                if (gdo != null)
                                {
                                    // For DS areas just update the shape uses directly for previous userentered switch/fixture assignment.
                                    gdo.UpdateGraphicalData(true);
                                }

                                break;
                            case DaylightingDesignType.ExternalSensor:
                                // retain daylight row when valid.
                                area.AssignDaylightRow(daylightRetainInfo.Sensor, daylightRetainInfo.Daylightable, daylightRetainInfo.SortOrder);
                                if (gdo != null)
                                {
                                    // sensor area might come from a different floor on the table. create the 'assignment line'
                                    foreach (var floor in gdos.Select(gdo => gdo.DefaultParentFloor))
                                    {
                                        // One line is created for each floor of the item's
                                        // graphical objects, always for the first graphical
                                        // object.
                                        FloorPlanRenderer.Instance.CreateDaylightAssignmentLine(floor, gdo);
                                    }
                                }

                                break;
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        // ignore daylight retain failures and show the notification.
                        switch (ex.BusinessRulesErrorCodeEnum)
                        {
                            // Only these two rule codes become a popup; every other code is
                            // rethrown.
                            case BusinessRulesErrorCodeEnum.InvalidDSAssignment_WildCard_DCUnit:
                            case BusinessRulesErrorCodeEnum.InvalidDSAssignmentAreaIsRemotedTransferred_StandardSwitch:
                                // Without a graphical object there is nothing to anchor the popup
                                // to, so the failure is dropped silently.
                                if (gdo != null)
                                {
                                    // The canvas is non-null here because gdo is only set when a
                                    // canvas was given; the snapshot's own shape is preferred over
                                    // the one drawn on the canvas.
                                    var shape = daylightRetainInfo.Shape ?? canvas.GetCompositeShape(gdo);
                                    // The default position is the mouse relative to the canvas,
                                    // replaced by the shape's bottom-left corner when a shape
                                    // exists.
                                    var transformTo = ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas);
                                    if (shape != null)
                                    {
                                        var bounds = shape.GetBounds();
                                        transformTo = new System.Windows.Point(bounds.Left, bounds.Bottom);
                                    }

                                    // Converts canvas coordinates to main-window coordinates,
                                    // where the popup is placed.
                                    var position = canvas.TranslatePoint(transformTo, System.Windows.Application.Current.MainWindow);
                                    ServiceLocator.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), ex.Message, position);
                                }

                                break;

                            default:
                                // Rethrowing from inside the loop leaves later snapshots unapplied
                                // while earlier ones stay applied.
                                throw;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Show the UI notification to notify for lost of the daylighting retains.
        /// </summary>
        /// <param name="daylightables">The daylightables.</param>
        /// <param name="canvas">The Drawing canvas.</param>
        public void ShowDaylightLostInformation(IEnumerable<IDaylightable> daylightables, DrawingCanvas canvas)
        {
            // One popup per daylightable, each placed at its own shape.
            foreach (var daylightable in daylightables)
            {
                // Each daylightable contributes only its single assigned graphical object; a null
                // one is skipped by the overload.
                ShowDaylightLostInformation(daylightable.GetAssignedGraphicalObject(), canvas);
            }
        }

        /// <summary>
        /// Show the UI notification to notify for lost of the daylighting retains.
        /// </summary>
        /// <param name="gdo">The graphicalDomainObject.</param>
        /// <param name="canvas">The Drawing canvas.</param>
        public void ShowDaylightLostInformation(GraphicalDomainObjectBase gdo, DrawingCanvas canvas)
        {
            if (gdo != null)
            {
                // The same localized message is shown for every item.
                string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_Route_MesssageFor_FromNode);
                // The canvas must not be null; an item with no composite shape on it gets no
                // message.
                var shape = canvas.GetCompositeShape(gdo);
                if (shape != null)
                {
                    var bounds = shape.GetBounds();
                    // The popup anchors at the shape's bottom-left corner, translated to
                    // main-window coordinates.
                    var transformTo = new System.Windows.Point(bounds.Left, bounds.Bottom);
                    var position = canvas.TranslatePoint(transformTo, System.Windows.Application.Current.MainWindow);
                    ServiceLocator.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), message, position);
                }
            }
        }

        /// <summary>
        /// Determines whether daylighting would be retained when zones are moved to the target area.
        /// </summary>
        /// <param name="targetArea">The target area.</param>
        /// <param name="zonables">The zonables.</param>
        /// <returns>
        ///   <c>true</c> if [can retain daylighting on move] [the specified target area]; otherwise, <c>false</c>.
        /// </returns>
        public bool CanRetainDaylightingOnMove(AreaModelView targetArea, IEnumerable<IZonableModelView> zonables)
        {
            bool retVal = true;
            // Only IDaylightableModelView items are checked, so with none, including an empty
            // input, the result is true; the loop stops at the first item that cannot be retained.
            foreach (var daylightable in zonables.OfType<IDaylightableModelView>())
            {
                retVal = CanRetainDaylightingOnMove(targetArea, daylightable);

                if (!retVal)
                {
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Determines whether daylighting would be retained when zone is moved to the target area.
        /// </summary>
        /// <param name="targetArea">The target area.</param>
        /// <param name="daylightable">The daylightable.</param>
        /// <returns>
        ///   <c>true</c> if [can retain daylighting on move] [the specified target area]; otherwise, <c>false</c>.
        /// </returns>
        public bool CanRetainDaylightingOnMove(AreaModelView targetArea, IDaylightableModelView daylightable)
        {
            bool retVal = true;
            // The area-type check applies only to items in a gain group; the design-type check
            // runs whenever that first test does not fail, so it covers every item.
            if ((daylightable.GainGroupAssignedTo != null) &&
                  !IsValidForAreaDaylighting(targetArea.DaylightingType, daylightable.ControlType))
            {
                // Example: an item in a gain group with a control type other than NonDimming,
                // moved to a Switching area, fails here because that area accepts only
                // NonDimming.
                retVal = false;
            }
            else if (!IsValidDaylightingDesignType(targetArea, daylightable))
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Determines whether daylighting type is valid for area daylighting.
        /// </summary>
        /// <param name="areaDaylightingType">Type of the area daylighting.</param>
        /// <param name="controlType">Type of the control.</param>
        /// <returns>
        ///   <c>true</c> if [is valid for area daylighting] [the specified area daylighting type]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsValidForAreaDaylighting(DaylightingType areaDaylightingType, ControlType controlType)
        {
            bool retVal = false;
            // Control types without daylighting support are always rejected, whatever the area
            // type.
            if (controlType.DoesControlTypeSupportDaylighting())
            {
                // A Dimming area accepts only dimmed daylight control types and a
                // Switching area accepts only NonDimming; area types not listed stay false.
                switch (areaDaylightingType)
                {
                    case DaylightingType.Dimming:
                        retVal = controlType.IsDimmedDaylightControlType();
                        break;
                    case DaylightingType.Switching:
                        retVal = controlType == ControlType.NonDimming;
                        break;
                    case DaylightingType.NoDaylighting:
                        // no restriction for non daylight enabled area.
                        retVal = true;
                        break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Determines whether daylighting design type is valid for area daylighting design type.
        /// </summary>
        /// <param name="targetArea">The target area.</param>
        /// <param name="daylightable">The daylightable.</param>
        /// <returns>
        ///   <c>true</c> if [is valid daylighting design type] [the specified target area]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsValidDaylightingDesignType(AreaModelView targetArea, IDaylightableModelView daylightable)
        {
            // Compatible when either side is NoDaylighting or both match; for example, an ExternalSensor area with a
            // InternalSensor item returns false.
            return targetArea.DaylightingDesignType == DaylightingDesignType.NoDaylighting
                || (targetArea.DaylightingDesignType == daylightable.DaylightingDesignType)
                || (daylightable.DaylightingDesignType == DaylightingDesignType.NoDaylighting);
        }

        /// <summary>
        /// Creates the instance of class providing daylightable and its daylight container/row information.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        /// <param name="daylightable">The daylightable.</param>
        /// <param name="daylightRowNumber">The daylight row number.</param>
        /// <returns>Instance of class providing daylightable and its daylight container/row information.</returns>
        private DaylightRetainInfo CreateDaylightRetainInfo(Sensor sensor, IDaylightable daylightable, uint daylightRowNumber)
        {
            // Same as the four-argument overload, with no shape.
            return CreateDaylightRetainInfo(sensor, daylightable, daylightRowNumber, null);
        }

        /// <summary>
        /// Creates the instance of class providing daylightable and its daylight container/row information.
        /// </summary>
        /// <remarks>
        /// If provided shape is not null, daylight retained info is created with provided shape.
        /// </remarks>
        /// <param name="sensor">The sensor.</param>
        /// <param name="daylightable">The daylightable.</param>
        /// <param name="daylightRowNumber">The daylight row number.</param>
        /// <param name="shape">The shape which should replace daylightable's shapes.</param>
        /// <returns>
        /// Instance of class providing daylightable and its daylight container/row information.
        /// </returns>
        private DaylightRetainInfo CreateDaylightRetainInfo(Sensor sensor, IDaylightable daylightable, uint daylightRowNumber, IDrawableShape shape)
        {
            // The design type is copied at snapshot time, so SetDaylightInfo restores the value
            // from before the move even if the item's own value changes meanwhile.
            return new DaylightRetainInfo()
            {
                Sensor = sensor,
                Daylightable = daylightable,
                SortOrder = daylightRowNumber,
                Shape = shape,
                DaylightingDesignType = daylightable.DaylightingDesignType
            };
        }
    }
}
