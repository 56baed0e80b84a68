/*
 * Copies the selected floor-plan shapes to the clipboard and pastes clipboard contents back onto
 * the canvas as room and device objects. Copy filters the selection: a single standalone room
 * brings along the devices inside its outline, while any other room selection is dropped so that
 * only devices are copied. Paste clears and resets the shared ClipboardContext options, pastes
 * rooms and then the other objects, and asks the user before controllable devices move into a
 * hidden room. When the processor is full it retries on the next one. It then draws the results
 * and rebuilds warnings, connections, layer visibility and the selection from the pasted objects.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Clipboard = Belridor.Gulliver.UIFramework.WpfCore.Clipboard;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Linq;
using System;


namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// QuantumResi caller class to handle the context actions like copy,paste and delete
    /// </summary>
    public partial class FloorPlanViewModel : ViewModelBase
    {
        #region From Concrete

        /// <summary>
        /// Builds the copy set from the current canvas selection and puts the distinct parent
        /// graphical items on the clipboard; if nothing copiable remains, the clipboard and handler
        /// type are left unchanged.
        /// </summary>
        private void CopyGraphicalItems(object parameter)
        {
            // A shape qualifies only if it has the Copy feature flag, cannot exist without a
            // domain object, and has a parent item whose type allows copying. Distinct drops a
            // shape that is selected twice.
            var copiableGraphicalShapes = FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas)
                .Where(shape => (shape.SupportedFeatureType & SupportedFeatureType.Copy) == SupportedFeatureType.Copy
                        && !shape.CanExistWithoutDomainObject
                        && shape.ParentGraphicalItem != null
                        && shape.ParentGraphicalItem.GraphicalItemType.CanCopy()).Distinct().ToList();

            var areaShapes = copiableGraphicalShapes.Where(item => item.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area).ToList();
            if (areaShapes.Any())
            {
                GraphicalArea area = (GraphicalArea)areaShapes[0].ParentGraphicalItem;
                // Exactly one room with no associated area is copied together with its contents.
                // Two rooms selected, or one room that already has an associated area, means every
                // room shape is removed; for example, two rooms plus three devices copies only the
                // three devices.
                if (areaShapes.Count == 1 && !area.HasAssociatedArea)
                {
                    (DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry((FloorPlanCanvas as DrawingCanvas) as Canvas,
                      areaShapes[0].GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry), SupportedFeatureType.Child, GeometryIntersectionType.ContainCentroid)
                       .OfType<IDrawableShape>())
                       .ForEach(childHitTestShape =>
                       {
                           // Child shapes come from a hit test over the room's geometry for
                           // child shapes whose centroid lies in it. The Contains check
                           // keeps a device that was already selected from being added twice.
                           if (childHitTestShape.ParentGraphicalItem != null && childHitTestShape.ParentGraphicalItem.GraphicalItemType.CanCopy() && !copiableGraphicalShapes.Contains(childHitTestShape))
                           {
                               copiableGraphicalShapes.Add(childHitTestShape);
                           }
                       });
                }
                else
                {
                    areaShapes.ForEach(areaShape => copiableGraphicalShapes.Remove(areaShape));
                }
            }

            // Several child shapes can share one parent item, so the shapes are mapped to their
            // parents and made distinct before copying. For example, a device drawn with two child
            // shapes is stored once.
            var copiableGraphicalObjects = copiableGraphicalShapes
                                               .Select(shape => shape.ParentGraphicalItem)
                                               .Distinct();

            if (copiableGraphicalObjects.Any())
            {
                Singleton<Clipboard>.Instance.SetData(base.UIContext, copiableGraphicalObjects.ToArray());

                // After a successful copy, the shared view data switches to the paste handler
                // type.
                floorPlanViewCommonData.SelectedHandlerType = HandlerType.Stamp;
            }
        }

        private void SetPasteOptionsForGraphicalItem()
        {
            // Clearing the options first throws away any flags set by an earlier paste, including
            // the popup flags that PasteAllShape adds later. Each paste therefore starts with only
            // these two options.
            ClipboardContext.Instance.Options.Clear();
            ClipboardContext.Instance.Options.Add(PasteSpecialStampOptionType.DuplicateInSameArea,true);
            ClipboardContext.Instance.Options.Add(PasteSpecialStampOptionType.IncrementName,true);
        }

        /// <summary>
        /// Pastes a batch of parameters and then rebuilds the canvas state from whatever was
        /// actually created. A PreValidationException is shown as an error dialog, and the rest of
        /// the method still runs on the objects pasted before the failure.
        /// </summary>
        private void PasteAllShape(List<PasteActionCommandParameter> pasteActionCommandParameters)
        {
            SetPasteOptionsForGraphicalItem();
            List<ProjectDomainObjectBase> pastedObjects = new List<ProjectDomainObjectBase>();
            try
            {
                // Only the first room parameter is pasted as rooms. All non-room parameters are
                // then pasted below, in both branches.
                PasteAreaActionCommandParameter pasteAreaCommandParameter = pasteActionCommandParameters.OfType<PasteAreaActionCommandParameter>().FirstOrDefault();
                if (pasteAreaCommandParameter != null)
                {
                    ClipboardContext.Instance.Options.Add(PasteTypes.ShowPasteAreaWarningPopup, true);
                    pastedObjects.AddRange(selectedGraphicalFloorPlan.PasteAllAreaObjects(pasteAreaCommandParameter));
                }
                else if (pasteActionCommandParameters[0].TargetArea != null && pasteActionCommandParameters[0].TargetArea.DefaultAssignedGraphicalObject is GraphicalArea graphicalarea && graphicalarea.HideShape)
                {
                    // The first parameter's target room is treated as the destination for every
                    // non-room object in the batch.
                    List<GraphicalObjectBase> objectsToMove = pasteActionCommandParameters.Except(pasteActionCommandParameters.OfType<PasteAreaActionCommandParameter>())
                    .SelectMany(pp => pp.ObjectsToPaste.Select(obj => obj.GraphicalObjectToPaste)).ToList();
                    List<GraphicalObjectBase> objectMovingToAnotherArea = new List<GraphicalObjectBase>();
                    foreach (GraphicalObjectBase objectToMove in objectsToMove)
                    {
                        // Objects that already belong to the target room are not counted as
                        // moving, so pasting into the same hidden room never prompts.
                        if (!IsBeingMovedToSameArea(objectToMove, (GraphicalArea)pasteActionCommandParameters[0].TargetArea.DefaultAssignedGraphicalObject))
                        {
                            objectMovingToAnotherArea.Add(objectToMove);
                        }
                    }
                    if (IsControllableDevice(objectMovingToAnotherArea))
                    {
                        // If the user declines, the method returns before anything is pasted. The
                        // canvas, selection and exception list are then left untouched.
                        if (!ExcludedAreaFromVueHelper.GetUserResponse())
                        {
                            return;
                        }
                    }
                }
                ClipboardContext.Instance.Options.Add(PasteTypes.ShowDeviceNameExistWarningPopup, true);
                try
                {
                    // The same filtered non-room parameter list and auto-assignment flag are
                    // passed to the retry path. Both attempts therefore paste the same objects.
                    var result = selectedGraphicalFloorPlan.PasteAllObjects(pasteActionCommandParameters.Except(pasteActionCommandParameters.OfType<PasteAreaActionCommandParameter>()).ToList(), GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported());
                    pastedObjects.AddRange(result);
                }
                catch (PreValidationException ex)
                {
                    // Only the LTE-repeater-on-full-processor rule triggers a retry on the next
                    // processor. Every other validation failure is rethrown to the outer handler.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotAddLTERepeaterToOperateVuePlusSystem)
                    {
                        var result = QuantumResiUtilities.AddDeviceToNextProcessor<IList<ProjectDomainObjectBase>>(new Func<IList<PasteActionCommandParameter>, bool, IList<ProjectDomainObjectBase>>(selectedGraphicalFloorPlan.PasteAllObjects), pasteActionCommandParameters.Except(pasteActionCommandParameters.OfType<PasteAreaActionCommandParameter>()).ToList(), GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported());
                        // A null result from the retry means nothing was added, so only the
                        // earlier room results remain.
                        if (result != null)
                        {
                            pastedObjects.AddRange(result);
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            catch (PreValidationException ex)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
            }
            
            var drawingCanvas = FloorPlanCanvas as DrawingCanvas;
            var pasteObjects = pastedObjects.OfType<GraphicalObjectBase>().ToList();
            // The shapes returned from drawing become the selection candidates used by the rename,
            // callout and drive-side steps below.
            var selectedShapes = FloorPlanRenderer.Instance.AddGraphicalItemsOnCanvas(drawingCanvas, pasteObjects).OfType<IDrawableShape>().ToList();

            var copiedConnections = new List<IConnection>();
            IGraphicalDomainObject graphicalDomainObject = null;
            // For each pasted domain object, this shows coverage and validation warnings, updates
            // palette counts, and rebuilds connections. Each of these uses the fixture controller
            // when the object has one.
            foreach (GraphicalDomainObjectBase copiedGraphicalDomainObject in pasteObjects.OfType<GraphicalDomainObjectBase>())
            {
                IDrawableShape shape = drawingCanvas.GetCompositeShape(copiedGraphicalDomainObject);

                CommonActionHandler.ShowCoverageWarningMessageForDeviceShape(shape);

                // A warning is shown for the object itself and then for its controller. When the
                // object is its own controller, the second call finds nothing, because the first
                // call already removed the exception.
                ShowBubbleWarningMessageForGraphicalObject(copiedGraphicalDomainObject, shape);

                UpdatePaletteCounts(drawingCanvas, copiedGraphicalDomainObject);

                GraphicalObjectBase parentAssociatedGraphicalObject = copiedGraphicalDomainObject.GetAssociatedFixtureController() ?? copiedGraphicalDomainObject;

                ShowBubbleWarningMessageForGraphicalObject(parentAssociatedGraphicalObject, shape);

                FloorPlanRenderer.Instance.RecreateConnectionsForShape(drawingCanvas, parentAssociatedGraphicalObject);

                graphicalDomainObject = (IGraphicalDomainObject)copiedGraphicalDomainObject;

                // Collects every connection that touches the pasted object's connected items;
                // duplicates are removed in the loop below.
                copiedConnections.AddRange(graphicalDomainObject.ConnectionInfo.GetAllConnectedObjects().SelectMany(connectable => connectable.ConnectedTo()));
            }

            // Only the first LTE modem or Athena hub in the batch gets its device warning
            // refreshed.
            GraphicalObjectBase quantumResiHub = pasteObjects.FirstOrDefault(gdo => gdo.IsLTEModem() || gdo.IsAthenaHub());
            if(quantumResiHub!=null)
            {
                CommonActionHandler.UpdateDeviceWarning(quantumResiHub);
            }
            List<DrawingCanvas> canvases = new List<DrawingCanvas>() { drawingCanvas };
            foreach (IConnection connection in copiedConnections.Distinct())
            {
                // Makes sure the default layer of each pasted connection is visible, so the
                // rebuilt connections are not hidden.
                var layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlayLayer, connection.GetDefaultLayerType(), null);
                if (layerInfo != null)
                {
                    layerInfo.LayerState = LayerState.On;
                }

                // Only wired link types that can be drawn on a canvas, and that have a link
                // object, get their shapes reloaded or created.
                if (connection.ConnectionTypes.Any(connType => connType.IsSupportedWiredLinkConnectionOnCanvas()) && connection.GetLinkFromConnection() != null)
                {
                    FloorPlanRenderer.Instance.ReloadOrCreateLinkConnectionShapeOnCanvas(connection, canvases);
                }
            }

            // Shows any copy-paste exceptions that the per-object bubble warnings above did not
            // consume.
            floorPlanViewCommonData.ShowCopyPasteExceptions();

            // A single pasted device goes straight into rename, but only while the name layer is
            // visible.
            if (selectedShapes.Count == 1 && selectedShapes[0].ParentGraphicalItem.GraphicalItemType.IsDevice() && Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlayLayer, LayerType.Name, null).LayerState == LayerState.On)
            {
                Rename(selectedShapes[0]);
            }
            else if (selectedShapes.OfType<AreaShape>().Count() == 1)
            {
                ICallOutView view = Singleton<ServiceLocator>.Instance.Get<ICanvasChildViewProvider>().GetPasteOptionsView();
                CallOutPopupParameters params1 = new CallOutPopupParameters(new Rect?(), view);
                drawingCanvas.AddCallOutPopupFor(params1);

                UICommunicationEventArgs args = new UICommunicationEventArgs(UICommunicationType.GraphicalAreaCopied, selectedShapes.OfType<AreaShape>().FirstOrDefault());
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
            }

            // The old selection is cleared before the pasted objects are selected, so the pasted
            // objects end up as the only selection.
            FloorPlanRenderer.Instance.ClearSelection(selectedGraphicalFloorPlan);

            FloorPlanRenderer.Instance.SelectShapes(FloorPlanCanvas, pasteObjects);

            CalculateDriveSideForShape(selectedShapes);

            // Each pasted object is registered for connections. If it belongs to a chain, the
            // owner's connections are recreated and validated for that object.
            foreach (var domainObject in pastedObjects.OfType<IGraphicalDomainObject>())
            {
                FloorPlanRenderer.Instance.ConnectionFactory.RegisterForConnection(domainObject);
                var chainConnectionOwner = ChainConnectionsCreator.GetChainConnectionOwner(domainObject);
                if (chainConnectionOwner!=null)
                {
                    FloorPlanRenderer.Instance.ConnectionFactory.RecreateConnections((INotifyPropertyChanged)chainConnectionOwner, domainObject);
                    CommonActionHandler.ValidateGraphicalData(chainConnectionOwner, false, domainObject);
                }
            }
            // The graphical-object exceptions are cleared once the rebuild finishes, so the next
            // paste starts with an empty list.
            ClipboardContext.Instance.GraphicalObjectExceptions.Clear();
        }

        /// <summary>
        /// Notifies the canvas's riser and area-template validity callbacks for a pasted room.
        /// Non-room objects, a null canvas, or callbacks that are not set cause no action.
        /// </summary>
        private void UpdatePaletteCounts(DrawingCanvas parentCanvas, GraphicalDomainObjectBase graphicalDomainObject)
        {
            GraphicalArea copiedArea = graphicalDomainObject as GraphicalArea;
            if (parentCanvas != null && copiedArea != null)
            {
                if (parentCanvas.ValidityChangedForRiserOnAnyAreaShape != null)
                {
                    parentCanvas.ValidityChangedForRiserOnAnyAreaShape(copiedArea.AssociatedRiser);
                }
                if (parentCanvas.ValidityChangedForAreaTemplateOnAnyAreaShape != null)
                {
                    parentCanvas.ValidityChangedForAreaTemplateOnAnyAreaShape(copiedArea.AssociatedDomainObject.AssociatedAreaTemplate);
                }
            }
        }

        /// <summary>
        /// To check whether passed object is being moved from one area to another
        /// </summary>
        /// <returns>Returns true if moveObject is being moved in the same parent else returns false.</returns>
        private bool IsBeingMovedToSameArea(GraphicalObjectBase moveObject, GraphicalArea parentGraphicalItem)
        {
            // The moved object's area is found by walking up from its domain object to its Area
            // ancestor. The result is true only when that ancestor exists and equals the target
            // room's domain object using ==.
            var ancestorObject = ((IGraphicalDomainObject)moveObject).GetAssociatedDomainObject().GetAncestorObject(ObjectType.Area) as Area;
            return ancestorObject != null && parentGraphicalItem.AssociatedDomainObject != null && ancestorObject == parentGraphicalItem.AssociatedDomainObject;
        }

        /// <summary>
        /// To check whether passed object is device and the device is further can be controlled after being moved from one area to another
        /// </summary>
        /// <returns>Returns true if exists any controllable device in moving objects</returns>
        private bool IsControllableDevice(List<GraphicalObjectBase> objectsToMove)
        {
            // Stops at the first controllable device or fixture; an empty list returns false, so
            // no prompt is shown.
            bool isControllableDevice=false;
            foreach (var objectToMove in objectsToMove)
            {
                if (ExcludedAreaFromVueHelper.IsControllableDeviceOrFixture(((IGraphicalDomainObject)objectToMove).GetAssociatedDomainObject()))
                {
                    isControllableDevice = true;
                    break;
                }
            }
            return isControllableDevice;
        }

        private void ShowBubbleWarningMessageForGraphicalObject(GraphicalObjectBase graphicalObject, Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape shape)
        {
            // Each pasted object's stored exception is shown on its shape and then removed, so the
            // warning appears once and later lookups for the same object find nothing.
            PreValidationException ex = ClipboardContext.Instance.CopyPasteExceptions.GetException(graphicalObject);
            if (ex != null)
            {
                CommonActionHandler.ShowValidationMessageForShape(shape, ex);
                ClipboardContext.Instance.CopyPasteExceptions.Remove(graphicalObject, true);
            }
        }
        #endregion
    }
}
