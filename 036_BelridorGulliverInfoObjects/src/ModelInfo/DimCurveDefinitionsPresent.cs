/*
 * Records which curve definition forms a dimming curve carries, with one flag each for XY
 * B-spline, CCT B-spline and McCasey; the parameterless constructor sets all three to false.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class DimCurveDefinitionsPresent
    {
        public bool XYBSpline { get; set; }

        public bool CCTBSpline { get; set; }

        public bool McCasey { get; set; }

        public DimCurveDefinitionsPresent(bool xyBspline, bool cctBSpline, bool mcCasey)
        {
            XYBSpline = xyBspline;
            CCTBSpline = cctBSpline;
            McCasey = mcCasey;
        }

        public DimCurveDefinitionsPresent()
        {
            XYBSpline = false;
            CCTBSpline = false;
            McCasey = false;
        }
    }
}
