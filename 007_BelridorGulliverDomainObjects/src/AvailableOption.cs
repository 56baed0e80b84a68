/*
 * Keeps one optional accessory item of a device, enclosure or processor: the model info chosen for
 * it and a nullable IsAuto flag. Loading goes through FetchInternal, which returns a cached
 * instance when one exists and otherwise builds one from a supplied reader or its own query.
 * Setting the model info tells the parent device, and deleting the item tells it too. Cloning
 * creates the copy through the new parent's own AddNewAvailableOption, and WriteProperties emits
 * the same column names that InitializeFromDatabase reads.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public class AvailableOption : ProjectDomainObjectBase
    {
        /// <summary>
        /// Stays null when the row has no AvailableOptionInfoId, and WriteProperties then writes a
        /// null id.
        /// </summary>
        private ModelInfo availableOptionalModelInfo;

        /// <summary>
        /// Null, true and false are three distinct states; null is read, written and compared as
        /// its own value.
        /// </summary>
        private bool? isAuto;

        //Property Name
        private const string IsAutoProperty = "IsAuto";
        /// <summary>
        /// Used only on the load path; InitializeFromDatabase then fills every field.
        /// </summary>
        private AvailableOption()
        {
            this.ObjectType = ObjectType.AvailableOption;
        }

        private AvailableOption(string name, ProjectDomainObjectBase belridorParent, ModelInfo availableOptionalInfo)
            : base(ObjectType.AvailableOption, name, belridorParent)
        {
            this.availableOptionalModelInfo = availableOptionalInfo;
        }

        /// <summary>
        /// Assigns the Model Info associated with the available optional item.
        /// </summary>
        public ModelInfo AvailableOptionalModelInfo
        {
            get { return this.availableOptionalModelInfo; }
            // The name string passed here is the case label that SetPropertyInternal matches on.
            set { SetProperty("AvailableOptionalModelInfo", value); }
        }

        public bool? IsAuto
        {
            get { return this.isAuto; }
            set { SetProperty(AvailableOption.IsAutoProperty, value); }
        }

        /// <summary>
        /// Represents whether parent device is TelneriaELI or not
        /// </summary>
        public bool IsParentDeviceTelneriaELI
        {
            // True only when the parent is an EnclosureDevice whose model info has enclosure info
            // of type ApplicationServer; any missing link in that chain gives false.
            get
            {
                bool deviceIsTelneriaELI = false;
                var enclosureDevice = BelridorParent as EnclosureDevice;
                if (enclosureDevice != null && enclosureDevice.ModelInfo!=null && enclosureDevice.ModelInfo.EnclosureInfo != null
                    && enclosureDevice.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ApplicationServer)
                {
                    deviceIsTelneriaELI = true;
                }
                return deviceIsTelneriaELI;
            }
        }

        /// <summary>
        /// Objects already queued for deletion come back as null even when they are still cached. A
        /// cached object is returned as is and the reader is not read from. With no reader the
        /// object runs its own query by id.
        /// </summary>
        private static AvailableOption FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.AvailableOption, id))
            {
                return null;
            }

            var available = Cache.GetCache().Get(ObjectType.AvailableOption, id) as AvailableOption;
            if (available == null)
            {
                available = new AvailableOption();

                if (reader == null)
                {
                    available.DBFetch(id);
                }
                else
                {
                    available.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(available);
        }

        internal static AvailableOption Create(string name, ProjectDomainObjectBase belridorParent, ModelInfo availableOptionalInfo)
        {
            return new AvailableOption(name, belridorParent, availableOptionalInfo);
        }

        /// <summary>
        /// The reader must be positioned on a row, because the id is read from its current row.
        /// </summary>
        internal static AvailableOption CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetAvailableOptionIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches the specified available option item.
        /// </summary>
        /// <param name="id">The available optional item id.</param>
        /// <returns>The AvailableOption object</returns>
        public static AvailableOption Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetAvailableOptionIdFromReader(IBelridorDataReader reader)
        {
            // Throws at the cast if the column is null, so every row must carry an
            // AvailableOptionID.
            return (uint)reader.GetUInt32("AvailableOptionID");
        }

        /// <summary>
        /// Only ControlStation and EnclosureDevice parents are told of the delete; every other
        /// parent type is passed over.
        /// </summary>
        private void OnAvailableOptionDelete()
        {
            switch (this.BelridorParent.ObjectType)
            {
                case ObjectType.ControlStation:
                case ObjectType.EnclosureDevice:
                    {
                        ((DomainDeviceBase)this.BelridorParent).OnAvailableOptionDelete(this);
                    }
                    break;
             }
        }

        protected void DBFetch(uint id)
        {
            // If the query returns no row, the object is left with its constructor defaults.
            using (IDBProvider databaseProvider = DataAccessManager.NewProjectProvider("sel_AvailableOption"))
            {
                databaseProvider.Add("@AvailableOptionID", id);
                IBelridorDataReader reader = databaseProvider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are switched off while the fields are filled, so a load does not raise change
            // events or mark the object dirty.
            this.SuppressEvent = true;

            this.id = GetAvailableOptionIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // Called with the value read above, before the remaining columns are read.
            this.SetWhereUsed(whereUsedId);
            this.name = (string)reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            uint? modelInfoID = null;
            // The column is read as a signed int and cast to uint?; for example, 42 becomes 42u
            // and is looked up through ModelInfoController.
            if (reader.GetInt32("AvailableOptionInfoId") != null)
            {
                modelInfoID = (uint?)reader.GetInt32("AvailableOptionInfoId");
            }

            if (modelInfoID.HasValue)
            {
                this.availableOptionalModelInfo = ModelInfoController.GetController().GetModelInfo(modelInfoID.Value);
            }

            this.isAuto = reader.GetNullableBool(AvailableOption.IsAutoProperty);

            // ParentType is stored as a ushort and goes through int before it becomes an
            // ObjectType.
            this.SetParent((ObjectType)(int)reader.GetUInt16("ParentType"), reader.GetUInt32("ParentID"));
            // MarkOld comes before the cache add, so the cached object counts as loaded and not
            // new.
            this.MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Maps the stored parent type to the fetch method for that kind of parent. The method is
        /// handed over, not called, so the parent is not loaded at this point. RemoteUnit,
        /// RepeaterUnit and PowPakLink parents all use ControlStationDevice.Fetch, and an unlisted
        /// type sets no parent.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.EnclosureDevice:
                    {
                        this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    }
                    break;
                case ObjectType.ControlStation:
                case ObjectType.RemoteUnit:
                case ObjectType.RepeaterUnit:
                case ObjectType.ControlStationDevice:
                    {
                        this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    }
                    break;
                case ObjectType.Processor:
                    {
                        this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.FetchProcessor));
                    }
                    break;

                case ObjectType.Enclosure:
                    { this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Enclosure.Fetch)); } break;
                case ObjectType.ThirdPartyDevice:
                    { this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ThirdPartyDevice.FetchThirdPartyDevice)); } break;
            }
        }

        /// <summary>
        /// An available option has no descendants of its own to delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// The model info is cleared first and the parent is notified next, both before the base
        /// delete runs.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (IsParentDeviceTelneriaELI)
            {
                AvailableOptionalModelInfo = null;//because this AO item and its children will be deleted anyway
            }
            OnAvailableOptionDelete();
            base.DeleteInternal();
        }

        /// <summary>
        /// The new parent's own list creates the copy, so the copy gets that parent's naming and
        /// ordering. A Processor parent or any other type not listed throws
        /// NotImplementedException.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            AvailableOption clone = null;
            switch (parent.ObjectType)
            {
                case ObjectType.ControlStation:
                    clone = ((ControlStationDevice)parent).AddNewAvailableOption(AvailableOptionalModelInfo);
                    break;
                case ObjectType.EnclosureDevice:
                    clone = ((EnclosureDevice)parent).AddNewAvailableOption(AvailableOptionalModelInfo);
                    break;
                case ObjectType.Enclosure:
                    clone = ((Enclosure)parent).AddNewAvailableOption(AvailableOptionalModelInfo);
                    break;
                case ObjectType.ThirdPartyDevice:
                    clone = ((ThirdPartyDevice)parent).AddNewAvailableOption(AvailableOptionalModelInfo);
                    break;
                default: throw new System.NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }
            ((IDictionary<object, object>)ClipboardContext.Instance.Cache).Add(this, clone); 
            this.CopySingleChildPropertyInternal(clone);

            return clone;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            AvailableOption availableOption = (AvailableOption)target;
            availableOption.AvailableOptionalModelInfo = this.AvailableOptionalModelInfo;
            availableOption.IsAuto = this.IsAuto;
        }

        /// <summary>
        /// Two nulls match, so an item with no model info and no IsAuto counts as a clone of
        /// another such item.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            AvailableOption clone = (AvailableOption)cloneDomainObject;

            if (this.AvailableOptionalModelInfo == clone.AvailableOptionalModelInfo && this.isAuto == clone.isAuto)
            {
                return true;
            }

            return false;
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs before any case is matched, so it also covers names that fall
            // through to the base class.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object previousValue;
            switch (propertyName)
            {
                case ("AvailableOptionalModelInfo"):
                    {
                        previousValue = this.AvailableOptionalModelInfo;
                        // When the value has not changed, the parent is not told, nothing is
                        // marked dirty, and the unchanged value is returned.
                        if (previousValue != (ModelInfo)propertyValue)
                        {
                            this.availableOptionalModelInfo = (ModelInfo)propertyValue;

                            DomainDeviceBase parentDevice = BelridorParent as DomainDeviceBase;
                            if (parentDevice != null)
                            {
                                // The parent is told of the new model info before the change event
                                // is raised, so listeners see a parent that is already updated.
                                parentDevice.OnAvailableOptionAdd(this);
                            }

                            this.RaisePropertyChangeAndMarkDirty("AvailableOptionalModelInfo");
                        }
                    }
                    break;
                case (AvailableOption.IsAutoProperty):
                    {
                        previousValue = this.IsAuto;
                        // object.Equals compares the boxed values, so setting true over true, or
                        // null over null, changes nothing.
                        if (!object.Equals(previousValue, propertyValue))
                        {
                            if (propertyValue != null)
                            {
                                this.isAuto = (bool?)propertyValue;
                                this.RaisePropertyChangeAndMarkDirty(AvailableOption.IsAutoProperty);
                            }
                            else
                            {
                                this.isAuto = null;
                                this.RaisePropertyChangeAndMarkDirty(AvailableOption.IsAutoProperty);
                            }
                        }
                    }
                    break;
                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
            // Returns the value the property held before the call.
            return previousValue;
        }

        internal override void WriteProperties(IWriter writer)
        {
            // A deleted item writes only its Id, which is all the write needs to find its row.
            writer.Write("Id", this.Id);
            if (this.IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", this.GetWhereUsedId());
            // Must run before the four template values below are written, because it sets them
            // from the parent.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", this.TemplateID);
            writer.Write("TemplateUsedID", this.TemplateUsedID);
            writer.Write("TemplateReferenceID", this.TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)this.ObjectType);
            writer.Write("ParentID", this.BelridorParent.Id);
            writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
            writer.Write("SortOrder", (int?)this.SortOrder);
            // DesignRevision is always written as 1; it is never read back on load.
            ushort designRev = 1;
            writer.Write("DesignRevision", designRev);
            writer.Write("DatabaseRevision", this.DatabaseRevision);
            writer.Write("Name", this.Name);

            if (availableOptionalModelInfo != null)
            {
                writer.Write("AvailableOptionInfoId", availableOptionalModelInfo.Id);
            }
            else
            {
                writer.Write("AvailableOptionInfoId", (uint?)null);
            }
            if (IsAuto != null) { writer.Write(AvailableOption.IsAutoProperty, (bool)IsAuto); } else { writer.Write(AvailableOption.IsAutoProperty, (bool?)null); }

        }

        /// <summary>
        /// Reads every row of every result set and sends each one through the cache. Rows for
        /// objects already cached or queued for deletion are skipped, and every other row is loaded
        /// and cached by InitializeFromDatabase. A null reader throws before anything is read.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorInvalidParameter, new object[] { "reader" });
            }
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());            
        }
    }
}
