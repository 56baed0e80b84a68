/*
 * Loads one touchscreen keypad record, either by id or from an open reader, and keeps one shared
 * instance per id in the model info object cache so repeated lookups return the same object. Fetch
 * checks the cache first; otherwise DBFetch runs a query, InitializeFromDatabase fills the fields,
 * and the object is cached only when it has a valid id. Initialisation also turns the model's
 * appearance enumeration name and the row's appearance value into an enum. That enum's numeric
 * value keys a lazily resolved appearance type info. Button groups and the keypads sharing this
 * page template are queried on first access and kept for the object's lifetime, and
 * IsProgrammingLost compares this keypad's appearance mapping against another keypad.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents a touchscreen keypad in the app.
    /// </summary>
    public class TouchscreenKeypadInfo : ModelInfoComponentObjectBase
    {
        #region Member Variables
        /// <summary>
        /// Filled on the first read of TouchscreenButtonGroupInfoList and never reloaded; null
        /// means the query has not run yet.
        /// </summary>
        private ReferenceLazyLoadList<uint, ModelInfoObjectType, TouchscreenButtonGroupInfo> touchscreenButtonGroupInfos;
        private TouchscreenPageTemplateType touchscreenPageTemplateType;
        private I18NStringKey nameStringKey;
        private ReferenceLazyLoadList<uint, ModelInfoObjectType, TouchscreenKeypadInfo> availableTouchscreenKeypadInfos;
        /// <summary>
        /// Raw appearance name from the row; it is kept even when it cannot be parsed into
        /// modelAppearance.
        /// </summary>
        private string modelAppearanceEnumerationValue;
        /// <summary>
        /// Null when no appearance enum value was resolved, which makes the
        /// TouchScreenKeypadAppearanceTypeInfo property return null.
        /// </summary>
        private ReferenceLazyLoad<uint, ModelInfoObjectType, TouchScreenKeypadAppearanceTypeInfo> touchScreenKeypadAppearanceTypeInfo;
        /// <summary>
        /// Stays null unless both the enumeration type and the value name are found during
        /// InitializeFromDatabase.
        /// </summary>
        private Enum modelAppearance;
        #endregion Member Variables

        #region Properties
        public TouchscreenPageTemplateType TouchscreenPageTemplateType
        {
            get { return touchscreenPageTemplateType; }
        }

        public string KeypadName
        {
            // The string is looked up on every read rather than stored, so the text follows the
            // reader's current state.
            get { return BelridorI18NReader.GetReader().GetInstance().GetString(nameStringKey); }
        }

        public ReferenceLazyLoadReadOnlyCollection<uint, ModelInfoObjectType, TouchscreenButtonGroupInfo> TouchscreenButtonGroupInfoList
        {
            get
            {
                // The query runs once per instance; an empty result still leaves a non-null empty
                // list, so it is not run again.
                if (touchscreenButtonGroupInfos == null)
                {
                    touchscreenButtonGroupInfos = new ReferenceLazyLoadList<uint, ModelInfoObjectType, TouchscreenButtonGroupInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TscrBtnGrpInfoForTscrKpInfo"))
                    {
                        // Restricts the button groups to this keypad's model and to groups
                        // assigned to this keypad id.
                        provider.Add("@ModelInfoID", ModelInfo.Id);
                        provider.Add("@TscrKeypadInfoAssignedToId", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            // Each row contributes only an id paired with
                            // TouchscreenButtonGroupInfo.Fetch, so the entry is resolved through
                            // the cache-or-database lookup rather than built from this reader.
                            touchscreenButtonGroupInfos.Add(reader.GetNotNullUInt32("TouchscreenButtonGroupInfoID"),
                                            TouchscreenButtonGroupInfo.Fetch);
                        }
                    }
                }
                // Callers get a read-only view; the underlying list stays owned by this object.
                return touchscreenButtonGroupInfos.AsReadOnly();
            }
        }

        private string ModelAppearanceEnumerationValue
        {
            get { return modelAppearanceEnumerationValue; }
        }

        public Object ModelAppearance
        {
            get { return modelAppearance; }
        }

        public TouchScreenKeypadAppearanceTypeInfo TouchScreenKeypadAppearanceTypeInfo
        {
            get
            {
                if (this.touchScreenKeypadAppearanceTypeInfo != null)
                {
                    // The value comes from TouchScreenKeypadAppearanceTypeInfo.Fetch with the id
                    // captured at initialisation.
                    return this.touchScreenKeypadAppearanceTypeInfo.Value;
                }
                return null;
            }
        }
        #endregion Properties

        #region Ctor
        /// <summary>
        /// Constructor for TouchscreenKeypadInfo.
        /// </summary>
        private TouchscreenKeypadInfo() : base(ModelInfoObjectType.TouchscreenKeypadInfo)
        { }
        #endregion Ctor

        #region Update Json

        /// <summary>
        /// Gets all the available touchscreen keypad infos for a given touchscreen page template
        /// </summary>
        public ReferenceLazyLoadReadOnlyCollection<uint, ModelInfoObjectType, TouchscreenKeypadInfo> AvailableTouchscreenKeypadInfos
        {
            get
            {
                // Loaded once per instance like the button groups, so later database changes are
                // not seen.
                if (this.availableTouchscreenKeypadInfos == null)
                {
                    this.availableTouchscreenKeypadInfos = new ReferenceLazyLoadList<uint, ModelInfoObjectType, TouchscreenKeypadInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TscrKpInfosForPageTemplate"))
                    {
                        provider.Add("@ModelInfoID", this.ModelInfo.Id);
                        // The page template enum is passed as its integer value, so the list holds
                        // keypads of the same model that share this template type.
                        provider.Add("@TouchscreenPageTemplateTypeID", (int)TouchscreenPageTemplateType);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            this.availableTouchscreenKeypadInfos.Add(reader.GetNotNullUInt32("TouchscreenKeypadInfoID"),
                                            TouchscreenKeypadInfo.Fetch);
                        }
                    }

                }
                return this.availableTouchscreenKeypadInfos.AsReadOnly();
            }
        }

        public ProgrammingLostType IsProgrammingLost(TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            // Looks up how this keypad's appearance maps onto the other keypad's buttons; this
            // keypad has no mapping when no appearance was resolved, because the property returns null then.
            var appearanceMappingInfo = TouchScreenKeypadAppearanceTypeInfo == null ? null : TouchScreenKeypadAppearanceTypeInfo.GetButtonMappingInfo(touchscreenKeypadInfo);
            if (appearanceMappingInfo == null)
            {
                // Having no mapping at all is treated as losing the programming of every button.
                return ProgrammingLostType.All;
            }
            else if (appearanceMappingInfo != null && appearanceMappingInfo.IsProgrammingLost())
            {
                // A mapping exists but reports some loss, so the result is Partial; a mapping with
                // no loss gives None.
                return ProgrammingLostType.Partial;
            }
            else
                return ProgrammingLostType.None;
        }
        #endregion Update Json



        #region Interface Methods
        /// <summary>
        /// Gets an existing TouchscreenKeypadInfo, or creates a new one from an IBelridorDataReader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal static TouchscreenKeypadInfo CreateNew(IBelridorDataReader reader)
        {
            // The cache is checked first, so when an object for this id already exists the
            // reader's row is ignored and the cached instance is returned.
            var touchscreenKeypadInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TouchscreenKeypadInfo,
                                                              reader.GetNotNullUInt32("TouchscreenKeypadInfoID")) as TouchscreenKeypadInfo;
            if (null == touchscreenKeypadInfo)
            {
                touchscreenKeypadInfo = new TouchscreenKeypadInfo();
                touchscreenKeypadInfo.InitializeFromDatabase(reader);

                // Unlike Fetch, no HasValidId check is made here; the id is taken straight from
                // the row.
                ModelInfoController.GetController().ModelInfoObjectCache.Add(touchscreenKeypadInfo);
            }
            return touchscreenKeypadInfo;
        }

        /// <summary>
        /// Gets an existing TouchscreenKeypadInfo, or fetches a new one from the database given an id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static TouchscreenKeypadInfo Fetch(uint id)
        {
            var touchscreenKeypadInfo =
                ModelInfoController.GetController().ModelInfoObjectCache.Get(
                                        ModelInfoObjectType.TouchscreenKeypadInfo, id) as TouchscreenKeypadInfo;
            if (null == touchscreenKeypadInfo)
            {
                touchscreenKeypadInfo = new TouchscreenKeypadInfo();
                // If the query returns no row, InitializeFromDatabase never runs and Id keeps its
                // initial value.
                touchscreenKeypadInfo.DBFetch(id);

                // An invalid id means nothing is cached and null is returned, so callers must
                // handle a missing keypad.
                if (!touchscreenKeypadInfo.HasValidId)
                {
                    touchscreenKeypadInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(touchscreenKeypadInfo);
                }
            }

            return touchscreenKeypadInfo;
        }

        /// <summary>
        /// Loads a TouchscreenKeypadInfo from the database.
        /// </summary>
        /// <param name="id">The id of the TouchscreenKeypadInfo to load from the database.</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TouchscreenKeypadInfo"))
            {
                provider.Add("@InpTouchscreenKeypadInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();

                // Only the first row is read; an empty result leaves the object uninitialised.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #endregion Interface Methods

        #region Helper Methods
        /// <summary>
        /// Reads the contents of a data reader in order to populate the TouchscreenKeypadInfo.
        /// </summary>
        /// <param name="reader">The database reader from which to initialize TouchscreenKeypadInfo.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("TouchscreenKeypadInfoID");
            // Must run before ModelInfo is used below, because the appearance enumeration name is
            // read from it.
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            nameStringKey = reader.GetNotNullI18NStringKey("NameStringKey", "NameStringID");
            touchscreenPageTemplateType = (TouchscreenPageTemplateType)reader.GetNotNullUInt32("TouchscreenPageTemplateTypeID");

            var modelAppearanceEnumName = ModelInfo.ModelAppearanceEnumerationName;
            modelAppearanceEnumerationValue = reader.GetString("ModelAppearanceEnumerationValue");
            if (!String.IsNullOrEmpty(modelAppearanceEnumName) && !String.IsNullOrEmpty(modelAppearanceEnumerationValue))
            {
                // Passing false makes Type.GetType return null for an unknown type name instead of
                // throwing.
                Type modelAppearanceEnum = Type.GetType(modelAppearanceEnumName, false);
                // Enum.IsDefined checks the text against member names, so Enum.Parse below cannot
                // fail; a value matching no member leaves modelAppearance null.
                if (modelAppearanceEnum != null && Enum.IsDefined(modelAppearanceEnum, modelAppearanceEnumerationValue))
                {
                    modelAppearance = (Enum)Enum.Parse(modelAppearanceEnum, modelAppearanceEnumerationValue);
                }
            }
            if (ModelAppearance != null)
            {
                // Convert.ToUInt32 yields the enum member's underlying number, so a member with
                // value 3 becomes appearance id 3.
                this.touchScreenKeypadAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, TouchScreenKeypadAppearanceTypeInfo>(Convert.ToUInt32(ModelAppearance),
                                                                            TouchScreenKeypadAppearanceTypeInfo.Fetch);
            }

        }
        #endregion Helper Methods
    }
}
