/*
 * Reads faceplate catalog records through named database queries and keeps the resulting objects
 * in the shared model-info cache. FaceplateInfo and FaceplateSystemGroupInfo are built only
 * through their static Fetch methods. Fetch checks the cache, runs DBFetch, lets
 * InitializeFromDatabase fill fields from the first row, and caches only records whose id came
 * back valid. Related lists such as color groups, engraving positions, systems and station types
 * load on first property access and stay on the instance. FaceplateEngravingMappingInfo holds
 * source-to-target slot pairs for moving engravings between appearances. FaceplateStyle folds
 * faceplate systems and opening types into a few fixed styles, and two comparers order colors and
 * color groups by SortOrder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
   
    #region FaceplateInfo
    
    /// <summary>
    /// FaceplateInfo
    /// </summary>
    public class FaceplateInfo : ModelInfoComponentObjectBase
    {
        #region private data

        /// <summary>
        /// Gang count, assigned only in InitializeFromDatabase from the NumberOfGangs column.
        /// </summary>
        private uint numberOfGangs;
        private List<ColorGroupInfo> availableColorGroups = null; //now holds all possible ColorGroupInfos for this FaceplateInfo (since there are no more MXInfos on system devices)
        private List<ColorInfo> availableColors = null; //holds all possible ColorInfos for this FaceplateInfo after merging together all availableColorGroups
        /// <summary>
        /// Stays null until FaceplateEngravingPositionInfoIds is read or
        /// GetFaceplateEngravingPositionInfoIds runs; either path fills it from the database.
        /// </summary>
        private List<uint> faceplateEngravingPositionInfoIds;
        /// <summary>
        /// Filled from the IsCustomFaceplate column during InitializeFromDatabase, and false until
        /// then.
        /// </summary>
        private bool isCustomFaceplate;

        //for fetching cs-d faceplate systems
        private static Dictionary<int, string> faceplateSystemColumnNames;
        /// <summary>
        /// Maps a one-based position in a csdFaceplateSystemIds argument list to the parameter name
        /// sent for that id, so the first extra id goes out as CSD1FaceplateSystemID and the sixth
        /// as CSD6FaceplateSystemID. Only keys 1 to 6 exist.
        /// </summary>
        static FaceplateInfo()
        {
            faceplateSystemColumnNames = new Dictionary<int, string>();
            faceplateSystemColumnNames.Add(1, "CSD1FaceplateSystemID");
            faceplateSystemColumnNames.Add(2, "CSD2FaceplateSystemID");
            faceplateSystemColumnNames.Add(3, "CSD3FaceplateSystemID");
            faceplateSystemColumnNames.Add(4, "CSD4FaceplateSystemID");
            faceplateSystemColumnNames.Add(5, "CSD5FaceplateSystemID");
            faceplateSystemColumnNames.Add(6, "CSD6FaceplateSystemID");
        }

        #endregion
        #region ctor

        // CANNOT USE get_id!  NO ID HAS BEEN ASSIGNED YET!  ASSIGNING ID TO INFO IS A BAD IDEA!
        private FaceplateInfo() : base(ModelInfoObjectType.FaceplateInfo) { }

        #endregion

        #region public properties

        /// <summary>
        /// Includes all possible ColorGroups (that can hold DeviceModels)
        /// </summary>
        public ReadOnlyCollection<ColorGroupInfo> AvailableColorGroups
        {
            // On first read, runs SEL_COLORGROUPFORMODELINFOID for this Id and resolves each
            // returned ColorGroupInfoID through ColorGroupInfo.Fetch; later reads reuse the same
            // list. Instances come only from Fetch, so Id is already set when this runs.
            get
            {
                if (availableColorGroups == null)
                {
                    availableColorGroups = new List<ColorGroupInfo>();

                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_COLORGROUPFORMODELINFOID", true))
                    {
                        provider.Add("@modelInfoID", Id);

                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            availableColorGroups.Add(ColorGroupInfo.Fetch(reader.GetNotNullUInt32("ColorGroupInfoID")));
                        }
                    }
                }

                // AsReadOnly wraps the cached list, so callers cannot add or remove groups through
                // the returned collection.
                return availableColorGroups.AsReadOnly();
            }
        }

        /// <summary>
        /// Flattens the colors of every available group, in group order, and caches the result. A
        /// color that appears in two groups is added twice because nothing checks for duplicates.
        /// For example, group A with white and ivory and group B with ivory give white, ivory,
        /// ivory.
        /// </summary>
        public ReadOnlyCollection<ColorInfo> AvailableColors
        {
            get
            {
                if (availableColors == null)
                {
                    availableColors = new List<ColorInfo>();

                    foreach (ColorGroupInfo cg in AvailableColorGroups)
                    {
                        foreach (ColorInfo c in cg.Colors)
                        {
                            availableColors.Add(c);
                        }
                    }
                }

                return availableColors.AsReadOnly();
            }
        }

        public uint NumberOfGangs
        {
            get
            {
                return numberOfGangs;
            }
        }

        /// <summary>
        /// Loads only on first access. The returned list is the cached instance itself, so changes
        /// a caller makes to it are seen by later reads.
        /// </summary>
        public List<uint> FaceplateEngravingPositionInfoIds
        {
            get
            {
                if (faceplateEngravingPositionInfoIds == null)
                {
                    // The call assigns the field as a side effect, which is why its return value
                    // is ignored here.
                    GetFaceplateEngravingPositionInfoIds();
                }
                return faceplateEngravingPositionInfoIds;
            }
        }

        public bool IsCustomFaceplate
        {
            get
            {
                return this.isCustomFaceplate;
            }
        }
        #endregion

        
        #region public methods

        /// <summary>
        /// Runs sel_FpInfoByGangsAndFpID with the gang count and system id and resolves each
        /// returned ModelInfoID through Fetch, keeping the query's row order. An id that Fetch
        /// cannot resolve is added as a null entry, since the result is not checked.
        /// </summary>
        public static Collection<FaceplateInfo> GetFaceplateInfo(uint numberOfGangs, uint faceplateSystemID)
        {
            Collection<FaceplateInfo> faceplateInfos = new Collection<FaceplateInfo>();
            

            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FpInfoByGangsAndFpID", true))
            {
                provider.Add("@NumberOfGangs", numberOfGangs);
                provider.Add("@FaceplateSystemID", faceplateSystemID);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    faceplateInfos.Add(Fetch((uint)reader.GetNotNullInt32("ModelInfoID")));
                }
            }
            return faceplateInfos;
        }

        /// <summary>
        /// Uses the same query as the two-argument overload and adds one extra parameter per id,
        /// named by that id's position through the static table. Passing more than six ids makes
        /// the dictionary lookup throw KeyNotFoundException before the query runs; passing none
        /// sends only the two base parameters.
        /// </summary>
        public static Collection<FaceplateInfo> GetFaceplateInfo(uint numberOfGangs, uint faceplateSystemID, params uint[] csdFaceplateSystemIds)
        {
            Collection<FaceplateInfo> faceplateInfos = new Collection<FaceplateInfo>();


            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FpInfoByGangsAndFpID", true))
            {
                provider.Add("@NumberOfGangs", numberOfGangs);
                provider.Add("@FaceplateSystemID", faceplateSystemID);
                // The loop index starts at 1 to match the dictionary keys, while the array is read
                // at i - 1. For example, ids {7, 9} add CSD1FaceplateSystemID=7 and
                // CSD2FaceplateSystemID=9.
                for (int i = 1; i <= csdFaceplateSystemIds.Length; i++)
                {
                    provider.Add(faceplateSystemColumnNames[i], csdFaceplateSystemIds[i - 1]);
                }
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    faceplateInfos.Add(Fetch((uint)reader.GetNotNullInt32("ModelInfoID")));
                }
            }
            return faceplateInfos;
        }

        /// <summary>
        /// Returns the first available group whose Colors contains the given color, comparing by
        /// ColorInfo equality, or null when no group holds it. Loads AvailableColorGroups if it has
        /// not been read yet.
        /// </summary>
        public ColorGroupInfo GetColorGroupInfo(ColorInfo color)
        {
            foreach (ColorGroupInfo cgInfo in AvailableColorGroups)
            {
                if (cgInfo.Colors.Contains(color))
                {
                    return cgInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Always re-runs SEL_FpEngPosInfosByFpModelInfo and replaces the cached list, unlike the
        /// property, which queries only while the field is null. The returned list is the new
        /// cached instance.
        /// </summary>
        public List<uint> GetFaceplateEngravingPositionInfoIds()
        {
           
            faceplateEngravingPositionInfoIds = new List<uint>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_FpEngPosInfosByFpModelInfo", true))
            {
                provider.Add("@faceplateModelInfoId", Id);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    faceplateEngravingPositionInfoIds.Add((uint)reader.GetNotNullInt32("FaceplateEngravingPstInfoId"));
                }
            }
            return faceplateEngravingPositionInfoIds;
        }

        /// <summary>
        /// Narrows the gang and system query by color group through sel_FpInfoByGangsClrAndFpID.
        /// Results are resolved through Fetch in row order, as in the other overloads.
        /// </summary>
        public static Collection<FaceplateInfo> GetFaceplateInfo(uint numberOfGangs, uint faceplateSystemID, uint colorGroupId)
        {
            Collection<FaceplateInfo> faceplateInfos = new Collection<FaceplateInfo>();


            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FpInfoByGangsClrAndFpID", true))
            {
                provider.Add("@NumberOfGangs", numberOfGangs);
                provider.Add("@ColorGroupInfoID", colorGroupId); 
                provider.Add("@FaceplateSystemID", faceplateSystemID);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    faceplateInfos.Add(Fetch((uint)reader.GetNotNullInt32("ModelInfoID")));
                }
            }
            return faceplateInfos;
        }

        /// <summary>
        /// Runs the color-group query plus up to six position-named extra system ids, added by the
        /// same one-based loop as the overload without a color group.
        /// </summary>
        public static Collection<FaceplateInfo> GetFaceplateInfo(uint numberOfGangs, uint faceplateSystemID, uint colorGroupId, params uint[] csdFaceplateSystemIds)
        {
            Collection<FaceplateInfo> faceplateInfos = new Collection<FaceplateInfo>();

            
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FpInfoByGangsClrAndFpID", true))
            {
                provider.Add("@NumberOfGangs", numberOfGangs);
                provider.Add("@ColorGroupInfoID", colorGroupId);
                provider.Add("@FaceplateSystemID", faceplateSystemID);
                for (int i = 1; i <= csdFaceplateSystemIds.Length; i++)
                {
                    provider.Add(faceplateSystemColumnNames[i], csdFaceplateSystemIds[i - 1]);
                }
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    faceplateInfos.Add(Fetch((uint)reader.GetNotNullInt32("ModelInfoID")));
                }
            }
            return faceplateInfos;
        }
        /// <summary>
        /// Adds the opening type, sent as its integer enum value, to the gang, color group and
        /// system filters through sel_FpInfoByGangsClrFpIDAndOpTp.
        /// </summary>
        public static Collection<FaceplateInfo> GetFaceplateInfo(uint numberOfGangs, uint faceplateSystemID, uint colorGroupId,OpeningType openingType)
        {
            Collection<FaceplateInfo> faceplateInfos = new Collection<FaceplateInfo>();

            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FpInfoByGangsClrFpIDAndOpTp", true))
            {
                provider.Add("@NumberOfGangs", numberOfGangs);
                provider.Add("@ColorGroupInfoID", colorGroupId);
                provider.Add("@FaceplateSystemID", faceplateSystemID);
                provider.Add("@OpeningType", (int)openingType);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    faceplateInfos.Add(Fetch((uint)reader.GetNotNullInt32("ModelInfoID")));
                }
            }
            return faceplateInfos;
        }

        
        #endregion
        #region fetch, dbfetch and data initialization
        /// <summary>
        /// Returns the cached FaceplateInfo for this id when present; otherwise builds one, loads
        /// it with DBFetch and caches it only if the load set a valid id. Returns null when no row
        /// matched, so repeated lookups of a missing id query the database each time.
        /// </summary>
        public static FaceplateInfo Fetch(uint id)
        {
            // The as cast gives null both when nothing is cached and when the cached object is not
            // a FaceplateInfo, and either case falls through to a database load.
            FaceplateInfo fpInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.FaceplateInfo, id) as FaceplateInfo;
            if (fpInfo == null)
            {
                fpInfo = new FaceplateInfo();
                fpInfo.DBFetch(id);
                //if the info was not found, don't add it to the cache
                if (!fpInfo.HasValidId)
                {
                    fpInfo = null;
                }
                else
                {
                    // Only objects with a valid id reach the shared cache, so every cached entry
                    // came from a row that existed.
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(fpInfo);
                }
            }

            return fpInfo;
        }

        /// <summary>
        /// Runs sel_FaceplateInfo and reads at most the first row. With no row,
        /// InitializeFromDatabase is skipped and the fields keep their defaults, which Fetch checks
        /// through HasValidId.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FaceplateInfo", true))
            {
                provider.Add("@ModelInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        /// <summary>
        /// Fills the gang count, model info and custom flag from one sel_FaceplateInfo row. The
        /// ModelInfoID column is read twice, once for Id and once for SetModelInfo.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            //need to set the id first!
            Id = reader.GetNotNullUInt32("ModelInfoID");
            numberOfGangs = reader.GetNotNullUInt32("NumberOfGangs");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            isCustomFaceplate = reader.GetBool("IsCustomFaceplate");
        }
        #endregion
        
        #region Utils
        /// <summary>
        /// Looks up the faceplate model info id tied to a device model with a scalar query. Returns
        /// 0 when the query gives null or a value whose text is empty; a database null also counts,
        /// because DBNull converts to an empty string. Other values go through UInt32.Parse, which
        /// throws FormatException or OverflowException on text that is not a valid unsigned 32-bit
        /// number.
        /// </summary>
        public static uint GetFaceplateModelInfoId(uint deviceModelInfoId)
        {
            uint fpModelInfoId = 0;

            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_FPINFOBYDEVICEMODELINFOID", true))
            {      
                provider.Add("@DEVICEMODELINFOID", deviceModelInfoId);
               
                object fpModelInfoIdValue = provider.ExecuteScalar();
                if(fpModelInfoIdValue != null && !String.IsNullOrEmpty(fpModelInfoIdValue.ToString()))
                    fpModelInfoId = UInt32.Parse(fpModelInfoIdValue.ToString());
            }
            return fpModelInfoId;
        }
        #endregion
    }
    #endregion

    #region FaceplateInfoEngravingMappingList

    /// <summary>
    /// Holds the source-slot to target-slot pairs that CreateNew loads for one pair of appearance
    /// values. Each pair's key is the source component number and its value the target. A negative
    /// number on either side marks a slot with no counterpart, which the two Should methods test.
    /// </summary>
    public class FaceplateEngravingMappingInfo
    {

        #region private data

        private string sourceAppearanceTypeInfo;
        private string targetAppearanceTypeInfo;
        private List<KeyValuePair<int, int>> faceplateEngravingMappingList; 
        
        #endregion

        #region Public Properties

        public string SourceAppearanceTypeInfo
        {
            get
            {
                return sourceAppearanceTypeInfo;
            }
        }
        public string TargetAppearanceTypeInfo
        {
            get
            {
                return targetAppearanceTypeInfo;
            }
        }
        #endregion

        /// <summary>
        /// Creates a new FaceplateEngravingMappingInfo instance.
        /// </summary>
        /// <param name="targetModelAppearanceTypeInfo">Appearance value of target faceplate.</param>
        /// <param name="sourceModelAppearanceTypeInfo">Appearance value of source faceplate.</param>
        /// <returns>A new FaceplateEngravingMappingInfo instance.</returns>
        internal static FaceplateEngravingMappingInfo CreateNew(string targetModelAppearanceTypeInfo, string sourceModelAppearanceTypeInfo)
        
        {
            // The argument order is target then source; swapping them at a call site would load
            // the reverse mapping without any error.
            FaceplateEngravingMappingInfo fpInfo = new FaceplateEngravingMappingInfo();

            //Fetch the FP engraving map info
            fpInfo.faceplateEngravingMappingList = new List<KeyValuePair<int, int>>();
            fpInfo.targetAppearanceTypeInfo = targetModelAppearanceTypeInfo;
            fpInfo.sourceAppearanceTypeInfo = sourceModelAppearanceTypeInfo;

            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("FETCHFPEngravingMAP", true))
            {
                provider.Add("@SourceModelAppearanceValue", sourceModelAppearanceTypeInfo);
                provider.Add("@TargetModelAppearanceValue", targetModelAppearanceTypeInfo);
                IBelridorDataReader reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    // GetInt32 returns a nullable value here, so a null component number in either
                    // column makes .Value throw InvalidOperationException.
                    int sourceComponentNumber = reader.GetInt32("SourceComponentNumber").Value;
                    int targetComponentNumber = reader.GetInt32("TargetComponentNumber").Value;
                    // Rows are kept in query order and duplicates are not filtered, which matters
                    // to the Single lookups below.
                    fpInfo.faceplateEngravingMappingList.Add(new KeyValuePair<int, int>(sourceComponentNumber, targetComponentNumber));

                }
            }
            return fpInfo;
        }

        /// <summary>
        /// Given the source engraving slot number (from source faceplate), this function returns the target engraving slot number (in target faceplate).
        /// Applicable only when sourceFaceplate and targetFaceplate are custom faceplates.
        /// </summary>
        /// <param name="sourceEngravingSlotNumber">Slot number in source faceplate whose engraving is being copied.</param>
        /// <returns>The target slot number.</returns>
        public int GetTargetEngravingSlotNumber(int sourceEngravingSlotNumber)
        {
            // Single finds the pair whose key equals the source slot. It throws
            // InvalidOperationException when no pair has that key or when more than one does, so
            // every slot looked up must appear exactly once as a source. The result may be
            // negative.
            return faceplateEngravingMappingList.Single<KeyValuePair<int, int>>(p => p.Key == sourceEngravingSlotNumber).Value;
        }

        /// <summary>
        /// Given the target engraving slot number (for target faceplate), this function returns the source engraving slot number (in source faceplate).
        /// Applicable only when sourceFaceplate and targetFaceplate are custom faceplates.
        /// </summary>
        /// <param name="targetEngravingSlotNumber">Slot number in target faceplate whose engraving is being replaced with that of source faceplate.</param>
        /// <returns>The source slot number.</returns>
        public int GetSourceEngravingSlotNumber(int targetEngravingSlotNumber)
        {
            // Looks up the pair by its value instead. The same exactly-one rule applies, now to
            // target slot numbers.
            return faceplateEngravingMappingList.Single<KeyValuePair<int, int>>(p => p.Value == targetEngravingSlotNumber).Key;
        }

        /// <summary>
        /// Given the slot number of target component, returns whether the engraving needs to be deleted 
        /// from target component after switching faceplates.
        /// </summary>
        /// <param name="componentNumber">Slot number in target faceplate where an engraving may exist.</param>
        /// <returns>True if the target component's engraving needs to be deleted, false otherwise.</returns>
        public bool ShouldEngravingBeDeleted(UInt32 componentNumber)
        {
            // Treats the number as a source slot and reports true when it maps to a negative
            // target. For example, with pair (3, -1) an argument of 3 gives true, and with pair
            // (3, 5) it gives false. Convert.ToInt32 throws OverflowException for values above
            // int.MaxValue.
            return GetTargetEngravingSlotNumber(Convert.ToInt32(componentNumber)) < 0;
        }

        /// <summary>
        /// Given the slot number of target component, returns whether the engraving needs to be transferred 
        /// from corresponding component in the source faceplate after switching faceplates.
        /// </summary>
        /// <param name="componentNumber">Slot number in target faceplate where an engraving needs to be transferred.</param>
        /// <returns>True if the engraving needs to be transferred from coresponding slot the source faceplate to
        /// target faceplate, false otherwise.</returns>
        public bool ShouldEngravingBeCreated(UInt32 componentNumber)
        {
            // Treats the number as a target slot and reports true when its source is negative. For
            // example, with pair (-1, 4) an argument of 4 gives true, and with pair (2, 4) it
            // gives false.
            return GetSourceEngravingSlotNumber(Convert.ToInt32(componentNumber)) < 0;
        }

    }

    #endregion

    #region FaceplateStyle Class
    /// <summary>
    /// Type-safe enumeration of faceplate styles. It has five fixed static instances, each pairing
    /// a representative faceplate system and opening type with a numeric Id, plus a mapping from
    /// any system and opening type to one of them.
    /// </summary>
    public class FaceplateStyle : Belridor.Gulliver.Infrastructure.Utilities.TypeSafeEnum
    {
        /// <summary>
        /// Private, so the only styles are the static fields declared below.
        /// </summary>
        private FaceplateStyle(FaceplateSystem faceplateSystem, OpeningType openingType, int id)
        {
            this.FaceplateSystem = faceplateSystem;
            this.OpeningType = openingType;
            this.Id = id;
        }

        public FaceplateSystem FaceplateSystem { get; private set; }
        public OpeningType OpeningType { get; private set; }
        /// <summary>
        /// Exposes the ordinal kept by the TypeSafeEnum base, not Id.
        /// </summary>
        public int SortOrder
        {
            get
            {
                return this.ordinal;
            }
        }

        /// <summary>
        /// Publicly settable, unlike the other two properties, so outside code can change the Id of
        /// a shared static instance.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Maps a faceplate system to a style, and the opening type matters only for the
        /// architectural systems. For example, Nova with OpeningType.Designer gives
        /// InsertArchitectural and Nova with any other opening gives NonInsertArchitectural.
        /// Vierti1CRound gives Designer whatever the opening, and a system not listed gives
        /// Unknown.
        /// </summary>
        public static FaceplateStyle GetFaceplateStyle(FaceplateSystem faceplateSystem, OpeningType openingType)
        {
            // This is the result for any system no case names, since the switch has no default
            // branch.
            FaceplateStyle faceplateStyle = FaceplateStyle.Unknown;

            switch (faceplateSystem)
            {
                case FaceplateSystem.NovaTStar:
                case FaceplateSystem.Nova:
                case FaceplateSystem.Euro:
                case FaceplateSystem.ArchitecturalWired:
                case FaceplateSystem.SeeTouchBangOlufsen:
                    // Only OpeningType.Designer counts as an insert opening; every other value,
                    // including Unknown, selects the non-insert style.
                    faceplateStyle = ((openingType == OpeningType.Designer) ? FaceplateStyle.InsertArchitectural : FaceplateStyle.NonInsertArchitectural);
                    break;
                case FaceplateSystem.Designer:
                case FaceplateSystem.LSIDesigner:
                case FaceplateSystem.Vierti1CSquare:
                case FaceplateSystem.Vierti2CSquare:
                case FaceplateSystem.Vierti1CRound:
                case FaceplateSystem.Vierti2CRound:
                    faceplateStyle = FaceplateStyle.Designer;
                    break;
                case FaceplateSystem.Palladiom:
                    faceplateStyle = FaceplateStyle.Palladiom;
                    break;
            }

            return faceplateStyle;
        }

        /// <summary>
        /// Ids run from 0 to 4 across the five instances. The two architectural styles both record
        /// NovaTStar as their system, so the FaceplateSystem of a style returned by
        /// GetFaceplateStyle need not equal the system passed in.
        /// </summary>
        public static FaceplateStyle Unknown = new FaceplateStyle(FaceplateSystem.Unknown, OpeningType.Unknown, 0x00);
        [I18NInformation(13040)]
        public static FaceplateStyle Designer = new FaceplateStyle(FaceplateSystem.Designer, OpeningType.Designer, 0x01);

        [I18NInformation(14109)]
        public static FaceplateStyle InsertArchitectural = new FaceplateStyle(FaceplateSystem.NovaTStar, OpeningType.Designer, 0x02);

        [I18NInformation(22789)]
        public static FaceplateStyle NonInsertArchitectural = new FaceplateStyle(FaceplateSystem.NovaTStar, OpeningType.NoOpening, 0x03);
       
        [I18NInformation(6065)]
        public static FaceplateStyle Palladiom = new FaceplateStyle(FaceplateSystem.Palladiom, OpeningType.NoOpening, 0x04);   

    }
    #endregion

    #region FaceplateSystemGroupInfo Class
    /// <summary>
    /// Groups faceplate systems under one translated description and lists the control-station
    /// device types they support. Fetch only builds groups whose id ProductInfo lists. The systems
    /// and station types are queried lazily and cached per instance.
    /// </summary>
    public class FaceplateSystemGroupInfo : ModelInfoComponentObjectBase
    {
                #region private data

        private string description;
        private List<FaceplateSystemInfo> faceplateSystemInfos;
        private List<ControlStationDeviceType> controlStationDeviceTypes;
        private IEnumerable<KeyValuePair<FaceplateSystem, ControlStationDeviceType>> supportedFaceplateControlStationType;
        #endregion


        /// <summary>
        /// Public, unlike the FaceplateInfo constructor. The lazy properties read Id, so they rely
        /// on an instance loaded through Fetch.
        /// </summary>
        public FaceplateSystemGroupInfo() : base(ModelInfoObjectType.FaceplateSystemGroupInfo) { }

        #region public properties
        public string Description
        {
            get
            {
                return this.description;
            }
        }

        /// <summary>
        /// Not cached here; each read asks ProductInfo.Instance for this group's display info.
        /// </summary>
        public FaceplateSystemGroupDisplayInfo DisplayInfo
        {
            get
            {
                return ProductInfo.Instance.GetDisplayInfoForFaceplateSystemGroupInfo(this); 
            }
        }

        /// <summary>
        /// On first read, runs sel_FpSysByFpSysGrp for this group's Id and resolves each
        /// FaceplateSystemID through FaceplateSystemInfo.Fetch in row order; later reads reuse the
        /// list.
        /// </summary>
        public ReadOnlyCollection<FaceplateSystemInfo> FaceplateSystemInfos
        {
            get
            {
                if (this.faceplateSystemInfos == null)
                {
                    this.faceplateSystemInfos = new List<FaceplateSystemInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FpSysByFpSysGrp", true))
                    {
                        provider.Add("@FaceplateSystemGroupInfoID", Id);

                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            faceplateSystemInfos.Add(FaceplateSystemInfo.Fetch(reader.GetNotNullUInt32("FaceplateSystemID")));
                        }
                    }

                }
                return this.faceplateSystemInfos.AsReadOnly();
            }
        }

        /// <summary>
        /// On first read, runs sel_CsdTypeByFpSysGrp and casts each unsigned column value straight
        /// to ControlStationDeviceType. A number with no matching enum member is kept as an unnamed
        /// enum value.
        /// </summary>
        public ReadOnlyCollection<ControlStationDeviceType> SupportedControlStationDeviceTypes
        {
            get
            {
                if (this.controlStationDeviceTypes == null)
                {
                    this.controlStationDeviceTypes = new List<ControlStationDeviceType>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_CsdTypeByFpSysGrp", true))
                    {
                        provider.Add("@FaceplateSystemGroupInfoID", Id);

                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            controlStationDeviceTypes.Add((ControlStationDeviceType)reader.GetNotNullUInt32("ControlStationDeviceType"));
                        }
                    }
                }
                return this.controlStationDeviceTypes.AsReadOnly();
            }
        }

        /// <summary>
        /// Pairs every faceplate system in the group with every supported station type, a cross
        /// product. For example, two systems and three station types give six pairs, grouped by
        /// system. Only the query is cached, not its results.
        /// </summary>
        public IEnumerable<KeyValuePair<FaceplateSystem, ControlStationDeviceType>> SupportedFaceplateControlStationType
        {
            get
            {
                if (this.supportedFaceplateControlStationType == null)
                {
                    // FaceplateSystemInfos loads as soon as this query is built, while
                    // SupportedControlStationDeviceTypes is read inside the lambda and so loads
                    // only when the sequence is first enumerated.
                    this.supportedFaceplateControlStationType = FaceplateSystemInfos.SelectMany(currentfaceplateSystem => 
                        SupportedControlStationDeviceTypes.Select(currentCsdType => 
                            new KeyValuePair<FaceplateSystem, ControlStationDeviceType>(currentfaceplateSystem.FaceplateSystem, currentCsdType))
                        );
                }

                return this.supportedFaceplateControlStationType;
            }
        }

        /// <summary>
        /// Takes the default color of the first system in FaceplateSystemInfos order. A group with
        /// no systems makes the indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public ColorInfo DefaultColor
        {
            get
            {
                return FaceplateSystemInfos[0].DefaultColor;
            }
        }

        /// <summary>
        /// Set only from the CanChangeFaceplateStyle column in InitializeFromDatabase.
        /// </summary>
        public bool CanChangeFaceplateStyle { get; private set; }
        #endregion
        
        #region private methods 

        /// <summary>
        /// Merges each group's colors into finishMap. It adds a key with an empty list for any
        /// group not yet present, then appends only colors that list does not already hold. Calling
        /// it again with overlapping groups leaves no duplicate colors under any key, and existing
        /// entries keep their order.
        /// </summary>
        private void FillColorFinishColorInfoMap(SortedDictionary<ColorGroupInfo, List<ColorInfo>> finishMap, List<ColorGroupInfo> availableColorGroups)
        {           
            foreach (ColorGroupInfo cg in availableColorGroups)
            {
                //check whether the color group is there
                if (!finishMap.ContainsKey(cg))
                {
                    finishMap.Add(cg, new List<ColorInfo>());
                }

                foreach (ColorInfo c in cg.Colors)
                {
                    //check whether the right color is there
                    if (!finishMap[cg].Contains(c))
                    {
                        finishMap[cg].Add(c);
                    }
                }
            }
        }
        #endregion

        #region fetch, dbfetch and InitializeFromDatabase

        /// <summary>
        /// Returns null without touching the cache or the database when ProductInfo does not list
        /// the id. Otherwise it follows the same cache, load, validate and cache steps as
        /// FaceplateInfo.Fetch.
        /// </summary>
        public static FaceplateSystemGroupInfo Fetch(uint id)
        {
            if (!ProductInfo.Instance.FaceplateSystemGroupInfoIds.ContainsKey(id))
            {
                return null;
            }

            FaceplateSystemGroupInfo rc = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.FaceplateSystemGroupInfo, id) as FaceplateSystemGroupInfo;

            if (rc == null)
            {
                rc = new FaceplateSystemGroupInfo();

                rc.DBFetch(id);

                //if the info was not found, don't add it to the cache
                if (!rc.HasValidId)
                {
                    rc = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(rc);
                }
            }

            return rc;
        }

        /// <summary>
        /// Reads only the first row of sel_FacePlateSystemGroupInfoNew. With no row, the fields
        /// stay at their defaults and Fetch drops the object.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FacePlateSystemGroupInfoNew", true))
            {
                provider.Add("@FaceplateSystemGroupInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            var i18n = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();
            //need to set the id first!
            this.Id = reader.GetNotNullUInt32("FaceplateSystemGroupInfoID");
            // The description is resolved through the I18N reader at load time and stored as a
            // plain string. A cached group therefore keeps the language that was active when it
            // was first fetched.
            this.description = i18n.GetString(reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID"));
            this.CanChangeFaceplateStyle = reader.GetBool("CanChangeFaceplateStyle");
        }
        #endregion
    }
    #endregion

    #region ColorInfo List Sorter
    /// <summary>
    /// Orders colors by ascending SortOrder by returning the difference of the two values cast to
    /// int. For example, SortOrder 2 against 5 gives -3, so the first color sorts earlier.
    /// </summary>
    class ColorInfoListSorter : IComparer<ColorInfo>
    {
        #region IComparer<ColorInfo> Members

        public int Compare(ColorInfo color1, ColorInfo color2)
        {
            return (int)(color1.SortOrder - color2.SortOrder);
        }

        #endregion
    }
    #endregion

    #region ColorGroupInfo List Sorter
    /// <summary>
    /// Applies the same difference-based ordering as ColorInfoListSorter to color group SortOrder
    /// values.
    /// </summary>
    class ColorGroupInfoListSorter : IComparer<ColorGroupInfo>
    {
        #region IComparer<ColorGroupInfo> Members

        public int Compare(ColorGroupInfo colorGroup1, ColorGroupInfo colorGroup2)
        {
            return (int)(colorGroup1.SortOrder - colorGroup2.SortOrder);
        }
        #endregion
    }
    #endregion
}
