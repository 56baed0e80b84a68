/*
 * Writes one DimCurveData record for every dim curve, with no extra filter, and when constructed
 * logs each DimCurveData record it finds. The CCTBSpline, McCasey and XYBSpline providers read the
 * same curves but filter on flags. A curve with CCTBSpline and XYBSpline set yields three records
 * in all: one here and one from each of those two.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Linq;
using System.Collections;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DimCurveData Data Provider
    /// </summary>
    /// <remarks>Because the look up process may require multiple entries make sure the key is visible in the summary</remarks>
    /// <inherirdoc/>
    [BelridorLogging]
    public class DimCurveDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="systemIds"></param>
        public DimCurveDataProvider(IEnumerable<uint> systemIds)
            : base(systemIds)
        { 
            // Runs after the base constructor. SelectMany flattens each system's collection and
            // OfType keeps only DimCurveData, so if none are present at this point nothing is
            // logged.
            foreach (var warmDim in SystemDataObjects.Values.SelectMany(items => items.OfType<DimCurveData>()))
            {
                Log.LogInformation("Provider: Get Data for Dim Curve table: ObjectID: {ObjectId} Name: {Name} WarmDimCurveID: {WarmDimCurveId}", warmDim.ObjectID, warmDim.Name, warmDim.WarmDimCurveId);
            }
        }

        #endregion Public methods

        #region Public properties

        /// <summary>
        ///     The source domain object type for this data provider.
        /// </summary>
        public override ObjectType SourceDomainObjectType { get { return ObjectType.WarmDimCurve; } }

        /// <summary>
        /// Each access forwards to the shared static logger, so the provider keeps no logger field
        /// of its own.
        /// </summary>
        private static ILogger<DimCurveDataProvider> Log { get => BelridorLogging<DimCurveDataProvider>.Log; }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        ///     Extracts the dim curve data from the domain object.
        /// </summary>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // The cast throws InvalidCastException for any object that is not a DimCurve.
            return new List<IDataObject> { new DimCurveData((DimCurve)domainObject) };
        }
        #endregion Protected methods
    }
}
