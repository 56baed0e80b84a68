/*
 * Represents one faceplate colour from the model database: its localized description,
 * abbreviation, hex value, sort order and obsolete state. Fetch and CreateNew share the model-info
 * object cache, so each colour id yields one instance, and the equivalent and gangable colour
 * lists are built on first access and then kept. IsObsolete combines the database's obsolete
 * column with a per-colour feature flag whose values list the abbreviations still offered;
 * ColorGroupInfo reads it when it splits a group's colours.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    // Standard library namespaces
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

    using Belridor.PCDesigner.DatabaseAccessServices;

    public class ColorInfo : ModelInfoComponentObjectBase
    {
        // colour ids named by 007 (FaceplateCalculator), written here: the BelridorColors members of those colours
        public const uint whiteId = (uint)BelridorColors.White;
        public const uint blackId = (uint)BelridorColors.Black;
        public const uint gloss = (uint)BelridorColors.Gloss;
        public const uint whiteGloss = (uint)BelridorColors.WhiteGloss;
        public const uint trueWhiteId = (uint)BelridorColors.TrueWhite;

        /// <summary>
        /// Private, so instances come only from Fetch or CreateNew and always pass through the
        /// cache.
        /// </summary>
        private ColorInfo()
            : base(ModelInfoObjectType.ColorInfo)
        {
        }

        public string Description
        {
            get
            {
                return description;
            }
        }

        public string Abbreviation
        {
            get
            {
                return abbreviation;
            }
        }

        public string HexColorValue
        {
            get
            {
                return hexColorValue;
            }
        }

        public UInt32 SortOrder
        {
            get
            {
                return sortOrder;
            }
        }

        /// <summary>
        /// Always true when the database marks the colour obsolete. Otherwise a colour with a
        /// mapped flag is obsolete unless its abbreviation is among the flag's values; a colour
        /// with no flag, or a flag whose GetValues returns null, stays offered. Example: flag
        /// values "A" and "B" keep colour "A" offered and make colour "C" obsolete. The flag values
        /// are read on every call.
        /// </summary>
        public bool IsObsolete
        {
            get
            {
                var isObsolete =  isAlwaysObsolete;

                if (!isAlwaysObsolete)
                {
                    var colorInfoFeatureFlagType = GetColorInfoFeatureFlagType(Id);
                    if (!colorInfoFeatureFlagType.Equals(FeatureFlagType.NotDefined))
                    {
                        var isAvailableByOverride = colorInfoFeatureFlagType.GetFeatureFlagValue().GetValues()
                           ?.Any(value => value == Abbreviation);
                        isObsolete = isAvailableByOverride == null ? false : !(bool)isAvailableByOverride;
                    }
                }

                return isObsolete;
            }
        }

        /// <summary>
        /// The map is loaded on the first call and kept on this instance only, so each colour
        /// object reads the whole SEL_ALLCOLORINFOFEATUREFLAGTYPEMAP table once for itself. Ids
        /// without an entry give Invalid.
        /// </summary>
        private FeatureFlagType GetColorInfoFeatureFlagType(uint colorInfoId)
        {
            if (colorlInfoIdFeatureFlagTypeMap == null)
            {
                var loadedMap = new Dictionary<uint, FeatureFlagType>();

                using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_ALLCOLORINFOFEATUREFLAGTYPEMAP", true))
                {
                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Enum.Parse throws for a name that is not a FeatureFlagType, and Add
                        // throws for a repeated colour id, so either stops the load.
                        loadedMap.Add(reader.GetNotNullUInt32("COLORINFOID"), (FeatureFlagType)Enum.Parse(typeof(FeatureFlagType), reader.GetString("FEATUREFLAGTYPENAME")));
                    }
                }
                this.colorlInfoIdFeatureFlagTypeMap = loadedMap;
            }
            if (!colorlInfoIdFeatureFlagTypeMap.ContainsKey(colorInfoId))
            {
                return FeatureFlagType.NotDefined;
            }
            else
            {
                return colorlInfoIdFeatureFlagTypeMap[colorInfoId];
            }
        }

        private List<ColorInfo> equivalentColors=null;
        /// <summary>
        /// The colour itself always comes first, followed in query order by the colours
        /// sel_EquivalentColors lists for it as base colour.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ColorInfo> EquivalentColors
        {
            // Returns a Read-Only version of the list.   
            get
            {
                if (equivalentColors == null)   //First call to the function will need to fill the list.
                {
                    equivalentColors = new List<ColorInfo>();
                    equivalentColors.Add(this);
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_EquivalentColors", true))
                    {
                        provider.Add("@BaseColorInfoID", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            equivalentColors.Add(ColorInfo.Fetch(reader.GetNotNullUInt32("EquivalentColorInfoID")));
                        }
                    }
                }
                return equivalentColors.AsReadOnly();
            }
        }

        private List<ColorInfo> gangableColors = null;
        public System.Collections.ObjectModel.ReadOnlyCollection<ColorInfo> GangableColors
        {
            // Returns a Read-Only version of the list.   
            get
            {
                if (gangableColors == null)   //First call to the function will need to fill the list.
                {
                    gangableColors = new List<ColorInfo>();
                    gangableColors.Add(this);
                    // Only the colour with id 47 gets extra entries, colours 1 and 39 after
                    // itself; every other colour is gangable only with itself.
                    if (Id == 47)
                    {
                        gangableColors.Add(Fetch(1));
                        gangableColors.Add(Fetch(39));
                    }
                }
                return gangableColors.AsReadOnly();
            }
        }


        // Creates a new object and then initializes it using the specified IDataReader.
        internal static ColorInfo CreateNew(IBelridorDataReader reader)
        {
            // A cached colour with the same id wins, and the rest of the reader row is then
            // ignored.
            ColorInfo obj = (ColorInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ColorInfo, reader.GetNotNullUInt32("ColorInfoID"));
            if (obj == null)
            {
                obj = new ColorInfo();
                obj.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(obj);
            }
            return obj;
        }

        #region Static Methods
        // Return the object with the specified ID using a lazy load cache
        public static ColorInfo Fetch(uint id)
        {
            ColorInfo item = (ColorInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ColorInfo, id);
            if (item == null)
            {
                item = new ColorInfo();
                item.DBFetch(id);
                // A colour without a valid id after the fetch yields null and is not cached, so a
                // later Fetch for that id queries again.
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
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ColorInfo", true))
            {
                provider.Add("@ColorInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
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
            // The description is translated once here and stored as plain text.
            IBelridorI18NReaderInstance i18n = BelridorI18NReader.GetReader().GetInstance();

            this.Id = reader.GetNotNullUInt32("ColorInfoID");
            description = i18n.GetString(reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringId"));
            abbreviation = reader.GetString("Abbreviation");
            hexColorValue = reader.GetString("HexColorValue");
            sortOrder = reader.GetNotNullUInt32("SortOrder");
            // Stored as isAlwaysObsolete; IsObsolete adds the feature flag check on top of it.
            isAlwaysObsolete = reader.GetBool("ISOBSOLETE");
        }
        #endregion Static Methods

        private string description;
        private string abbreviation;
        private string hexColorValue;
        private bool isAlwaysObsolete;
        private UInt32 sortOrder;
        private Dictionary<UInt32, FeatureFlagType> colorlInfoIdFeatureFlagTypeMap;
    }
}
