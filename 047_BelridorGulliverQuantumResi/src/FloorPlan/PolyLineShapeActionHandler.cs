/*
 * Records a drawn polyline as a wire line on the selected floor plan, but only while the shared
 * view data's selected template is a wire template. When the shape is removed, the line is deleted
 * through the shape's link.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class PolyLineShapeActionHandler
    {
        public static void OnAdded(AddNewShapeCommandParameter addCommandParameter, GraphicalSheet selectedGraphicalFloorPlan)
        {
            AnnotationTemplate selectedTemplate = FloorPlanViewCommonData.GetInstance().SelectedAnnotationTemplate;
            if (selectedGraphicalFloorPlan != null && selectedTemplate != null
                    && selectedTemplate.ObjectType == ObjectType.LineAnnotationTemplate)
            {
                try
                {
                    IDrawableShape currentShape = addCommandParameter.CurrentShape;
                    GraphicalLine newlyAddedGraphicalLine = selectedGraphicalFloorPlan.AddNewGraphicalLine(
                        currentShape.GetShapeData(), selectedTemplate);

                    // OnDelete passes this linked object to the common delete routine; if adding
                    // failed, the link stays unset.
                    currentShape.ParentGraphicalItem = newlyAddedGraphicalLine;
                }
                catch (PreValidationException ex)
                {
                    // Validation errors are shown through the message dialog service and do not
                    // leave this method.
                    ServiceLocator.Instance.GetMessageDialogService().ShowError(ex.Message);
                }
            }
        }

        public static void OnDelete(DeleteShapeCommandParameter shapeActionsParameters)
        {
            CommonActionHandler.DeleteGraphicalObject(shapeActionsParameters.CurrentShape.ParentGraphicalItem);
        }
    }
}
