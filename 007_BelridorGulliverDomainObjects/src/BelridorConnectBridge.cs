/*
 * Models a network bridge device as a cached project domain object. Instances come from
 * FetchInternal, which returns null for ids pending deletion, reuses a cached object, or builds a
 * new one and fills it either from a query by id or from a reader already positioned on a row.
 * Every property write passes through SetPropertyInternal, which pre-validates against the
 * business rules registered in the static constructor, updates the field, raises a change event
 * and marks the object dirty. Some writes cascade: turning DHCP off assigns a static address, a
 * new gateway recomputes the subnet mask, and a new public key clears the encrypted key and data.
 * WriteProperties serializes the state back out, and the association callbacks let the link
 * framework read, set or load the processor-system assignment.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;

    using Belridor.PCDesigner.DatabaseAccessServices;

    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.Diagnostics;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;

    using Microsoft.Data.SqlClient;
    using Belridor.Gulliver.Infrastructure.Configuration;

    public class BelridorConnectBridge : EnclosureDevice, IAssociationObject<BelridorConnectBridge, ProcessorSystem>
    {
        #region Static Initialization

        /// <summary>
        /// Runs once per type and registers four rules against the "IPAddress" property. Each rule
        /// carries the message key reported when that check fails.
        /// </summary>
        static BelridorConnectBridge()
        {
            BusinessRules.ValidateIPAddressRule.Create(typeof(BelridorConnectBridge), "IPAddress", I18NStringKey.InvalidIPAddress);
            BusinessRules.ValidateIPAddressNotUsingReservedAddressRule.Create(typeof(BelridorConnectBridge), "IPAddress", I18NStringKey.IPAddressIsReserved);
            BusinessRules.ValidateIPAddressAgainstSubnetMaskRule.Create(typeof(BelridorConnectBridge), "IPAddress", I18NStringKey.IPAddressNotInSubnet);
            BusinessRules.IPAddressUniqueAtSubSystemsWithSameGatewayAddress.Create(typeof(BelridorConnectBridge), "IPAddress", I18NStringKey.IPAddressNotUnique);
        }

        #endregion Static Initialization

        #region Fields

        private IPAddress ipAddress;
        /// <summary>
        /// New bridges start with DHCP on, so no static address is generated until DHCPEnabled is
        /// set to false.
        /// </summary>
        private bool dhcpEnabled = true;
        /// <summary>
        /// Kept as the IPAddress.None sentinel. The gateway and subnet getters compare their fields
        /// with it, and IPAddress does not overload ==, so the comparison is by reference. The
        /// fallback therefore applies only while a field still holds this same initial instance.
        /// </summary>
        private IPAddress defaultIPAddress = IPAddress.None;
        private IPAddress defaultGateway = IPAddress.None;
        private IPAddress subnetMask = IPAddress.None;
        private string macAddress;

        /// <summary>
        /// Stays null when the stored row has no processor-system id. ProcessorSystemAssignedTo
        /// then returns null.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, ProcessorSystem> processorSystemAssignedTo;
        #endregion Fields

        #region Properties

        public ProcessorSystem ProcessorSystemAssignedTo
        {
            // Goes through the lazy reference, so the processor system is fetched on first access
            // rather than at load time.
            [return: MaybeNull] get { return this.LazyLoadedProcessorSystemAssignedTo; }
        }

        public IPAddress IPAddress
        {
            get { return this.ipAddress; }
            // Routes through SetProperty, so the IPAddress business rules run before the field
            // changes.
            set { this.SetProperty("IPAddress",value ); }
        }

        public bool DHCPEnabled
        {
            get { return this.dhcpEnabled; }
            set { this.SetProperty("DHCPEnabled",value ); }
        }

        public string MacAddress
        {
            get { return this.macAddress; }
            set { this.SetProperty("MacAddress",value ); }
        }

        public IPAddress DefaultGateway
        {
            get {
                // While the field is still the initial sentinel and a processor system is
                // assigned, the processor system's gateway is copied into the field. Later reads
                // return the copy, and the copy is neither marked dirty nor raised as a change. A
                // gateway parsed from the database is a different instance from the sentinel, so
                // it never triggers the fallback.
                if (this.defaultGateway == this.defaultIPAddress && this.ProcessorSystemAssignedTo != null)
                {
                    this.defaultGateway = this.ProcessorSystemAssignedTo.DefaultGateway;
                }
                return this.defaultGateway;
            }
            set { this.SetProperty("DefaultGateway",value ); }
        }

        public IPAddress SubnetMask
        {
            get {
                // Uses the same fallback-and-cache rule as DefaultGateway, taking the processor
                // system's mask while the field still holds the initial sentinel.
                if (this.subnetMask == this.defaultIPAddress && this.ProcessorSystemAssignedTo != null)
                {
                    this.subnetMask = this.ProcessorSystemAssignedTo.SubnetMask;
                }
                return this.subnetMask;
            }
            set { this.SetProperty("SubnetMask",value ); }
        }

        private string publicKey;
        /// <summary>
        /// RSA Public Key that is transfered to Oblania DB
        /// </summary>
        public string PublicKey
        {
            get { return this.publicKey; }
            set { this.SetProperty("PublicKey", value); }
        }


        private string encKey;
        /// <summary>
        /// Oblania symmetric Encryption Key, encrypted with RSA Public Key
        /// </summary>
        public string EncKey
        {
            get { return this.encKey; }
            set { this.SetProperty("EncKey", value); }
        }


        private string encData;
        /// <summary>
        /// Full OblaniaNet configuration, encrypted with Oblania symmetric encryption key
        /// </summary>
        public string EncData
        {
            get { return this.encData; }
            set { this.SetProperty("EncData", value); }
        }

        # endregion Properties

        #region Constructor

        /// <summary>
        /// Used only by FetchInternal before loading. It sets ObjectType itself because the
        /// parameterless base constructor is not given one.
        /// </summary>
        private BelridorConnectBridge()
            : base()
        {
            this.ObjectType = ObjectType.BelridorConnectBridge;
        }

        private BelridorConnectBridge(string name, ModelInfo modelInfo, Enclosure belridorParent)
            : base(ObjectType.BelridorConnectBridge, name, modelInfo, belridorParent)
        { }

        #endregion Constructor

        #region Creators/Fetchers/DBLoaders

        /// <summary>
        /// Builds the object directly, without the deletion or cache checks that FetchInternal
        /// performs. The parent enclosure may be null.
        /// </summary>
        internal static BelridorConnectBridge CreateBelridorConnectBridge(string name, ModelInfo modelInfo, [AllowNull] Enclosure belridorParent)
        {
            return new BelridorConnectBridge(name, modelInfo, belridorParent);
        }

        // Note: Always use this method when creating new BelridorConnectBridge in Cache
        internal static BelridorConnectBridge CreateNewBelridorConnectBridgeIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // fetch BelridorConnectBridge from the reader and load into cache
            return FetchInternal(GetBelridorConnectBridgeIdFromReader(reader), reader);
        }

        /// <summary>
        /// Loads by id through DBFetch when the object is not already cached. Returns null when the
        /// id is pending deletion.
        /// </summary>
        public static BelridorConnectBridge? FetchBelridorConnectBridge(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// The reader, when given, must already be positioned on this bridge's row. A null reader
        /// makes the method query the database by id instead.
        /// </summary>
        private static BelridorConnectBridge? FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.BelridorConnectBridge, id))
            {
                return null;
            }
            else
            {
                // A cached instance is returned as-is without re-reading, so a reader row for a
                // cached id is ignored.
                BelridorConnectBridge belridorConnectBridge = Cache.GetCache().Get(ObjectType.BelridorConnectBridge, id) as BelridorConnectBridge;
                if (belridorConnectBridge == null)
                {
                    belridorConnectBridge = new BelridorConnectBridge();
                    if (reader == null)
                    {
                        belridorConnectBridge.DBFetch(id);
                    }
                    else
                    {
                        belridorConnectBridge.InitializeFromDatabase(reader);
                    }
                }

                return ValidateAndReturn(belridorConnectBridge);
            }
        }

        /// <summary>
        /// Calls .Value on the read result, so the id column must hold a value.
        /// </summary>
        public static uint GetBelridorConnectBridgeIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("BelridorConnectBridgeID").Value;
        }

        protected override void DBFetch(uint id)
        {
            // Runs the query with the id as its single parameter. When no row comes back,
            // InitializeFromDatabase is skipped, so the object stays empty and is never added to
            // the cache.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_BelridorConnectBridge"))
            {
                provider.Add("@InpBelridorConnectBridgeID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }


        /// <summary>
        /// Walks every result set the reader holds, not just the first. Each row goes through the
        /// cache-aware creator, so rows for already cached ids leave the cached objects untouched.
        /// </summary>
        public static void LoadAllBelridorConnectBridgesFromDB(IBelridorDataReader reader)
        {
            if (reader is null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NullParameters, "reader");
            }
            do
            {
                while (reader.Read())
                {
                    CreateNewBelridorConnectBridgeIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Suppresses events while the fields are assigned directly, and switches them back on
            // at the end of the method.
            this.SuppressEvent = true;
            this.id = GetBelridorConnectBridgeIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // When ModelInfoID is null, modelInfo is left unchanged.
            if (reader.GetUInt32("ModelInfoID") != null)
            {
                this.modelInfo = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            }
            // The serial number is stored as text and converted here, so a non-numeric value makes
            // Convert.ToUInt32 throw.
            this.serialNumber = Convert.ToUInt32(reader.GetNotNullString("SerialNumber"));
            this.serialNumberState = (SerialNumberState)reader.GetByte("SerialNumberState");
            // The parent enclosure is only referenced lazily here and is fetched through
            // Enclosure.Fetch on first use.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentEnclosureID"), Enclosure.Fetch));
            this.macAddress = reader.GetString("MacAddress");
            string str = reader.GetNotNullString("IPAddress");
            // An empty string leaves ipAddress null, whereas the gateway and mask keep their
            // IPAddress.None defaults when empty.
            if (!string.IsNullOrEmpty(str))
            {
                this.ipAddress = IPAddress.Parse(str);
            }
            this.dhcpEnabled = reader.GetBool("DHCPEnabled");
            str = reader.GetString("DefaultGateway");
            if (!string.IsNullOrEmpty(str))
            {
                this.defaultGateway = IPAddress.Parse(str);
            }
            str = reader.GetString("SubnetMask");
            if (!string.IsNullOrEmpty(str))
            {
                this.subnetMask = IPAddress.Parse(str);
            }

            // The object is marked as persisted and placed in the cache before the
            // processor-system link and key columns are read. The link is a lazy reference, so
            // setting it triggers no fetch.
            this.MarkOld();
            Cache.GetCache().Add(this);

            if (reader.GetUInt32("ProcessorSystemAssignedToID") != null)
            {
                this.processorSystemAssignedTo = new ReferenceLazyLoad<uint, ObjectType, ProcessorSystem>(reader.GetNotNullUInt32("ProcessorSystemAssignedToID"), ProcessorSystem.Fetch);
            }

            this.publicKey = reader.GetString("PublicKey");
            this.encKey = reader.GetString("EncKey");
            this.encData = reader.GetString("EncData");

            this.SuppressEvent = false;
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Runs for every property name, including names passed on to the base class, before
            // any field is changed.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldPropertyValue;
            switch (propertyName)
            {
                case "IPAddress":
                    {
                        oldPropertyValue = this.ipAddress;

                        if (this.ipAddress != (IPAddress)propertyValue)
                        {
                            this.ipAddress = (IPAddress)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("IPAddress");
                        }
                        break;
                    }
                case "DHCPEnabled":
                    {
                        oldPropertyValue = this.dhcpEnabled;

                        if (this.dhcpEnabled != (bool)propertyValue)
                        {
                            this.dhcpEnabled = (bool)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("DHCPEnabled");
                        }

                        // Runs every time false is written, even when DHCP was already off, and
                        // only when an address exists. Writing IPAddress goes back through
                        // SetProperty, so the generated address is validated and raised as its own
                        // change.
                        if (this.dhcpEnabled == false)
                        {
                            if(this.IPAddress != null)
                                this.IPAddress = this.GenerateStaticIPAddress(this.IPAddress);
                        }

                        break;
                    }
                case "MacAddress":
                    {
                        oldPropertyValue = this.macAddress;

                        if (this.macAddress != (string)propertyValue)
                        {
                            this.macAddress = (string)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("MacAddress");
                        }
                        break;
                    }
                case "DefaultGateway":
                    {
                        // Reads through the getter, so the returned old value may be the processor
                        // system's gateway, and that read can also replace the sentinel field.
                        oldPropertyValue = this.DefaultGateway;

                        // A null gateway is ignored, and object.Equals compares by value. A real
                        // change also recomputes the subnet mask, which is written through the
                        // SubnetMask property and so is validated and raised separately.
                        if (propertyValue is not null && !object.Equals(this.defaultGateway, (IPAddress)propertyValue))
                        {
                            this.defaultGateway = (IPAddress)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("DefaultGateway");

                            this.RecalculateSubnetMask();
                        }
                        break;
                    }
                case "SubnetMask":
                    {
                        oldPropertyValue = this.SubnetMask;

                        // Unlike the gateway case, a null mask is accepted and stored.
                        if (!object.Equals(this.subnetMask, (IPAddress)propertyValue))
                        {
                            this.subnetMask = (IPAddress)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("SubnetMask");
                        }
                        break;
                    }
                case "PublicKey":
                    {
                        oldPropertyValue = this.PublicKey;

                        // Writing a different key clears EncData and then EncKey, each raising its
                        // own change, before the PublicKey change is raised.
                        if (this.publicKey != (string)propertyValue)
                        {
                            this.publicKey = (string)propertyValue;

                            // Force Ketranet symmetric key regeneraton
                            this.ClearEncryptedDataAndKey();

                            this.RaisePropertyChangeAndMarkDirty("PublicKey");
                        }
                        break;
                    }
                case "EncKey":
                    {
                        oldPropertyValue = this.EncKey;

                        if (this.encKey != (string)propertyValue)
                        {
                            this.encKey = (string)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("EncKey");
                        }
                        break;
                    }
                case "EncData":
                    {
                        oldPropertyValue = this.EncData;

                        if (this.encData != (string)propertyValue)
                        {
                            this.encData = (string)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("EncData");
                        }
                        break;
                    }
                default:
                    {
                        oldPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
                        break;
                    }
            }

            // Returns the value held before the write, or the base class result for names not
            // handled here.
            return oldPropertyValue;
        }

        public override void CompileProcessorsToTransferTo()
        {
            // In a processor-system hierarchy, the bridge maps to every processor assigned to its
            // ancestor processor system, with the first one as the destination. If there is no
            // such ancestor, or it has no processors, nothing is added. Otherwise only the
            // bridge's own id is registered.
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                ProcessorSystem? ps = (ProcessorSystem?)this.GetAncestorObject(ObjectType.ProcessorSystem);
                if (ps != null && ps.GetAssignedProcessors().Count > 0)
                {
                    Processor destinationProcessor = ps.GetAssignedProcessors()[0];
                    List<uint> processorIds = ps.ObservableAssignedProcessors.Select(p => p.Id).ToList();
                    ObjectToProcessorMap.Add(this, processorIds, destinationProcessor.Id);
                }
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }


        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            // A deleted bridge writes only its Id.
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("ObjectType", (ushort)this.ObjectType);
                // Expects BelridorParent to be set for any bridge that is not deleted.
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("Name", this.Name);
                if (this.ModelInfo != null)
                {
                    writer.Write("ModelInfoID", this.ModelInfo.Id);
                }
                else
                {
                    writer.Write("ModelInfoID", (uint?)null);
                }

                writer.Write("SerialNumber", this.SerialNumber);

                writer.Write("SerialNumberState", (byte)this.SerialNumberState);

                writer.Write("HardwareRevision", this.HardwareRevision);

                if (this.CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", this.CommunicationsMasterDevice.Id);
                    writer.Write("CommunicationsMasterDeviceType", (ushort)this.CommunicationsMasterDevice.ObjectType);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                    writer.Write("CommunicationsMasterDeviceType", (ushort?)null);
                }

                writer.Write("MacAddress", this.MacAddress);

                // A null address is written as IPAddress.None.
                if (this.IPAddress != null)
                {
                    writer.Write("IPAddress", this.IPAddress);
                }
                else
                {
                    writer.Write("IPAddress", IPAddress.None);
                }

                writer.Write("DHCPEnabled", this.DHCPEnabled);

                // Reads through the getters, so an unset gateway or mask is written as the
                // processor system's value when one is assigned.
                if (this.DefaultGateway != null)
                {
                    writer.Write("DefaultGateway", this.DefaultGateway);
                }
                else
                {
                    writer.Write("DefaultGateway", IPAddress.None);
                }

                if (this.SubnetMask != null)
                {
                    writer.Write("SubnetMask", this.SubnetMask);
                }
                else
                {
                    writer.Write("SubnetMask", IPAddress.None);
                }

                if (this.ProcessorSystemAssignedTo != null)
                {
                    writer.Write("ProcessorSystemAssignedToId", this.ProcessorSystemAssignedTo.Id);
                }
                else
                {
                    writer.Write("ProcessorSystemAssignedToId", (int?)null);
                }

                writer.Write("PublicKey", this.PublicKey);

                writer.Write("EncKey", this.EncKey);

                writer.Write("EncData", this.EncData);
            }
        }

        /// <summary>
        /// Clears the encryption data for the bridge and the symmetric key used to encrypt the oblania net
        /// </summary>
        public void ClearEncryptedDataAndKey()
        {
            // Both writes go through SetProperty, so each is validated, raised and marked dirty.
            this.EncData = string.Empty;
            this.EncKey = string.Empty;
        }

        #endregion Creators/Fetchers/DBLoaders

        #region associateswith

        #region PROPERTIES
        /// <summary>
        /// Returns LazyLoadedProcessorSystemAssignedTo
        /// </summary>
        private ProcessorSystem? LazyLoadedProcessorSystemAssignedTo
        {
            [return: MaybeNull]
            get
            {
                return this.processorSystemAssignedTo?.Value;
            }
            set
            {
                // Reuses the existing lazy reference when there is one. Otherwise it wraps the new
                // value, which may be null, in a fresh reference.
                if (this.processorSystemAssignedTo is not null)
                {
                    this.processorSystemAssignedTo.Value = value;
                }
                else
                {
                    this.processorSystemAssignedTo = new ReferenceLazyLoad<uint, ObjectType, ProcessorSystem>(value);
                }
            }
        }
        #endregion PROPERTIES

        #region IASSOCIATIONOBJECT IMPLEMENTATION

        #region IASSOCIATIONOBJECT METHODS

        /// <summary>
        /// Maps the association methods to the given callback methods object.The methods in the callback
        /// object are set. This method has to be implemented by all the linkable belridor objects.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<BelridorConnectBridge, ProcessorSystem> callbackMethods)
        {
            // The unassign delegate is chosen when this method runs. With no processor system it
            // is the framework's null delegate; otherwise it stays bound to the processor system
            // assigned at the time of this call.
            callbackMethods.SetCallbackMethods( new AssociationBase<BelridorConnectBridge, ProcessorSystem>.GetAssignedObjectMethod(this.GetProcessorSystemAssignedTo),
                                                new AssociationBase<BelridorConnectBridge, ProcessorSystem>.SetAssignedObjectMethod(this.SetProcessorSystemAssignedTo),
                                                this.LazyLoadedProcessorSystemAssignedTo is null ? callbackMethods.NullUnassignDelegate : new AssociationBase<BelridorConnectBridge, ProcessorSystem>.UnassignObjectMethod(this.LazyLoadedProcessorSystemAssignedTo.UnassignConnectBridge),
                                                new AssociationBase<BelridorConnectBridge, ProcessorSystem>.LoadAssignedObjectMethod(this.LoadProcessorSystemAssignedTo)
                                                );
        }


        #region GetAssignedObject
        private ProcessorSystem? GetProcessorSystemAssignedTo()
        {
            return this.LazyLoadedProcessorSystemAssignedTo;
        }
        #endregion GetAssignedObject

        #region SetAssignedObject

        /// <summary>
        /// This is the user-facing assignment path. A different processor system raises a change
        /// and marks the bridge dirty.
        /// </summary>
        private void SetProcessorSystemAssignedTo(ProcessorSystem newProcessorSystemAssignedTo)
        {
            if (this.LazyLoadedProcessorSystemAssignedTo != newProcessorSystemAssignedTo)
            {
                this.LazyLoadedProcessorSystemAssignedTo = newProcessorSystemAssignedTo;
                this.RaisePropertyChangeAndMarkDirty("ProcessorSystemAssignedTo");
            }
        }

        #endregion SetAssignedObject

        #region LoadAssignedObject

        /// <summary>
        /// Updates the link without raising a change or marking the bridge dirty, so loading an
        /// existing assignment does not count as an edit.
        /// </summary>
        private void LoadProcessorSystemAssignedTo(ProcessorSystem newProcessorSystemAssignedTo)
        {
            if (this.LazyLoadedProcessorSystemAssignedTo != newProcessorSystemAssignedTo)
            {
                this.LazyLoadedProcessorSystemAssignedTo = newProcessorSystemAssignedTo;
            }
        }

        #endregion LoadAssignedObject

        #endregion IASSOCIATIONOBJECT METHODS

        #endregion IASSOCIATIONOBJECT IMPLEMENTATION

        private void CheckAndAddCloudContainer()
        {
            // Takes the first processor system of the first domain and gives it a cloud container
            // if it lacks one.
            ProcessorSystem ps = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0];
            if (ps.CloudContainer == null)
            {
                ps.AddNewCloudContainer();
            }
        }
        #endregion associateswith

        private void RecalculateSubnetMask()
        {
            // Writes through the SubnetMask property, so the new mask is validated, raised and
            // marked dirty.
            this.SubnetMask = DomainUtilityFunctions.RecalculateSubnetMask(this.defaultGateway, this.ProcessorSystemAssignedTo);
        }
        /// <summary>
        /// Holds one key string set at construction and exposes it read-only.
        /// </summary>
        public class KetranetData
        {
            string oblaniaSymmetricKey = null;

            public KetranetData(string oblaniaKey)
            {
                this.oblaniaSymmetricKey = oblaniaKey;
            }

            public string OblaniaSymmetricKey => this.oblaniaSymmetricKey;
        }

        /// <summary>
        /// Compares by value against each processor's address in the assigned processor system,
        /// skipping processors with no address. Only processors are checked, not other devices.
        /// With no processor system assigned there is nothing to conflict with, so the result is true.
        /// </summary>
        public bool CanAssignIPWithoutConflict(System.Net.IPAddress targetIPAddress)
        {
            bool result = true;
            if (ProcessorSystemAssignedTo == null)
            {
                return result;
            }
            foreach (var processor in ProcessorSystemAssignedTo.GetAssignedProcessors())
            {
                if (processor.IPAddress != null && processor.IPAddress.Equals(targetIPAddress))
                {
                    result = false;
                    break;
                }
            }

            return result;
        }
        public System.Net.IPAddress GenerateStaticIPAddress(System.Net.IPAddress sampleDHCPAddress)
        {
            System.Net.IPAddress ip = null;
            int offset = 0;
            while(ip == null)
            {
                ip = System.Net.IPAddress.Parse(sampleDHCPAddress.ToString().Substring(0, sampleDHCPAddress.ToString().LastIndexOf('.')) + "." + (200 + offset).ToString());
                if(!CanAssignIPWithoutConflict(ip))
                {
                    ip = null;
                }
                offset++;
            }
            return ip;
        }
        public void EditIPAddress(IPAddress ipAddress)
        {
            // Business-rule validation is suspended only while the using block is open, so this
            // assignment bypasses the IPAddress rules but still raises the change and marks the
            // object dirty.
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                IPAddress = ipAddress;
            }
        }
    }
}
