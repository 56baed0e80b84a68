/*
 * Exposes a dim curve's identity fields: its ID and fade-domain type as unsigned numbers, its
 * immutability flag and its Xid.
 */
using Belridor.Gulliver.DomainObjects;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DimCurveData : DataObjectBase
    {
        private DimCurve dimCurve;

        public DimCurveData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        {
            dimCurve = (DimCurve)domainObject;
        }

        public Int64 WarmDimCurveId
        {
            get
            {
                // Convert.ToUInt32 throws OverflowException on a negative value.
                return Convert.ToUInt32(dimCurve.DimCurveInfo.Id);
            }
        }

        public bool Immutable
        {
            get
            {
                return dimCurve.DimCurveInfo.Immutable;
            }
        }

        public Int64 IntensityFadeDomainID
        {
            get
            {
                return Convert.ToUInt32(dimCurve.DimCurveInfo.IntensityFadeDomainType);
            }
        }

        public string Xid
        {
            get
            {
                // Xid comes from the curve itself, while the other fields come from DimCurveInfo.
                return dimCurve.Xid;
            }
        }
    }
}
