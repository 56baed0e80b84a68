/*
 * Represents a device's keypad controller: the per-keypad notes, hold time, multi-tap time,
 * cycle-dim timeout and behaviour, and default backlight intensity, kept in step with the project
 * database. Create builds a new instance and seeds the multi-tap time from the product type and
 * the controller's model. Fetch and the reader-based factory check the delete list and the cache
 * first, then fill fields in InitializeFromDatabase and register the result in the cache. Edits go
 * through SetPropertyInternal, which runs business-rule prevalidation, returns the previous value,
 * and uses setters that mark the object dirty. WriteProperties writes the state back as named
 * columns.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Text;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Keypad Controller Class
    /// </summary>
    public class KeypadController : ProjectDomainObjectBase
    {
        /// <summary>
        /// multitap time in ms
        /// </summary>
        private const byte MULTITAP_TIME_RESI = 10;

        /// <summary>
        /// default multitap time in ms for HWI Processor
        /// </summary>
        private const byte MULTITAP_TIME_RESI_HWIKEYPAD = 70;

        /// <summary>
        /// multitap time in ms for Sunnata RA3 and HQRA3 setup
        /// </summary>
        private const byte MULTITAP_TIME_SUNNATADEVICES = 10;

        /// <summary>
        /// Constant to indicate the type of the value sent in SetPParam
        /// </summary>
        internal const bool WakeUpAndActivate = true;

        /// <summary>
        /// notes
        /// </summary>
        private string notes;

        /// <summary>
        /// cycle dim activates preset on press
        /// </summary>
        private bool cycleDimActivatesPresetOnPress;

        /// <summary>
        /// cycle dim timeout value
        /// </summary>
        private ushort cycleDimTimeOut;

        /// <summary>
        /// default backlight intensity
        /// </summary>
        private byte defaultBacklightIntensity;

        /// <summary>
        /// hold time
        /// </summary>
        private byte holdTime;

        /// <summary>
        /// multi tap time
        /// </summary>
        private byte multiTapTime;

        /// <summary>
        /// keypad controller info
        /// </summary>
        private KeypadControllerInfo keypadControllerInfo;

        /// <summary>
        /// Initializes a new instance of the KeypadController class.
        /// </summary>
        private KeypadController()
        {
            // This bare instance is used only by FetchInternal. Its id, model info and settings
            // are filled afterwards by DBFetch or InitializeFromDatabase.
            this.ObjectType = ObjectType.KeypadController;
        }

        /// <summary>
        /// Initializes a new instance of the KeypadController class.
        /// </summary>
        /// <param name="name">device name</param>
        /// <param name="keypadControllerInfo">KeypadControllerInfo</param>
        /// <param name="belridorParent">Parent domain device</param>
        private KeypadController(string name, KeypadControllerInfo keypadControllerInfo, DomainDeviceBase belridorParent)
                : base(ObjectType.KeypadController, name, belridorParent)
        {
            // A null info is rejected here because SetDefaultMultiTapTime, the next step, and
            // WriteProperties both read it.
            if (keypadControllerInfo == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentNullException);
            }

            this.keypadControllerInfo = keypadControllerInfo;
            this.notes = string.Empty;
            // This must run after keypadControllerInfo is assigned, since it reads the model from
            // it.
            this.SetDefaultMultiTapTime();
        }

        /// <summary>
        /// Gets the KeypadControllerInfo
        /// </summary>
        public KeypadControllerInfo KeypadControllerInfo
        {
            get { return this.keypadControllerInfo; }
        }

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        /// <value>The notes.</value>
        public string Notes
        {
            get { return this.notes; }
            internal set
            {
                // Assigning the current value does nothing, so only real changes raise the
                // notification and mark the object dirty for saving. Every setter below follows
                // the same pattern.
                if (this.notes != value)
                {
                    this.notes = value;
                    this.RaisePropertyChangeAndMarkDirty("Notes");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [cycle dim activates preset on press].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [cycle dim activates preset on press]; otherwise, <c>false</c>.
        /// </value>
        public bool CycleDimActivatesPresetOnPress
        {
            get { return this.cycleDimActivatesPresetOnPress; }
            internal set
            {
                if (this.cycleDimActivatesPresetOnPress != value)
                {
                    this.cycleDimActivatesPresetOnPress = value;
                    this.RaisePropertyChangeAndMarkDirty("CycleDimActivatesPresetOnPress");
                }
            }
        }

        /// <summary>
        /// Gets or sets the cycle dim time out.
        /// </summary>
        /// <value>The cycle dim time out.</value>
        public ushort CycleDimTimeOut
        {
            get { return this.cycleDimTimeOut; }
            internal set
            {
                if (this.cycleDimTimeOut != value)
                {
                    this.cycleDimTimeOut = value;
                    this.RaisePropertyChangeAndMarkDirty("CycleDimTimeOut");
                }
            }
        }

        /// <summary>
        /// Gets or sets the default backlight intensity.
        /// </summary>
        /// <value>The default backlight intensity.</value>
        public byte DefaultBacklightIntensity
        {
            get { return this.defaultBacklightIntensity; }
            // Unlike the other settings, this setter is public, so code outside the assembly can
            // change it.
            set
            {
                if (this.defaultBacklightIntensity != value)
                {
                    this.defaultBacklightIntensity = value;
                    this.RaisePropertyChangeAndMarkDirty("DefaultBacklightIntensity");
                }
            }
        }

        /// <summary>
        /// Gets or sets the hold time.
        /// </summary>
        /// <value>The hold time.</value>
        public byte HoldTime
        {
            get { return this.holdTime; }
            internal set
            {
                if (this.holdTime != value)
                {
                    this.holdTime = value;
                    this.RaisePropertyChangeAndMarkDirty("HoldTime");
                }
            }
        }

        /// <summary>
        /// Gets or sets the multi tap time.
        /// </summary>
        /// <value>The multi tap time.</value>
        public byte MultiTapTime
        {
            get { return this.multiTapTime; }
            internal set
            {
                if (this.multiTapTime != value)
                {
                    this.multiTapTime = value;
                    this.RaisePropertyChangeAndMarkDirty("MultiTapTime");
                }
            }
        }

        #region DB CRUD Methods

        /// <summary>
        /// Fetch method - common in action for all public fetch methods
        /// </summary>
        /// <param name="id">keypad controller id</param>
        /// <param name="reader">data reader</param>
        /// <returns>KeypadController</returns>
        private static KeypadController FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id queued for deletion yields null, even if its row or cache entry still exists.
            if (DeleteManager.IsContained(ObjectType.KeypadController, id))
            {
                return null;
            }

            // A cached instance is returned as it is; a reader's row is not reapplied to it.
            KeypadController keypadController = Cache.GetCache().Get(
                ObjectType.KeypadController, id) as KeypadController;

            if (keypadController == null)
            {
                keypadController = new KeypadController();
                // Without a reader, the row is loaded by id through its own query. With a reader,
                // its current row is used, so the caller must already have called Read.
                if (reader == null)
                {
                    keypadController.DBFetch(id);
                }
                else
                {
                    keypadController.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(keypadController);
        }

        /// <summary>
        /// Create new instance of the keypad controller
        /// </summary>
        /// <param name="name">Name of the keypadcontroller</param>
        /// <param name="keypadControllerInfo">KeypadControllerInfo</param>
        /// <param name="belridorParent">Parent of the keypad controller</param>
        /// <returns>KeypadController instance</returns>
        internal static KeypadController Create(string name, KeypadControllerInfo keypadControllerInfo, DomainDeviceBase belridorParent)
        {
            return new KeypadController(name, keypadControllerInfo, belridorParent);
        }

        /// <summary>
        /// Create a new KeypadController instance from the reader if it is not in the cache
        /// Else retrn the cached version
        /// </summary>
        /// <param name="reader">data reader</param>
        /// <returns>KeypadController instance</returns>
        internal static KeypadController CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the reader's current row first, so the delete-list and cache
            // checks use it before any other column is read.
            return FetchInternal(GetKeypadControllerIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetch method - common in action for all public fetch methods
        /// </summary>
        /// <param name="id">Keypad controller id</param>
        /// <returns>KeypadController</returns>
        public static KeypadController Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// The method used to extract the primary key(id) of the domain object from the reader
        /// </summary>
        /// <param name="reader">data reader</param>
        /// <returns>domain object id</returns>
        public static uint GetKeypadControllerIdFromReader(IBelridorDataReader reader)
        {
            // GetUInt32 returns a nullable value, so a null KeypadControllerID makes Value throw
            // InvalidOperationException.
            return reader.GetUInt32("KeypadControllerID").Value;
        }

        /// <summary>
        /// Determines whether this instance can be deleted externally.
        /// </summary>
        /// <returns>True - if it can be deleted externally, otherwise false.</returns>
        public override bool CanBeDeletedExternally()
        {
            return false;
        }

        /// <summary>
        /// Performs database fetch of a keypad controller.
        /// </summary>
        /// <param name="id">id of the keypad controller being loaded.</param>
        protected void DBFetch(uint id)
        {
            // If the query returns no row, the object keeps only its ObjectType, and FetchInternal
            // still passes it on.
            using (IDBProvider dbProv = DataAccessManager.NewProjectProvider("sel_KeypadController"))
            {
                dbProv.Add("@InpKeypadControllerID", id);
                IBelridorDataReader reader = dbProv.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initializes from database.
        /// </summary>
        /// <param name="reader">Reader of the data object</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while values go straight into backing fields, so loading
            // raises no change notifications and does not mark the object dirty.
            this.SuppressEvent = true;

            //// We set keypad controller ID anyway, because it was 0 for this new created object
            this.id = GetKeypadControllerIdFromReader(reader);

            // The where-used id is read first but applied through SetWhereUsed only after the
            // template ids are in place.
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.notes = reader.GetString("Notes");
            this.cycleDimActivatesPresetOnPress = reader.GetBool("CycleDimActivatesPresetOnPress");
            // The column is read as a signed 16-bit value and cast without a range check, so a
            // stored -1 loads as 65535.
            this.cycleDimTimeOut = (ushort)reader.GetNotNullInt16("CycleDimTimeOut");
            this.defaultBacklightIntensity = reader.GetByte("DefaultBacklightIntensity");
            this.holdTime = reader.GetByte("HoldTime");
            this.multiTapTime = reader.GetByte("MultiTapTime");
            // The controller info itself is not stored; it is looked up from the model info row
            // named by ModelInfoID.
            this.keypadControllerInfo = ModelInfoController.GetController().GetModelInfo(
                (uint)reader.GetNotNullInt32("ModelInfoID")).KeypadControllerInfo;
            ObjectType parentObjectType = (ObjectType)reader.GetUInt16("ParentDeviceType");
            // The parent is set from the stored type and id; SetParent throws for types it does
            // not accept.
            this.SetParent(parentObjectType, reader.GetUInt32("ParentDeviceID"));
            this.MarkOld();
            this.xid = reader.GetString("Xid");
            // A row without an Xid gets one generated while loading.
            if (this.xid == null)
            {
                this.generateXID(true);
            }

            this.SuppressEvent = false;
            // The object is cached only after every field is set and events are back on, so later
            // lookups in FetchInternal get a complete instance.
            Cache.GetCache().Add(this);
        }

        #endregion

        /// <summary>
        /// Method to be called from the deleted method to delete all the descendants
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Sets the property internal.
        /// </summary>
        /// <param name="propertyName">name of the property that has to be set.</param>
        /// <param name="propertyValue">the value of the property.</param>
        /// <returns>
        /// the old value before setting.
        /// </returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules see the proposed value before anything changes, while the old value
            // is still in place.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object retVal;
            // Each case saves the current value, then assigns through the property setter so the
            // change check and dirty marking apply. The boxed value must be exactly the property's
            // type: an int 5 passed for HoldTime throws InvalidCastException, because unboxing to
            // byte requires a boxed byte.
            switch (propertyName)
            {
                case "Notes":
                    retVal = this.Notes;
                    this.Notes = (string)propertyValue;
                    break;
                case "CycleDimActivatesPresetOnPress":
                    retVal = this.CycleDimActivatesPresetOnPress;
                    this.CycleDimActivatesPresetOnPress = (bool)propertyValue;
                    break;
                case "CycleDimTimeOut":
                    retVal = this.CycleDimTimeOut;
                    this.CycleDimTimeOut = (ushort)propertyValue;
                    break;
                case "DefaultBacklightIntensity":
                    retVal = this.DefaultBacklightIntensity;
                    this.DefaultBacklightIntensity = (byte)propertyValue;
                    break;
                case "HoldTime":
                    retVal = this.HoldTime;
                    this.HoldTime = (byte)propertyValue;
                    break;
                case "MultiTapTime":
                    retVal = this.MultiTapTime;
                    this.MultiTapTime = (byte)propertyValue;
                    break;
                // Names not handled here are passed to the base class, which supplies the old
                // value that is returned.
                default:
                    retVal = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Sets the default multi tap time.
        /// </summary>
        private void SetDefaultMultiTapTime()
        {
            // Only these product types and Sunnata models change the value; otherwise multiTapTime
            // keeps its default of 0. Example: when IsQuantumResiOrRadioRa3 is true and the model
            // is an HWI keypad, the time becomes 70; any other model gives 10.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ||
                GulliverConfiguration.Instance.ProductType == ProductType.GreenRA3)
            {
                // A null ModelInfo makes the comparison false, so it gets the non-HWI value.
                this.multiTapTime = keypadControllerInfo.ModelInfo?.IsHWIKeypad() == true ?
                 MULTITAP_TIME_RESI_HWIKEYPAD : MULTITAP_TIME_RESI;
            }
            else if (keypadControllerInfo.ModelInfo?.IsSunnataDevice() == true)
            {
                // This branch is checked only when the product-type test above fails.
                this.multiTapTime = MULTITAP_TIME_SUNNATADEVICES;
            }
        }

        /// <summary>
        /// Sets the parent of the keypad controller
        /// </summary>
        /// <param name="parentObjectType">Type of the parent</param>
        /// <param name="parentID">Id of the parent</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Instead of fetching the parent now, the id and the matching type's fetch method are
            // wrapped in a ReferenceLazyLoad.
            switch (parentObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.ImpliedKeypadDevice:
                case ObjectType.TenSeriesGFControlStationDevice:
                case ObjectType.TenSeriesDimmingControllerWithLIPControlStationDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                            parentID, new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(
                                ControlStationDevice.Fetch)));
                    break;
                case ObjectType.EnclosureDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                            parentID, new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(
                                EnclosureDevice.Fetch)));
                    break;
                case ObjectType.Processor:

                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                            parentID, new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(
                                Processor.FetchProcessor)));
                    break;
                default:
                    // Any other parent type, including TenSeriesControlStationDevice, throws
                    // NotSupportedException, which also stops InitializeFromDatabase partway
                    // through.
                    throw new NotSupportedException(DomainObjectBase.stringManager.GetExceptionString(
                        I18NStringKey.XCannotBeContainedInX, parentObjectType.ToString()));
            }
        }

        /// <summary>
        /// Writes the properties for KeypadController
        /// </summary>
        /// <param name="writer">Database writer</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The Id is written first and always, so a deleted controller still emits its id while
            // every other column is skipped.
            writer.Write("Id", this.Id);

            // Do not save anything if it has been deleted
            if (this.IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", this.GetWhereUsedId());

            // Set Template ID based on the parent
            this.SetTemplateIDBasedOnParent();

            // The template ids are written only after SetTemplateIDBasedOnParent has updated them
            // from the parent.
            writer.Write("TemplateID", this.TemplateID);
            writer.Write("TemplateUsedID", this.TemplateUsedID);
            writer.Write("TemplateReferenceID", this.TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)this.ObjectType);
            // BelridorParent must be set: its id, its type and, through a cast to DomainDeviceBase,
            // its CommunicationsMasterDevice id are all written.
            writer.Write("ParentDeviceId", this.BelridorParent.Id);
            writer.Write("ParentDeviceType", (ushort)this.BelridorParent.ObjectType);
            // DesignRevision is always written as 1.
            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", this.DatabaseRevision);
            writer.Write("SortOrder", this.SortOrder);
            // The same component number from the controller info fills both component-number
            // columns.
            writer.Write("ComponentNumber", (ushort)this.keypadControllerInfo.ComponentNumber);
            writer.Write("ComponentNumberInCommunicationsMaster", (ushort)this.keypadControllerInfo.ComponentNumber);
            writer.Write("CommunicationsMasterDeviceID", ((DomainDeviceBase)this.BelridorParent).CommunicationsMasterDevice.Id);
            writer.Write("Name", this.Name);
            writer.Write("ModelInfoID", this.KeypadControllerInfo.ModelInfo.Id);
            writer.Write("Notes", this.notes);
            writer.Write("CycleDimActivatesPresetOnPress", this.CycleDimActivatesPresetOnPress);
            writer.Write("CycleDimTimeOut", this.CycleDimTimeOut);
            writer.Write("DefaultBacklightIntensity", this.DefaultBacklightIntensity);
            writer.Write("HoldTime", this.HoldTime);
            writer.Write("MultiTapTime", this.MultiTapTime);
            // WakeUpAndActivate is the constant true, so this column is always written as true.
            writer.Write("WakeUpAndActivate", WakeUpAndActivate);
            writer.Write("Xid", this.Xid);
        }

        /// <summary>
        /// load the DB objects, based on the reader
        /// Data Reader should contain:
        /// DAOConstant.KEYPADCONTROLLER_ID,
        /// DAOConstant.KEYPADCONTROLLER_WHEREUSEDID,
        /// DAOConstant.KEYPADCONTROLLER_NAME,
        /// DAOConstant.KEYPADCONTROLLER_DATABASEREVISION,
        /// DAOConstant.KEYPADCONTROLLER_SORTORDER,
        /// DAOConstant.KEYPADCONTROLLER_NOTES,
        /// DAOConstant.KEYPADCONTROLLER_CYCLEDIMACTIVATESPRESETONPRESS,
        /// DAOConstant.KEYPADCONTROLLER_CYCLEDIMTIMEOUT,
        /// DAOConstant.KEYPADCONTROLLER_DEFAULTBACKLIGHTINTENSITY,
        /// DAOConstant.KEYPADCONTROLLER_HOLDTIME,
        /// DAOConstant.KEYPADCONTROLLER_MULTITAPTIME,
        /// DAOConstant.COMMONMODELINFO_MODELINFOID,
        /// DAOConstant.CONSTANT_PARENTDEVICEID,
        /// DAOConstant.CONSTANT_PARENTDEVICETYPE
        /// </summary>
        /// <param name="reader">Data Reader</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader throws instead of loading nothing.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.LoadDBArguNull, new object[] { "reader" });
            }

            // The do/while reads the current result set before advancing, so every row of every
            // result set becomes a controller. The returned objects are discarded; what remains is
            // the cache entry added in InitializeFromDatabase, and ids queued for deletion are
            // skipped.
            do
            {
                while (reader.Read())
                {
                    KeypadController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
    }
}
