/*
 * Links cloud markup shapes drawn on a sheet to domain annotations and removes them again. When a
 * cloud is added, the drawn composite shape's data goes to the sheet, which creates a
 * GraphicalCloud. That cloud becomes the shape's parent item, which the delete path later relies
 * on.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class CloudShapeActionHandler
    {
        public static void OnAdded(AddNewShapeCommandParameter addCommandParameter, GraphicalSheet selectedGraphicalFloorPlan)
        {
            AnnotationTemplate newCloudTemplate = FloorPlanViewCommonData.GetInstance().SelectedAnnotationTemplate;

            // The shape is linked only when there is a sheet and the selected annotation template
            // is a Cloud. Otherwise the drawn shape stays without a parent item.
            if (selectedGraphicalFloorPlan != null && newCloudTemplate is not null && newCloudTemplate.ObjectType == ObjectType.CloudAnnotationTemplate)
            {
                try
                {
                    IDrawableShape drawableShape = addCommandParameter.CurrentShape;
                    // The current shape is expected to be a CompositeShape carrying
                    // CompositeShapeData.
                    CompositeShapeData compositeShapeData = (CompositeShapeData)(drawableShape as CompositeShape).GetShapeData();
                    GraphicalCloud graphicalCloud = selectedGraphicalFloorPlan.AddNewGraphicalCloud(compositeShapeData, newCloudTemplate);
                    drawableShape.ParentGraphicalItem = graphicalCloud;
                }
                catch (PreValidationException exception)
                {
                    // On validation failure the error is shown, and the shape keeps no parent
                    // item.
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(exception.Message);
                }
            }
        }

        public static void OnDelete(DeleteShapeCommandParameter shapeActionsParameters)
        {
            // Deletion goes through the parent graphical item that OnAdded assigned.
            CommonActionHandler.DeleteGraphicalObject(shapeActionsParameters.CurrentShape.ParentGraphicalItem);
        }
    }
}
