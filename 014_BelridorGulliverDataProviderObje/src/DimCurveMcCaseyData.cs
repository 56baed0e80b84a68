/*
 * Exposes the bend coefficient and colour-temperature range of a dim curve, read from its
 * DimCurveInfo.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DimCurveMcCaseyData: DataObjectBase
    {
        private DimCurve dimCurve;

        public DimCurveMcCaseyData(IDomainObject domainObject) : base(domainObject)
        {
            dimCurve = domainObject as DimCurve;
        }

        public Int32? BendCoefficient
        {
            get
            {
                // These values are nullable and passed on unchanged, so a missing value stays null
                // rather than becoming zero.
                return dimCurve.DimCurveInfo.BendCoefficient;
            }
        }

        public Int32? CCTMin
        {
            get
            {
                return dimCurve.DimCurveInfo.CCTMin;
            }
        }

        public Int32? CCTMax
        {
            get
            {
                return dimCurve.DimCurveInfo.CCTMax;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Cleared only on explicit disposal; the getters cannot be used after it.
                    dimCurve = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
