/*
 * Drawing data for a circular coverage: a radius with its radius expression string, read from the
 * drawing JSON.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [System.Serializable]
    public class CircularPatternDrawingData : CoverageDrawingDataBase
    {
        public CircularPatternDrawingData()
        {

        }

        public double Radius { get; set; }

        public string RadiusExpression { get; set; }
    }
}
