/*
 * Holds one dimming curve from the catalogue as integer lists for its knots and coefficients, plus
 * optional bend and CCT range values, and selects the curves that apply to a warm-dim group.
 * Curves are cached in ModelInfoObjectCache by curve ID. FetchInternal either reads a curve by ID
 * through DBFetch or takes the caller's current reader row, and both paths fill the object in
 * InitializeFromDatabase. GetFilteredDimCurveDefinitionInfos reads the curve IDs mapped to a
 * group, keeps those the WarmDimCurveName rules allow for the control type and feature flags, and
 * returns the matching objects from the controller's DimCurveDefinitionInfos.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class DimCurveDefinitionInfo : ModelInfoComponentObjectBase
    {
        private bool immutable;
        private List<int> xyKnots;
        private List<int> xCoefficients;
        private List<int> yCoefficients;
        private List<int> cctKnots;
        private List<int> cctCoefficients;
        private int? bendCoefficient;
        private int? cctMin;
        private int? cctMax;
        private DimCurveIntensityFadeDomainType intensityFadeDomainType;

        private DimCurveDefinitionInfo() : base(ModelInfoObjectType.DimCurveDefinitionInfo) { /* Nothing additional */ }

        public bool Immutable
        {
            get { return immutable; }
        }

        public List<int> XYKnots
        {
            get { return xyKnots; }
        }

        public List<int> XCoefficients
        {
            get { return xCoefficients; }
        }

        public List<int> YCoefficients
        {
            get { return yCoefficients; }
        }

        public List<int> CCTKnots
        {
            get { return cctKnots; }
        }

        public List<int> CCTCoefficients
        {
            get { return cctCoefficients; }
        }


        public int? BendCoefficient
        {
            get { return bendCoefficient; }
        }

        public int? CCTMin
        {
            get { return cctMin; }
        }

        public int? CCTMax
        {
            get { return cctMax; }
        }

        /// <summary>
        /// Computed anew on each read. XYBSpline needs all three XY lists non-empty, CCTBSpline
        /// needs both CCT lists non-empty, and McCasey needs bend, CCTMin and CCTMax all present.
        /// For example, knots and X coefficients without Y coefficients give XYBSpline false. The
        /// lists are never null here because SplineStringToList always returns a list.
        /// </summary>
        public DimCurveDefinitionsPresent DimCurveDefinitionsPresent
        {
            get
            {
                var dimCurveDefinitionsPresent = new DimCurveDefinitionsPresent();
                if (xyKnots.Any() && xCoefficients.Any() && yCoefficients.Any())
                {
                    dimCurveDefinitionsPresent.XYBSpline = true;
                }
                if (cctKnots.Any() && cctCoefficients.Any())
                {
                    dimCurveDefinitionsPresent.CCTBSpline = true;
                }
                if (bendCoefficient.HasValue && cctMin.HasValue && cctMax.HasValue)
                {
                    dimCurveDefinitionsPresent.McCasey = true;
                }

                return dimCurveDefinitionsPresent;
            }
        }

        public DimCurveIntensityFadeDomainType IntensityFadeDomainType
        {
            get { return intensityFadeDomainType; }
        }

        internal static DimCurveDefinitionInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // A NULL DimCurveId makes .Value throw InvalidOperationException before the cache is
            // checked.
            return FetchInternal(reader.GetUInt32("DimCurveId").Value, reader);
        }

        #region Fetch

        /// <summary>
        /// With a null reader the row is fetched by ID. Otherwise the caller's reader must already
        /// be on the row for this id, and on a cache hit that row is left unread.
        /// </summary>
        private static DimCurveDefinitionInfo FetchInternal(uint id, IBelridorDataReader reader)
        {
            DimCurveDefinitionInfo info = (DimCurveDefinitionInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.DimCurveDefinitionInfo, id);

            if (info == null)
            {
                info = new DimCurveDefinitionInfo();
                if (reader == null)
                {
                    info.DBFetch(id);

                }
                else
                {
                    info.InitializeFromDatabase(reader);
                }
                if (!info.HasValidId)
                {
                    info = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
                }
            }
            return info;
        }

        #endregion

        #region DBFetch
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_DimCurveDefinition", true))
            {
                provider.Add("@curveId", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        /// <summary>
        /// The group ID serves as the query parameter and, cast to WarmDimCurveGroupType, selects
        /// the flag list, while each mapped curve ID is cast to WarmDimCurveName. The result keeps
        /// the order of the mapping rows.
        /// </summary>
        public static List<DimCurveDefinitionInfo> GetFilteredDimCurveDefinitionInfos(uint warmDimCurveGroupID, ControlType controlType = ControlType.Unknown, Func<FeatureFlagType, bool> isFeatureFlagEnabled = null)
        {
            List<DimCurveDefinitionInfo> allCurves = ModelInfoController.GetController().DimCurveDefinitionInfos.ToList();
            List<uint> dimCurveIDs = new List<uint>();

            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("FETCHWARMDIMCURVETODIMCURVEMAP", true))
            {
                provider.Add("@WarmDimCurveGroupID", (uint)warmDimCurveGroupID);

                IBelridorDataReader reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    dimCurveIDs.Add(reader.GetNotNullUInt32("WarmDimCurveID"));
                }
            }

            List<DimCurveDefinitionInfo> filteredCurves = new List<DimCurveDefinitionInfo>();
            foreach (var dimCurveID in dimCurveIDs)
            {
                WarmDimCurveName warmDimCurveName = (WarmDimCurveName)dimCurveID;
                // Every flag the curve needs for this group must be enabled, and with no delegate
                // each flag counts as disabled. A curve needing two flags with only one enabled is
                // dropped. A curve needing none passes even with a null delegate, since All over
                // an empty sequence is true.
                bool isFeatureListEnabled = warmDimCurveName.CountryListAndRaniaFlags((WarmDimCurveGroupType)warmDimCurveGroupID)
                    .All((FeatureFlagType requiredFeatureFlag) => isFeatureFlagEnabled?.Invoke(requiredFeatureFlag) ?? false);
                if (warmDimCurveName.IsEnabled(controlType) && isFeatureListEnabled)
                {
                    // Curves come from the controller's loaded list, not from the cache or the
                    // database, and are matched by Id.
                    filteredCurves.Add(allCurves.FirstOrDefault(curve => curve.Id == dimCurveID));
                }
            }

            return filteredCurves;
        }

        #region InitaliseFromDatabase
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("DimCurveId");
            immutable = reader.GetBool("Immutable");
            // Each spline column is a comma-separated hex string; a NULL or empty column gives an
            // empty list.
            xyKnots = SplineStringToList(reader.GetString("xyKnots"));
            xCoefficients = SplineStringToList(reader.GetString("xCoefficients"));
            yCoefficients = SplineStringToList(reader.GetString("yCoefficients"));
            cctKnots = SplineStringToList(reader.GetString("cctKnots"));
            cctCoefficients = SplineStringToList(reader.GetString("cctCoefficients"));
            bendCoefficient = reader.GetInt32("BendCoefficient");
            cctMin = reader.GetInt32("CCTMin");
            cctMax = reader.GetInt32("CCTMax");
            intensityFadeDomainType = (DimCurveIntensityFadeDomainType)reader.GetNotNullInt32("IntensityFadeDomainID");
        }
        #endregion

        /// <summary>
        /// Parses each comma-separated part as base 16, so "1A,FF" becomes [26, 255]. A null or
        /// empty string returns an empty list, and a part that is not valid hex makes
        /// Convert.ToInt32 throw FormatException.
        /// </summary>
        public static List<int> SplineStringToList(string splineString)
        {
            List<int> list = new List<int>();
            if (splineString != null && splineString.Length > 0)
            {
                var components = splineString.Split(',');
                foreach (var component in components)
                {
                    list.Add(Convert.ToInt32(component, 16));
                }
            }
            return list;
        }
    }
}
