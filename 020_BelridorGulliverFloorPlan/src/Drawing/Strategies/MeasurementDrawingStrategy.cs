/*
 * Labels measurement lines with real-world lengths. It converts the canvas length to feet using
 * the hosting canvas's scale ratio, then formats it in metres or in feet and inches according to
 * the application preference.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    public class MeasurementDrawingStrategy : ScaleDrawingStrategy
    {

        public override string GetTextFromLength(double length)
        {
            double physicalLength = 0;
            var canvas = this.Shape.Parent as DrawingCanvas;
            if (canvas != null)
            {
                // 96 device-independent units make one inch on screen, and dividing by
                // ScaleCanvasToPhysicalRatio gives feet. Example: 192 units at ratio 0.5 give 4
                // feet, shown as 4' 0" or 1.219 m. Without a DrawingCanvas parent the length stays
                // 0.
                physicalLength = Convert.ToDouble((length / 96)) / canvas.ScaleCanvasToPhysicalRatio;
            }

            var measureUnit = (MeasurementUnit)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.MeasurementUnit, PreferenceTypes.Application);
            if (measureUnit == MeasurementUnit.Metric)
            {
                var metricPhysicalLength = physicalLength * 0.3048;// 0.3048 meters = 1 foot 
                return $"{metricPhysicalLength:F3} m";
            }
            else
            {
                int feet = (int)physicalLength;
                // Inches are truncated, not rounded: 4.99 feet shows as 4' 11".
                int inch = (int)((physicalLength - feet) * 12);
                return $"{feet}' {inch}\"";
            }
        }
    }
}
