/*
 * Turns a shape drawn with a note template into a note on the selected floor plan, and removes
 * that note when its shape is deleted. OnAdded does nothing unless the shared floor-plan view data
 * holds a note template and a sheet is given. It links the shape to the new note, and OnDelete
 * follows that link back to the note.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class NoteShapeActionHandler
    {
        public static void OnAdded(AddNewShapeCommandParameter addCommandParameter, GraphicalSheet selectedGraphicalFloorPlan)
        {
            AnnotationTemplate selectedTemplate = FloorPlanViewCommonData.GetInstance().SelectedAnnotationTemplate;
            if (selectedGraphicalFloorPlan != null && selectedTemplate != null
                    && selectedTemplate.ObjectType == ObjectType.NoteAnnotationTemplate)
            {
                try
                {
                    IDrawableShape currentShape = addCommandParameter.CurrentShape;
                    GraphicalNote newlyAddedGraphicalNote = selectedGraphicalFloorPlan.AddNewGraphicalNote(
                        currentShape.GetShapeData(), selectedTemplate);

                    // The shape is read as a TextShape, so the text typed into it becomes the
                    // note's text.
                    newlyAddedGraphicalNote.Text = ((TextShape)currentShape).Text;

                    currentShape.ParentGraphicalItem = newlyAddedGraphicalNote;
                }
                catch (PreValidationException ex)
                {
                    // When validation fails, the error is shown and the shape keeps no link to a
                    // note.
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
