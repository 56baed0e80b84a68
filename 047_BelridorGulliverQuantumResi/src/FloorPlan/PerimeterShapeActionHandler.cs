/*
 * Creates a perimeter on the selected floor plan from a drawn shape, and deletes it again when
 * that shape is removed. Nothing is created unless a sheet is given and the shared floor-plan view
 * data holds a perimeter template.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class PerimeterShapeActionHandler
    {
        public static void OnAdded(AddNewShapeCommandParameter addCommandParameter, GraphicalSheet selectedGraphicalFloorPlan)
        {
            AnnotationTemplate selectedTemplate = FloorPlanViewCommonData.GetInstance().SelectedAnnotationTemplate;
            if (selectedGraphicalFloorPlan != null && selectedTemplate != null
                    && selectedTemplate.ObjectType == ObjectType.PerimeterAnnotationTemplate)
            {
                try
                {
                    IDrawableShape currentShape = addCommandParameter.CurrentShape;
                    GraphicalPerimeter newlyAddedGraphicalPerimeter = selectedGraphicalFloorPlan.AddNewGraphicalPerimeter(
                        currentShape.GetShapeData(), selectedTemplate);

                    // Linking the shape to the new perimeter is what lets OnDelete find the model
                    // object later.
                    currentShape.ParentGraphicalItem = newlyAddedGraphicalPerimeter;
                }
                catch (PreValidationException ex)
                {
                    // A validation failure from the sheet is shown as an error and leaves the
                    // shape unlinked.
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
