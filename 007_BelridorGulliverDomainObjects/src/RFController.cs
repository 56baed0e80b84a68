/*
 * Models the radio module attached to a control station, enclosure or processor device, holding
 * its channel number and desense flag. New controllers come from Create, reached through
 * RFControllerSingleChild.SetNew or ReplaceNew, and default their channel from the frequency band
 * implied by the parent's model info. Stored controllers come through FetchInternal. It checks the
 * delete manager and the cache before filling a fresh instance from a reader row, and that
 * instance then adds itself to the cache. Property changes go through SetProperty and
 * SetPropertyInternal, where business rules pre-validate the value before the field changes.
 * WriteProperties writes the state back, including parent and component numbers.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using System;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Business object for controlling radio frequency behavior for the device the controller is in. The controller will have
    /// an RF (radio frequency) module if the device supports it.
    /// </summary>
    public class RFController : ProjectDomainObjectBase, IComponent
    {

        #region Fields

        /// <summary>
        /// Field that stores value of RFChannelNumber.
        /// </summary>
        private byte rfChannelNumber;

        /// <summary>
        /// Desense flag. It is false for newly created controllers and is read from the
        /// DesenseRadio column on load.
        /// </summary>
        private bool desenseRadio;

        /// <summary>
        /// Model-specific RF data. Creation requires it to be non-null, and it supplies both the
        /// component number and the model info used to pick the frequency band.
        /// </summary>
        private RFControllerInfo rfControllerInfo;

        #endregion

        #region Constructor for Business Rules

        /// <summary>
        /// Runs once per type and attaches the channel-against-device-frequency rule to
        /// RFChannelNumber, so channel values are checked with the RF_Channel label.
        /// </summary>
        static RFController()
        {
            // channel range valitation
            BusinessRules.IsRFChannelValidForDeviceFrequency.Create(typeof(RFController), PropertyNames.RFChannelNumber, I18NStringKey.RF_Channel);

        }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor to create new RF Controller.
        /// </summary>
        private RFController()
        {
            // Used only by FetchInternal. It sets just the object type and leaves every other
            // field to InitializeFromDatabase.
            this.ObjectType = ObjectType.RFController;
        }

        private RFController(string name, RFControllerInfo rfControllerInfo, DomainDeviceBase belridorParent)
            : base(ObjectType.RFController, name, belridorParent)
        {
            // A controller cannot exist without model info, so a null argument throws before any
            // field is set.
            if (rfControllerInfo == null)
            {
                throw (new BelridorInvalidArgumentException(I18NStringKey.Without_Modelinfoid));
            }

            // This must be assigned before the channel default below, because RFFrequencyType
            // reads rfControllerInfo.ModelInfo to choose the band.
            this.rfControllerInfo = rfControllerInfo;

            // default 
            this.rfChannelNumber = Belridor.Gulliver.InfoObjects.ReferenceInfo.RFChannelInfoDataProvider.GetProvider().GetDefaultRFChannelForFrequencyType(RFFrequencyType);

            this.desenseRadio = false;

        }
        #endregion

        #region Property Accessor Methods
        /// <summary>
        /// Gets or sets property RFChannelNumber for the current object.
        /// </summary>
        public byte RFChannelNumber
        {
            get { return (rfChannelNumber); }
            set
            {
                // Unchanged values never reach SetProperty, so no validation or change
                // notification happens for them.
                if (this.rfChannelNumber != value)
                {
                    SetProperty(PropertyNames.RFChannelNumber, value);
                }
            }
        }


        public bool DesenseRadio
        {
            get { return (desenseRadio); }
            // Only code in this assembly, such as CopySingleChildPropertyInternal, can change the
            // flag.
            internal set
            {
                if (this.desenseRadio != value)
                {
                    SetProperty(PropertyNames.DesenseRadio, value);
                }
            }
        }



        public RFControllerInfo RFControllerInfo
        {
            get { return this.rfControllerInfo; }
        }

        /// <summary>
        /// Chooses the band from the owning device: a control station parent uses
        /// ControlStationDeviceInfo.RFFrequency, an enclosure uses EnclosureDeviceInfo.RFFrequency,
        /// and any other parent, such as a processor, gets ModelSpecific. The constructor uses the
        /// result to pick the default channel.
        /// </summary>
        public RFFrequencyType RFFrequencyType
        {
            get
            {
                // determine the RF frequency based on its parent
                if (this.BelridorParent is ControlStationDevice)
                    return this.rfControllerInfo.ModelInfo.ControlStationDeviceInfo.RFFrequency;

                else if (this.BelridorParent is EnclosureDevice)
                    return this.rfControllerInfo.ModelInfo.EnclosureDeviceInfo.RFFrequency;

                else
                    return RFFrequencyType.ModelSpecific;
            }
        }

        #endregion

        #region Create/Fetch methods
        internal static RFController Create(string name, RFControllerInfo rfControllerInfo, DomainDeviceBase belridorParent)
        {
            return new RFController(name, rfControllerInfo, belridorParent);
        }

        /// <summary>
        /// Walks every row of every result set: the inner loop drains the current set, and
        /// NextResult moves to the next until none remain. Each row is turned into a cached
        /// controller, or the existing cached one is left in place. A null reader throws.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Parameter_ReferenceCannot_Be_Null_Or_Empty, "reader");
            }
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
        /// Takes the id from the current row and passes the reader along, so a cache miss is filled
        /// from that row without another query.
        /// </summary>
        internal static RFController CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return (RFController)FetchInternal(GetRFControllerIdFromReader(reader), reader);
        }
        /// <summary>
        /// Fetches the RF controller with the given id.
        /// </summary>
        public static RFController Fetch(uint id)
        {
            // Passes no reader, so a cache miss triggers the sel_RFController query through
            // DBFetch.
            return (RFController)FetchInternal(id, null);
        }

        private static RFController FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids queued for deletion yield null even if the object is still in the cache.
            if (DeleteManager.IsContained(ObjectType.RFController, id))
                return null;

            RFController myInstance = Cache.GetCache().Get(ObjectType.RFController, id) as RFController;

            // On a cache miss a bare instance is filled either from the supplied row or by
            // querying on its id.
            if (myInstance == null)
            {
                myInstance = new RFController();

                if (reader != null)
                {
                    myInstance.InitializeFromDatabase(reader);
                }
                else
                {
                    myInstance.DBFetch(id);
                }
            }

            // Both cached and freshly loaded instances go through ValidateAndReturn before being
            // handed out.
            return ValidateAndReturn(myInstance);
        }

        public static uint GetRFControllerIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("RFControllerID");
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RFController"))
            {
                provider.Add("@InpRFControllerID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                // When the query returns no row, InitializeFromDatabase is not called, so the
                // instance keeps its default fields and is never added to the cache.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Fields are assigned directly rather than through the setters, so loading skips
            // business rules and dirty marking. Events stay suppressed until the object is marked
            // old.
            SuppressEvent = true;

            this.id = (uint)GetRFControllerIdFromReader(reader);
            uint whereUsedId = (uint)reader.GetNotNullUInt32("WhereUsedId");

            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);

            this.name = reader.GetString("Name");
            this.databaseRevision = (ushort)reader.GetNotNullUInt16("DatabaseRevision");

            this.desenseRadio = reader.GetBool("DesenseRadio");

            this.rfChannelNumber = (byte)reader.GetByte("RFChannelNumber");

            // The RF data is reached through the model info looked up by the row's ModelInfoID.
            this.rfControllerInfo = ModelInfoController.GetController().GetModelInfo((uint)reader.GetNotNullInt32("ModelInfoID")).RFControllerInfo;

            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // The stored parent type decides which fetch method the lazy parent reference will
            // use. Only the id and fetcher are stored here.
            ObjectType parentDeviceObjectType = (ObjectType)reader.GetByte("ParentDeviceType");
            this.SetParent((uint?)reader.GetUInt32("ParentDeviceID"), parentDeviceObjectType);

            // Marks the object as matching the database before caching it, so a freshly loaded
            // controller is not treated as new.
            MarkOld();

            SuppressEvent = false;

            Cache.GetCache().Add(this);
        }

        private void SetParent(uint? parentDevicID, ObjectType parentObjectType)
        {
            // Only control stations, enclosures and processors can own a controller. Any other
            // stored type throws NotSupportedException and aborts the load.
            switch (parentObjectType)
            {
                case ObjectType.ControlStation:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentDevicID, ControlStationDevice.Fetch));
                    break;

                case ObjectType.EnclosureDevice:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentDevicID, EnclosureDevice.Fetch));
                    break;

                case ObjectType.Processor:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentDevicID, Processor.FetchProcessor));
                    break;

                default:
                    throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.No_Suggestion, parentObjectType.ToString()));

            }
        }

        #endregion

        #region write()

        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written; every other column is written only for live objects, so a
            // deleted controller's record carries just its Id.
            writer.Write("Id", this.Id);

            if (this.IsDeleted == false)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());

                // Template ids are recomputed from the parent before they are written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                // Requires a non-null parent and communications master device at write time.
                writer.Write("ParentDeviceID", this.BelridorParent.Id);
                writer.Write("ParentDeviceType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("SortOrder", this.SortOrder);
                // Both component-number columns receive the same value, taken from
                // rfControllerInfo.ComponentNumber.
                writer.Write(PropertyNames.ComponentNumber, CalculateComponentNumber());
                writer.Write(PropertyNames.ComponentNumberInCommunicationsMaster, CalculateComponentNumberInCommunicationsMaster());
                writer.Write("CommunicationsMasterDeviceID", this.CommunicationsMasterDevice.Id);
                writer.Write(PropertyNames.RFChannelNumber, this.RFChannelNumber);
                writer.Write(PropertyNames.DesenseRadio, this.DesenseRadio);
                // Export for the detail
                ushort tempDesignRevision = 1;
                writer.Write("Name", this.Name);
                // DesignRevision is always written as 1.
                writer.Write("DesignRevision", tempDesignRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("ModelInfoID", this.RFControllerInfo.ModelInfo.Id);

            }
        }

        #endregion

        #region SetPropertyInternal

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Validation sees the proposed value before any field changes. The method returns the
            // previous value, and names not handled here go to the base class.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue = null;

            switch (propertyName)
            {
                case PropertyNames.RFChannelNumber:
                    oldValue = this.RFChannelNumber;
                    // Convert.ToByte throws OverflowException for values outside 0 to 255, for
                    // example 300, so the field is left untouched.
                    byte byteValue = Convert.ToByte(propertyValue);
                    if (byteValue != this.RFChannelNumber)
                    {
                        this.rfChannelNumber = byteValue;
                        RaisePropertyChangeAndMarkDirty(PropertyNames.RFChannelNumber);
                    }
                    break;
                case PropertyNames.DesenseRadio:
                    oldValue = this.desenseRadio;
                    bool booleanValue = Convert.ToBoolean(propertyValue);
                    if (booleanValue != this.desenseRadio)
                    {
                        this.desenseRadio = booleanValue;
                        RaisePropertyChangeAndMarkDirty(PropertyNames.DesenseRadio);
                    }
                    break;

                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }
        #endregion

        #region Delete Related
        /// <summary>
        /// The controller owns no child objects, so there is nothing further to delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        #endregion

        #region Copy methods

        /// <summary>
        /// Deletion is never allowed from outside the owning device.
        /// </summary>
        public override bool CanBeDeletedExternally()
        {
            return false;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The target must be an RFController or the cast throws. Channel and desense are
            // copied through the setters, so they pass the same validation as edits. Name and
            // model info are not copied.
            RFController rfControllerTarget = (RFController)target;
            rfControllerTarget.RFChannelNumber = RFChannelNumber;
            rfControllerTarget.DesenseRadio = DesenseRadio;
        }

        #endregion

        /// <summary>
        /// Gets communication master device
        /// </summary>
        public DomainDeviceBase CommunicationsMasterDevice
        {
            // The parent must be a DomainDeviceBase; the controller reports its parent's
            // communications master.
            get { return ((DomainDeviceBase)this.BelridorParent).CommunicationsMasterDevice; }

        }

        public ushort CalculateComponentNumber()
        {
            // Example: a ComponentNumber of 5 yields 5 as a ushort.
            return (ushort)this.rfControllerInfo.ComponentNumber;
        }


        public ushort CalculateComponentNumberInCommunicationsMaster()
        {
            // The number within the communications master is the same as the plain component
            // number.
            return CalculateComponentNumber();
        }
    }

    /// <summary>
    /// Manages the single RF controller slot owned by a device, loading it from the database or
    /// creating and placing a new one.
    /// </summary>
    internal class RFControllerSingleChild : DomainObjectSingleChildBase<RFController, DomainDeviceBase>
    {
        public RFControllerSingleChild(DomainDeviceBase parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        public override void Fetch()
        {
            // A device that has never been saved has no stored controller, so the query is
            // skipped. Otherwise rows are selected by owner id and owner type.
            if (Owner.IsNew == false)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RFControllerInDevice"))
                {
                    provider.Add("@InpParentDeviceID", Owner.Id);
                    provider.Add("@InpParentDeviceType", (byte)Owner.ObjectType);

                    IBelridorDataReader reader = provider.ExecuteReader();

                    // List-change events are held off while each returned controller is placed in
                    // the slot.
                    Owner.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        RFController controllers = RFController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        
                        this.Set(controllers);
                    }
                    Owner.SuppressListChangedEvent = false;
                }
            }
        }

        public RFController SetNew(RFControllerInfo rfControllerInfo)
        {
            // Both SetNew and ReplaceNew create a controller with the slot's default name and the
            // owning device as parent. SetNew places it with Set, while ReplaceNew uses Replace.
            RFController newRFController = RFController.Create(DefaultName, rfControllerInfo, Owner);

            this.Set(newRFController);

            return (newRFController);
        }

        public RFController ReplaceNew(RFControllerInfo rfControllerInfo)
        {
            RFController newRFController = RFController.Create(DefaultName, rfControllerInfo, Owner);

            this.Replace(newRFController);

            return (newRFController);
        }
    }
}
