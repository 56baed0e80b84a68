/*
 * Represents one colour group of faceplates loaded from the model database: its finish, material,
 * sort order and faceplate system, the colours it offers, and its price offsets by currency.
 * Instances come from Fetch or CreateNew, and both go through the shared model-info object cache,
 * so one group id maps to one cached instance. The colour lists, the faceplate system info and the
 * price offsets are each loaded on first access and then kept on the instance. IsColorFiltered
 * splits the group's colours in two, using each colour's own obsolete state and the feature flag
 * that ColorGroupInfoFeatureFlagTypeMap assigns to the group.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    // Standard library namespaces
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;


    using Belridor.PCDesigner.DatabaseAccessServices;

    public class ColorGroupInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Tags the instance with ModelInfoObjectType.ColorGroupInfo so the cache can key it by
        /// type and id; all fields keep their defaults until InitializeFromDatabase runs.
        /// </summary>
        public ColorGroupInfo()
            : base(ModelInfoObjectType.ColorGroupInfo)
        {
        }

        public ColorFinish Finish
        {
            get
            {
                return finish;
            }
        }

        public ColorFinish FinishType
        {
            get
            {
                return finishType;
            }
        }

        public MaterialType Material
        {
            get
            {
                return material;
            }
        }

        private List<ColorInfo> colors = null;
        /// <summary>
        /// Colours of the group that IsColorFiltered keeps: not obsolete and, when the group has a
        /// feature flag, listed among its values. The list is filled once per instance from
        /// sel_ColorInfosInColorGroupInfo, and every later call returns a read-only view of that
        /// same list.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ColorInfo> Colors
        {
            get
            {
                if (colors == null)
                {
                    colors = new List<ColorInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ColorInfosInColorGroupInfo", true))
                    {
                        provider.Add("@ColorGroupInfoID", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        // Colours are added in the order the query returns them; nothing here
                        // sorts them by SortOrder.
                        while (reader.Read())
                        {
                            ColorInfo color = ColorInfo.Fetch(reader.GetNotNullUInt32("ColorInfoID"));            
                            if (!IsColorFiltered(color))
                            {
                                colors.Add(ColorInfo.Fetch(reader.GetNotNullUInt32("ColorInfoID")));
                            }
                        }
                    }
                }
                return colors.AsReadOnly();
            }
        }

        private List<ColorInfo> supportedObsoleteColors = null;
        /// <summary>
        /// The complement of Colors over the same query: colours that IsColorFiltered rejects,
        /// either because they are obsolete or because they are missing from the group's feature
        /// flag values. It has its own cache, so filling it runs the query again even when Colors
        /// is already loaded.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ColorInfo> SupportedObsoleteColors
        {
            get
            {
                if (supportedObsoleteColors == null)
                {   
                    supportedObsoleteColors = new List<ColorInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ColorInfosInColorGroupInfo", true))
                    {
                        provider.Add("@ColorGroupInfoID", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            ColorInfo color = ColorInfo.Fetch(reader.GetNotNullUInt32("ColorInfoID"));

                            if (IsColorFiltered(color))
                            {
                                supportedObsoleteColors.Add(ColorInfo.Fetch(reader.GetNotNullUInt32("ColorInfoID")));
                            }
                        }
                    }
                }
                return supportedObsoleteColors.AsReadOnly();
            }
        }

        /// <summary>
        /// Enum read from the FACEPLATESYSTEMINFOID column; FaceplateSystemInfo uses its numeric
        /// value as the lookup id.
        /// </summary>
        public FaceplateSystem FaceplateSystem
        {
            get
            {
                return faceplateSystem;
            }
        }

        public UInt32 SortOrder
        {
            get
            {
                return sortOrder;
            }
        }

        private FaceplateSystemInfo faceplateSystemInfo = null;
        /// <summary>
        /// A non-null result is kept on the instance; a null result is fetched again on the next
        /// access.
        /// </summary>
        public FaceplateSystemInfo FaceplateSystemInfo
        {
            get
            {
                if (faceplateSystemInfo == null)
                {
                    faceplateSystemInfo = FaceplateSystemInfo.Fetch((UInt32)FaceplateSystem);
                }
                return faceplateSystemInfo;
            }
        }

        // Creates a new object and then initializes it using the specified IDataReader.
        internal static ColorGroupInfo CreateNew(IBelridorDataReader reader)
        {
            // A cached group with the same id wins, and the rest of the reader row is then
            // ignored; only a cache miss builds, initializes and caches a new instance.
            ColorGroupInfo obj = (ColorGroupInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ColorGroupInfo, reader.GetNotNullUInt32("ColorGroupInfoID"));
            if (obj == null)
            {
                obj = new ColorGroupInfo();
                obj.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(obj);
            }
            return obj;
        }

        /// <summary>
        /// True for architectural matte, gloss, invalid, satin and stone finishes; every other
        /// finish counts as metallic. Only Finish is checked, not FinishType.
        /// </summary>
        public bool IsNonMetallic()
        {
            if (Finish == ColorFinish.ArchitecturalMatte ||
                Finish == ColorFinish.Gloss ||
                Finish == ColorFinish.Invalid ||
                Finish == ColorFinish.Satin ||
                Finish == ColorFinish.Stone)
            {
                return true;
            }
            return false;
        }

        #region Priceing
        /// <summary>
        /// Returns the group's price offset for the currency, or -1.0 when the database holds no
        /// row for that currency. Offsets for all currencies are loaded in one query on the first
        /// call and kept on the instance.
        /// </summary>
        public double GetPricingOffset(CurrencyType currencyType)
        {
            double result;

            if (this.pricingOffsets == null)
            {
                this.pricingOffsets = new Dictionary<CurrencyType, double>();
                using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("Sel_PriceOffsetsInCLRGroupInfo", true))
                {
                    provider.Add("@ColorGroupInfoID", this.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Dictionary.Add throws on a repeated key, so the result set must hold at
                        // most one offset per currency.
                        this.pricingOffsets.Add((CurrencyType)reader.GetNotNullInt32("CurrencyTypeID"), reader.GetDouble("PriceOffset"));
                    }
                }
            }

            if (this.pricingOffsets.ContainsKey(currencyType))
            {
                result = this.pricingOffsets[currencyType];
            }
            else
            {
                result = -1.0;
            }

            return result;
        }
        #endregion Priceing

        /// <summary>
        /// True sends a colour to SupportedObsoleteColors and false sends it to Colors. Example: a
        /// colour that is not obsolete, with abbreviation "A", in a group whose flag values are "A"
        /// and "B", matches a value and returns false; the same colour with abbreviation "C"
        /// matches nothing and returns true.
        /// </summary>
        private bool IsColorFiltered(ColorInfo color)
        {
           if(color.IsObsolete)
           {
                return true;
           }

            var featureFlagType = ColorGroupInfoFeatureFlagTypeMap.GetFeatureFlagType(Id);

            // A group with no mapped flag filters nothing beyond obsolete colours.
            if(featureFlagType.Equals(FeatureFlagType.NotDefined))
            {
                return false;
            }

            return !FeatureFlagUtilities.GetValues(featureFlagType).Any(value =>value == color.Abbreviation);
        }

        // Return the object with the specified ID using a lazy load cache
        public static ColorGroupInfo Fetch(uint id)
        {
            // A cache hit returns the shared instance without touching the database.
            ColorGroupInfo item = (ColorGroupInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ColorGroupInfo, id);
            if (item == null)
            {
                item = new ColorGroupInfo();
                item.DBFetch(id);
                // A group without a valid id after the fetch, such as when sel_ColorGroupInfo
                // returns no row, yields null and is not cached, so a later Fetch for that id
                // queries again.
                if (!item.HasValidId)
                {
                    item = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(item);
                }
            }
            return item;
        }

        // Performs the actual fetch request to load  the information
        // from the database.
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ColorGroupInfo", true))
            {
                provider.Add("@ColorGroupInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is read; if there is none, the instance keeps its default
                // field values.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        // Initialize the object's data using the
        // provided IDataReader
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Each enum column is read through .Value, so the row needs a value in all four of
            // them; the raw numbers are cast to the enums without any range check.
            this.Id = reader.GetNotNullUInt32("ColorGroupInfoID");
            this.finish = (ColorFinish)reader.GetInt32("ColorFinishID").Value;
            this.finishType = (ColorFinish)reader.GetInt32("ColorFinishTypeID").Value;
            this.material = (MaterialType)reader.GetInt32("MaterialTypeID").Value;
            this.sortOrder = reader.GetNotNullUInt32("SortOrder");
            this.faceplateSystem = (FaceplateSystem)reader.GetInt32("FACEPLATESYSTEMINFOID").Value;
        }

        private ColorFinish finish;
        private ColorFinish finishType;
        private MaterialType material;
        private Dictionary<CurrencyType, Double> pricingOffsets = null;
        private UInt32 sortOrder;
        private FaceplateSystem faceplateSystem;
    }
}
