/*
 * Inserts the wiring notes component, composed from the view data's wiring note types, at the
 * bottom-left of the transformed bounds, scaled by the renderer's wiring-notes scale factor.
 */
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.RiserReport;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Riser wiring notes.
    /// </summary>
    public class RiserDxfWiringNotes : RiserDxfViewBase
    {
        public RiserDxfWiringNotes(IRiserViewData riserData)
          : base(riserData)
        {
            CreateDxfWiringNotes(riserData);
        }

        private void CreateDxfWiringNotes(IRiserViewData riserViewData)
        {
            IRiserDrawingData riserDrawingData = riserViewData.GetDrawingData();           
            // After the Y flip, BottomLeft is the largest Y, which is the original top edge. For
            // example, bounds 0,0,960,480 give BottomLeft (0,0).
            Rect transformedBounds = RiserTransformationGroup.TransformBounds(riserDrawingData.Bounds);

            // A direct cast, so the view data must be RiserWiringNotesViewData.
            var wiringNotesComposer = new WiringNotesComposer(((RiserWiringNotesViewData)riserViewData).WiringNotesTypes);
            DxfDrawFactory.GetInstance().InsertComponentInPageModel(wiringNotesComposer.ComposeComponent(DxfPageModel), DxfPageModel, transformedBounds.BottomLeft,
                                                               scaleFactor: Singleton<RiserRenderer>.Instance.RiserWiringNotesScaleFactor);                                                      
        }
    }
}
