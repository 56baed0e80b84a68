/*
 * Handles the floor-plan canvas's context actions: deciding whether a connection on a connectable
 * is kept or dropped, allowing snapping only on a lone Shift or Ctrl press, printing and PDF
 * export, re-editing a selected shape or text, appending to assignments, splitting, and removing
 * or reordering connections. Most actions start from the renderer's current selection on
 * FloorPlanCanvas, treat that canvas as a DrawingCanvas, and pass the work to a handler for the
 * selected handler type or to floorPlanViewCommonData. Removal first works out which connection
 * shapes and connectables qualify, checks them, unassigns them, and then always leaves power
 * assignment mode.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Belridor.Gulliver.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing;
    using Belridor.Gulliver.FloorPlan.Drawing.Layers;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Microsoft.Practices.Composite.Events;
    using Unity;
    using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

    public partial class FloorPlanViewModel : ViewModelBase
    {
        /// <summary>
        /// Determines if the connection sitting on the connectable object should be unassigned
        /// </summary>
        /// <param name="connectable">connectable object</param>
        /// <param name="connection">connection sitting on connectable object</param>
        /// <returns>Indicate if the connection should be unassigned</returns>
        private bool ShouldUnassignConnection(IConnectable connectable, IConnection connection)
        {
            // Starts as false, so a Location connection is always kept when the product hides
            // fixtures on the canvas.
            bool isToBeUnassigned = false;
            if (GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas() ||
                this.GetConnectionType(connection).ParentConnectionType != ModelInfo.ParentConnectionType.Location)
            {
                // Looks up the composite shape drawn for the connectable's primary graphical
                // object.
                DrawingCanvas drawingCanvas = this.FloorPlanCanvas as DrawingCanvas;
                IDrawableShape parentShape = drawingCanvas.GetCompositeShape(connectable.GetAssignedGraphicalObject());

                var shape = parentShape as CompositeShape;
                IDrawableShape connectableShape = null;
                if (shape != null)
                {
                    // Finds the child of the composite whose domain object is this connectable
                    // itself; it stays null when the parent shape is not a CompositeShape.
                    connectableShape = shape.ChildShapes.FirstOrDefault(chileShape => chileShape.UnderneathDomainObject == connectable);
                }

                List<IDrawableShape> connectableShapes = new List<IDrawableShape>();
                // A connectable can be assigned to several graphical objects, so the composite
                // shape of each is collected; entries can be null and are skipped by the selection
                // test below.
                connectable.GetAssignedGraphicalObjects().ToList().ForEach(connect => connectableShapes.Add(drawingCanvas.GetCompositeShape(connect)));

                // Checked first so that a Processor keeps every connection except Power over
                // Ethernet, whatever is selected.
                if (!IsPowerOverEthernetConnection(connection) && connectable is Processor)
                {
                    isToBeUnassigned = false;
                }
                else if (!IsDaylightConnection(connection))
                {
                    // Reached only for connections that are not daylight connections; daylight
                    // connections fall through and are kept. A child shape with the ShadeBinder
                    // feature flag set is unassigned regardless of selection.
                    if (connectableShape != null && ((connectableShape.SupportedFeatureType &
                            SupportedFeatureType.ShadeBinder) == SupportedFeatureType.ShadeBinder))
                    {
                        isToBeUnassigned = true;
                    }
                    else if ((parentShape != null && parentShape.IsSelected) ||
                             connectableShapes.Any(connect => (connect != null) && connect.IsSelected))
                    {
                        // Otherwise the connection is unassigned when the connectable's primary
                        // composite shape or any of its other assigned shapes is selected.
                        isToBeUnassigned = true;
                    }
                    else if (connection.ConnectionOwner != null)
                    {
                        // As a last case, a selected shape for the connection's owner also
                        // unassigns it; a null owner keeps the connection.
                        var ownerShape = drawingCanvas.GetCompositeShape(connection.ConnectionOwner.GetAssignedGraphicalObject());
                        if (ownerShape != null && ownerShape.IsSelected)
                        {
                            isToBeUnassigned = true;
                        }
                    }
                }
            }

            return isToBeUnassigned;
        }

        /// <summary>
        /// Indicates if snapping shape can be drawn depending on pressed key
        /// </summary>
        /// <param name="e">Event data</param>
        /// <returns>Indicator of snapping shape</returns>
        private bool CanAllowSnappingOnKeyPress(KeyEventArgs e)
        {
            // Snapping is allowed only when the key just pressed is one Shift or Ctrl key and the
            // other three of the four modifier keys are up. For example, pressing LeftShift alone
            // returns true, but pressing LeftShift while RightCtrl is held returns false. Any
            // other key also returns false.
            if (!((e.Key == Key.RightShift && Keyboard.IsKeyUp(Key.LeftShift) && Keyboard.IsKeyUp(Key.RightCtrl) && Keyboard.IsKeyUp(Key.LeftCtrl)) ||
                  (e.Key == Key.LeftShift && Keyboard.IsKeyUp(Key.RightShift) && Keyboard.IsKeyUp(Key.RightCtrl) && Keyboard.IsKeyUp(Key.LeftCtrl)) ||
                  (e.Key == Key.LeftCtrl && Keyboard.IsKeyUp(Key.RightCtrl) && Keyboard.IsKeyUp(Key.LeftShift) && Keyboard.IsKeyUp(Key.RightShift)) ||
                  (e.Key == Key.RightCtrl && Keyboard.IsKeyUp(Key.LeftCtrl) && Keyboard.IsKeyUp(Key.LeftShift) && Keyboard.IsKeyUp(Key.RightShift))))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prints current canvas drawing.
        /// </summary>
        /// <param name="parameter">The Print command parameter parameter.</param>
        private void OnPrintCanvas(object parameter)
        {
            // The print provider gets the selected floor plan, the canvas's layer infos in order
            // and its child opacity.
            DrawingCanvas canvas = this.FloorPlanCanvas as DrawingCanvas;
            FloorPlanPrintProviderFactory.GetProvider(
                this.selectedGraphicalFloorPlan,
                new FloorPlanExportPrintParameters(canvas.GetLayerInfosInOrder(), canvas.ChildOpacity),
                FloorPlanPrintType.AdobeReader).Print();
        }

        /// <summary>
        /// Determines if the currrent canvas drawing can be printed.
        /// </summary>
        /// <param name="parameter">print command parameter</param>
        /// <returns>true if canvas can be printed; otherwise false.</returns>
        private bool CanPrintCanvas(object parameter)
        {
            var canBePrinted = true;
            // Printing is blocked only while the EditAnchorPoint handler is active; every other
            // handler type allows it.
            if (FloorPlanViewCommonData.GetInstance().SelectedHandlerType == HandlerType.EditAnchorPoint)
            {
                canBePrinted = false;
            }

            return canBePrinted;
        }

        /// <summary>
        /// Sets up the shared save dialog before it is shown: it suggests the sheet name as the
        /// file name, asks before overwriting, and takes the filter and default extension from the
        /// export type.
        /// </summary>
        private void SetupSaveFileServiceForCanvasExport(GraphicalSheet graphicalFloorPlan, FloorPlanExportType type)
        {
            this.SaveFileService.FileName = graphicalFloorPlan.Name;
            this.SaveFileService.OverwritePrompt = true;
            this.SaveFileService.Filter = type.GetFileFilter();
            this.SaveFileService.DefaultExt = type.GetFileExtension();
        }

        /// <summary>
        /// Exports current canvas drawing.
        /// </summary>
        /// <param name="parameter">The export command parameter.</param>
        private void OnExportCanvas(object parameter)
        {
            this.SetupSaveFileServiceForCanvasExport(this.selectedGraphicalFloorPlan, FloorPlanExportType.PDF);
            // ShowDialog returns a nullable bool, so only an explicit true goes on; a cancel or
            // null result exports nothing. The path the user chose is then read back from
            // FileName.
            if (this.SaveFileService.ShowDialog(true) == true)
            {
                DrawingCanvas drawingCanvas = this.FloorPlanCanvas as DrawingCanvas;

                try
                {
                    // Export uses the same parameters as printing: ordered layer infos and child
                    // opacity.
                    FloorPlanExportProviderFactory.GetProvider(
                        this.selectedGraphicalFloorPlan,
                        new FloorPlanExportPrintParameters(drawingCanvas.GetLayerInfosInOrder(), drawingCanvas.ChildOpacity),
                        FloorPlanExportType.PDF).Export(this.SaveFileService.FileName);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // A Win32Exception is shown as a localized informational message rather than
                    // as an error.
                    this.MessageDialogService.ShowInformation(
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PDF_Creation_Failure, null),
                        null,
                        false);
                }
                catch (Exception pdfExportException)
                {
                    // Any other failure is turned into a message by the exception handler and
                    // shown as an error through the Dispatcher.
                    string errorMessage = BelridorExceptionHandler.HandleExportPDFException(pdfExportException);
                    this.Dispatcher.Invoke(() =>
                        this.MessageDialogService.ShowError(errorMessage));
                }
            }
        }



        /// <summary>
        /// Redraws the selected shape again.
        /// </summary>
        /// <param name="parameter">currently unused.</param>
        private void RedrawShape(object parameter)
        {
            // Re Initialize the temp floor plan holder
            this.floorPlanViewCommonData.DomainObjectToExtend = null;

            // Only the first selected shape is used, and with no selection nothing more happens.
            // DomainObjectToExtend has already been cleared either way.
            IDrawableShape shape = FloorPlanRenderer.Instance.GetSelectedShape(this.FloorPlanCanvas).FirstOrDefault();

            if (shape != null)
            {
                if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
                {
                    // For areas the handler type comes from the geometry of the shape data
                    // (ellipse, rectangle or polyline).
                    this.SelectedHandlerType = this.GetAreaHandlerType(shape.GetShapeData());
                }
                else if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ShadeSwitchLeg)
                {
                    // A shade switch leg records its shade fixture and turns on shade draw mode;
                    // SelectedHandlerType is left as it was in this branch.
                    this.floorPlanViewCommonData.SelectedShadeParameters = new ShadeParameters
                    {
                        ShadeFixture = ((GraphicalShadeSwitchLeg)shape.ParentGraphicalItem).AssociatedShadeFixture
                    };

                    if (!this.floorPlanViewCommonData.IsShadeDrawModeSelected)
                    {
                        this.floorPlanViewCommonData.IsShadeDrawModeSelected = true;
                    }
                }

                // Other item types edit with whatever SelectedHandlerType is already set.
                this.floorPlanViewCommonData.GenerateHandler(this.SelectedHandlerType).StartEditing(shape);
            }
        }

        /// <summary>
        /// Appends the Fixture to the existing fixture assignment.
        /// </summary>
        /// <param name="parameter">The append command parameter.</param>
        private void AppendFixtureToFixtureAssignment(object parameter)
        {
            DrawingCanvas drawingCanvas = this.FloorPlanCanvas as DrawingCanvas;

            // Only the first selected shape counts. The null-conditional check makes the command
            // do nothing when nothing is selected or the shape has no parent graphical item.
            IDrawableShape shape = FloorPlanRenderer.Instance.GetSelectedShape(this.FloorPlanCanvas).FirstOrDefault();

            if (shape?.ParentGraphicalItem != null)
            {
                if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                {
                    GraphicalFixtureAssignment graphicalFixtureAssignment = shape.ParentGraphicalItem as GraphicalFixtureAssignment;
                    if (graphicalFixtureAssignment != null)
                    {
                        // Stamp parameters are built from the assignment's fixture before append
                        // mode starts, so the handler uses this fixture.
                        this.floorPlanViewCommonData.SelectedFixtureParameters = FixtureStampParameters.GetFixtureStampParameters(graphicalFixtureAssignment.AssociatedFixture);
                        HandlerFactory.GetGeneratedHandler(this.SelectedHandlerType).InitializeAppendFixtureModeOn(shape, drawingCanvas, this.CanvasIconOpacity);
                    }
                }
                else if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                {
                    GraphicalSwitchLegGroup graphicalFixtureGroupAssignment = shape.ParentGraphicalItem as GraphicalSwitchLegGroup;
                    if (graphicalFixtureGroupAssignment != null)
                    {
                        // For a switch leg group the stamp parameters come from the associated
                        // fixture group instead.
                        this.floorPlanViewCommonData.SelectedFixtureParameters = FixtureStampParameters.GetFixtureStampParameters(graphicalFixtureGroupAssignment.AssociatedFixtureGroup);
                        HandlerFactory.GetGeneratedHandler(this.SelectedHandlerType).InitializeAppendFixtureModeOn(shape, drawingCanvas, this.CanvasIconOpacity);
                    }
                }
                else if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.DevicesAssignment)
                {
                    // For a device assignment the first control station device whose model
                    // supports a receptacle in the circuit is used; if there is none, append mode
                    // is not started.
                    ControlStationDevice device = ((GraphicalControlStation)shape.ParentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices
                    .FirstOrDefault(csd => csd.ModelInfo.SupportReceptacleInCircuit);

                    if (device is not null)
                    {
                        // Prefers the device's own template and otherwise asks the template
                        // factory for one from its model info.
                        this.floorPlanViewCommonData.SelectedTemplate = device.AssociatedTemplate ?? DeviceTemplateFactory.Instance.GetTemplate(device.ModelInfo, false);
                        HandlerFactory.GetGeneratedHandler(this.SelectedHandlerType).InitializeAppendFixtureModeOn(shape, drawingCanvas, this.CanvasIconOpacity);
                    }

                }
            }
        }

        /// <summary>
        /// Splits the fixture assignment.
        /// </summary>
        /// <param name="parameter">The split command parameter.</param>
        private void SplitFixtureAssignment(object parameter)
        {
            IList<IDrawableShape> shapes = FloorPlanRenderer.Instance.GetSelectedShape(this.FloorPlanCanvas);

            // If any selected shape belongs to a control station that has a downstream receptacle
            // device, the whole selection goes to the device split handler. Otherwise, including
            // for mixed selections without such a station, it goes to the fixture split handler.
            if (shapes.Any(shape => shape.ParentGraphicalItem is GraphicalControlStation && 
            ((GraphicalControlStation)shape.ParentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices
            .Any(csd => csd.IsDownstreamReceptacle)))
            {
                DeviceShapeActionsHandler.OnSplit(shapes);
            }
            else
            {
                FixtureShapeActionsHandler.OnSplit(shapes);
            }
        }

        /// <summary>
        /// Determines the handler type using the shape data.
        /// </summary>
        /// <param name="shapeData">Shape Data.</param>
        /// <returns>Returns the handler type.</returns>
        private HandlerType GetAreaHandlerType(IShapeData shapeData)
        {
            HandlerType type;
            // EllipseData and RectangleData map to their own draw handlers; every other shape
            // data, including null, falls back to the polyline area handler.
            if (shapeData is EllipseData)
            {
                type = HandlerType.AreaEllipse;
            }
            else if (shapeData is RectangleData)
            {
                type = HandlerType.AreaRectangle;
            }
            else
            {
                type = HandlerType.AreaPolygon;
            }

            return type;
        }

        /// <summary>
        /// Used to edit the selected shape. Shape is expected to be a text shape.
        /// </summary>
        /// <param name="parameter">parameter indicating which Right Click menu item was chosen</param>
        private void EditText(object parameter)
        {
            IDrawableShape shape = FloorPlanRenderer.Instance.GetSelectedShape(this.FloorPlanCanvas).FirstOrDefault();

            // Only a TextShape as the first selected shape is edited, using a Note
            // handler built from the current annotation template, zoom level and icon opacity.
            if (shape != null && shape is TextShape)
            {
                HandlerFactory
                    .GenerateHandler(HandlerType.Note, this.floorPlanViewCommonData.SelectedAnnotationTemplate, this.ZoomLevel, this.CanvasIconOpacity)
                    .StartEditing(shape);
            }
        }

        /// <summary>
        /// Removes the selected connection
        /// </summary>
        /// <param name="parameter">The unassign command parameter.</param>
        private void RemoveConnections(object parameter)
        {
            // The menu item's Tag sets the scope. A null tag means every selected shape with no
            // type filter. A shape tag narrows the work to that single shape. Any other tag is
            // parsed by its string as a ParentConnectionType name to filter by.
            CanvasMenuItemViewModel menuItemViewModel = parameter as CanvasMenuItemViewModel;
            var connType = ModelInfo.ParentConnectionType.None;
            // Copies the selection into a new list, so the list can be replaced without touching
            // the renderer's result.
            IList<IDrawableShape> selectedShapes = new List<IDrawableShape>(FloorPlanRenderer.Instance.GetSelectedShape(this.FloorPlanCanvas));

            if (menuItemViewModel.Tag != null)
            {
                if (menuItemViewModel.Tag is IDrawableShape)
                {
                    selectedShapes = new List<IDrawableShape> { (IDrawableShape)menuItemViewModel.Tag };
                }
                else
                {
                    connType = (ModelInfo.ParentConnectionType)Enum.Parse(typeof(ModelInfo.ParentConnectionType), menuItemViewModel.Tag.ToString());
                }
            }

            // Both sets are worked out from the same shapes and connection type.
            IEnumerable<IDrawableShape> connectionsToBeUnAssigned = this.GetConnectionsToBeUnAssigned(selectedShapes, connType);
            IEnumerable<IConnectable> objectsToBeUnAssigned = this.GetObjectsToBeUnAssigned(selectedShapes, connType);

            // Only connectables that pass CanUnassign go to the removal check, while
            // UnassignObjects receives objectsToBeUnAssigned as computed above.
            if (this.CanRemoveAllConnections(connectionsToBeUnAssigned, objectsToBeUnAssigned.Where(conn => this.CanUnassign(conn))))
            {
                this.UnassignObjects(objectsToBeUnAssigned, connectionsToBeUnAssigned);
            }

            // Runs whether or not anything was unassigned.
            this.ExitFromPowerAssignmentMode();
        }

        /// <summary>
        /// Reorders the Connection.
        /// </summary>
        /// <param name="parameter">The Reorder Connection command parameter.</param>
        private void ReorderConnection(object parameter)
        {
            // Takes the first selected shape that allows its connected devices to be reordered; a
            // ConnectionShape found this way is used directly.
            IDrawableShape selectedShape = FloorPlanRenderer.Instance.GetSelectedShape(this.FloorPlanCanvas).FirstOrDefault(shape => this.CanReOderConnectedDevices(shape));
            ConnectionShape connectionShapeToReorder = selectedShape as ConnectionShape;

            if (connectionShapeToReorder == null)
            {
                // Otherwise, for each connection of every fixture assignment connected to the
                // selected item, a hidden vector layer for the connection's default layer type is
                // made visible before a connection shape is chosen.
                foreach (IConnection connection in ((IGraphicalDomainObject)selectedShape.ParentGraphicalItem).ConnectionInfo.GetAllConnectedObjects().OfType<FixtureAssignment>().SelectMany(connectable => connectable.ConnectedTo()))
                {
                    LayerInfo layerInfo = CoreInfrastructure.Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.Vector, connection.GetDefaultLayerType(), null);
                    if (layerInfo != null && layerInfo.LayerState == LayerState.Off)
                    {
                        layerInfo.LayerState = LayerState.On;
                    }
                }

                // Looks first for a connection shape that starts at the selected shape and whose
                // drawing strategy allows reordering.
                connectionShapeToReorder = ((DrawingCanvas)this.FloorPlanCanvas).GetConnectionShapesWithGivenSource(selectedShape).FirstOrDefault(shape => shape.ConnectionDrawingStrategy != null && shape.ConnectionDrawingStrategy.CanReorderConnection());

                if (connectionShapeToReorder == null)
                {
                    // If none starts there, a connection shape ending at the selected shape is
                    // tried next.
                    connectionShapeToReorder = ((DrawingCanvas)this.FloorPlanCanvas).GetConnectionShapesWithGivenDestination(selectedShape).FirstOrDefault(shape => shape.ConnectionDrawingStrategy != null && shape.ConnectionDrawingStrategy.CanReorderConnection());
                }
            }

            if (connectionShapeToReorder != null)
            {
                // The shape is stored in shared view data; when none is found, the previously
                // stored value is left unchanged.
                FloorPlanViewCommonData.Instance.SelectedConnectionShapeToReorder = connectionShapeToReorder;
            }
        }

        /// <summary>
        /// Gets the committed connection shapes among the selected shapes that should be unassigned.
        /// </summary>
        /// <param name="selectedShapes">The shapes</param>
        /// <param name="connType">Connection type.</param>
        /// <returns>Connection shapes that should be unassigned.</returns>
        private IEnumerable<IDrawableShape> GetConnectionsToBeUnAssigned(IList<IDrawableShape> selectedShapes, ModelInfo.ParentConnectionType connType)
        {
            // The exact type comparison leaves out types derived from ConnectionShape, and only
            // committed connections qualify.
            IEnumerable<IDrawableShape> connectionsToBeUnAssigned = selectedShapes.Where(shape => typeof(ConnectionShape) == shape.GetType() && ((ConnectionShape)shape).IsCommited);

            if (connType != ModelInfo.ParentConnectionType.None)
            {
                // With a connection type given, only shapes whose owner connection has a type with
                // that parent connection type remain; shapes without an owner connection are
                // dropped.
                connectionsToBeUnAssigned = connectionsToBeUnAssigned.Where(shape =>
                {
                    IConnection connection = ((ConnectionShape)shape).GetOwnerConnection();
                    return connection != null && connection.ConnectionTypes.Any(t => t.ParentConnectionType == connType);
                });
            }

            // The result is a deferred LINQ query, so it is evaluated again each time it is
            // enumerated.
            return connectionsToBeUnAssigned;
        }
    }
}
