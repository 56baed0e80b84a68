/*
 * Drawing data for polygon coverage, whose points are carried as a single string in PointsStream.
 */
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [System.Serializable]
    public class PolygonPatternDrawingData : CoverageDrawingDataBase
    {
        public PolygonPatternDrawingData()
        {

        }

        public string PointsStream { get; set; }
    }
}
