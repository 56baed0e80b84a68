/*
 * Carries shade actions from the drawing into the project model: adding a shade switch leg, moving
 * it between areas or into an enclosure, editing its window widths, and deleting it. Adding and
 * editing write through the shared view data's selected shade parameters and tell the same-circuit
 * stamping handler whether the last operation succeeded. Where the operator side is editable, the
 * drive-side provider works it out from the composite shape. Validation errors appear either in a
 * popup near the mouse or in a message dialog.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Drawing.Providers;
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using Belridor.Gulliver.FloorPlan.Drawing;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.CommonWpfControls;
    using System.Windows;
    public class ShadeShapeActionHandler
    {
        public static void OnAdded(AddNewShapeCommandParameter addCommandParameter, GraphicalSheet selectedGraphicalFloorPlan)
        {
            if (selectedGraphicalFloorPlan != null
                && FloorPlanViewCommonData.GetInstance().SelectedShadeParameters != null)
            {
                IDrawableShape currentShape = addCommandParameter.CurrentShape;
                IDrawableShape parentShape = addCommandParameter.ParentShape;
                // A shade drawn inside an area belongs to that area; one drawn outside any area
                // goes to the sheet's warehouse area.
                Area parentArea = parentShape != null ?
                    ((GraphicalArea)parentShape.ParentGraphicalItem).AssociatedDomainObject :
                    selectedGraphicalFloorPlan.GetWarehouseArea();

                try
                {
                    GraphicalShadeSwitchLeg graphicalShadeSwitchLeg = null;
                    // These fields are written onto the shared selected-parameters object itself,
                    // so they stay set on it after this call.
                    var shadeParameter = FloorPlanViewCommonData.GetInstance().SelectedShadeParameters;
                    shadeParameter.WindowWidths = addCommandParameter.CommandData as List<double>;
                    shadeParameter.ShapeData = currentShape.GetShapeData();
                    shadeParameter.ParentArea = parentArea;

                    try
                    {
                        graphicalShadeSwitchLeg = selectedGraphicalFloorPlan.AddNewGraphicalShadeSwitchLeg(shadeParameter) as GraphicalShadeSwitchLeg;
                    }
                    catch (PreValidationException ex)
                    {
                        // When the processor is full on loads or circuits, the same add function
                        // is retried through AddDeviceToNextProcessor with the same parameters.
                        // Any other validation code is rethrown to the outer catch.
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LOAD_COUNT_EXCEEDED || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CIRCUITLIMIT_EXCEEDED_ERRMSG)
                        {
                            graphicalShadeSwitchLeg = QuantumResiUtilities.AddDeviceToNextProcessor<GraphicalDomainObjectBase>(
                                (Func<ShadeParameters, GraphicalDomainObjectBase>)selectedGraphicalFloorPlan.AddNewGraphicalShadeSwitchLeg,
                                shadeParameter) as GraphicalShadeSwitchLeg;
                        }
                        else
                        { throw; }
                    }
                    // The shape is linked to whatever the add returned, and the update and delete
                    // handlers read this link back.
                    currentShape.ParentGraphicalItem = graphicalShadeSwitchLeg;
                    // Only an editable, non-ring-function leg takes its operator side from the
                    // drawn shape. The null check covers a result that is not a
                    // GraphicalShadeSwitchLeg.
                    if (graphicalShadeSwitchLeg?.IsOperatorSideEditable == true && !graphicalShadeSwitchLeg.AssociatedDomainObject.IsRingFunction)
                    {
                        graphicalShadeSwitchLeg.AssociatedDomainObject.OperatorSideType = Singleton<ShadeDriveSideProvider>.Instance.GetOperatorSideType(currentShape as CompositeShape);
                    }
                    // The stamping handler's flag becomes true only after the add returned without
                    // an exception, and false in the catch below.
                    Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = true;
                    // Connections are rebuilt once the new leg and its operator side are in place.
                    currentShape.ParentGraphicalItem?.RecreateAllConnections();
                }
                catch (PreValidationException ex)
                {
                    Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = false;
                    ShowErrorMessage(currentShape, addCommandParameter.FloorPlanCanvas, ex.Message);
                }
            }
        }

        /// <summary>
        /// Handles a moved shade shape. Its graphical item is cast to a domain object whose parent
        /// is cast to a sheet.
        /// </summary>
        public static void OnUpdate(ShapeUpdateActionCommandParameter updateCommandParameter)
        {
            IDrawableShape currentShape = updateCommandParameter.CurrentShape;
            IDrawableShape parentShape = updateCommandParameter.ParentShape;
            GraphicalDomainObjectBase graphicalShadeSwitchLeg = (GraphicalDomainObjectBase)currentShape.ParentGraphicalItem;
            GraphicalSheet floorPlan = (GraphicalSheet)graphicalShadeSwitchLeg.BelridorParent;
            GraphicalEnclosure enclosure = parentShape != null ? parentShape.ParentGraphicalItem as GraphicalEnclosure : null;
            IDrawableShape updatedCurrentShape = updateCommandParameter.CurrentShape;
            
            try
            {
                // Dropping onto an enclosure shape gangs the leg into that enclosure only when the
                // command allows ganging and the enclosure shape is a device container.
                // Every other drop moves the leg into an area.
                if (enclosure != null && updateCommandParameter.CanGang &&
                    parentShape.SupportedFeatureType.HasFlag(SupportedFeatureType.DeviceContainer))
                {
                    CommonActionHandler.AddDeviceInGraphicalEnclosure(enclosure, new List<GraphicalObjectBase>() { updatedCurrentShape.ParentGraphicalItem });
                }
                else
                {
                    // The target area comes from the shape the leg was dropped onto, with the
                    // sheet also passed in.
                    Area parentArea = CommonActionHandler.GetParentArea(parentShape, floorPlan);
                    CommonActionHandler.MoveGraphicalObjectInArea(graphicalShadeSwitchLeg, parentArea);

                    // The operator side is recomputed from the shape after the move. If the side
                    // is editable and differs from the stored one, the new side is stored and a
                    // popup tells the user it changed.
                    var operatorSide = Singleton<ShadeDriveSideProvider>.Instance.GetOperatorSideType(currentShape as CompositeShape);
                    var shadeSwitchLeg = (graphicalShadeSwitchLeg as GraphicalShadeSwitchLeg);
                    if (shadeSwitchLeg.IsOperatorSideEditable
                        && shadeSwitchLeg.AssociatedDomainObject.OperatorSideType != operatorSide)
                    {
                        shadeSwitchLeg.AssociatedDomainObject.OperatorSideType = Singleton<ShadeDriveSideProvider>.Instance.GetOperatorSideType(currentShape as CompositeShape);
                        ShowErrorMessage(updatedCurrentShape, updatedCurrentShape.GetParentDrawingCanvas(), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LID_SCRATCH_PAD_DEVICE_OPERATOR_SIDE_CHANGED_ERRMSG));
                    }
                }
            }
            catch (PreValidationException ex)
            {
                // Undo reverts the shape on the canvas so the drawing matches the model, which
                // rejected the move.
                ServiceLocator.Instance.GetMessageDialogService().ShowError(ex.Message);
                updatedCurrentShape.Undo();
            }
        }

        public static void OnDelete(DeleteShapeCommandParameter shapeActionsParameters)
        {
            // A shape with no linked graphical item, such as one whose add failed, is ignored.
            if (shapeActionsParameters.CurrentShape != null &&
                shapeActionsParameters.CurrentShape.ParentGraphicalItem != null)
            {
                GraphicalObjectBase currentGraphicalObject = shapeActionsParameters.CurrentShape.ParentGraphicalItem;
                
                if (currentGraphicalObject != null)
                {
                    CommonActionHandler.DeleteGraphicalObject(currentGraphicalObject);
                }
            }
        }

        private static void OpenEditPropertiesView(GraphicalObjectBase device, UICommunicationType uiCommunicationType,string viewName)
        {
            Point p = new Point();
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                p = ServiceLocator.Instance.GetMouseOperationService().GetPosition(Application.Current.MainWindow);
            }

            if (p != new Point() || UtilityFunctions.IsInTestMode)
            {
                var dialogService = ServiceLocator.Instance.GetDialogService();
                var handle = dialogService.PrepareDialog(viewName);
                UICommunicationEventArgs e = new UICommunicationEventArgs(uiCommunicationType, device);
                ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(e);
                dialogService.ShowPopup(handle, p);
            }
        }

        /// <summary>
        /// Applies edited window widths to the shade. CommandData that is not a list of doubles
        /// leaves the shade unchanged and sets no stamping flag.
        /// </summary>
        public static void OnEdited(ShapeEditCommandParameter editCommandParameter)
        {
            IDrawableShape currentShape = editCommandParameter.CurrentShape;

            try
            {
                GraphicalShadeSwitchLeg graphicalShadeSwitchLeg = currentShape.ParentGraphicalItem as GraphicalShadeSwitchLeg;
                if (graphicalShadeSwitchLeg != null)
                {
                    var windowWidths = editCommandParameter.CommandData as List<double>;
                    if (windowWidths != null)
                    {
                        graphicalShadeSwitchLeg.AssociatedDomainObject.WindowWidths = windowWidths;
                        //Update DriveSide while Window width edit
                        if (graphicalShadeSwitchLeg.AssociatedDomainObject.IsOperatorSideEditable)
                        {
                            // The drive side follows the new widths, but only where the domain
                            // object allows it to be edited.
                            graphicalShadeSwitchLeg.AssociatedDomainObject.OperatorSideType = Singleton<ShadeDriveSideProvider>.Instance.GetOperatorSideType(currentShape as CompositeShape);
                        }
                        Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = true;
                    }
                }
            }
            catch (PreValidationException ex)
            {
                // A failed edit marks the last stamping operation unsuccessful and shows the error
                // near the mouse.
                Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = false;
                ShowErrorMessage(currentShape, editCommandParameter.FloorPlanCanvas, ex.Message);
            }
        }

        /// <summary>
        /// Shows error message.
        /// </summary>
        /// <param name="shapeOnWhichToShow">The shape on which error is encountered.</param>
        /// <param name="drawingCanvas">The drawing canvas where the information is to be shown.</param>
        /// <param name="errorMessage">The error message to be shown.</param>
        private static void ShowErrorMessage(IDrawableShape shapeOnWhichToShow, DrawingCanvas drawingCanvas, string errorMessage)
        {
            shapeOnWhichToShow.GetBounds();

            Point pointOertTemp = new Point(0, 0);

            // In test mode the mouse and main window are not read, and the popup is anchored at
            // (0, 0). Otherwise the mouse position on the canvas is translated into main window
            // coordinates.
            if (!UtilityFunctions.IsInTestMode)
            {
                pointOertTemp = drawingCanvas.TranslatePoint(ServiceLocator.Instance.GetMouseOperationService().GetPosition(drawingCanvas), Application.Current.MainWindow);
            }

            ServiceLocator.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), errorMessage, pointOertTemp);
        }
    }
}
