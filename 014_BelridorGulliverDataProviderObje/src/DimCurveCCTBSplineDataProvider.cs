/*
 * Writes a DimCurveCCTBSplineData record only for dim curves whose definitions include a
 * CCTBSpline. DimCurveDataProvider writes every dim curve, and the McCasey and XYBSpline providers
 * filter on their own flags. A curve with two flags set therefore yields records from both
 * matching providers.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// DimCurveCCTBSplineDataProvider
    /// </summary>
    public class DimCurveCCTBSplineDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="systemIds"></param>
        public DimCurveCCTBSplineDataProvider(IEnumerable<uint> systemIds)
            : base(systemIds)
        { }

        #endregion

        #region Public properties

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                // Shared with the other dim curve providers; only the filter below tells them
                // apart.
                return ObjectType.WarmDimCurve;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Conditional to be written for the CCTBSpline Dim Curve
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // && short-circuits, so the cast to DimCurve and the flag read run only after the base
            // check passes; a curve whose CCTBSpline flag is false is skipped.
            return base.IsObjectToBeWritten(domainObject) &&
                ((DimCurve)domainObject).DimCurveInfo.DimCurveDefinitionsPresent.CCTBSpline;
        }

        /// <summary>
        /// Getting DataObjects
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns>DataObjects</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new DimCurveCCTBSplineData(domainObject) };
        }

        #endregion
    }
}
