/*
 * Places a new smart lamp on the selected floor plan using the load type currently chosen in the
 * shared FloorPlanViewCommonData, and reports business-rule rejections in an error popup beside
 * the shape. OnAdded builds the graphical lamp together with its domain object. If the first
 * attempt fails for lack of loads, it retries on another processor, then refreshes the lamp's
 * graphics and connections. ShowErrorMessage turns any remaining PreValidationException into a
 * popup anchored below the shape.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CommonWpfControls;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

using System.Windows;


namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Delegate for add the shapes for SmartLights
    /// </summary>
    public static class SmartLightShapeActionsHandler
    {
        /// <summary>
        /// Called when [added].
        /// </summary>
        /// <param name="addCommandParameter">The add command parameter.</param>
        /// <param name="selectedGraphicalFloorPlan">The selected graphical floor plan.</param>
        public static void OnAdded(AddNewShapeCommandParameter addCommandParameter, GraphicalSheet selectedGraphicalFloorPlan)
        {
            LoadType selectedSmartLightLoadType = FloorPlanViewCommonData.GetInstance().SelectedSmartLightLoadType;
            // Nothing is placed when no floor plan is selected or when the palette has no load
            // type. The panel view model sets the load type back to Undefined whenever the load
            // handler is left.
            if (selectedGraphicalFloorPlan != null && selectedSmartLightLoadType != LoadType.Undefined)
            {
                IDrawableShape currentShape = addCommandParameter.CurrentShape;
                IDrawableShape parentShape = addCommandParameter.ParentShape;
                // A lamp dropped onto another shape goes into that shape's area; a lamp dropped on
                // empty canvas goes into the floor plan's warehouse area.
                Area parentArea =
                    parentShape != null
                        ? ((GraphicalArea)parentShape.ParentGraphicalItem).AssociatedDomainObject
                        : selectedGraphicalFloorPlan.GetWarehouseArea();

                try
                {
                    try
                    {
                        currentShape.ParentGraphicalItem =
                            selectedGraphicalFloorPlan.AddNewGraphicalSmartLampAndAssociatedDomainObject(
                                currentShape.GetShapeData(), parentArea, selectedSmartLightLoadType);
                    }
                    catch (PreValidationException excep)
                    {
                        // Only the two insufficient-loads rules trigger a retry through
                        // AddDeviceToNextProcessor, which receives the same add method and
                        // arguments. Any other rule error is rethrown to the outer handler, as is
                        // a PreValidationException thrown by the retry itself.
                        if ((excep.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.InsufficientLoadsFanRule) ||
                            (excep.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.InsufficientLoadsPredefinedRule))
                        {
                            currentShape.ParentGraphicalItem =
                                QuantumResiUtilities
                                    .AddDeviceToNextProcessor<GraphicalDomainObjectBase>(
                                        new Func<IShapeData, Area, LoadType, GraphicalDomainObjectBase>(selectedGraphicalFloorPlan.AddNewGraphicalSmartLampAndAssociatedDomainObject),
                                        currentShape.GetShapeData(),
                                        parentArea, selectedSmartLightLoadType);
                        }
                        else
                        {
                            throw;
                        }
                    }

                    // The redraw and the rebuilding of connections run only when a graphical item
                    // was actually produced.
                    if (currentShape.ParentGraphicalItem != null)
                    {
                        currentShape.ParentGraphicalItem.UpdateGraphicalData(true);
                        currentShape.ParentGraphicalItem.RecreateAllConnections();
                    }
                }
                catch (PreValidationException ex)
                {
                    ShowErrorMessage(currentShape, addCommandParameter.FloorPlanCanvas, ex.Message);
                }
            }
        }

        private static void ShowErrorMessage(IDrawableShape shapeOnWhichToShow, DrawingCanvas drawingCanvas, string errorMessage)
        {
            RectangleData boundArea = shapeOnWhichToShow.GetBounds();
            Point point = new Point(0, 0);


            // Outside test mode, the bottom-left corner of the shape's bounds is converted from
            // canvas to main-window coordinates. In test mode the anchor stays at (0,0) and
            // Application.Current.MainWindow is never touched.
            if (!UtilityFunctions.IsInTestMode)
            {
                point = drawingCanvas.TranslatePoint(new Point(boundArea.Left, boundArea.Bottom), Application.Current.MainWindow);
            }

            Singleton<ServiceLocator>.Instance.GetMessageDialogService()
                .ShowMessageBoxOfType(typeof(ErrorMessagePopupView), errorMessage, point);
        }
    }
}
