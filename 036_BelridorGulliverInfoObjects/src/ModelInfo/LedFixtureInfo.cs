/*
 * Represents one model-info entry that ties a trim option, family, housing and size together, read
 * from the product database. The complete list is loaded once into a static cache and searched by
 * option combination. The combination lookup falls back to an entry matching only the option just
 * changed when no exact match exists. Single entries can also be fetched by id through the shared
 * model info cache.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class LedFixtureInfo : ModelInfoComponentObjectBase
    {
        #region Data Members
        /// <summary>
        /// A static cache shared by all callers, filled on first access to LedFixtureInfoList and
        /// never reloaded.
        /// </summary>
        private static List<LedFixtureInfo> ledFixtureInfoList = null;

        private LedFixtureFamilyType family;
        private LedFixtureHousingType housing;
        private LedFixtureSizeType size;
        private TrimOptionInfo trimOptionInfo;
        #endregion Data Members

        #region Constructor
        private LedFixtureInfo()
            : base(ModelInfoObjectType.LedFixtureInfo)
        {
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Reads one shared restriction list for every instance, so the lookups below do not depend
        /// on which fixture info they are called on.
        /// </summary>
        private ReadOnlyCollection<LedFixtureRestrictionInfo> LedFixtureRestrictionInfos
        {
            get
            {
                return Singleton<LedFixtureRestrictionInfoList>.Instance.LedFixtureRestrictionInfos;
            }
        }

        public LedFixtureFamilyType Family
        {
            get { return family; }
        }

        public LedFixtureSizeType Size
        {
            get { return size; }
        }

        public LedFixtureHousingType Housing
        {
            get { return housing; }
        }

        public TrimOptionInfo TrimOptionInfo
        {
            get { return trimOptionInfo; }
        }

        public LedFixtureTrimOptionType TrimOption
        {
            // Delegates to the trim option info fetched in InitializeFromDatabase, so it needs
            // that object to be set.
            get { return this.TrimOptionInfo.TrimOption; }
        }
        #endregion Properties

        #region public Methods
        public static ReadOnlyCollection<LedFixtureInfo> LedFixtureInfoList
        {
            get
            {
                // The database is read only on the first call; afterwards each call wraps the same
                // list in a new read-only view.
                if (ledFixtureInfoList == null)
                {
                    ledFixtureInfoList = new List<LedFixtureInfo>();

                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_LEDFIXTUREINFOALL", true))
                    {
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            ledFixtureInfoList.Add(CreateNew(reader));
                        }
                    }
                }
                return ledFixtureInfoList.AsReadOnly();
            }
        }

        public bool RestrictionExists(LedFixtureDimension value)
        {
            return GetLedFixtureRestrictionInfo(value) != null;
        }

        public LedFixtureRestrictionInfo GetLedFixtureRestrictionInfo(LedFixtureDimension value)
        {
            // Returns the first restriction whose DimensionValue equals value under ==, or null
            // when there is none.
            return LedFixtureRestrictionInfos.FirstOrDefault(info => info.DimensionValue == value);
        }

        public static LedFixtureInfo GetValidLedFixtureInfo(LedFixtureTrimOptionType trimOption,
                                                            LedFixtureFamilyType family,
                                                            LedFixtureHousingType housing,
                                                            LedFixtureSizeType size,
                                                            System.Type newLedFixtureDimensionType)
        {
            // Looks for the exact combination first; the fallback below is used only when it
            // fails.
            var fixtureInfo = LedFixtureInfoList.FirstOrDefault(p => (p.TrimOption == trimOption
                                                                && p.Family == family
                                                                && p.Housing == housing
                                                                && p.Size == size));
            if (fixtureInfo == null)
            {
                // Falls back to the first entry that matches only the dimension just changed.
                // First throws if even that value is absent, and a type other than these four
                // leaves the result null.
                if (newLedFixtureDimensionType == typeof(LedFixtureTrimOptionType))
                {
                    fixtureInfo = LedFixtureInfoList.First(p => p.TrimOption == trimOption);
                }
                else if (newLedFixtureDimensionType == typeof(LedFixtureFamilyType))
                {
                    fixtureInfo = LedFixtureInfoList.First(p => p.Family == family);
                }
                else if (newLedFixtureDimensionType == typeof(LedFixtureHousingType))
                {
                    fixtureInfo = LedFixtureInfoList.First(p => p.Housing == housing);
                }
                else if (newLedFixtureDimensionType == typeof(LedFixtureSizeType))
                {
                    fixtureInfo = LedFixtureInfoList.First(p => p.Size == size);
                }
            }
            return fixtureInfo;
        }

        public static LedFixtureInfo GetValidLedFixtureInfo(LedFixtureTrimOptionType trimOption,
                                                            LedFixtureFamilyType family,
                                                            LedFixtureHousingType housing,
                                                            LedFixtureSizeType size)
        {
            // No fallback here: First throws InvalidOperationException when the exact combination
            // does not exist.
            var fixtureInfo = LedFixtureInfoList.First(p => p.TrimOption == trimOption
                                                                && p.Family == family
                                                                && p.Housing == housing
                                                                && p.Size == size);
            return fixtureInfo;
        }

        public static LedFixtureInfo CreateNew(IBelridorDataReader reader)
        {
            var ledFixtureInfo = new LedFixtureInfo();
            ledFixtureInfo.InitializeFromDatabase(reader);
            return ledFixtureInfo;
        }

        public static LedFixtureInfo Fetch(uint id)
        {
            // The shared cache is checked first, and only on a miss is the database read.
            var ledFixtureInfo = (LedFixtureInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.LedFixtureInfo, id);
            if (ledFixtureInfo == null)
            {
                ledFixtureInfo = new LedFixtureInfo();
                ledFixtureInfo.DBFetch(id);
                // Only entries with a valid id are cached; a missing row leaves the id unset, so
                // null is returned and nothing is stored.
                if (!ledFixtureInfo.HasValidId)
                {
                    ledFixtureInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(ledFixtureInfo);
                }
            }
            return ledFixtureInfo;
        }
        #endregion public Methods

        #region Private Methods
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_LedFixtureInfo", true))
            {
                provider.Add("@LedFixtureInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Reads at most one row; when the id is not found, no fields are set and the
                // caller sees an invalid id.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Each related option is resolved from its id when the row is read, so Family, Size,
            // Housing and TrimOption need no further database access.
            this.Id = reader.GetNotNullUInt32("LedFixtureInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            trimOptionInfo = TrimOptionInfo.Fetch(reader.GetNotNullUInt32("TrimOptionsInfoID"));
            family = LedFixtureFamilyType.FromID(reader.GetNotNullInt32("LedFixtureFamilyTypeID"));
            size = LedFixtureSizeType.FromID(reader.GetNotNullInt32("LedFixtureSizeTypeID"));
            housing = LedFixtureHousingType.FromID(reader.GetNotNullInt32("LedFixtureHousingTypeID"));
        }
        #endregion Private Methods
    }
}
