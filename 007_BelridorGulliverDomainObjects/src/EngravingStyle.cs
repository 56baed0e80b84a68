/*
 * Holds the font type, font size, alignment and engraving kind applied to engraving text under a
 * control station or a control station device. New styles come from the Create factories. Stored
 * styles come from FetchInternal, which returns the cached instance or loads one from the database
 * and caches it; ids queued for deletion give null. Property setters route through
 * SetPropertyInternal, where the rules registered once in the static constructor are pre-validated
 * before a value is stored; a change raises a notification and marks the object dirty.
 * WriteProperties serializes the style with extra processor fields, and SetParent builds a lazy
 * parent reference chosen by parent type.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public class EngravingStyle : ProjectDomainObjectBase
    {
        
        #region Properties

        /// <summary>
        /// Defaults for a new style are bold, size 10, left aligned, button engraving.
        /// InitializeFromDatabase overwrites all four when a style is loaded.
        /// </summary>
        EngravingFont fontType = EngravingFont.Bold;
        int fontSize = 10;
        EngravingJustifications fontAlignment = EngravingJustifications.PositionLeft;
        EngravingStyleType engravingStyleType = EngravingStyleType.ButtonEngraving;

        
        #endregion Properties
        
        #region Constructors

        /// <summary>
        /// Used only by FetchInternal, which fills the fields from the database right afterwards.
        /// It sets nothing but the object type.
        /// </summary>
        private EngravingStyle()
        {
            ObjectType = ObjectType.EngravingStyle;
        }

        /// <summary>
        /// Constructor to create a new EngravingStyle.
        /// </summary>
        /// <param name="name">The name of the new EngravingStyle.</param>
        /// <param name="belridorParent">The parent of the new EngravingStyle.</param>
        private EngravingStyle(string name, ProjectDomainObjectBase belridorParent) :
            base(ObjectType.EngravingStyle, name, belridorParent)
        {
        }

        /// <summary>
        /// Sets the engraving kind; font type, size and alignment keep the field defaults.
        /// </summary>
        private EngravingStyle(string name, EngravingStyleType engravingStyleType, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.EngravingStyle, name, belridorParent)
        {
            this.engravingStyleType = engravingStyleType;
        }

        /// <summary>
        /// Chains to the engraving kind constructor, then assigns the font values straight to the
        /// fields. No business rule runs and no change is raised for them.
        /// </summary>
        private EngravingStyle(string name, EngravingStyleType engravingStyleType, int fontSize, EngravingFont fontType,
            EngravingJustifications fontAlignment, ProjectDomainObjectBase belridorParent)
            : this(name, engravingStyleType, belridorParent)
        {
            this.fontAlignment = fontAlignment;
            this.fontSize = fontSize;
            this.fontType = fontType;
        }
      
        #endregion Constructors

        
         #region Properties

        public EngravingFont FontType
        {
            get
            {
                return fontType;
            }
            set
            {
                // The name string matches a case in SetPropertyInternal, which stores the field,
                // pre-validates and raises the change; the other setters follow the same pattern.
                SetProperty("FontType", value);
            }
        }

        public int FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                SetProperty("FontSize", value);
            }
        }

        public EngravingJustifications FontAlignment
        {
            get
            {
                return fontAlignment;
            }
            set
            {
                SetProperty("FontAlignment", value);
            }
        }

        public EngravingStyleType EngravingStyleType
        {
            get
            {
                return engravingStyleType;
            }
            set
            {
                SetProperty("EngravingStyleType", value);
            }
        }


        #endregion Properties
        
        #region Methods
        
        /// <summary>
        /// This method registers business rules for properties of this domain object.
        /// </summary>
        static EngravingStyle()
        {
            #region Engraving FontAlignment Rules
            // Rules are keyed by type and property name and are registered once, when the type is
            // first used. FontSize and FontType each get an allowed-values rule and a rule
            // checking that the engraving text still fits. FontAlignment gets an allowed-values
            // rule and a rule on its combination with the engraving kind.
            AllowableValuesContainsValueRule.Create(typeof(EngravingStyle), "FontSize", I18NStringKey.InvalidAvailableEngravingSizeS);
            EngravingTextLengthRule.Create(typeof(EngravingStyle), "FontSize", I18NStringKey.EngravingTextIsTooLongToFitInThisEngravingSizeS);
            AllowableValuesContainsValueRule.Create(typeof(EngravingStyle), "FontType", I18NStringKey.InvalidEngravingTextFontS);
            EngravingTextLengthRule.Create(typeof(EngravingStyle), "FontType", I18NStringKey.EngravingTextIsTooLongToFitInThisEngravingSizeS);
            AllowableValuesContainsValueRule.Create(typeof(EngravingStyle), "FontAlignment", I18NStringKey.InvalidEngraviingTextJustificationS);
            AllowableCombinationOfFontAlignmentAndEngravingType.Create(typeof(EngravingStyle), "FontAlignment", I18NStringKey.InvalidEngraviingTextJustificationForButtonS);
            #endregion Engraving FontAlignment Rules
        }
        
        /// <summary>
        /// Constructor method to fetch objects from the cache or database.
        /// </summary>
        /// <param name="id">The Id of the EngravingStyle to fetch.</param>
        /// <param name="reader">The reader to initialize from, or null to read from the database.</param>
        /// <returns></returns>
        private static EngravingStyle FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Styles queued for deletion are never returned, even while still cached.
            if (DeleteManager.IsContained(ObjectType.EngravingStyle, id))
            {
                return null;
            }

            // A cached instance is returned as it is; a reader passed in is then not read.
            EngravingStyle History = Cache.GetCache().Get(ObjectType.EngravingStyle, id) as EngravingStyle;

            if (History == null)
            {
                // Only a cache miss builds a new object. It loads from the database by id when no
                // reader is given, otherwise from the reader's current row; both paths add it to
                // the cache in InitializeFromDatabase.
                History = new EngravingStyle();
                if (reader == null)
                {
                    History.DBFetch(id);
                }
                else
                {
                    History.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(History);
        }

        /// <summary>
        /// Creates a style with all field defaults under the given parent.
        /// </summary>
        internal static EngravingStyle Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new EngravingStyle(name, belridorParent);
        }

        internal static EngravingStyle Create(string name, EngravingStyleType engravingStyleType, ProjectDomainObjectBase belridorParent)
        {
            return new EngravingStyle(name, engravingStyleType, belridorParent);
        }

        internal static EngravingStyle Create(string name, EngravingStyleType engravingStyleType, int fontSize, EngravingFont fontType,
            EngravingJustifications fontAlignment, ProjectDomainObjectBase belridorParent)
        {
            return new EngravingStyle(name, engravingStyleType, fontSize, fontType, fontAlignment, belridorParent);
        }

        /// <summary>
        /// This will CreateNewIfNotInCacheElseReturnCachedVersion by first reading the cached objects and if not found 
        /// initializes the object from the reader.
        /// </summary>
        /// <param name="reader">The IBelridorDataReader object used to fetch the data from DB.</param>
        /// <returns>The domain object fetched from cache or DB.</returns>
        internal static EngravingStyle CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the current row first, so the cache can be checked before the
            // rest of the row is used.
            return FetchInternal(GetEngravingStyleIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches the EngravingStyle with the passed Id from cache or DB. Deleted objects are not returned.
        /// </summary>
        /// <param name="id">The Id of the object that needs to be fetched and created from cache or DB.</param>
        /// <returns>The domain object fetched from cache or DB.</returns>
        public static EngravingStyle Fetch(uint id)
        {
            return FetchInternal(id, null);
        }


        /// <summary>
        /// Finds the engraving style based on parentId passed.
        /// </summary>
        /// <param name="parentId">The parent id to use for searching the engraving style.</param>
        /// <returns>The engraving style on success, null otherwise.</returns>
        public static EngravingStyle FetchFromParent(uint parentId)
        {
            // Reads every row for the parent but returns only the last style; no rows returns
            // null. Each row is still loaded and cached on the way.
            EngravingStyle objectToReturn = null;
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_EngravingStylesInParent"))
            {
                dbProvider.Add("@InpParentID", parentId);
                var dataReader = dbProvider.ExecuteReader();
                while (dataReader.Read())
                {
                    objectToReturn = EngravingStyle.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                }
            }
            return objectToReturn;
        }

        /// <summary>
        /// This method gets the EngravingStyle's Id from the passed reader.
        /// </summary>
        /// <param name="reader">The reader to use to get the id.</param>
        /// <returns>The EngravingStyle's Id.</returns>
        public static uint GetEngravingStyleIdFromReader(IBelridorDataReader reader)
        {
            // GetUInt32 yields a nullable value here, so a null EngravingStyleID makes Value
            // throw.
            return reader.GetUInt32("EngravingStyleID").Value;
        }

        public override void CompileProcessorsToTransferTo()
        {
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
        }

        /// <summary>
        /// This method performs any required operation on EngravingStyle to produce data integrity.
        /// </summary>
        /// <returns>The list of DatabaseIntegrityIssueDetails representing the problems fixed.</returns>
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // Integrity checks and fixes are left entirely to the shared association resolver.
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        /// <summary>
        /// Fetches the object from database for the Id passed if it is not cached already.
        /// </summary>
        /// <param name="id">The Id of the object to fetch.</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_EngravingStyleByID"))
            {
                dbProvider.Add("@InpEngravingStyleID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // If no row matches the id, the object keeps its field defaults and is not added
                // to the cache.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initializes the object from DataReader coming from DB.
        /// This function is used when we create objects from DB during Open
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are assigned, so loading raises no change
            // notifications. The flag is cleared before the object is added to the cache.
            SuppressEvent = true;

            id = GetEngravingStyleIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // The where-used id is read as a non-null value and applied through SetWhereUsed.
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");

            sortOrder = reader.GetNotNullInt32("SortOrder");

            #region EngravingStyle properties
            // Font type, alignment and style type are stored as bytes and cast to their enums,
            // while font size is read as an int.
            fontType = (EngravingFont)reader.GetByte("FontType");
            fontSize = reader.GetNotNullInt32("FontSize");
            fontAlignment = (EngravingJustifications)reader.GetByte("FontAlignment");
            engravingStyleType = (EngravingStyleType)reader.GetByte("EngravingStyleType");
            #endregion

            // The parent type picks the fetch method for the lazy parent reference in SetParent;
            // an unsupported type throws there.
            ObjectType parentDeviceType = (ObjectType)reader.GetUInt16("ParentDeviceType").Value;

            SetParent(parentDeviceType, reader.GetUInt32("ParentID"));
            MarkOld();

            xid = reader.GetString("Xid");
            // Rows without an Xid get one generated when they are loaded.
            if (xid == null)
                generateXID(true);

            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// This method sets the values of properties. This is the internal set method for all Properties.
        /// Performs the Set and sends Property Change notifications only if the data item is changed by the new value.
        /// </summary>
        /// <param name="propertyName">The name of the property</param>
        /// <param name="propertyValue">New value of the property</param>
        /// <remarks>Also note that although used in an overridden way (i.e. the "which" parameter passed in can be a string
        /// or a PropertyName) as both these methods exist, the type information for "which" at compile time is strictly
        /// an Object which derives the proper runtime binding. So in effect, you need add new "Set"methods only if your
        /// new complex (string set) or primitive (propertName set) need to perform some different functionality. This kind
        /// of design has been taken because the architecture already allows the object to be seen generically using a
        /// string property for higher layers.</remarks>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // PreValidate receives the new value before any field changes. It does so for every
            // property name, including names handed on to the base class.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                // Each case returns the old value, and raises a change and marks the object dirty
                // only when the value differs. The unboxing casts need the exact boxed type; a
                // FontSize passed as a long, for example, throws InvalidCastException.
                case "FontType":
                    {
                        oldValue = FontType;
                        if (FontType != (EngravingFont)propertyValue)
                        {
                            this.fontType = (EngravingFont)propertyValue;
                            RaisePropertyChangeAndMarkDirty("FontType");
                        }
                        return oldValue;
                    }
                case "FontSize":
                    {
                        oldValue = FontSize;
                        if (FontSize != (int)propertyValue)
                        {
                            this.fontSize = (int)propertyValue;
                            RaisePropertyChangeAndMarkDirty("FontSize");
                        }
                        return oldValue;
                    }
                case "FontAlignment":
                    {
                        oldValue = FontAlignment;
                        if (FontAlignment != (EngravingJustifications)propertyValue)
                        {
                            this.fontAlignment = (EngravingJustifications)propertyValue;
                            // For a style under a device, the new alignment is passed to
                            // UpdateFontAlignmentForChildDevices on the device's parent, which is
                            // cast to ControlStation. This happens before this style raises its
                            // own change.
                            if (BelridorParent is ControlStationDevice)
                            {
                                ((ControlStation)BelridorParent.BelridorParent).UpdateFontAlignmentForChildDevices(this.fontAlignment);
                            }
                            RaisePropertyChangeAndMarkDirty("FontAlignment");
                        }
                        return oldValue;
                    }
                case "EngravingStyleType":
                    {
                        oldValue = EngravingStyleType;
                        if (EngravingStyleType != (EngravingStyleType)propertyValue)
                        {
                            this.engravingStyleType = (EngravingStyleType)propertyValue;
                            RaisePropertyChangeAndMarkDirty("EngravingStyleType");
                        }
                        return oldValue;
                    }
            }
            // Property names not handled above go to the base class.
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // Copies through the target's setters, so each value goes through SetProperty on the
            // target. For a device style, that includes the alignment update on the control
            // station.
            EngravingStyle targetEngravingStyle = (EngravingStyle)target;
            targetEngravingStyle.FontType = FontType;
            targetEngravingStyle.FontSize = FontSize;
            targetEngravingStyle.FontAlignment = FontAlignment;
            targetEngravingStyle.EngravingStyleType = EngravingStyleType;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase targetDomainObject)
        {
            // Two styles count as clones when the four style values match; name, id and parent are
            // not compared.
            EngravingStyle target = (EngravingStyle)targetDomainObject;

            if (target.FontType != FontType
                || target.FontSize != FontSize
                || target.FontAlignment != FontAlignment
                || target.EngravingStyleType != EngravingStyleType)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the font type of Engraving Text.
        /// </summary>
        /// <param name="engravingFontType">The FontType to be set.</param>
        internal void SetFontType(EngravingFont engravingFontType)
        {
            // Assigns without PreValidate, so the registered font rules are skipped. The change is
            // still raised and the object marked dirty when the value differs.
            if (this.fontType != engravingFontType)
            {
                this.fontType = engravingFontType;
                RaisePropertyChangeAndMarkDirty("FontType");
            }
        }

        /// <summary>
        /// Sets the font size of Engraving Text.
        /// </summary>
        /// <param name="fontSize">The FontSize to be set.</param>
        internal void SetFontSize(int fontSize)
        {
            // Works like SetFontType for size: no rule check, but a change event and a dirty mark
            // when the size differs.
            if (this.fontSize != fontSize)
            {
                this.fontSize = fontSize;
                RaisePropertyChangeAndMarkDirty("FontSize");
            }
        }

        private bool parentSupportsNonLeftEngraving()
        {
            // A parent that is not a control station device, such as a control station, always
            // allows non-left alignment.
            ControlStationDevice controlStationDevice = BelridorParent as ControlStationDevice;
            return (controlStationDevice == null || controlStationDevice.supportsNonLeftEngraving());
        }

        /// <summary>
        /// Writes Properties into the database.
        /// </summary>
        /// <param name="writer">The writer object to write the properties.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The id is written first, and a deleted style writes nothing else.
            writer.Write("Id", Id);
            if (IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", GetWhereUsedId());

            // make sure the templateId is up to date
            SetTemplateIDBasedOnParent();

            // The template ids are written after being refreshed from the parent just before.
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

            // The _Processor fields repeat values for the processor side. BelridorParent must be
            // set, since its Id and type are read here and again below.
            writer.Write("ObjectType_Processor", (ushort)ObjectType);
            writer.Write("ParentID_Processor", BelridorParent.Id);
            writer.Write("ParentType_Processor", (ushort)BelridorParent.ObjectType);
            writer.Write("Name", Name);
            // written here: the design revision, 1 as the other objects write it
            const ushort DesignRevision = 1;
            writer.Write("DesignRevision", DesignRevision);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
            writer.Write("Name_Processor", Name);

            writer.Write("FontType", (byte)FontType);
            writer.Write("FontSize", (uint)FontSize);
            // FontSize is written twice, once as uint and once as a byte for the processor, so
            // only sizes up to 255 fit the processor field.
            writer.Write("FontSize_Processor", (byte)FontSize);
            writer.Write("FontAlignment", (byte)FontAlignment);
            writer.Write("ParentID", BelridorParent.Id);
            writer.Write("ParentDeviceType", (ushort)BelridorParent.ObjectType);
            writer.Write("EngravingStyleType", (byte)EngravingStyleType);
            writer.Write("Xid", Xid);
        }


        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                // A null reader is rejected with an argument exception before anything is read.
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentProvidedForS, "reader");
            }

            // Drains every row of every result set, so one batch can hold several result sets of
            // styles. Each row is cached unless it is already cached or queued for deletion.
            while (true)
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }

                if (!reader.NextResult())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Establishes the parent of the EngravingStyle.
        /// </summary>
        /// <param name="parentObjectType">The parent ObjectType.</param>
        /// <param name="parentID">The parent ID.</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // All five device types share ControlStationDevice.Fetch as the loader. The reference
            // keeps the parent id together with the method that fetches it.
            if (parentObjectType is ObjectType.ControlStationDevice or ObjectType.SliderControlStationDevice
                or ObjectType.DMXControlStationDevice or ObjectType.VISORControlStationDevice or ObjectType.MTPXControlStationDevice)
            {
                SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID,
                    ControlStationDevice.Fetch));
            }
            else if (parentObjectType == ObjectType.ControlStation)
            {
                SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID,
                                                    ControlStation.Fetch));
            }
            else
            {
                // Any other parent type throws, naming both the parent type and this object's
                // type.
                throw new BelridorInvalidArgumentException(I18NStringKey.ParentObjectOfTypeDNotAllowedInChildObjectOfTypeD, parentObjectType, ObjectType);
            }
        }


        /// <summary>
        /// Initializes the object from the values of user preferences.
        /// This function is used when we are creating from user
        /// inputs. it is against lifecycle management if we call this anytime else.
        /// </summary>
        internal override void InitializeDefaultValuesFromPreference()
        {
            // Only the alignment comes from preferences; font type, size and style type keep their
            // constructor values.
            PreferenceDomainObjectBase JusificationPreference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.EngravingSettings,
                PreferenceTypes.EngravingJustificaiton);
            // The preference applies only when it exists and the parent allows non-left alignment.
            // Otherwise the alignment set by the constructor stays, which is left unless one was
            // passed in.
            if (JusificationPreference != null && parentSupportsNonLeftEngraving())
                fontAlignment = (EngravingJustifications)JusificationPreference.PreferenceValue;
        }

        #endregion Methods
    }
}
