/*
 * Holds one processor's BACnet settings (network number, UDP port, BBMD address and BBMD time to
 * live) and moves them between memory, instance-data snapshots and database rows. A new object
 * gets a network number from GetNextNetworkNumber, which looks at every processor in the project.
 * Loaded objects go through FetchInternal, which checks the delete manager and the cache before
 * reading a row. Property setters send changes through SetPropertyInternal, which pre-validates
 * the value, stores it, raises a change and marks the object dirty. BACNetPropertiesSingleChild
 * attaches exactly this object to its owning Processor, either by loading it from the database or
 * by creating a fresh one.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class BACNetProperties : ProjectDomainObjectBase,
        IInstanceDataProvider<BacNetPropertiesInstanceData>
    {
        #region Constants

        public const uint DEFAULT_BBMD_TIME_TO_LIVE = 1800;

        /// <summary>
        /// Lowest valid port; IsPortValid also rejects MIN_EXCLUDED_PORT through MAX_EXCLUDED_PORT,
        /// so the accepted ranges are 47808–47823 and 49152–65535.
        /// </summary>
        public const ushort MIN_PORT = 47808;

        internal const ushort MAX_PORT = 65535;
        internal const ushort MIN_EXCLUDED_PORT = 47824;
        internal const ushort MAX_EXCLUDED_PORT = 49151;

        internal const ushort MIN_NETWORK_NUMBER = 1;

        internal const ushort MAX_NETWORK_NUMBER = 65534;

        #endregion

        #region Initialization

        /// <summary>
        /// Registers one validation rule for each of NetworkNumber, Port and BBMDIPAddress, once
        /// per type; the returned rule objects are not kept.
        /// </summary>
        static BACNetProperties()
        {
            _ = ValidateBACNetSettingProperties.Create(typeof(BACNetProperties), nameof(NetworkNumber), I18NStringKey.Id_BACnetSettings_NetworkValidation);
            _ = ValidateBACNetSettingProperties.Create(typeof(BACNetProperties), nameof(Port), I18NStringKey.Id_BACNetSettings_PortValidation);
            _ = ValidateBACNetSettingProperties.Create(typeof(BACNetProperties), nameof(BBMDIPAddress), I18NStringKey.Id_BACNetSettings_BBMDIPAddressValidation);
        }

        /// <summary>
        /// Used only when loading, where InitializeFromDatabase fills every field afterwards.
        /// </summary>
        private BACNetProperties()
        {
            ObjectType = ObjectType.BACNetProperties;
        }

        /// <summary>
        /// GetNextNetworkNumber runs after the base constructor has set the parent, because it
        /// casts the parent's parent to Enclosure; any other grandparent type throws
        /// InvalidCastException.
        /// </summary>
        private BACNetProperties(string name, Processor belridorParent) : base(ObjectType.BACNetProperties, name, belridorParent)
        {
            networkNumber = GetNextNetworkNumber();
            port = MIN_PORT;
            bbmdIPAddress = IPAddress.Any;
            bbmdTimeToLive = DEFAULT_BBMD_TIME_TO_LIVE;
        }

        /// <summary>
        /// A null BBMD address, possible after a load with an empty address string, becomes a null
        /// string here.
        /// </summary>
        public BacNetPropertiesInstanceData GetInstanceData()
        {
            return new BacNetPropertiesInstanceData
            {
                Id = Id,
                Name = Name,
                XId = Xid,
                NetworkNumber = NetworkNumber,
                Port = Port,
                BBMDIPAddress = BBMDIPAddress?.ToString(),
                BBMDTimeToLive = BBMDTimeToLive
            };
        }

        /// <summary>
        /// Writes the fields directly, so the per-property pre-validation and change events are
        /// skipped, and then marks the whole object dirty. An address string that does not parse,
        /// including null, leaves the current BBMD address unchanged.
        /// </summary>
        public void SetInstanceData(BacNetPropertiesInstanceData instanceData)
        {
            networkNumber = instanceData.NetworkNumber;
            port = instanceData.Port;
            if (IPAddress.TryParse(instanceData.BBMDIPAddress, out IPAddress result))
            {
                bbmdIPAddress = result;
            }
            bbmdTimeToLive = instanceData.BBMDTimeToLive;
            MarkDirty(true);
        }

        #endregion

        #region Properties

        private ushort networkNumber;

        public ushort NetworkNumber
        {
            get => networkNumber;
            set
            {
                // An equal value returns early, so no change event is raised and the object is not
                // marked dirty.
                if (value != networkNumber)
                {
                    SetProperty(nameof(NetworkNumber), value);
                }
            }
        }

        private ushort port;

        public ushort Port
        {
            get => port;
            set
            {
                if (value != Port)
                {
                    SetProperty(nameof(Port), value);
                }
            }
        }

        private IPAddress bbmdIPAddress;

        public IPAddress BBMDIPAddress
        {
            get => bbmdIPAddress;
            set
            {
                // Uses Equals rather than !=, because IPAddress is a reference type and two
                // instances holding the same address must count as unchanged.
                if (!Equals(value, bbmdIPAddress))
                {
                    SetProperty(nameof(BBMDIPAddress), value);
                }
            }
        }

        private uint bbmdTimeToLive;

        public uint BBMDTimeToLive
        {
            get => bbmdTimeToLive;
            set
            {
                if (value != bbmdTimeToLive)
                {
                    SetProperty(nameof(BBMDTimeToLive), value);
                }
            }
        }

        /// <summary>
        /// Sets the field directly and raises a change event, but does not go through SetProperty
        /// or mark the object dirty.
        /// </summary>
        public override int SortOrder
        {
            get => sortOrder;
            internal set
            {
                if (sortOrder != value)
                {
                    sortOrder = value;
                    OnPropertyChanged(nameof(SortOrder));
                }
            }
        }
        #endregion

        #region Factory Methods
        internal static BACNetProperties Create(string name, Processor belridorParent)
        {
            BACNetProperties bacnetProperties = new BACNetProperties(name,belridorParent);
            return bacnetProperties;
        }

        /// <summary>
        /// Reads only the Id column up front; if the object is already cached, the rest of the
        /// current row is ignored.
        /// </summary>
        internal static BACNetProperties CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            BACNetProperties existing = FetchInternal(reader.GetUInt32("Id").Value, reader);
            return existing;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the value it replaced. The casts unbox, so the boxed value must have exactly the
        /// property's type, for example a ushort for Port; an int throws InvalidCastException.
        /// Names not handled here go to the base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case nameof(NetworkNumber):
                    oldValue = networkNumber;
                    networkNumber = (ushort)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(NetworkNumber));
                    break;
                case nameof(Port):
                    oldValue = port;
                    port = (ushort)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(Port));
                    break;
                case nameof(BBMDIPAddress):
                    oldValue = bbmdIPAddress;
                    bbmdIPAddress = (IPAddress)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(BBMDIPAddress));
                    break;
                case nameof(BBMDTimeToLive):
                    oldValue = bbmdTimeToLive;
                    bbmdTimeToLive = (uint)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(BBMDTimeToLive));
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        /// <summary>
        /// Change events are switched off while the fields are filled, and the caller's previous
        /// setting is restored at the end. MarkOld then Cache.Add mean that later fetches of this
        /// Id return this instance instead of reading the row again.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            bool suppressEvent = SuppressEvent;
            SuppressEvent = true;
            id = reader.GetUInt32("Id").Value;
            name = reader.GetNotNullString("Name");
            uint parentId = reader.GetNotNullUInt32("ParentId");
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, Processor.Fetch));

            networkNumber = reader.GetNotNullUInt16("NetworkNumber");
            port = reader.GetNotNullUInt16("Port");
            string ipAddress = reader.GetNotNullString("BBMDIPAddress");
            // An empty address leaves the field as it is, which is null on an object built by the
            // parameterless constructor.
            if (!string.IsNullOrEmpty(ipAddress))
            {
                bbmdIPAddress = IPAddress.Parse(ipAddress);
            }
            bbmdTimeToLive = reader.GetNotNullUInt32("BBMDTimeToLive");

            MarkOld();
            Cache.GetCache().Add(this);

            SuppressEvent = suppressEvent;
        }

        internal override void WriteProperties(IWriter writer)
        {
            // A deleted object writes only its Id.
            writer.Write("Id", Id);

            if (!IsDeleted)
            {
                writer.Write("Name", Name);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("NetworkNumber", networkNumber);
                writer.Write("Port", port);
                writer.Write("BBMDIPAddress", bbmdIPAddress);
                writer.Write("BBMDTimeToLive", bbmdTimeToLive);
            }
        }

        /// <summary>
        /// NetworkNumber is not copied, so the target keeps the number it already has.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            BACNetProperties targetBacNetProperties = (BACNetProperties)target;
            targetBacNetProperties.Port = Port;
            targetBacNetProperties.BBMDIPAddress = BBMDIPAddress;
            targetBacNetProperties.BBMDTimeToLive = BBMDTimeToLive;
        }

        protected override void DeleteDescendants()
        {
        }

        public static BACNetProperties Fetch(uint id)
        {
            BACNetProperties bACNetProperties = FetchInternal(id, null);
            return bACNetProperties;
        }

        /// <summary>
        /// Loops over every result set in the reader and every row in each set. Rows for cached
        /// objects are skipped, and rows for objects the delete manager holds produce nothing.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Id_GlobalError_InvalidMethodArgument, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Example: 47823 is valid, 47824 and 49151 are in the excluded block, 49152 is valid and
        /// 47807 is below MIN_PORT.
        /// </summary>
        public static bool IsPortValid(ushort port)
        {
            bool isValid = (port >= MIN_PORT && port < MIN_EXCLUDED_PORT) ||
                           (port > MAX_EXCLUDED_PORT && port <= 65535);
            return isValid;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// If no row matches, the object keeps its default field values and is not added to the
        /// cache.
        /// </summary>
        private void DBFetch(uint id)
        {
            using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_BACNetProperties"))
            {
                db.Add("@Id", id);
                IBelridorDataReader reader = db.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Objects held by the delete manager are returned as null, even when they are cached. With
        /// no reader, the row is read by Id from the database; otherwise the reader's current row
        /// is used.
        /// </summary>
        private static BACNetProperties FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.BACNetProperties, id))
            {
                return null;
            }

            BACNetProperties bacNetPropertiesTemp = Cache.GetCache().Get(ObjectType.BACNetProperties, id) as BACNetProperties;
            if (bacNetPropertiesTemp == null)
            {
                bacNetPropertiesTemp = new BACNetProperties();
                if (reader == null)
                {
                    bacNetPropertiesTemp.DBFetch(id);
                }
                else
                {
                    bacNetPropertiesTemp.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(bacNetPropertiesTemp);
        }

        /// <summary>
        /// Normally takes one more than the highest network number in use. For example, with 1, 2
        /// and 5 in use the result is 6. The sum is computed as an int before the cast, so a
        /// highest value of 65534 gives 65535, which is above MAX_NETWORK_NUMBER.
        /// </summary>
        private ushort GetNextNetworkNumber()
        {
            ushort nextNetwork = MIN_NETWORK_NUMBER;
            List<Processor> processors = Project.Fetch().GetRootArea().GetAllProcessors().ToList();
            // Adds the processors under the same enclosure as the parent to the processors found
            // from the root area.
            processors.AddRange(((Enclosure)BelridorParent.BelridorParent).GetChildProcessors());
            // With no processors at all, the result stays at MIN_NETWORK_NUMBER, which is 1.
            if (processors.Any())
            {
                nextNetwork = (ushort)(processors.Max(proc => proc.BACNetProperties.NetworkNumber) + 1);
                // In that overflow case, walks the numbers in ascending order from 1 and stops at
                // the first one that does not match the counter. With 1, 2, 5 … 65534 in use the
                // result is 3.
                if (nextNetwork > MAX_NETWORK_NUMBER)
                {
                    nextNetwork = MIN_NETWORK_NUMBER;
                    foreach (BACNetProperties bp in processors.Select(proc => proc.BACNetProperties)
                        .OrderBy(bp => bp.NetworkNumber))
                    {
                        if (nextNetwork != bp.NetworkNumber)
                        {
                            break;
                        }
                        nextNetwork++;
                    }
                }
            }
            return nextNetwork;
        }

        #endregion
    }

    /// <summary>
    /// Ties one BACNetProperties object to its Processor owner, loading it from the database or
    /// creating a new one through Create.
    /// </summary>
    internal class BACNetPropertiesSingleChild : DomainObjectSingleChildBase<BACNetProperties, Processor>
    {
        public BACNetPropertiesSingleChild(Processor parent, string defaultName) : base(parent, defaultName) { }

        /// <summary>
        /// List-changed events on the owner are switched off during loading and the previous
        /// setting is restored afterwards. A new owner has no rows yet, so the database is not
        /// queried.
        /// </summary>
        public override void Fetch()
        {
            bool suppressListChangedEvent = Owner.SuppressListChangedEvent;
            Owner.SuppressListChangedEvent = true;
            if (!Owner.IsNew)
            {
                using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_BACNetPropertiesInParent"))
                {
                    db.Add("@ParentId", Owner.Id);
                    IBelridorDataReader reader = db.ExecuteReader();

                    while (reader.Read())
                    {
                        BACNetProperties obj = BACNetProperties.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Set(obj);
                    }
                }
            }
            Owner.SuppressListChangedEvent = suppressListChangedEvent;
        }

        /// <summary>
        /// Create allocates a new network number, so a new object does not reuse the old one's
        /// number.
        /// </summary>
        public BACNetProperties SetNew()
        {
            BACNetProperties newObj = BACNetProperties.Create(DefaultName, Owner);
            Set(newObj);
            return newObj;
        }

        public BACNetProperties ReplaceNew()
        {
            BACNetProperties newObj = BACNetProperties.Create(DefaultName, Owner);
            Replace(newObj);
            return newObj;
        }
    }
}
