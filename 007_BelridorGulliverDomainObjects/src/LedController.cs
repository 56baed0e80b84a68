/*
 * Models one device's LED controller as a cached project domain object. A new instance takes its
 * two intensities from its LedControllerInfo and, for HWI keypad models, the HWI feedback and
 * flash constants. A loaded instance takes every value from a database row. Loading goes through
 * FetchInternal, which skips deleted ids, returns the cached instance when there is one, and
 * otherwise fills an empty object from a reader or a sel_LedController query. Edits arrive by name
 * through SetPropertyInternal, which pre-validates before setting the dirty-marking properties,
 * and WriteProperties emits the same columns for saving.
 */
using System;
using System.Text;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
{
    public class LedController : ProjectDomainObjectBase
    {
        #region Constructors
        /// <summary>
        /// Used only by FetchInternal to get an empty object that InitializeFromDatabase then
        /// fills; until then the field initializers supply its values.
        /// </summary>
        private LedController()
        {
            ObjectType = (ObjectType)ObjectType.LedController;
        }
        
        /// <summary>
        /// Reached through Create. The null check runs before any field is read. The HWI defaults
        /// are applied last because SetHWIKeypadsFlashDefaultValues reads ledControllerInfo through
        /// the LedControllerInfo property.
        /// </summary>
        private LedController(string name, LedControllerInfo ledControllerInfo, DomainDeviceBase belridorParent)
            : base((ObjectType)ObjectType.LedController, name, belridorParent)
        {
            if (ledControllerInfo == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.argument_cannot_be_null);
            }
            this.ledControllerInfo = ledControllerInfo;
            // Only the two intensities come from the info object; the feedback and flash times
            // keep their field initializers unless the model is an HWI keypad.
            this.defaultNightlightIntensity = this.ledControllerInfo.DefaultNightlightIntensity;
            this.defaultStatusOnIntensity = this.ledControllerInfo.DefaultStatusOnIntensity;
            SetHWIKeypadsFlashDefaultValues();
        }
        #endregion

        #region Public members
        public byte DefaultNightlightIntensity
        {
            get { return this.defaultNightlightIntensity; }
            // Assigning an equal value does nothing, so no change event fires and the object is
            // not marked dirty; every setter below follows the same pattern. Outside this
            // assembly, values change only through SetPropertyInternal.
            internal set
            {
                if (this.defaultNightlightIntensity != value)
                {
                    this.defaultNightlightIntensity = value;
                    RaisePropertyChangeAndMarkDirty("DefaultNightlightIntensity");
                }
            }
        }

        public byte DefaultStatusOnIntensity
        {
            get
            {
                return this.defaultStatusOnIntensity;
            }
            internal set
            {
                if (this.defaultStatusOnIntensity != value)
                {
                    this.defaultStatusOnIntensity = value;
                    RaisePropertyChangeAndMarkDirty("DefaultStatusOnIntensity");
                }
            }
        }
        public ushort FakeFeedbackTime
        {
            get { return this.fakeFeedbackTime; }
            internal set
            {
                if (this.fakeFeedbackTime != value)
                {
                    this.fakeFeedbackTime = value;
                    RaisePropertyChangeAndMarkDirty("FakeFeedbackTime");
                }
            }
        }
        public byte FlashOneOffTime
        {
            get { return this.flashOneOffTime; }
            internal set
            {
                if (this.flashOneOffTime != value)
                {
                    this.flashOneOffTime = value;
                    RaisePropertyChangeAndMarkDirty("FlashOneOffTime");
                }
            }
        }
        public byte FlashOneOnTime
        {
            get { return this.flashOneOnTime; }
            internal set
            {
                if (this.flashOneOnTime != value)
                {
                    this.flashOneOnTime = value;
                    RaisePropertyChangeAndMarkDirty("FlashOneOnTime");
                }
            }
        }
        public byte FlashTwoOffTime
        {
            get { return this.flashTwoOffTime; }
            internal set
            {
                if (this.flashTwoOffTime != value)
                {
                    this.flashTwoOffTime = value;
                    RaisePropertyChangeAndMarkDirty("FlashTwoOffTime");
                }
            }
        }
        public byte FlashTwoOnTime
        {
            get { return this.flashTwoOnTime; }
            internal set
            {
                if (this.flashTwoOnTime != value)
                {
                    this.flashTwoOnTime = value;
                    RaisePropertyChangeAndMarkDirty("FlashTwoOnTime");
                }
            }
        }
        public LedControllerInfo LedControllerInfo 
        {
            get { return this.ledControllerInfo; }
        }
        #endregion
               
        #region Internal members
        internal static LedController Create(string name, LedControllerInfo ledControllerInfo, DomainDeviceBase belridorParent)
        {
            return new LedController(name, ledControllerInfo, belridorParent);
        }

        /// <summary>
        /// Order matters. An id held by DeleteManager yields null even if it is still cached. A
        /// cached instance is returned without reading the rest of the row, so the cached values
        /// win over the row.
        /// </summary>
        private static LedController FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained((ObjectType)ObjectType.LedController, id))
            {
                return null;
            }
            LedController LedController = Cache.GetCache().Get((ObjectType)ObjectType.LedController, id) as LedController;
            if (LedController == null)
            {
                LedController = new LedController();
                // With no reader, a fresh query by id loads the row; with a reader, its current
                // row is used as is, so the caller must already have advanced it.
                if (reader == null)
                {
                    LedController.DBFetch(id);
                }
                else
                {
                    LedController.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(LedController);
        }

        /// <summary>
        /// The reader must sit on a row: the id comes from its LedControllerID column, and the same
        /// row is reused if the object has to be built.
        /// </summary>
        internal static LedController CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetLedControllerIdFromReader(reader), reader);
        }
        #endregion
         
        #region Public static methods

        public static LedController Fetch(uint id)
        {
            return FetchInternal(id, null);
        }
        public static uint GetLedControllerIdFromReader(IBelridorDataReader reader)
        {
            // Value on the nullable result throws InvalidOperationException when the column is
            // null, so every row must carry an id.
            return reader.GetUInt32("LedControllerID").Value;
        }
        #endregion

        #region BaseClass Overrides
        public override bool CanBeDeletedExternally()
        {
            // This behaves just like an orphan and should not be deleted if not used.
            return false;
        }
        #endregion


        #region Protected methods
        /// <summary>
        /// If the query returns no row, InitializeFromDatabase never runs, so the object keeps its
        /// initializer values and is not added to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_LedController"))
            {
                db.Add("@InpLedControllerID", id);
                IBelridorDataReader reader = db.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields, where-used link and parent are set, and are
            // switched back on only after every column is read.
            this.SuppressEvent = true;

            base.id = GetLedControllerIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            base.SetWhereUsed(whereUsedId);
            this.name = reader.GetString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            // Stored values are taken as they are; the HWI defaults are never applied on load.
            this.defaultNightlightIntensity = reader.GetByte("DefaultNightlightIntensity");
            this.defaultStatusOnIntensity = reader.GetByte("DefaultStatusOnIntensity");
            this.fakeFeedbackTime = reader.GetNotNullUInt16("FakeFeedbackTime");
            this.flashOneOffTime=reader.GetByte("FlashOneOffTime");
            this.flashOneOnTime=reader.GetByte("FlashOneOnTime");
            this.flashTwoOffTime=reader.GetByte("FlashTwoOffTime");
            this.flashTwoOnTime=reader.GetByte("FlashTwoOnTime");
            // The info object is not stored in the row; it is looked up from the model whose id
            // the row holds, with the signed column value cast to uint.
            this.ledControllerInfo = ModelInfoController.GetController().GetModelInfo((uint)reader.GetNotNullInt32("ModelInfoID")).LedControllerInfo;
            // Value throws when ParentDeviceType is null, and SetParentDevice throws for any type
            // it does not list.
            ObjectType parentDeviceType = (ObjectType)reader.GetUInt16("ParentDeviceType").Value;
            uint? parentDeviceId = reader.GetUInt32("ParentDeviceID");
            this.SetParentDevice(parentDeviceType, parentDeviceId);
            base.MarkOld();
            base.xid = reader.GetString("Xid");
            // Rows without an Xid get one generated at load time.
            if (base.xid == null)
            {
                base.generateXID(true);
            }        

            this.SuppressEvent = false;
            // Caching comes last, so a later FetchInternal for this id returns this same fully
            // loaded instance.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Deleting the controller deletes no further objects.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        #endregion

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation sees the raw proposed value before it is converted and before any
            // field changes.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            // The returned old value is boxed from the property's own type, or is whatever the
            // base returns for names handled there.
            object oldValue = null;
            switch (propertyName)
            {
                case "DefaultNightlightIntensity":
                    oldValue = this.DefaultNightlightIntensity;
                    // Convert.ToByte throws OverflowException for values outside 0 to 255, such as
                    // 300, and FormatException for non-numeric strings; a null value becomes 0.
                    this.DefaultNightlightIntensity = Convert.ToByte(propertyValue);
                    break;
                case "DefaultStatusOnIntensity":
                    oldValue = this.DefaultStatusOnIntensity;
                    this.DefaultStatusOnIntensity = Convert.ToByte(propertyValue);
                    break;
                case  "FakeFeedbackTime":
                    oldValue = this.FakeFeedbackTime;
                    // FakeFeedbackTime is the only ushort setting, so values up to 65535 are
                    // accepted here.
                    this.FakeFeedbackTime = Convert.ToUInt16(propertyValue);
                    break;
                case  "FlashOneOffTime":
                    oldValue = this.FlashOneOffTime;
                    this.FlashOneOffTime = Convert.ToByte(propertyValue);
                    break;
                case  "FlashOneOnTime":
                    oldValue = this.FlashOneOnTime;
                    this.FlashOneOnTime = Convert.ToByte(propertyValue);
                    break;
                case  "FlashTwoOffTime":
                    oldValue = this.FlashTwoOffTime;
                    this.FlashTwoOffTime = Convert.ToByte(propertyValue);
                    break;
                case  "FlashTwoOnTime":
                    oldValue = this.FlashTwoOnTime;
                    this.FlashTwoOnTime = Convert.ToByte(propertyValue);
                    break;
                default:
                    // Any other property name is passed to the base class, which supplies the old
                    // value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }
        #region Private methods
        /// <summary>
        /// The constants apply only when ModelInfo is set and reports an HWI keypad; otherwise the
        /// field initializers stand. Fields are written directly, so this step raises no change
        /// event and marks nothing dirty.
        /// </summary>
        private void SetHWIKeypadsFlashDefaultValues()
        {
            if(this.LedControllerInfo.ModelInfo!=null && this.LedControllerInfo.ModelInfo.IsHWIKeypad()) 
            {
                this.fakeFeedbackTime = HWIDefaultFakeFeedbackTime;
                this.flashOneOffTime = HWIDefaultFlashOneOffTime;
                this.flashOneOnTime = HWIDefaultFlashOneOnTime;
                this.flashTwoOffTime = HWIDefaultFlashTwoOffTime;
                this.flashTwoOnTime = HWIDefaultFlashTwoOnTime;
            }
        }
        
        /// <summary>
        /// Wraps the parent id in a lazy reference, so the parent device is fetched only when first
        /// needed. Enclosures use EnclosureDevice.Fetch, the four keypad and window kinds share
        /// ControlStationDevice.Fetch, and processors use Processor.FetchProcessor.
        /// </summary>
        private void SetParentDevice(ObjectType parentObjectType, uint? parentId)
        {
            switch (parentObjectType)
            {
                case (ObjectType)ObjectType.Enclosure:
                    {
                        this.SetParent(
                            new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                                parentId,
                                EnclosureDevice.Fetch));
                        break;
                    }
                case (ObjectType)ObjectType.KeypadDevice:
                    {
                        this.SetParent(
                            new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                                parentId,
                                ControlStationDevice.Fetch));
                        break;
                    }
                case (ObjectType)ObjectType.NumericKeypadDevice:
                    {
                        this.SetParent(
                            new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                                parentId,
                                ControlStationDevice.Fetch));
                        break;
                    }
                case (ObjectType)ObjectType.DaliKeypad:
                    {
                        this.SetParent(
                            new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                                parentId,
                                ControlStationDevice.Fetch));
                        break;
                    }
                case (ObjectType)ObjectType.WindowControl:
                    {
                        this.SetParent(
                            new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                                parentId,
                                ControlStationDevice.Fetch));
                        break;
                    }
                case (ObjectType)ObjectType.Processor:
                    {
                        this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, Processor.FetchProcessor));
                        break;
                    }
                default:
                    {
                        // Any other parent type stops the load with NotSupportedException naming
                        // that type.
                        throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.invalid_device,parentObjectType.ToString()));
                    }
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// For a deleted object only Id is written. For a live one, every column
        /// InitializeFromDatabase reads is written back under the same name, plus ObjectType and
        /// DesignRevision.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Runs before the template columns are written, so TemplateID is derived from the
                // current parent first.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                // BelridorParent and LedControllerInfo.ModelInfo must both be set here, since their
                // Id is read without a null check.
                writer.Write("ParentDeviceID", this.BelridorParent.Id);
                writer.Write("ParentDeviceType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("Name", this.Name);
                // DesignRevision is always written as 1 and is not read back on load.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("DefaultNightlightIntensity", this.DefaultNightlightIntensity);
                writer.Write("DefaultStatusOnIntensity", this.DefaultStatusOnIntensity);
                writer.Write("FakeFeedbackTime", this.FakeFeedbackTime);
                writer.Write("FlashOneOffTime", this.FlashOneOffTime);
                writer.Write("FlashOneOnTime", this.FlashOneOnTime);
                writer.Write("FlashTwoOffTime", this.FlashTwoOffTime);
                writer.Write("FlashTwoOnTime", this.FlashTwoOnTime);
                writer.Write("ModelInfoID", this.LedControllerInfo.ModelInfo.Id);
                writer.Write("Xid", this.Xid);
            }
        }
        #endregion
        
        #region Private Fields
        private ushort fakeFeedbackTime;
        #endregion
        #region Private Fields
        private LedControllerInfo ledControllerInfo;
        /// <summary>
        /// These initializers are the values of an object not yet loaded from a row; a created
        /// object then overwrites both intensities from its info object.
        /// </summary>
        private byte defaultNightlightIntensity = 8;
        private byte defaultStatusOnIntensity = 255;
        private byte flashOneOffTime = 25;
        private byte flashOneOnTime = 25;
        private byte flashTwoOffTime = 6;
        private byte flashTwoOnTime = 6;
        #endregion

        #region Constants

        private const string LedControllerDefaultName = "LedController";
        /// <summary>
        /// Used only by SetHWIKeypadsFlashDefaultValues; the feedback constant is a byte widened
        /// into the ushort field.
        /// </summary>
        private const byte HWIDefaultFakeFeedbackTime = 54;
        private const byte HWIDefaultFlashOneOffTime = 10;
        private const byte HWIDefaultFlashOneOnTime = 30;
        private const byte HWIDefaultFlashTwoOffTime = 30;
        private const byte HWIDefaultFlashTwoOnTime = 10;
        
        #endregion
        
        #region Public Static Methods

        /// <summary>
        /// Walks every row of every result set and only fills the cache; nothing is returned, and
        /// ids already cached or held by DeleteManager are skipped by FetchInternal.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.parameter_cannot_be_null, "reader");
            }
            // The do-while reads the first result set before calling NextResult, so an empty first
            // set still moves on to the next one.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        #endregion
    }
}
