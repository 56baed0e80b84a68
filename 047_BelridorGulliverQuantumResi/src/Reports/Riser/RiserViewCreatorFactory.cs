/*
 * Chooses the riser view creator for a drawing type: report drawings get the on-screen creator,
 * DXF drawings the DXF one, and any other type gets null.
 */
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserViewCreatorFactory : Singleton<RiserViewCreatorFactory>
    {
        private RiserViewCreatorFactory()
        {

        }

        public IRiserViewCreator GetControlDrawingStrategy(ReportDrawingType drawingType)
        {
            switch (drawingType)
            {
                case ReportDrawingType.ReportDrawing:
                    return new RiserViewCreator();
                case ReportDrawingType.DxfDrawing:
                    return new RiserDxfViewCreator();
                default:
                    return null;
            }
        }
    }
}
