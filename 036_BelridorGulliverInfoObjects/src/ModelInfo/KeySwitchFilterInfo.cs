/*
 * Holds the filterable attributes of a key-switch model, keyed by ModelInfoID: position count, key
 * removal position, contact type and button kit style. Fetch returns the cached instance or loads
 * one row through DBFetch, caching only objects that got a valid id.
 * GetKeySwitchFilterInfosForFamily fetches every model id the family query returns, in row order.
 */
#region Using Statements
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
#endregion

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// KeySwitchFilterInfo Class
    /// </summary>
    public class KeySwitchFilterInfo : FilterInfoBase
    {
        /// <summary>
        /// Construct a KeySwitchFilterInfo object
        /// </summary>
        private KeySwitchFilterInfo()
            : base(ModelInfoObjectType.KeySwitchFilterInfo)
        {
        }

        /// <summary>
        /// Initialize the object from the data reader.
        /// </summary>
        /// <param name="reader">The reader containing data to initialize the object with</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The id is the model's own ModelInfoID, reused to fetch the ModelInfo object.
            Id = reader.GetNotNullUInt32("ModelInfoID");
            this.ModelInfo = InfoObjects.ModelInfo.ModelInfo.Fetch(Id);
            Family = (FamilyType)reader.GetNotNullUInt32("FamilyTypeID");
            FamilyGroup = (FamilyGroupType)reader.GetNotNullUInt32("FamilyGroupTypeID");
            this.NumberOfPositions = reader.GetNotNullInt32("NUMBEROFPOSITIONS");
            // Position and contact columns are stored as integers and cast to their enums without
            // range checks.
            this.KeyRemovalPosition = (KeyRemovalPositionType)reader.GetNotNullInt32("KEYREMOVALPOSITION");
            this.ContactType = (ContactType)reader.GetNotNullInt32("CONTACTTYPE");
            // OpeningTypeID is read as a byte and cast to the opening type.
            ButtonKitStyle = (OpeningType)reader.GetByte("OpeningTypeID");
        }

        #region Derived Properties
        public int NumberOfPositions { get; private set; }
        public KeyRemovalPositionType KeyRemovalPosition { get; private set; }
        public ContactType ContactType { get; private set; }

        public OpeningType ButtonKitStyle { get; private set; }
        #endregion


        /// <summary>
        /// Unlike the keypad version, no product or product-mode filter is applied, so every id
        /// from the query is fetched.
        /// </summary>
        public static ReadOnlyCollection<KeySwitchFilterInfo> GetKeySwitchFilterInfosForFamily(uint modelInfoID)
        {
            List<KeySwitchFilterInfo> keypadFilterInfos = new List<KeySwitchFilterInfo>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_KsFilterInfoIdsInSameFamily", true))
            {
                provider.Add("@ModelInfoID", modelInfoID);
                IBelridorDataReader reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    // Each Fetch may query while this reader is still open. An id without a filter
                    // row yields null, which is added as is.
                    keypadFilterInfos.Add(Fetch(reader.GetNotNullUInt32("ModelInfoID")));
                }
            }

            return keypadFilterInfos.AsReadOnly();
        }

        public static KeySwitchFilterInfo Fetch(uint id)
        {
            KeySwitchFilterInfo keypadInfo = (KeySwitchFilterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.KeySwitchFilterInfo, id);

            if (keypadInfo == null)
            {
                keypadInfo = new KeySwitchFilterInfo();
                keypadInfo.DBFetch(id);
                // When no row matches, the id is invalid; null is returned and the next call
                // queries again.
                if (!keypadInfo.HasValidId)
                {
                    keypadInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(keypadInfo);
                }
            }

            return keypadInfo;
        }

        protected override void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_KeySwitchFilterInfo", true))
            {
                provider.Add("@ModelInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
    }
}
