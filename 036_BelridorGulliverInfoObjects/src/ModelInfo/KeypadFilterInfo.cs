/*
 * Holds the filterable attributes of a keypad model, keyed by the model's ModelInfoID. These are
 * button count, raise and lower buttons, IR button, dual layout, button kit style and backlight
 * colour. Fetch returns the cached instance for an id or loads one row through DBFetch. The two
 * list methods ask the database for related model ids in the same family or family group. They
 * keep only ids present in the current product's id set and fetch each kept id in turn, preserving
 * the query's row order.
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
    /// KeypadFilterInfo Class
    /// </summary>
    public class KeypadFilterInfo : FilterInfoBase
    {
        /// <summary>
        /// Construct a KeypadFilterInfo object
        /// </summary>
        private KeypadFilterInfo()
            : base(ModelInfoObjectType.KeypadFilterInfo)
        {
        }

        /// <summary>
        /// Initialize the object from the data reader.
        /// </summary>
        /// <param name="reader">The reader containing data to initialize the object with</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The filter shares its id with the model it describes, so the same number is used to
            // fetch the ModelInfo.
            Id = reader.GetNotNullUInt32("ModelInfoID");
            this.ModelInfo = InfoObjects.ModelInfo.ModelInfo.Fetch(Id);
            Family = (FamilyType)reader.GetNotNullUInt32("FamilyTypeID");
            FamilyGroup = (FamilyGroupType)reader.GetNotNullUInt32("FamilyGroupTypeID");
            NumberOfButtons = reader.GetNotNullInt32("NumberOfButtons");
            HasTopRaiseLower = reader.GetBool("HasTopRaiseLower");
            HasBottomRaiseLower = reader.GetBool("HasBottomRaiseLower");
            HasIRButton = reader.GetBool("HasIRButton");
            IsDual = reader.GetBool("IsDual");
            // OpeningTypeID is read as a byte and cast to the opening type.
            ButtonKitStyle = (OpeningType)reader.GetByte("OpeningTypeID");
            // BackLightColor is read as a nullable int and unwrapped with Value, so the row must
            // carry a value.
            KeypadBackLightColor = (BacklightColor)reader.GetInt32("BackLightColor").Value;
            SortOrder = reader.GetNotNullUInt32("SortOrder");
        }

        #region Derived Properties
        public int NumberOfButtons { get; private set; }
        /// <summary>
        /// True when either the top or the bottom raise/lower pair is present. It is computed on
        /// each read, not stored.
        /// </summary>
        public bool HasRaiseLower
        {
            get
            {
                return HasTopRaiseLower || HasBottomRaiseLower;
            }
        }
        public bool HasTopRaiseLower { get; private set; }
        public bool HasBottomRaiseLower { get; private set; }
        public bool HasIRButton { get; private set; }
        public bool IsDual { get; private set; }
        public OpeningType ButtonKitStyle { get; private set; }
        public BacklightColor KeypadBackLightColor { get; private set; }


        #endregion

        /// <summary>
        /// Applies the product-mode filter by default.
        /// </summary>
        public static ReadOnlyCollection<KeypadFilterInfo> GetKeypadFilterInfosForFamily(uint modelInfoID)
        {
            return GetKeypadFilterInfosForFamily(modelInfoID, true);
        }

        /// <summary>
        /// With isChannelFilterRequired true, an id is kept only if it is among the current product
        /// mode's ids. With false, it is kept if it is among the current product's ids.
        /// </summary>
        public static ReadOnlyCollection<KeypadFilterInfo> GetKeypadFilterInfosForFamily(uint modelInfoID, bool isChannelFilterRequired)
        {
            List<KeypadFilterInfo> keypadFilterInfos = new List<KeypadFilterInfo>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_KpFilterInfoIdsInSameFamily", true))
            {
                provider.Add("@ModelInfoID", modelInfoID);
                IBelridorDataReader reader = provider.ExecuteReader();
                IEnumerable<uint> allModelInfoIdsInProductMode;
                if (isChannelFilterRequired)
                {
                    // The id set is obtained once before the rows are read, and each row's id is
                    // then tested against it.
                    allModelInfoIdsInProductMode = ProductInfo.Instance.GetAllModelInfoIdsForProductMode();
                }
                else
                {
                    allModelInfoIdsInProductMode = ProductInfo.Instance.GetAllModelInfoIdsForProduct();
                }
                while (reader.Read())
                {
                    uint currentId = reader.GetNotNullUInt32("ModelInfoID");
                    if (allModelInfoIdsInProductMode.Contains(currentId))
                    {
                        // For uncached ids, Fetch runs its own query while this reader is still
                        // open. An id without a filter row comes back as null and is added as
                        // such.
                        keypadFilterInfos.Add(Fetch(currentId));
                    }
                }
            }

            return keypadFilterInfos.AsReadOnly();
        }

        public static ReadOnlyCollection<KeypadFilterInfo> GetKeypadFilterInfoInSameFamilyGroup(uint modelInfoId)
        {
            List<KeypadFilterInfo> keypadFilterInfos = new List<KeypadFilterInfo>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_KPFILTERINFOIDSINSAMEFAMILYGROUP", true))
            {
                provider.Add("@ModelInfoID", modelInfoId);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Unlike the family method, the product-mode filter always applies here.
                IEnumerable<uint> allModelInfoIdsInProductMode = ProductInfo.Instance.GetAllModelInfoIdsForProductMode();

                while (reader.Read())
                {
                    uint currentId = reader.GetNotNullUInt32("ModelInfoID");
                    if (allModelInfoIdsInProductMode.Contains(currentId))
                    {
                        keypadFilterInfos.Add(Fetch(currentId));
                    }
                }
            }

            return keypadFilterInfos.AsReadOnly();
        }

        public static KeypadFilterInfo Fetch(uint id)
        {
            KeypadFilterInfo keypadInfo = (KeypadFilterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.KeypadFilterInfo, id);

            if (keypadInfo == null)
            {
                keypadInfo = new KeypadFilterInfo();
                keypadInfo.DBFetch(id);
                // When there is no row, the id is invalid, so null is returned and nothing is
                // cached.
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
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_KeypadFilterInfo", true))
            {
                provider.Add("@ModelInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is read.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
    }
}
