/*
 * Writes a DimCurveMcCaseyData record only for dim curves whose definitions include a McCasey
 * curve. It reads the same DIM_CURVE objects as DimCurveDataProvider and the two spline providers.
 * The flags are checked independently, so a curve may appear in several of them.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// DimCurveMcCaseyDataProvider
    /// </summary>
    public class DimCurveMcCaseyDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="systemIds"></param>
        public DimCurveMcCaseyDataProvider(IEnumerable<uint> systemIds)
            : base(systemIds)
        { }

        #endregion

        #region Public properties

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                // Shared with the other dim curve providers; the filter below is what tells this
                // one apart.
                return ObjectType.WarmDimCurve;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Conditional to be written for the McCasey Dim Curve
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // The base check runs first and && short-circuits, so the cast and flag read happen
            // only for objects the base accepts.
            return base.IsObjectToBeWritten(domainObject) &&
                ((DimCurve)domainObject).DimCurveInfo.DimCurveDefinitionsPresent.McCasey;
        }

        /// <summary>
        /// Getting DataObjects
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns>DataObjects</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new DimCurveMcCaseyData(domainObject) };
        }

        #endregion
    }
}
