/*
 * Writes a DimCurveXYBSplineData record only for dim curves whose definitions include an
 * XYBSpline. DimCurveDataProvider writes every curve regardless of flags, so a curve with only
 * XYBSpline set yields two records: one DimCurveData and one here.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// DimCurveXYBSplineDataProvider
    /// </summary>
    public class DimCurveXYBSplineDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="systemIds"></param>
        public DimCurveXYBSplineDataProvider(IEnumerable<uint> systemIds)
            : base(systemIds)
        { }

        #endregion

        #region Public properties

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                // The same type as the other dim curve providers; only the filter below separates
                // them.
                return ObjectType.WarmDimCurve;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Conditional to be written for the XYBSpline Dim Curve
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // && short-circuits, so the cast to DimCurve and the flag read occur only after the
            // base check passes; a false XYBSpline flag skips the curve.
            return base.IsObjectToBeWritten(domainObject) &&
                ((DimCurve)domainObject).DimCurveInfo.DimCurveDefinitionsPresent.XYBSpline;
        }

        /// <summary>
        /// Getting DataObjects
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns>DataObjects</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new DimCurveXYBSplineData(domainObject) };
        }

        #endregion
    }
}
