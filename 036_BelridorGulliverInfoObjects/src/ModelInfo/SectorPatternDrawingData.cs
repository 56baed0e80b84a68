/*
 * Drawing data for sector coverage: it inherits the radius and radius expression, and adds a start
 * angle and a sector angle.
 */
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [System.Serializable]
    public class SectorPatternDrawingData : CircularPatternDrawingData
    {
        public SectorPatternDrawingData()
        {

        }

        public double StartAngle { get; set; }

        public double SectorAngle { get; set; }
    }
}
