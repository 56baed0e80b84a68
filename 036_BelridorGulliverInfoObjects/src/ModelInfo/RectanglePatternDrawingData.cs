/*
 * Drawing data for rectangular coverage: a length and a width, each with its matching expression
 * string, plus a clipping angle, all read from the drawing JSON.
 */
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [System.Serializable]
    public class RectanglePatternDrawingData : CoverageDrawingDataBase
    {
        public RectanglePatternDrawingData()
        {

        }
        public double Length { get; set; }

        public string LengthExpression { get; set; }

        public double Width { get; set; }

        public string WidthExpression { get; set; }

        public double ClippingAngle { get; set; }
    }
}
