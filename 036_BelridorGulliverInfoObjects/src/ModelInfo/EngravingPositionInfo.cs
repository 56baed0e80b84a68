/*
 * Describes one engraving slot on a faceplate: its position and size, its style system and
 * engraving type, and the allowed justifications, display types and icon positions, all loaded
 * from sel_EngravingPositionInfo. Instances are shared through the model-info object cache, keyed
 * by EngravingPositionInfoID. CreateNew builds from a reader that is already on a row, while Fetch
 * runs its own query, and both check the cache first and add new objects to it afterwards. Fonts
 * and icons load on each instance's first read, through queries keyed by its EngravingStyleSystem.
 * Font sizes come from the static GetAllowableFontSizeList, which can also be called without an
 * instance.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class EngravingPositionInfo : ModelInfoObjectBase
    {
        private float distanceFromLeft;
        private float verticalOffsetFromCenter;
        private float widthLeftRight;
        private float widthCenter;
        private float height;
        private EngravingStyleSystem engravingStyleSystem;
        private EngravingType engravingType;
        private EngravingJustifications allowableJustifications;
        private EngravingDisplay allowableDisplayType;
        private EngravingIconPosition allowableIconPositions;
        /// <summary>
        /// Null until AllowableFontsList is first read; after that it holds the result for this
        /// instance.
        /// </summary>
        private List<EngravingFont> allowableFontsList;
        private List<int> allowableFontSizesList;
        private List<char> allowableIconsList;
        private uint engravingSlotNumber;

        private EngravingPositionInfo()
            : base(ModelInfoObjectType.EngravingPositionInfo)
        {
        }

        protected EngravingPositionInfo(ModelInfoObjectType objectType)
            : base(objectType)
        {
        }

        public uint EngravingSlotNumber
        {
            get
            {
                return engravingSlotNumber;
            }
        }

        public float DistanceFromLeft
        {
            get
            {
                return distanceFromLeft;
            }
        }

        public float VerticalOffsetFromCenter
        {
            get
            {
                return verticalOffsetFromCenter;
            }
        }

        public float WidthLeftRightJustified
        {
            get
            {
                return widthLeftRight;
            }
        }

        public float WidthCenterJustified
        {
            get
            {
                return widthCenter;
            }
        }

        public float Height
        {
            get
            {
                return height;
            }
        }

        public EngravingStyleSystem EngravingStyleSystem
        {
            get
            {
                return engravingStyleSystem;
            }
        }

        public EngravingType EngravingType
        {
            get
            {
                return engravingType;
            }
        }

        public EngravingJustifications AllowableJustifications
        {
            get
            {
                return allowableJustifications;
            }
        }

        public EngravingDisplay AllowableDisplayType
        {
            get
            {
                return allowableDisplayType;
            }
        }

        public EngravingIconPosition AllowableIconPositions
        {
            get
            {
                return allowableIconPositions;
            }
        }

        public ReadOnlyCollection<EngravingFont> AllowableFontsList
        {
            get
            {
                if (allowableFontsList == null)
                {
                    allowableFontsList = new List<EngravingFont>();
                    // The list is assigned before this query runs, so later reads return the
                    // stored list without querying again.
                    using (var dbProvider = DataAccessManager.NewModelInfoProvider("sel_EngrFntTypeByEngrStyleSys", true))
                    {
                        dbProvider.Add("@EngravingStyleSystemID", (uint)EngravingStyleSystem);
                        IBelridorDataReader reader = dbProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            allowableFontsList.Add((EngravingFont)reader.GetNotNullInt32("EngravingFontID"));
                        }
                    }
                }
                // AsReadOnly wraps the stored list, so callers cannot change it.
                return allowableFontsList.AsReadOnly();
            }
        }

        public ReadOnlyCollection<int> AllowableFontSizeList
        {
            get
            {
                if (allowableFontSizesList == null)
                {

                    // Delegates to the static loader, so the stored sizes are exactly what
                    // GetAllowableFontSizeList returns for this style system.
                    allowableFontSizesList = GetAllowableFontSizeList(EngravingStyleSystem);

                }
                return allowableFontSizesList.AsReadOnly();
            }
        }

        public ReadOnlyCollection<char> AllowableIconsList
        {
            get
            {
                if (allowableIconsList == null)
                {
                    // This is the string of icon characters we are allowed to use
                    // for this panel
                    allowableIconsList = new List<char>();
                    // Each row gives an inclusive code range, and every code from IconMin to
                    // IconMax is added as a char.
                    using (var dbProvider = DataAccessManager.NewModelInfoProvider("sel_EngrIconInfoByEngrStyleSys", true))
                    {
                        dbProvider.Add("@EngravingStyleSystemID", (uint)EngravingStyleSystem);
                        IBelridorDataReader reader = dbProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            // adding all the characters to have comparison later on
                            var lowerRange = reader.GetNotNullInt32("IconMin");
                            var maxRange = reader.GetNotNullInt32("IconMax");

                            //making yourself comfortable with lower range onwards
                            allowableIconsList.Add((char)lowerRange);
                            // IconMin was added above and the loop starts one past it, so a row
                            // with IconMin 10 and IconMax 12 adds 10, 11 and 12. When IconMax is
                            // below IconMin, only IconMin is added.
                            lowerRange = lowerRange + 1;
                            for (int i = (int)lowerRange; i <= maxRange; i++)
                            {
                                allowableIconsList.Add((char)i);
                            }
                        }
                    }
                }
                return allowableIconsList.AsReadOnly();
            }

        }

        /// <summary>
        /// Unlike the icon ranges, each font-size row adds only its endpoints and not the sizes
        /// between them: a row with FontSizeMin 8 and FontSizeMax 12 adds 8 and 12. Sizes from
        /// different rows are appended in reader order, and duplicates are not removed.
        /// </summary>
        public static List<int> GetAllowableFontSizeList(EngravingStyleSystem engravingStyleSystem)
        {
            var allowableFontSizesList = new List<int>();
            using (var dbProvider = DataAccessManager.NewModelInfoProvider("sel_EngrFntSzForEngrStyleSys", true))
            {
                dbProvider.Add("@EngravingStyleSystemID", (uint)engravingStyleSystem);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    var lowerRange = reader.GetNotNullInt32("FontSizeMin");
                    var maxRange = reader.GetNotNullInt32("FontSizeMax");

                    //making yourself comfortable with lower range onwards
                    allowableFontSizesList.Add(lowerRange);
                    // The max is skipped when it is not above the min, so a row with equal bounds
                    // adds one entry.
                    if (maxRange > lowerRange)
                    {
                        allowableFontSizesList.Add(maxRange);
                    }
                }
            }
            return allowableFontSizesList;
        }

        internal static EngravingPositionInfo CreateNew(IBelridorDataReader reader)
        {
            // The reader must already be positioned on a row. Only the id is read for the cache
            // lookup, and the remaining columns are read only on a miss.
            var info = (EngravingPositionInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.EngravingPositionInfo, reader.GetNotNullUInt32("EngravingPositionInfoID"));
            if (info == null)
            {
                info = new EngravingPositionInfo();
                info.InitializeFromDatabase(reader);
                // Cached so that later CreateNew or Fetch calls for the same id return this same
                // object.
                ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
            }
            return info;
        }

        public static EngravingPositionInfo Fetch(uint id)
        {
            var info = (EngravingPositionInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.EngravingPositionInfo, id);
            if (info == null)
            {
                info = new EngravingPositionInfo();
                info.DBFetch(id);
                // When no row matches, DBFetch sets nothing, including Id, and this check turns
                // that case into a null result that is never cached.
                if (!info.HasValidId)
                {
                    //this info does not exist.
                    info = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
                }
            }

            return info;
        }

        protected void DBFetch(uint id)
        {
            using (var dbProvider = DataAccessManager.NewModelInfoProvider("sel_EngravingPositionInfo", true))
            {
                dbProvider.Add("@EngravingPositionInfoID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Only the first row is read. An id with no row leaves the object uninitialized.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("EngravingPositionInfoID");
            distanceFromLeft = reader.GetFloat("DistanceFromLeft").Value;
            verticalOffsetFromCenter = reader.GetFloat("VerticalOffsetFromCenter").Value;
            widthLeftRight = reader.GetFloat("WidthLeftRightJustified").Value;
            widthCenter = reader.GetFloat("WidthCenterJustified").Value;
            height = reader.GetFloat("Height").Value;
            // The font, size and icon queries are all keyed by this value, so it determines what
            // the lazy lists load.
            engravingStyleSystem = (EngravingStyleSystem)reader.GetNotNullInt32("EngravingStyleSystemID");
            engravingType = (EngravingType)reader.GetNotNullInt32("EngravingTypeID");
            // These three values are cast from the stored numbers with no range check, so a number
            // that matches no enum member is kept as it is.
            allowableJustifications = (EngravingJustifications)reader.GetInt32("EngravingJustificationType").Value;
            allowableDisplayType = (EngravingDisplay)reader.GetNotNullUInt32("EngravingDisplayType");
            allowableIconPositions = (EngravingIconPosition)reader.GetNotNullUInt32("EngravingIconPositionType");
            engravingSlotNumber = reader.GetNotNullUInt32("EngravingSlotNumber");
        }
    }
}
