/*
 * Models the tie between one sensor and one link, holding the sensor's address on that link, and
 * moves it between memory, the project database and the per-processor transfer map. Objects come
 * into being either through Create, which hands the new association to the sensor, or through
 * FetchInternal, which checks the delete manager, then the cache, then loads from a reader or a
 * stored procedure. InitializeFromDatabase fills the fields and registers the object in the shared
 * cache, and WriteProperties sends them back. The sensor is held as a lazy reference, and the get,
 * set, load and unassign callbacks let association code change it.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.DatabaseAccessServices.BelridorDBSchema;
using System;
using System.Linq;
using System.Collections.ObjectModel;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Defines a link/USCM to sensor assocication.
    /// </summary>
    public class SensorLinkAssociation : ProjectDomainObjectBase, IAssociationObject<SensorLinkAssociation, Sensor>
    {
        /// <summary>
        /// Lazy reference to the associated sensor.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Sensor> associatedSensor;

        /// <summary>
        /// Address of the sensor on the link.
        /// </summary>
        private int? sensorAddress;

        /// <summary>
        /// Used only by FetchInternal, where the fields are filled afterwards from a reader, so
        /// only the object type is set here.
        /// </summary>
        private SensorLinkAssociation() : base()
        {
            this.ObjectType = ObjectType.SensorLinkAssociation;
        }

        private SensorLinkAssociation(string name, Sensor sensor, Link belridorParent, int sensorAddress) : base(ObjectType.SensorLinkAssociation, name, belridorParent)
        {
            // Both Create and this constructor require a non-null sensor; a null sensor throws
            // before anything is assigned. The address is taken as given, with no check against
            // other associations on the same link.
            if (sensor == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Argument_Null_Exception);
            }
            // The new association is handed to the sensor through AssignItemInternal; the
            // constructor itself never sets associatedSensor.
            sensor.AssignItemInternal(this);
            this.sensorAddress = sensorAddress;
        }

        /// <summary>
        /// Gets the address of the sensor.
        /// </summary>
        internal int? SensorAddress
        {
            get
            {
                return this.sensorAddress;
            }
        }

        /// <summary>
        /// Create method for a sensor link assocation.
        /// </summary>
        /// <param name="name">Name of the sensor link assocation.</param>
        /// <param name="sensor">Sensor which has to be assigned for a sensor link assocation.</param>
        /// <param name="belridorParent">Link which contains the Sensor link assocation.</param>
        /// <param name="sensorAddress">Address of the sensor.</param>
        /// <returns>A new sensor link association with given parameters.</returns>
        internal static SensorLinkAssociation Create(string name, Sensor sensor, Link belridorParent, int sensorAddress)
        {
            return new SensorLinkAssociation(name, sensor, belridorParent, sensorAddress);
        }

        /// <summary>
        /// When a database read operation is being performed, this method is called to check if the 
        /// object being returned already exists in the cache or not. 
        /// If it does, the cached object is returned, 
        /// If it does not, a new object is created, initialized and returned.
        /// </summary>
        /// <param name="reader">Data reader with which to create or retrieve an object.</param>
        /// <returns>Sensor link association read from the database.</returns>
        internal static SensorLinkAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id column is read first so the cache can be checked; the same reader, still on
            // its current row, is then used to fill a new object if none is cached.
            return FetchInternal((uint)reader.GetUInt32(SensorLinkAssociationTable.SensorLinkAssociationIdKey), reader);
        }

        /// <summary>
        /// Retrieve the data from the cache or DB for a give id.
        /// </summary>
        /// <param name="id">ID of Sensor link association.</param>
        /// <returns>Instance of Sensor link association.</returns>
        internal static SensorLinkAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Perform the actual fetch for a given id. A data reader can be given for performance reasons,
        /// if the object already knows that the object exists in the database. 
        /// (For example if it fetched the list of children)
        /// </summary>
        /// <param name="id">ID of Sensor link association.</param>
        /// <param name="reader">If not null, then this is the reader with which to fetch the object from the database.</param>
        /// <returns>Instance of Sensor link association.</returns>
        private static SensorLinkAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids queued for deletion give null even when a cached copy exists, which is why the
            // list loaders skip null results.
            if (DeleteManager.IsContained(ObjectType.SensorLinkAssociation, id))
            {
                return null;
            }

            // The cache is keyed by object type and id; on a hit the cached object is used and the
            // reader or database is not read at all, so cached values win over the row.
            SensorLinkAssociation obj = (SensorLinkAssociation)Cache.GetCache().Get(ObjectType.SensorLinkAssociation, id);

            if (obj == null)
            {
                obj = new SensorLinkAssociation();
                //
                // Fetch from database. If a reader was given (because the owner retrieved the SLA list) then no need to 
                // hit the database again. Instead we can just initialize the object using the reader data.
                //
                if (reader == null)
                {
                    // With no reader, a separate stored-procedure query is run for this id.
                    obj.DBFetch(id);
                }
                else
                {
                    obj.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(obj);
        }

        /// <summary>
        /// Loads the sensor link association from database for the given id.
        /// </summary>
        /// <param name="id">Database id of the owner object.</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider InpProvider = DataAccessManager.NewProjectProvider(ProcedureTable.SelectSensorLinkAssociationProcedure))
            {
                InpProvider.Add(SensorLinkAssociationTable.InpSensorLinkAssociationIdKey, id);

                IBelridorDataReader outDataSet = InpProvider.ExecuteReader();
                // Only the first row is used; if the id has no row, no field is set and the object
                // keeps only the object type from the private constructor.
                if (outDataSet.Read())
                {
                    InitializeFromDatabase(outDataSet);
                }
            }
        }

        /// <summary>
        /// This method reads Sensor link association data from the given reader and creates/caches the sensor link association objects.
        /// </summary>
        /// <param name="reader">SQlite reader, which reads the sensor link association data from database.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                // A null reader throws with the parameter name "reader".
                throw new BelridorInvalidArgumentException(I18NStringKey.Argument_Null_Exception_With_Message, "reader");
            }
            // The do-while reads the first result set before calling NextResult, so every row of
            // every result set goes through the cache check; the returned objects are discarded
            // because loading only fills the cache.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// This method really sends properties to the database. Does not need to consider
        /// whether the object is deleted or not. InsertProcessingOrder and Delete Processing order
        /// determine when this method gets called.
        /// </summary>
        /// <param name="writer">IWriter to write to.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The id is written in every case, so a deleted association still names its row; all
            // other columns are written only while the object is not deleted.
            writer.Write(SensorLinkAssociationTable.IdKey, this.Id);
            if (this.IsDeleted == false)
            {
                writer.Write(SensorLinkAssociationTable.WhereUsedIdKey, this.GetWhereUsedId());
                // Called before TemplateID is written, so the stored template id reflects the
                // parent.
                this.SetTemplateIDBasedOnParent();
                writer.Write(SensorLinkAssociationTable.TemplateIDKey, this.TemplateID);
                writer.Write(SensorLinkAssociationTable.TemplateUsedIDKey, this.TemplateUsedID);
                writer.Write(SensorLinkAssociationTable.TemplateReferenceIDKey, this.TemplateReferenceID);
                writer.Write(SensorLinkAssociationTable.TemplateInstanceNumberKey, this.TemplateInstanceNumber);
                writer.Write(SensorLinkAssociationTable.ParentIdKey, this.BelridorParent.Id);
                // The design revision is always written as 1.
                ushort revision = 1;
                writer.Write(SensorLinkAssociationTable.DesignRevisionKey, revision);
                writer.Write(SensorLinkAssociationTable.DatabaseRevisionKey, this.DatabaseRevision);
                writer.Write(SensorLinkAssociationTable.NameKey, this.Name);
                writer.Write(SensorLinkAssociationTable.SortOrderKey, (int?)this.SortOrder);
                writer.Write(SensorLinkAssociationTable.SensorAddressKey, this.SensorAddress);
                // A non-deleted association must have an associated sensor, since its Id is read
                // here; reading it may run the lazy Sensor.Fetch.
                writer.Write(SensorLinkAssociationTable.AssociatedSensorIdKey, this.AssociatedSensor.Id);
            }
        }

        /// <summary>
        /// Copies relevant properties to this instance from the values
        /// contained in the given reader.
        /// </summary>
        /// <param name="reader">reader to copy relevant properties from.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed for the whole load except around the cache registration below.
            SuppressEvent = true;
            // The id is read through Value, so a null id column throws here.
            this.id = reader.GetUInt32(SensorLinkAssociationTable.SensorLinkAssociationIdKey).Value;
            uint whereUsedId = reader.GetNotNullUInt32(SensorLinkAssociationTable.WhereUsedIdKey);
            this.templateID = reader.GetUInt32(SensorLinkAssociationTable.TemplateIDKey);
            this.templateUsedID = reader.GetUInt32(SensorLinkAssociationTable.TemplateUsedIDKey);
            this.templateReferenceID = reader.GetUInt32(SensorLinkAssociationTable.TemplateReferenceIDKey);
            this.templateInstanceNumber = reader.GetUInt32(SensorLinkAssociationTable.TemplateInstanceNumberKey);
            this.SetWhereUsed(whereUsedId);
            // The parent link is not loaded now; Link.Fetch runs on first access to the parent.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(SensorLinkAssociationTable.ParentIdKey), Link.Fetch));
            this.name = reader.GetNotNullString(SensorLinkAssociationTable.NameKey);
            this.sortOrder = reader.GetNotNullInt32(SensorLinkAssociationTable.SortOrderKey);
            // MarkOld comes before the cache add, so the object enters the cache already flagged
            // as loaded from the database.
            this.MarkOld();
            SuppressEvent = false;
            // The object is put in the cache with events enabled, after its id, name and parent
            // are set, since FetchInternal finds entries by type and id; the sensor fields below
            // are filled only once it is already in the cache.
            Cache.GetCache().Add(this);
            SuppressEvent = true;
            // The address column may be null and is kept as null, unlike the name and sort order,
            // which must be present.
            this.sensorAddress = reader.GetInt32(SensorLinkAssociationTable.SensorAddressKey);
            // The sensor is not loaded now; Sensor.Fetch runs with the stored id on first access
            // to AssociatedSensor.
            this.associatedSensor = new ReferenceLazyLoad<uint, ObjectType, Sensor>(reader.GetNotNullUInt32(SensorLinkAssociationTable.AssociatedSensorIdKey), Sensor.Fetch);
            SuppressEvent = false;
        }

        /// <summary>
        /// Override DeleteDescendants to account for the fact that this class doesn't
        /// have any lists for children objects.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Maps this association to the processors of its parent link when both the link
        /// and the associated sensor have processors to transfer to.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Both values come from the parent link, which must be a ProjectDomainObjectBase for
            // these casts to hold.
            ReadOnlyCollection<uint> parentLinkProcessors = ((ProjectDomainObjectBase)this.BelridorParent).ProcessorsToTransferToIds;
            uint? parentMasterProcessor = ((ProjectDomainObjectBase)this.BelridorParent).MasterProcessorId;
            // For example, a link sending to processors 4 and 9 with master 4, plus a sensor with
            // at least one processor, maps this association to 4 and 9 with master 4; if the link
            // has no processors, the sensor has none, or the link has no master, only the id is
            // registered.
            if (parentLinkProcessors.Any() && this.AssociatedSensor.ProcessorsToTransferToIds.Any() && parentMasterProcessor.HasValue)
            {
                ObjectToProcessorMap.Add(this, parentLinkProcessors, parentMasterProcessor);
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        /// <summary>
        /// Gets Associated Sensor.
        /// </summary>
        public Sensor AssociatedSensor
        {
            get
            {
                // A null lazy reference means no sensor was ever set or loaded, and the getter
                // returns null instead of throwing; reading Value may load the sensor.
                if (this.associatedSensor != null)
                {
                    return this.associatedSensor.Value;
                }
                return null;
            }
            private set
            {
                // An existing lazy reference is reused and its value replaced; otherwise a new
                // reference is wrapped around the given sensor, which may be null.
                if (this.associatedSensor != null)
                {
                    this.associatedSensor.Value = value;
                }
                else
                {
                    this.associatedSensor = new ReferenceLazyLoad<uint, ObjectType, Sensor>(value);
                }
            }
        }

        /// <summary>
        /// Callback method the delegate functions for getting a sensor.
        /// </summary>
        /// <returns>Sensor.</returns>
        private Sensor GetAssociatedSensor()
        {
            return this.AssociatedSensor;
        }

        /// <summary>
        /// Callback method the delegate functions for setting a sensor.
        /// </summary>
        /// <param name="newSensor">Sensor to set.</param>
        private void SetAssociatedSensor(Sensor newSensor)
        {
            // Only a real change assigns, raises the AssociatedSensor property change and marks
            // the object dirty; setting the same sensor does nothing.
            if (this.AssociatedSensor != newSensor)
            {
                this.AssociatedSensor = newSensor;
                this.RaisePropertyChangeAndMarkDirty(DomainObjectBaseConstants.AssociatedSensor);
            }
        }

        /// <summary>
        /// Callback method the delegate functions for loading a sensor.
        /// </summary>
        /// <param name="newSensor">Sensor to load.</param>
        private void LoadAssociatedSensor(Sensor newSensor)
        {
            // Same comparison as SetAssociatedSensor but without the change event or dirty mark,
            // so a loaded sensor does not count as an edit.
            if (this.AssociatedSensor != newSensor)
            {
                this.AssociatedSensor = newSensor;
            }
        }

        /// <summary>
        /// Sets callback methods.
        /// </summary>
        /// <param name="callbackMethods">Callback methods to set.</param>
        void IAssociationObject<SensorLinkAssociation, Sensor>.SetAssociationCallback(AssociationCallbackMethods<SensorLinkAssociation, Sensor> callbackMethods)
        {
            // The unassign delegate is bound to the sensor present when the callbacks are set;
            // with no sensor, NullUnassignDelegate from callbackMethods is used, and a later
            // sensor change does not rebind it.
            callbackMethods.SetCallbackMethods(this.GetAssociatedSensor, this.SetAssociatedSensor,
                this.AssociatedSensor == null ? callbackMethods.NullUnassignDelegate :
                    new AssociationBase<SensorLinkAssociation, Sensor>.UnassignObjectMethod(this.AssociatedSensor.UnassignSensorLinkAssociation), this.LoadAssociatedSensor);
        }
    }
}
