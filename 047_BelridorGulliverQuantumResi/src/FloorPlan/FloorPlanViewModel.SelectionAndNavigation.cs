/*
 * Handles the floor-plan view's reactions to selection and navigation events: picking areas from
 * the search box, shades from the template palette, locating an unassigned device, and switching
 * floors. A floor switch captures the areas selected on the old canvas and asks the renderer for
 * the new floor's image asynchronously. The callback then rebuilds the canvas and reselects those
 * areas, reloads PDF name suggestions, and applies the drawing scale. All of these paths share
 * selectedGraphicalFloorPlan, FloorPlanCanvas and floorPlanViewCommonData, and they reset
 * QuickZoomInArea before zooming. The remaining methods record the selected area id for the view
 * state and assemble context-menu commands from the current selection and the active handler type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belridor.AppMonitorServices.Utilities;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.CanvasAssistant;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// FloorPlanViewModel class
    /// </summary>
    public partial class FloorPlanViewModel : ViewModelBase
    {
        #region private Method

        /// <summary>
        /// Selects the areas chosen in the search box and zooms to them. With
        /// EliminationOfCopyPaintFromActionRequiredCommand enabled, it first switches to the floor
        /// held in floorPlanViewCommonData and selects only the first area. Otherwise it stays on
        /// the current canvas and selects every area passed in.
        /// </summary>
        public void OnAreaSelectedFromAreaSearchBox(UIEventArgs args)
        {
            // A null result, from missing data or another type, ends with nothing selected or
            // zoomed, because every later use is guarded by data?.Count > 0.
            var data = args.Data as List<GraphicalArea>;
            var selectedAreas = new List<Area>();

            DrawingCanvas drawingCanvas;
            if (FeatureFlagType.EliminationOfCopyPaintFromActionRequiredCommand.IsFeatureFlagEnabled())
            {
                // Clears the selection on the floor being left, so highlights don't remain there
                // after the view moves to another floor.
                if (selectedGraphicalFloorPlan != null)
                {
                    FloorPlanRenderer.Instance.ClearSelection(selectedGraphicalFloorPlan);
                }

                selectedGraphicalFloorPlan = floorPlanViewCommonData.SelectedFloor;
                FloorPlanCanvas = FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(selectedGraphicalFloorPlan);
                // Tells other listeners that the displayed floor changed, passing the new sheet as
                // the payload.
                EventMessenger.PublishUICommunicationEvent(
                    new UICommunicationEventArgs(
                        UIContext.Application,
                        QuantumResiUICommunicationType.SelectedFloorPlanChanged, selectedGraphicalFloorPlan));
                // Taken from the renderer for the newly selected floor rather than from
                // FloorPlanCanvas, so selection applies to that floor's canvas.
                drawingCanvas = (DrawingCanvas)FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(selectedGraphicalFloorPlan);
                if (data?.Count > 0)
                {
                    // Only the first area is selected in this branch, although the zoom below
                    // still uses every item in data.
                    selectedAreas.Add(data[0].AssociatedDomainObject);
                }
            }
            else
            {
                drawingCanvas = FloorPlanCanvas as DrawingCanvas;
                // Only area selection is cleared, so other selected item types on the canvas stay
                // selected alongside the new areas.
                drawingCanvas.ClearSelection(GraphicalItemType.Area);
                if (data?.Count > 0)
                {
                    foreach (var area in data)
                    {
                        selectedAreas.Add(area.AssociatedDomainObject);
                    }
                }
            }

            SetFocusOnSelectedCanvas();
            if (data?.Count > 0)
            {
                // Distinct collapses repeated domain areas, for example two graphical areas both
                // linked to area 12 give one entry.
                drawingCanvas.SelectAreas(selectedAreas.Distinct());
                // Cleared before each zoom here and in the other zoom paths, so the pan targets
                // the given objects rather than an earlier quick-zoom rectangle.
                QuickZoomInArea = Rect.Empty;
                PerformZoomPanOperation<AreaShape>(data.OfType<GraphicalObjectBase>().ToList());
            }
        }

        /// <summary>
        /// Zooms to shades picked in the template palette. The composite shape of the first item
        /// serves as the template, and its dependent composite shapes go to the zoom as extra
        /// targets.
        /// </summary>
        private void OnShadeSelectedFromTemplatePalette(UIEventArgs args)
        {
            var graphicalItems = args.Data as List<GraphicalObjectBase>;
            if(graphicalItems != null)
            {
                QuickZoomInArea = Rect.Empty;
                // An empty list gives a null template, so the zoom runs with no dependent shapes
                // and no warning popup opens.
                IDrawableShape templateShape = graphicalItems.Count > 0
                    ? (this.FloorPlanCanvas as DrawingCanvas).GetShape<CompositeShape>(graphicalItems[0])
                    : null;

                PerformZoomPanOperation<CompositeShape>(graphicalItems, true, true, templateShape?.DependentShapes.OfType<CompositeShape>(), true);

                // For 1APC-14 template creation
                if(templateShape != null)
                {
                    // Only opened when a template shape was resolved from the canvas.
                    OpenShadeWarningPopup(templateShape);
                }
            }
        }

        /// <summary>
        /// Event handler form of ZoomFirstUnassignedDevice; the event data is not used.
        /// </summary>
        private void LocateUnassignedDevice(UIEventArgs args)
        {
            this.ZoomFirstUnassignedDevice();
        }

        /// <summary>
        /// Finds an unassigned device on the current floor, clears the floor's selection, then pans
        /// to and selects the device's parent graphical item. Nothing happens if no such device
        /// exists or it has no parent item.
        /// </summary>
        private void ZoomFirstUnassignedDevice()
        {
            DrawingCanvas drawingCanvas = this.FloorPlanCanvas as DrawingCanvas;
            if (this.FloorPlanCanvas != null)
            {
                IDrawableShape unassignedDevice = drawingCanvas.GetUnassignedDeviceShape(this.selectedGraphicalFloorPlan);
                if (unassignedDevice != null && unassignedDevice.ParentGraphicalItem != null)
                {
                    FloorPlanRenderer.Instance.ClearSelection(selectedGraphicalFloorPlan);

                    // Zoom to specified point without changing the zoom %
                    this.QuickZoomInArea = Rect.Empty;
                    // The parent item, not the drawable shape, is what both the zoom and
                    // SelectShapes take.
                    List<GraphicalObjectBase> unassignedDevices = new List<GraphicalObjectBase> { unassignedDevice.ParentGraphicalItem };
                    this.PerformZoomPanOperation<CompositeShape>(selectedGraphicalObjects: unassignedDevices);
                    FloorPlanRenderer.Instance.SelectShapes(FloorPlanCanvas, unassignedDevices);
                }
            }
        }

        /// <summary>
        /// Selected Theme has changed, carry the change to rendering libary.
        /// </summary>
        /// <param name="sender">object who call this force change</param>
        /// <param name="e">The Theme changed enum.</param>
        private static void SelectedThemeChanged(object sender, Themes e)
        {
            // Static, so it sets the shared FloorPlanTheme value without touching any instance
            // state.
            FloorPlanTheme.SelectedTheme = e;
        }

        /// <summary>
        /// On selected floor plan changed.
        /// </summary>
        /// <param name="args">Event Args</param>
        private void OnSelectedFloorPlanChanged(UIEventArgs args)
        {
            // Area selection on the outgoing floor is captured before clearing, so the same areas
            // can be reselected on the new canvas once its image has loaded.
            IEnumerable<Area> selectedAreas = new List<Area>();
            if (selectedGraphicalFloorPlan != null)
            {
                selectedAreas = ((DrawingCanvas)FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(
                    this.selectedGraphicalFloorPlan)).GetSelectedAreas();
                FloorPlanRenderer.Instance.ClearSelection(selectedGraphicalFloorPlan);
            }

            // Data is either a GraphicalSheet, or an object array of sheet, an object to zoom to,
            // and an optional list of objects to select. For example {sheet, area} zooms to area
            // with no extra selection.
            var selectedFloor = args.Data as GraphicalSheet;
            GraphicalDomainObjectBase graphicalObject = null;
            List<ProjectDomainObjectBase> objectsToSelect = null;
            if (selectedFloor == null)
            {
                var datas = args.Data as object[];
                if (datas != null)
                {
                    selectedFloor = datas[0] as GraphicalSheet;
                    // A direct cast, so in the array form index 1 must hold a
                    // GraphicalDomainObjectBase or null.
                    graphicalObject = (GraphicalDomainObjectBase)datas[1];
                    if (datas.Count() > 2)
                    {
                        objectsToSelect = (List<ProjectDomainObjectBase>)datas[2];
                    }
                }
            }

            if (selectedFloor != null)
            {
                // Stays true until the image callback finishes below; if the callback skips its
                // body, this flag is not reset there.
                IsFloorplanImageLoading = true;

                selectedGraphicalFloorPlan = selectedFloor;
                // Kept in the shared view data too, which the search-box path reads back as the
                // selected floor.
                floorPlanViewCommonData.SelectedFloor = selectedGraphicalFloorPlan;
                OnPropertyChanged("TransformMatrix");
                FloorPlanTheme.SelectedTheme = ThemeManager.SelectedTheme;
                FloorPlanRenderer.Instance.TryToGetFloorPlanImage(selectedFloor, (floorPlanLoadedArgs) =>
                                                                                {
                                                                                    // The load completes later, so a result for a floor
                                                                                    // the user has already left is ignored by comparing
                                                                                    // ids. Switching A to B before A finishes leaves A's
                                                                                    // result discarded.
                                                                                    if (selectedGraphicalFloorPlan.Id == floorPlanLoadedArgs.GraphicalFloorPlanID)
                                                                                    {
                                                                                        IsFloorPlanImageMissing = floorPlanLoadedArgs.IsFloorPlanImageMissing;
                                                                                        SelectedImage = floorPlanLoadedArgs.ImageSource;
                                                                                        // Flipping the boolean raises a change on each load
                                                                                        // whatever its previous value, which is what
                                                                                        // triggers ApplyTransform.
                                                                                        ApplyTransformCommandInvoker = !this.ApplyTransformCommandInvoker; // Invokes ApplyTransform by triggering an event.

                                                                                        try
                                                                                        {
                                                                                            // The canvas is fetched only after the image has
                                                                                            // arrived. A failure here is logged and the rest of
                                                                                            // the callback still runs.
                                                                                            FloorPlanCanvas = FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(selectedGraphicalFloorPlan);
                                                                                            ((DrawingCanvas)FloorPlanCanvas).SelectAreas(selectedAreas);

                                                                                        }
                                                                                        catch (Exception ex)
                                                                                        {
                                                                                            Log.LogError(ex, "Error in loading FloorPlan.");
                                                                                        }

                                                                                        SelectedFloorPlanImage = floorPlanLoadedArgs.FloorPlanImage;

                                                                                        // CanvasAssistant : Name Suggestions
                                                                                        if (!IsFloorPlanImageMissing && this.SelectedFloorPlanImage.AbsoluteImagePath != null)
                                                                                        {
                                                                                            this.ReloadAreaNameSuggestions();
                                                                                        }

                                                                                        // Scale is set after the canvas is assigned, because
                                                                                        // GetScaleForCanvas may enter the Scale handler on
                                                                                        // FloorPlanCanvas.
                                                                                        GetScaleForCanvas(selectedGraphicalFloorPlan);
                                                                                        this.QuickZoomInArea = Rect.Empty;

                                                                                        this.IsFloorplanImageLoading = false;
                                                                                        if (graphicalObject != null)
                                                                                        {
                                                                                            // Runs last, after loading is marked done, so the
                                                                                            // zoom works on the fully prepared canvas.
                                                                                            this.ZommInOutAreaOnFloorChanged(graphicalObject, objectsToSelect);
                                                                                        }
                                                                                    }
                                                                                });
            }
            else
            {
                // No usable sheet in the data leaves the view with no canvas and no image.
                FloorPlanCanvas = null;
                SelectedImage = null;
            }
        }

        /// <summary>
        /// Calls NameSuggestionProvider to reload area name suggestions.
        /// </summary>
        private void ReloadAreaNameSuggestions()
        {
            try
            {
                // The cast assumes PDFProvider returns an ABCPDFDocument; its NativeDoc is what
                // the suggestion provider reads.
                ABCPDFDocument abcPdfDoc = (ABCPDFDocument)PDFProvider.GetPDFDocument(this.SelectedFloorPlanImage.AbsoluteImagePath);
                // Reset comes first so names from the previously shown floor are not mixed with
                // the new floor's names.
                NameSuggestionProvider.Instance.Reset();
                NameSuggestionProvider.Instance.AddNameSuggestions(new PDFNameDataProvider(), abcPdfDoc.NativeDoc);
            }
            catch (WebSupergoo.ABCpdf13.Internal.PDFException pdfEx)
            {
                // Only ABCpdf's PDFException is handled here; any other exception propagates to
                // the caller, which is the image-loaded callback.
                PDFProvider.OnPdfException("Error in loading Area Name Suggestions!", pdfEx, new AppMonitorAdapter()); ;
            }
        }

        /// <summary>
        /// Get Scale for Canvas from graphical floor plan.
        /// </summary>
        /// <param name="selectedGraphicalFloorPlan">Graphical floor plan.</param>
        private void GetScaleForCanvas(GraphicalSheet selectedGraphicalFloorPlan)
        {
            // Only the first floor image is consulted for a stored scale.
            FloorPlanImage floorplanImage = selectedGraphicalFloorPlan.ObservableFloorPlanImages.FirstOrDefault();

            // With no stored scale on the floor, the scale comes from the last scale used if there
            // is one, else from preferences. The Scale handler is then entered so a scale can be
            // set.
            if (floorplanImage == null || !floorplanImage.ScaleCanvasValue.HasValue)
            {
                if(!floorPlanViewCommonData.LastScaledCanvasValue.HasValue)
                {
                    floorPlanViewCommonData.SelectedFloorScaleCanvasValue = Convert.ToDouble(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ApplicationScaleBestValue, PreferenceTypes.FloorPlanScaleCanvasValue));
                    floorPlanViewCommonData.SelectedFloorScalePhysicalValue = Convert.ToDouble(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ApplicationScalePhysicalValue, PreferenceTypes.FloorPlanScalePhysicalValue));
                }
                else
                {
                    // Last Scale will be applied to new floor
                    floorPlanViewCommonData.SelectedFloorScaleCanvasValue = (double)floorPlanViewCommonData.LastScaledCanvasValue.Value;
                    // Canvas and physical values are assumed to be stored as a pair: this reads
                    // LastScaledPhysicalValue.Value after checking only the canvas value.
                    floorPlanViewCommonData.SelectedFloorScalePhysicalValue = (double)floorPlanViewCommonData.LastScaledPhysicalValue.Value;
                }

                // by default setting on board on board mesg
                if (floorPlanViewCommonData.OnBoardingPopUp != Common.OnBoardingMessageLocation.ImportFloorPlan)
                {
                    // The Scale handler is skipped while the import onboarding popup is showing.
                    floorPlanViewCommonData.SelectedHandlerType = HandlerType.Scale;
                    DrawingCanvas canvas = this.FloorPlanCanvas as DrawingCanvas;
                    if (canvas != null)
                    {
                        floorPlanViewCommonData.GenerateHandler(this.SelectedHandlerType).Enter(canvas, true);
                    }
                }
            }
            else
            {
                // The floor's own scale wins; for example a stored 100 canvas to 5 physical is
                // copied as 100.0 and 5.0.
                floorPlanViewCommonData.SelectedFloorScaleCanvasValue = (double)selectedGraphicalFloorPlan.ObservableFloorPlanImages.First().ScaleCanvasValue.Value;
                floorPlanViewCommonData.SelectedFloorScalePhysicalValue = (double)selectedGraphicalFloorPlan.ObservableFloorPlanImages.First().ScalePhysicalValue.Value;

                // Handlers not marked as retained across floors are dropped to NONE, since a
                // scale already exists for this floor.
                if (!this.SelectedHandlerType.IsHandlerRetainAcrossFloor())
                {
                    floorPlanViewCommonData.SelectedHandlerType = HandlerType.NONE;
                }
            }
        }

        /// <summary>
        /// Store selected area id.
        /// </summary>
        private void SaveSelectedArea()
        {
            // Reset first, so when no canvas exists the stored id stays 0.
            ViewStateManager.Instance.SelectedAreaId = 0;
            if (this.FloorPlanCanvas != null)
            {
                List<uint> areas = new List<uint>();
                // Collects distinct area ids from the selection: area items give their own id, and
                // other items give the id of their Space ancestor.
                foreach (GraphicalObjectBase graphicalItem in FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas))
                {
                    if (graphicalItem.GraphicalItemType == GraphicalItemType.Area)
                    {
                        uint areaId = (graphicalItem as GraphicalArea).AssociatedDomainObject.Id;
                        if (!areas.Contains(areaId))
                        {
                            areas.Add((graphicalItem as GraphicalArea).AssociatedDomainObject.Id);
                        }
                    }
                    else
                    {
                        uint areaId = this.GetAreasIdsOfGraphicalItem(graphicalItem);
                        if (areaId > 0 && !areas.Contains(areaId))
                        {
                            areas.Add(areaId);
                        }
                    }

                    // Two distinct areas already decide the outcome (the floor id is stored), so
                    // scanning stops early.
                    if (areas.Count > 1)
                    {
                        break;
                    }
                }

                // With nothing area-related selected, the floor's first graphical area is used
                // instead.
                if (areas.Count == 0 && selectedGraphicalFloorPlan != null)
                {
                    GraphicalArea firstArea = selectedGraphicalFloorPlan.ObservableGraphicalObjects.OfType<GraphicalArea>().FirstOrDefault();
                    if (firstArea != null)
                    {
                        areas.Add(firstArea.AssociatedDomainObject.Id);
                    }
                }

                // Exactly one area stores that area's id. Zero or several store the floor's domain
                // id, for example areas 5 and 7 give the floor id.
                if (areas.Count == 1)
                {
                    ViewStateManager.Instance.SelectedAreaId = areas[0];
                }
                else
                {
                    ViewStateManager.Instance.SelectedAreaId = selectedGraphicalFloorPlan?.AssociatedDomainObject.Id ?? 0;
                }
            }
        }

        /// <summary>
        /// Get Area id of a Graphical object.
        /// </summary>
        /// <param name="graphicalItem">Graphical item.</param>
        /// <returns>Area id.</returns>
        private uint GetAreasIdsOfGraphicalItem(GraphicalObjectBase graphicalItem)
        {
            // Returns 0 when the item type is not one of those listed or the object has no Space
            // ancestor; callers treat 0 as no area.
            DomainObjectBase domainObject = null;
            uint areaId = 0;
            switch (graphicalItem.GraphicalItemType)
            {
                case GraphicalItemType.ControlStation:
                    domainObject = ((GraphicalControlStation)graphicalItem).AssociatedDomainObject;
                    break;
                case GraphicalItemType.Enclosure:
                    domainObject = ((GraphicalEnclosure)graphicalItem).AssociatedDomainObject;
                    break;
                case GraphicalItemType.FixtureAssignment:
                    domainObject = ((GraphicalFixtureAssignment)graphicalItem).AssociatedDomainObject;
                    break;
                case GraphicalItemType.SwitchLegGroup:
                    domainObject = ((GraphicalSwitchLegGroup)graphicalItem).AssociatedDomainObject;
                    break;
                case GraphicalItemType.Sensor:
                    domainObject = ((GraphicalSensor)graphicalItem).AssociatedDomainObject;
                    break;
                case GraphicalItemType.SmartLamp:
                    domainObject = ((GraphicalSmartLamp)graphicalItem).AssociatedDomainObject;
                    break;
            }

            if (domainObject != null)
            {
                // Only the nearest ancestor of type Space counts; the call is made twice, once to
                // test and once to read the id.
                if (domainObject.GetAncestorObject(ObjectType.Area) != null)
                {
                    areaId = domainObject.GetAncestorObject(ObjectType.Area).Id;
                }
            }

            return areaId;
        }

        /// <summary>
        /// Generate available menu item for current selection and mode.
        /// </summary>
        /// <param name="selectedShapes">List of selected shapes.</param>
        /// <returns>List of canvas menu items.</returns>
        private IList<CanvasMenuItemViewModel> GenerateAvailableCommandForItems(IList<IDrawableShape> selectedShapes)
        {
            // Builds context-menu commands from the canvas selection merged with the shapes passed
            // in. Groups of commands are added according to selection size and the active handler.
            List<CanvasMenuItemViewModel> commands = new List<CanvasMenuItemViewModel>();
            // Passed shapes not already selected are added to this list, so commands consider both
            // sets without duplicates.
            IList<IDrawableShape> currentSelection = FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas);

            foreach (var shape in selectedShapes)
            {
                if (!currentSelection.Contains(shape))
                {
                    currentSelection.Add(shape);
                }
            }

            if (SelectedHandlerType != HandlerType.AreaTemplate &&
                SelectedHandlerType != HandlerType.Riser &&
                currentSelection.Count > 0)
            {
                // A selection made up only of reference-text layer shapes gets none of the item
                // commands below.
                if (!currentSelection.All(shape => shape.LayerType.IsLayerForReferenceText()))
                {
                    if (currentSelection.Count == 1)
                    {
                        commands.AddRange(this.GenerateCommandsApplicableOnlyToSingleItem(currentSelection.First()));
                    }
                    else
                    {
                        commands.AddRange(this.GenerateCommandsApplicableOnlyToMultipleItems(currentSelection));
                    }

                    // Shared commands always come after the single-item or multi-item ones, which
                    // fixes their order in the menu.
                    commands.AddRange(this.GenerateCommandsApplicableToBothSingleAndMultipleItems(currentSelection));
                }
            }

            if (SelectedHandlerType != HandlerType.Riser)
            {
                // Template and riser commands receive the whole merged selection, including an
                // empty one.
                commands.AddRange(this.GenerateCommandsApplicableForAreaTemplateMode(currentSelection));
            }

            if (SelectedHandlerType != HandlerType.AreaTemplate)
            {
                commands.AddRange(this.GenerateCommandsApplicableForRiser(currentSelection));
            }

            // Display Scale Command and Display Measurement Command here
            if (selectedShapes.Count == 0
                || selectedShapes[0].LayerType.IsLayerForDeviceCoverage()
                || (selectedShapes[0].ParentGraphicalItem != null
                    && selectedShapes[0].ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area
                    && (SelectedHandlerType != HandlerType.AreaTemplate)
                    && (SelectedHandlerType != HandlerType.Riser)))
            {
                // Each entry is hidden while its own handler is active, for example no Show Scale
                // while the Scale handler runs.
                if (this.SelectedHandlerType != HandlerType.Scale)
                {
                    commands.Add(ShowScaleCommand);
                }

                if (this.SelectedHandlerType != HandlerType.Measurement)
                {
                    commands.Add(ShowMeasurementCommand);
                }
            }

            return commands;
        }
        #endregion private Method
    }
}
