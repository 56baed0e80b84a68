/*
 * Exposes the B-spline behind a dim curve's chromaticity, which is one knot list shared by
 * separate X and Y coefficient lists.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DimCurveXYBSplineData: DataObjectBase
    {
        private DimCurve dimCurve;

        public DimCurveXYBSplineData(IDomainObject domainObject) : base(domainObject)
        {
            dimCurve = domainObject as DimCurve;
        }

        public List<int> Knots
        {
            get
            {
                // The knots come from XYKnots, so both coefficient lists are tied to the same knot
                // vector.
                return dimCurve.DimCurveInfo.XYKnots;
            }
        }

        public List<int> XCoefficients
        {
            get
            {
                return dimCurve.DimCurveInfo.XCoefficients;
            }
        }
        /// <summary>
        /// Returned as DimCurveInfo gives it, with no check that its length matches XCoefficients.
        /// </summary>
        public List<int> YCoefficients
        {
            get
            {
                return dimCurve.DimCurveInfo.YCoefficients;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Cleared only on explicit disposal; the lists cannot be read after it.
                    dimCurve = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
