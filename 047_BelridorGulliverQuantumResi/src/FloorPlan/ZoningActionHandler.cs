/*
 * Handles zoning commands on the floor plan by turning the selected shapes into the zonable
 * objects behind them. Depending on the action type, it then validates the selection, opens the
 * zone picker, or moves the zonables into the chosen zone. State is shared through the
 * ZoningPreferences singleton, which supplies the canvas, the selected zone and its control type,
 * receives the zonables and zones for the picker, and records in IsActionSucessful whether the
 * action went through. Rejections appear as error popups at the mouse position, translated to
 * main-window coordinates.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public static class ZoningActionHandler
    {
        public static void OnZoning(ZoningCommandParameters zoningParameter)
        {
            // A null parameter or an empty current selection does nothing. Shapes from
            // PreviousFloorSelectedShapes are added first, so they come before the current
            // selection in every list built from here on.
            if (zoningParameter != null && zoningParameter.SelectedShapes.Count() > 0)
            {
                List<IDrawableShape> allAffectedShapes = new();
                allAffectedShapes.AddRange(zoningParameter.PreviousFloorSelectedShapes);
                allAffectedShapes.AddRange(zoningParameter.SelectedShapes);
                DrawingCanvas canvas = ZoningPreferences.Instance.Canvas;
                Point currentPosition = ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas);
                bool IsMouseOverCanvas = canvas.IsMouseOver;

                // The mouse position is captured once at the start and converted to main-window
                // coordinates, so every error popup in this method opens at the cursor.
                Point position = canvas.TranslatePoint(currentPosition, Application.Current.MainWindow);

                List<IZonable> zonablesToBeZoned = GetZonablesfromShapes(allAffectedShapes);
                if (zoningParameter.ActionType == ZoningActionType.Selection)
                {
                    ZoningPreferences.Instance.IsActionSucessful = ValidateSelection(zonablesToBeZoned);
                    if (!ZoningPreferences.Instance.IsActionSucessful)
                    {
                        String message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ZONE_SELECTION_ERROR);
                        ServiceLocator.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(Belridor.Gulliver.CommonWpfControls.ErrorMessagePopupView), message, position);
                    }                    
                    return;
                }
                else if (zoningParameter.ActionType == ZoningActionType.OpenPopup && IsMouseOverCanvas)
                {
                    // This branch runs only when the mouse is over the canvas; an OpenPopup
                    // command issued anywhere else falls through every branch and does nothing.
                    OpenZoneSelectionPopup(zonablesToBeZoned);
                    return;
                }
                else if (zoningParameter.ActionType == ZoningActionType.SelectionAndOpenPopup)
                {
                    // SelectionAndOpenPopup checks the selection first and, when it spans a single
                    // area, opens the same picker, again only while the mouse is over the canvas.
                    if (!ValidateSelection(zonablesToBeZoned))
                    {
                        String message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ZONE_SELECTION_ERROR);
                        ServiceLocator.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(Belridor.Gulliver.CommonWpfControls.ErrorMessagePopupView), message, position);
                        return;
                    }
                    else if (IsMouseOverCanvas)
                    {
                        OpenZoneSelectionPopup(zonablesToBeZoned);
                        return;
                    }
                }
                else if (zoningParameter.ActionType == ZoningActionType.Assignment)
                {
                    try
                    {
                        // Distinct keeps null as its own entry, so a mix of unzoned and zoned
                        // items counts as two zones. Example: three lamps all in zone A with A
                        // selected give one distinct zone equal to the selection, so nothing is
                        // moved and IsActionSucessful keeps its earlier value.
                        IEnumerable<Zone> associatedZonesOfZonables = zonablesToBeZoned.Select(sl => sl.AssociatedZone).Distinct();
                        if (associatedZonesOfZonables.Count() > 1 || associatedZonesOfZonables.FirstOrDefault() != ZoningPreferences.Instance.SelectedZone)
                        {
                            // The flag is cleared before the move so that it stays false if
                            // MoveZonablesToZone throws a PreValidationException.
                            ZoningPreferences.Instance.IsActionSucessful = false;
                            // Only zonables already in a zone of the selected control type are
                            // moved; unzoned items and items in zones of other control types are
                            // left out.
                            List<IZonable> zonablesToMove = zonablesToBeZoned.Where(swl => swl.AssociatedZone != null && swl.AssociatedZone.ControlType == ZoningPreferences.Instance.SelectedZoneControlType).ToList();
                            IEnumerable<Zone> existingZonesOnZonables = zonablesToMove.Select(swlg => swlg.AssociatedZone).Distinct();
                            // The move is skipped when no zone is selected and all items to move
                            // sit in one zone whose assigned zonable count equals their count,
                            // meaning the selection covers that whole zone by count.
                            if (!((ZoningPreferences.Instance.SelectedZone == null && ((existingZonesOnZonables.Count() == 1) && zonablesToMove.Count == existingZonesOnZonables.FirstOrDefault()?.GetAssignedZonables().Count))))
                            {
                                // The target area is taken from the first zonable in the combined
                                // list, which may come from the previous selection.
                                GetAreaOfZonable(zonablesToBeZoned[0]).MoveZonablesToZone(zonablesToMove, ZoningPreferences.Instance.SelectedZone);
                            }
                            ZoningPreferences.Instance.IsActionSucessful = true;
                            if (ZoningPreferences.Instance.SelectedZone == null)
                            {
                                // With no zone selected, the first current shape, in selection
                                // order, that backs any moved zonable gets a fixture properties
                                // callout. An ObjectSelectedEvent carrying the moved zonables and
                                // true is published first, then the popup opens over that shape's
                                // bounds.
                                IDrawableShape lastSelectedShape = zoningParameter.SelectedShapes.Where(shape => GetZonableFromShape(shape).Any(swl => zonablesToMove.Contains(swl))).FirstOrDefault();
                                if(lastSelectedShape != null)
                                {
                                    Rect placementTarget = lastSelectedShape.GetBounds().ToRect();
                                    ICallOutView calloutView = ServiceLocator.Instance.Get<ICanvasChildViewProvider>().GetFixturePropertiesPopupView();
                                    UIEventArgs lastSelectedEventArgument = new UIEventArgs(UIContext.Application, new object[] { zonablesToMove, true });
                                    ServiceLocator.Instance.GetEventMessenger().PublishEvent<ObjectSelectedEvent, UIEventArgs>(lastSelectedEventArgument);
                                    CallOutPopupParameters popupParameters = new CallOutPopupParameters(placementTarget, calloutView);
                                    canvas.AddCallOutPopupFor(popupParameters);
                                }
                            }
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        ServiceLocator.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(Belridor.Gulliver.CommonWpfControls.ErrorMessagePopupView), ex.Message, position);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a 10 by 10 rectangle centred on the canvas mouse position; for a mouse at (100,
        /// 50) the result is (95, 45, 10, 10).
        /// </summary>
        private static Rect GetPlacementBounds(DrawingCanvas canvas)
        {
            Point currentPosition = canvas.GetTranslatedMousePosition();
            return new Rect(currentPosition.X - 5, currentPosition.Y - 5, 10, 10);
        }

        /// <summary>
        /// Concatenates the zonables of every shape in shape order, without removing duplicates.
        /// </summary>
        private static List<IZonable> GetZonablesfromShapes(IEnumerable<IDrawableShape> shapes)
        {
            List<IZonable> returnList = new List<IZonable>();
            foreach (IDrawableShape shape in shapes)
            {
                returnList.AddRange(GetZonableFromShape(shape));
            }
            return returnList;
        }

        /// <summary>
        /// Maps one shape to the zonables behind it: a switch leg yields itself, a group yields all
        /// its switch legs, a fixture assignment yields its parent, a control station yields the
        /// switch legs of its receptacle devices, and a smart lamp yields its emitter. A shape with
        /// no domain object, or of any other type, yields an empty list.
        /// </summary>
        private static List<IZonable> GetZonableFromShape(IDrawableShape shape)
        {
            ProjectDomainObjectBase underneathDomainObject = shape.UnderneathDomainObject;
            List<IZonable> results = new List<IZonable>();
            if (shape.UnderneathDomainObject != null)
            {
                switch (underneathDomainObject.ObjectType)
                {
                    case ObjectType.SwitchLeg:
                        results.Add((SwitchLeg)underneathDomainObject);
                        break;
                    case ObjectType.SwitchLegGroup:
                        results.AddRange(((SwitchLegGroup)underneathDomainObject).GetAssociatedSwitchLegs());
                        break;
                    case ObjectType.FixtureAssignment:
                        results.Add((IZonable)((FixtureAssignment)underneathDomainObject).BelridorParent);
                        break;
                    case ObjectType.ControlStation:
                        results.AddRange(((ControlStation)underneathDomainObject).ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>().Select(csd => csd.AssociatedSwitchLeg));
                        break;
                    case ObjectType.SmartLamp:
                        results.Add(((SmartLamp)underneathDomainObject).Emitter);
                        break;
                }
            }
            return results;
        }

        /// <summary>
        /// A selection is valid only when the parent areas of its switch legs and the floor-plan
        /// ancestors of its emitters that are Areas reduce to exactly one distinct area. Example:
        /// two switch legs in area X plus a lamp on X give one area, so the result is true. An
        /// empty list gives zero areas and items from X and Y give two, so both are false. Other
        /// zonable types contribute no area.
        /// </summary>
        private static bool ValidateSelection(List<IZonable> zonables)
        {
            List<Area> selectedZonableAreas = zonables.OfType<SwitchLeg>().Select(swl => swl.BelridorParent).OfType<Area>().ToList();
            selectedZonableAreas.AddRange(zonables.OfType<Emitter>().Select(emitter => emitter.GetAncestorObject(ObjectType.FloorPlan)).OfType<Area>());
            return selectedZonableAreas.Distinct().Count() == 1;
        }

        /// <summary>
        /// Stores the zonables and the area's colour-supported zones on ZoningPreferences, opens
        /// the zone selection callout near the cursor, and then marks the action successful. Zones
        /// holds a deferred LINQ query over the first zonable's area, so it is evaluated each time
        /// it is enumerated.
        /// </summary>
        private static void OpenZoneSelectionPopup(List<IZonable> zonables)
        {
            ZoningPreferences zonableSelectionPreferences = ZoningPreferences.Instance;
            zonableSelectionPreferences.SelectedZonables = zonables;
            zonableSelectionPreferences.Zones = GetAreaOfZonable(zonables.First()).GetZones().Where(zone => zone.IsZoneColorSupported);
            Rect placementTarget = GetPlacementBounds(zonableSelectionPreferences.Canvas);
            ICallOutView calloutView = ServiceLocator.Instance.Get<ICanvasChildViewProvider>().GetZoneSelectionPopupView();
            CallOutPopupParameters popupParameters = new CallOutPopupParameters(placementTarget, calloutView);
            zonableSelectionPreferences.Canvas.AddCallOutPopupFor(popupParameters);
            zonableSelectionPreferences.IsActionSucessful = true;
        }

        /// <summary>
        /// Both casts are direct: a zonable that is not a ProjectDomainObjectBase, or whose
        /// FloorPlan ancestor is not an Area, throws InvalidCastException.
        /// </summary>
        private static Area GetAreaOfZonable(IZonable zonable)
        {
            return (Area)((ProjectDomainObjectBase)zonable).GetAncestorObject(ObjectType.FloorPlan);
        }
    }
}
