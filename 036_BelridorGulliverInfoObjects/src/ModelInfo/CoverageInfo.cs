/*
 * Holds the height limits, height behaviours and origin position of one coverage definition, and
 * lazily loads the coverage drawings that belong to it. Fetch and CreateNew use the same
 * cache-first pattern as the other model-info loaders. Here, though, the cache add happens at the
 * end of InitializeFromDatabase, so every object built from a row is registered whichever path
 * built it. The drawing list is queried once, on the first read of CoverageDrawingInfos, and is
 * then kept for the object's lifetime.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class CoverageInfo : ModelInfoObjectBase
    {
        public CoverageInfo() : base(ModelInfoObjectType.CoverageInfo)
        {
        }

        #region Public Members

        private List<CoverageDrawingInfo> coverageDrawingInfos;
        private double minHeight;
        private double maxHeight;
        private HeightBehavior minHeightBreachBehavior;
        private HeightBehavior maxHeightBreachBehavior;
        private HeightBehavior successHeightBehavior;
        private OriginPosition originPosition;

        public double MinimumHeight { get { return this.minHeight; } }
        public HeightBehavior MinHeightBreachBehavior { get { return this.minHeightBreachBehavior; } }
        public double MaximumHeight { get { return this.maxHeight; } }
        public HeightBehavior MaxHeightBreachBehavior { get { return this.maxHeightBreachBehavior; } }
        public HeightBehavior SuccessHeightBehavior { get { return this.successHeightBehavior; } }
        public OriginPosition OriginPosition { get { return this.originPosition; } }

        /// <summary>
        /// The first read runs sel_CoverageDrawingInfoForCoverageInfo with this Id and builds each
        /// element through CoverageDrawingInfo.CreateNew, so drawings already in the cache are
        /// reused rather than rebuilt. Later reads return the same list, and an empty result is
        /// kept too, so the query does not run again.
        /// </summary>
        public IReadOnlyCollection<CoverageDrawingInfo> CoverageDrawingInfos
        {
            get
            {
                if (this.coverageDrawingInfos == null)
                {
                    this.coverageDrawingInfos = new List<CoverageDrawingInfo>();
                    using (IDBProvider db = DataAccessManager.NewModelInfoProvider("sel_CoverageDrawingInfoForCoverageInfo"))
                    {
                        db.Add("@CoverageInfoId", this.Id);

                        IBelridorDataReader reader = db.ExecuteReader();
                        while (reader.Read())
                        {
                            this.coverageDrawingInfos.Add(CoverageDrawingInfo.CreateNew(reader));
                        }
                    }
                }

                return this.coverageDrawingInfos;
            }
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// On a cache miss, runs sel_CoverageInfo. No rows gives null, and several rows leave the
        /// last one.
        /// </summary>
        public static CoverageInfo Fetch(uint id)
        {
            CoverageInfo coverageInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.CoverageInfo, id) as CoverageInfo;

            if (coverageInfo == null)
            {
                using (IDBProvider db = DataAccessManager.NewModelInfoProvider("sel_CoverageInfo"))
                {
                    db.Add("@CoverageInfoId", id);

                    IBelridorDataReader reader = db.ExecuteReader();

                    while (reader.Read())
                    {
                        coverageInfo = CreateNew(reader);
                    }
                }
            }

            return coverageInfo;
        }

        /// <summary>
        /// Does not add to the cache itself, because InitializeFromDatabase already does so.
        /// </summary>
        internal static CoverageInfo CreateNew(IBelridorDataReader reader)
        {
            CoverageInfo coverageInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.CoverageInfo, reader.GetNotNullUInt32("CoverageInfoID")) as CoverageInfo;
            if (coverageInfo == null)
            {
                coverageInfo = new CoverageInfo();
                coverageInfo.InitializeFromDatabase(reader);
            }

            return coverageInfo;
        }

        #endregion

        #region Base class overrides

        /// <summary>
        /// Populates properties from reader
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Heights are read as doubles. The three behaviours and the origin are read as bytes
            // and cast to their enums, so those columns hold the enum values as small integers.
            this.Id = reader.GetNotNullUInt32("CoverageInfoID");
            this.minHeight = reader.GetDouble("MinHeight");
            this.minHeightBreachBehavior = (HeightBehavior)reader.GetByte("MinHeightBreachBehavior");
            this.maxHeight = reader.GetDouble("MaxHeight");
            this.maxHeightBreachBehavior = (HeightBehavior)reader.GetByte("MaxHeightBreachBehavior");
            this.successHeightBehavior = (HeightBehavior)reader.GetByte("SuccessHeightBehavior");
            this.originPosition = (OriginPosition)reader.GetByte("OriginPosition");

            // Registering here, after every field is set, means a CoverageInfo is in the cache
            // only once it is fully populated.
            ModelInfoController.GetController().ModelInfoObjectCache.Add(this);
        }
        #endregion Base class overrides
    }
}
