/*
 * Holds one LED Classic fixture catalog record: the option chosen in each dimension, keys to its
 * voltage and color-combination lists, and lazily loaded list prices. Fetch returns the model info
 * cache's instance when there is one. Otherwise it builds the record from a stored procedure row
 * or a DataRow, keeps it only if it ended up with a valid id, and adds it to the cache. Both
 * InitializeFromDatabase overloads turn stored dimension IDs into option members through each
 * dimension's FromID, so an ID that no member defines becomes null. Prices are read in a separate
 * query the first time GetListPrice is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents model information for an LED Classic fixture.
    /// </summary>
    public class LedClassicFixtureInfo : ModelInfoComponentObjectBase
    {
        #region Private Fields

        #region simple types

        /// <summary>
        /// Option members resolved from database IDs; each one may be null when the stored ID
        /// matches no member.
        /// </summary>
        private LedClassicFixtureFamilies family;
        private LedClassicFixtureTypes fixtureType;
        private LedClassicFixtureLightOrientations lightOrientation;
        private LedClassicFixtureLengths length;
        private LedClassicFixtureNumberOfLamps numberOfLamps;
        private LedClassicFixtureLampTypes lampType;
        private LedClassicFixtureSuspensions suspension;
        private LedClassicFixtureControlOptions controlOption;

        #endregion simple types

        #region references

        /// <summary>
        /// Stays null until the first GetListPrice call. After that it holds every price row for
        /// this fixture, keyed by currency, and is never reloaded.
        /// </summary>
        private Dictionary<CurrencyType, Double> listPrices = null;

        #endregion references

        #region pks

        /// <summary>
        /// These are keys, not objects. colorCombinationListId indexes the controller's color
        /// combination map each time ColorCombinationList is read, and voltageTypeListId is only
        /// exposed as a number.
        /// </summary>
        private uint colorCombinationListId;
        private uint voltageTypeListId;

        #endregion pks

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Private, so instances come only from CreateNew and the Fetch overloads, each of which
        /// initializes the object from database data before handing it out.
        /// </summary>
        private LedClassicFixtureInfo()
            : base(ModelInfoObjectType.LedClassicFixtureInfo)
        { }

        #endregion Constructors

        #region Public Properties

        #region simple types

        public LedClassicFixtureFamilies Family
        {
            get { return family; }
        }

        public LedClassicFixtureTypes FixtureType
        {
            get { return fixtureType; }
        }

        public LedClassicFixtureLightOrientations LightOrientation
        {
            get { return lightOrientation; }
        }

        public LedClassicFixtureLengths Length
        {
            get { return length; }
        }

        public LedClassicFixtureNumberOfLamps NumberOfLamps
        {
            get { return numberOfLamps; }
        }

        public LedClassicFixtureLampTypes LampType
        {
            get { return lampType; }
        }

        /// <summary>
        /// Exposes the raw key of the supported voltage list; unlike the other properties, it is
        /// not resolved to an option member.
        /// </summary>
        public UInt32 SupportVoltageTypeListId
        {
            get { return voltageTypeListId; }
        }

        public LedClassicFixtureSuspensions Suspension
        {
            get { return suspension; }
        }
        
        public LedClassicFixtureControlOptions ControlOption
        {
            get { return controlOption; }
        }

        #endregion simple types

        #region lists

        public IList<FixtureColorCombination> ColorCombinationList
        {
            // Looked up again on every get, so the list comes from the controller's map at call
            // time rather than from a reference stored on this object.
            get { return ModelInfoController.GetController().LedClassicFixtureColorCombinationMap[colorCombinationListId]; }
        }

        #endregion lists

        #endregion Public Properties

        #region Public Methods

        public Double GetListPrice(CurrencyType currencyType)
        {
            // Runs on the first call only. The dictionary is created before the query runs, so
            // even when no price rows exist, later calls skip the database and return -1.
            if (listPrices == null)
            {
                listPrices = new Dictionary<CurrencyType, Double>();

                using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_LedClsFixInfoListPrices", true))
                {
                    provider.Add("@LedClassicFixtureInfoID", Id);

                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        // Dictionary.Add throws ArgumentException if the query returns two rows
                        // for the same currency.
                        listPrices.Add((CurrencyType)reader.GetNotNullUInt32("CurrencyTypeID"), reader.GetDouble("ListPrice"));
                    }
                }
            }

            // A currency with no row gives -1 instead of throwing. For example, if the query
            // returned only one currency, asking for any other currency yields -1, so callers have
            // to treat a negative value as "no price".
            return (listPrices.ContainsKey(currencyType) ? listPrices[currencyType] : -1);
        }

        /// <summary>
        /// Creates a new instance of LedClassicFixtureInfo and populates it's fields with the results from the 
        /// data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static LedClassicFixtureInfo CreateNew(IBelridorDataReader reader)
        {
            // Unlike Fetch, this neither checks nor fills the model info cache, so each call
            // produces a separate object.
            LedClassicFixtureInfo ret = new LedClassicFixtureInfo();
            ret.InitializeFromDatabase(reader);

            return ret;
        }

        /// <summary>
        /// Fetches an LED Classic fixture info based on the id.
        /// First it checks the model info cache to see if the object has already been loaded.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static LedClassicFixtureInfo Fetch(UInt32 id)
        {
            // The cache is keyed by object type and id; a hit returns the shared instance without
            // touching the database.
            LedClassicFixtureInfo ret = (LedClassicFixtureInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.LedClassicFixtureInfo, id);

            if (ret == null)
            {
                ret = new LedClassicFixtureInfo();
                // If the stored procedure returns no row, DBFetch leaves the fields unset, and
                // HasValidId then decides whether the result is kept.
                ret.DBFetch(id);

                if (ret.HasValidId)
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(ret);
                }
                else
                {
                    // An invalid object is neither cached nor returned. An unknown id therefore
                    // gives null and is queried again on the next call.
                    ret = null;
                }
            }

            return ret;
        }

        public static LedClassicFixtureInfo Fetch(DataRow fixtureInfoDataRow)
        {
            // Reads the id first so the cache can be checked before any other column is converted.
            int id = fixtureInfoDataRow.Field<int>("LEDCLASSICFIXTUREINFOID");
            LedClassicFixtureInfo ret = (LedClassicFixtureInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.LedClassicFixtureInfo, (uint)id);

            if (ret == null)
            {
                ret = new LedClassicFixtureInfo();
                ret.InitializeFromDatabase(fixtureInfoDataRow);

                if (ret.HasValidId)
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(ret);
                }
                else
                {
                    ret = null;
                }
            }

            return ret;
        }

        protected void DBFetch(UInt32 id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_LedClassicFixtureInfo", true))
            {
                provider.Add("@LedClassicFixtureInfoID", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                // Only the first row is used; any further rows the procedure returns are ignored.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion Public Methods

        #region protected methods

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Id is assigned before the other fields, and Fetch relies on it through HasValidId
            // and the cache key.
            Id = reader.GetNotNullUInt32("LEDCLASSICFIXTUREINFOID");
            family = LedClassicFixtureFamilies.FromID(reader.GetNotNullInt32("FAMILYID"));
            fixtureType = LedClassicFixtureTypes.FromID(reader.GetNotNullInt32("FIXTURETYPEID"));
            lightOrientation = LedClassicFixtureLightOrientations.FromID(reader.GetNotNullInt32("LIGHTORIENTATIONID"));
            length = LedClassicFixtureLengths.FromID(reader.GetNotNullInt32("LENGTHID"));
            numberOfLamps = LedClassicFixtureNumberOfLamps.FromID(reader.GetNotNullInt32("NUMBEROFLAMPSID"));
            lampType = LedClassicFixtureLampTypes.FromID(reader.GetNotNullInt32("LAMPTYPESID"));
            voltageTypeListId = reader.GetNotNullUInt32("VOLTAGELISTID");
            suspension = LedClassicFixtureSuspensions.FromID(reader.GetNotNullInt32("SUSPENSIONID"));
            controlOption = LedClassicFixtureControlOptions.FromID(reader.GetNotNullInt32("CONTROLOPTIONID"));
            colorCombinationListId = reader.GetNotNullUInt32("COLORCOMBINATIONLISTID");

            SetModelInfo(reader.GetNotNullUInt32("ModelInfoId"));
        }

        internal void InitializeFromDatabase(DataRow fixtureInfoDataRow)
        {
            // Mirrors the reader overload column for column, so a new column has to be added to
            // both. The row stores the fixture id as int, and it is cast to uint for Id.
            Id = (uint)fixtureInfoDataRow.Field<int>("LEDCLASSICFIXTUREINFOID");
            family = LedClassicFixtureFamilies.FromID(fixtureInfoDataRow.Field<int>("FAMILYID"));
            fixtureType = LedClassicFixtureTypes.FromID(fixtureInfoDataRow.Field<int>("FIXTURETYPEID"));
            lightOrientation = LedClassicFixtureLightOrientations.FromID(fixtureInfoDataRow.Field<int>("LIGHTORIENTATIONID"));
            length = LedClassicFixtureLengths.FromID(fixtureInfoDataRow.Field<int>("LENGTHID"));
            numberOfLamps = LedClassicFixtureNumberOfLamps.FromID(fixtureInfoDataRow.Field<int>("NUMBEROFLAMPSID"));
            lampType = LedClassicFixtureLampTypes.FromID(fixtureInfoDataRow.Field<int>("LAMPTYPESID"));
            voltageTypeListId = fixtureInfoDataRow.Field<uint>("VOLTAGELISTID");
            suspension = LedClassicFixtureSuspensions.FromID(fixtureInfoDataRow.Field<int>("SUSPENSIONID"));
            controlOption = LedClassicFixtureControlOptions.FromID(fixtureInfoDataRow.Field<int>("CONTROLOPTIONID"));
            colorCombinationListId = fixtureInfoDataRow.Field<uint>("COLORCOMBINATIONLISTID");

            SetModelInfo(fixtureInfoDataRow.Field<uint>("ModelInfoId"));
        }
        #endregion protected methods
    }
}
