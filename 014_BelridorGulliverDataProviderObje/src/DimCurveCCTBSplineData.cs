/*
 * Exposes the knot and coefficient lists of a dim curve's colour-temperature B-spline, taken from
 * its DimCurveInfo.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DimCurveCCTBSplineData : DataObjectBase
    {
        private DimCurve dimCurve;

        public DimCurveCCTBSplineData(IDomainObject domainObject) : base(domainObject)
        {
            dimCurve = domainObject as DimCurve;
        }
        public List<int> Knots
        {
            get
            {
                // Returned as DimCurveInfo gives it, with no check that knot and coefficient
                // counts agree.
                return dimCurve.DimCurveInfo.CCTKnots;
            }
        }
        public List<int> CCTCoefficients
        {
            get
            {
                return dimCurve.DimCurveInfo.CCTCoefficients;
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Cleared only on explicit disposal, so the lists cannot be read after it.
                    dimCurve = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
