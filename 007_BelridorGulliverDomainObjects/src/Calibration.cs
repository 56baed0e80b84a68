/*
 * Represents a sensor's calibration, holding a bandwidth, gain and offset whose ranges are
 * registered once in the static constructor and checked by the business rule manager before a
 * value is stored. Instances come either from Create, for a new sensor child, or from
 * FetchInternal. FetchInternal skips ids the DeleteManager holds and reuses a cached instance;
 * otherwise it loads one by id or from a reader row the caller has already positioned. Loading
 * fills every field, marks the object old and adds it to the cache. Fields change only in
 * SetPropertyInternal, and WriteProperties writes the state back out. CalibrationSingleChild
 * loads, creates or replaces the one calibration a sensor owns.
 */
using System;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.CachingFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Business Class : Calibration.
    /// </summary>
	public class Calibration : ProjectDomainObjectBase
    {
        public const byte GainMultiply = 10;
        public const byte OffSetMultiply = 10;
        /// <summary>
        /// Initializing the properties of the class.
        /// </summary>
        static Calibration()
        {
            //Register Range Rule
            RangeValidationRules<ushort>.Create(typeof(Calibration), "BandWidth", 1, 256);
            // These rules use the same property names as the setters and the cases in
            // SetPropertyInternal, and the field defaults below (bandwidth 32, gain 50, offset
            // -27) fall inside each registered range.
            RangeValidationRules<byte>.Create(typeof(Calibration), "Gain", 0, 100);
            RangeValidationRules<sbyte>.Create(typeof(Calibration), "OffSet", -60, 60);
        }

        /// <summary>
        /// Band width.
        /// </summary>
        private ushort bandWidth = 32;

        /// <summary>
        /// Gain.
        /// </summary>
        private byte gain = 50;

        /// <summary>
        /// Offset.
        /// </summary>
        private sbyte offset = -27;

        /// <summary>
        /// Default Constructor.
        /// </summary>
        protected Calibration()
		{
            // Leaves the calibration fields at their initializer defaults; FetchInternal uses this
            // constructor and then overwrites them from a database row.
            ObjectType = ObjectType.Calibration;
        }

        /// <summary>
        /// This constructor.
        /// </summary>
        /// <param name="name">Name of the new Calibration.</param>
        /// <param name="belridorParent">Parent of the new Calibration.</param>
        protected Calibration(string name, Sensor belridorParent)
            : base(ObjectType.Calibration, name, belridorParent)
		{
            // Runs after the field initializers, so the 32, 50 and -27 defaults stand for any
            // value this call does not set.
            InitializeDefaultValuesFromPreference();
		}

        /// <summary>
        /// Fetch the Singleton Calibration object
        /// </summary>
        private static Calibration FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id held by the DeleteManager is reported as null rather than loaded, even if the
            // object is still cached or stored.
            if (DeleteManager.IsContained(ObjectType.Calibration, id))
            {
                return null;
            }

            // A cached instance is returned as it is, so on a cache hit the reader row supplies no
            // values and the cached state wins over the row.
            Calibration calibrationObject = Cache.GetCache().Get(ObjectType.Calibration, id) as Calibration;
            if (calibrationObject == null)
            {
                calibrationObject = new Calibration();
                // With no reader the object queries by id, and with a reader it uses the caller's
                // current row. Either path caches the object inside InitializeFromDatabase, except
                // that a DBFetch finding no row leaves the defaults and caches nothing.
                if (reader == null)
                {
                    calibrationObject.DBFetch(id);
                }
                else
                {
                    calibrationObject.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(calibrationObject);
        }

        internal static Calibration Create(string name, Sensor belridorParent)
        {
            return new Calibration(name, belridorParent);
        }

        /// <summary>
        /// Called from the List level fetch, to construct a object.
        /// </summary>
        /// <param name="reader">The reader from which to fetch the values.</param>
        /// <returns>Fetched Object.</returns>
        internal static Calibration CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the reader's current row, so the caller must already have
            // advanced the reader with Read.
            return FetchInternal(reader.GetUInt32("CalibrationID").Value, reader);
        }

        #region Properties

        /// <summary>
        /// Gain
        /// </summary>
        public byte Gain
        {
            get 
            {
                return this.gain;
            }
            set 
            {
                // The field is not assigned here; within this class, gain is assigned only in
                // SetPropertyInternal, after pre-validation.
                SetProperty("Gain", value);
            }
        }

        /// <summary>
        /// OffSet
        /// </summary>
        public sbyte OffSet
        {
            get 
            {
                return this.offset;
            }
            set 
            {
                SetProperty("OffSet", value);
            }
        }

        /// <summary>
        /// BandWidth
        /// </summary>
        public ushort BandWidth
        {
            get 
            {
                return this.bandWidth;
            }
            set 
            {
                SetProperty("BandWidth", value);
            }
		}

        #endregion

        #region Database Methods

        /// <summary>
        /// Fetch the Singleton Calibration object
        /// </summary>
        /// <param name="id">The Id of the object to be fetched.</param>
        /// <returns>The fetched Calibration, or null if it has been deleted.</returns>
        public static Calibration Fetch(uint id)
        {
            // A null reader makes FetchInternal query the database by id on a cache miss.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Load the object from the database.
        /// </summary>
        /// <param name="id">The Id of the object to be fetched.</param>
        protected void DBFetch(uint id)
        {
            // The provider is disposed when the block ends, so the reader is used inside it, and
            // only its first row is taken.
            using (IDBProvider sep = DataAccessManager.NewProjectProvider("sel_Calibration"))
            {
                sep.Add("@InpCalibrationID", id);
                IBelridorDataReader reader = sep.ExecuteReader();

                // When no row matches, the object keeps its defaults and is neither marked old nor
                // cached.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initialize the fields of an instance of the class from the database.
        /// </summary>
        /// <param name="reader">The reader from which to read the fields.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed for the whole load, including SetWhereUsed and SetParent, and
            // are switched back on only after the object is cached.
            SuppressEvent = true;

            // The id has to be set before Cache.Add below, since FetchInternal looks the cache up
            // by object type and id.
            this.id = reader.GetUInt32("CalibrationID").Value;
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);

            this.name = reader.GetString("Name");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // Only Sensor and EnergyManagerSensor parent types are accepted; any other type makes
            // SetParent throw, which abandons the load before the object is cached.
            ObjectType parent = (ObjectType)reader.GetUInt16("ParentType").Value;
            SetParent(parent, reader.GetUInt32("ParentID"));

            // The calibration values go straight into the fields, bypassing range validation and
            // change notification.
            this.bandWidth = reader.GetNotNullUInt16("BandWidth");
            this.gain = reader.GetByte("Gain");
            this.offset = reader.GetSByte("OffSet");
            // Marking old and caching happen last, after every column has been read.
            MarkOld();
            Cache.GetCache().Add(this);

            SuppressEvent = false;
        }

        #endregion

        #region PCTool Clone Methods
        /// <summary>
        /// Copies specific properties to target domain object
        /// </summary>
        /// <param name="target">target domain object</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // Targets that are not a Calibration are ignored. The copy goes through the public
            // setters, so each value is pre-validated on the target and marks it dirty only when
            // it differs.
            Calibration calibration = target as Calibration;
            if (calibration != null)
            {
                calibration.BandWidth = this.BandWidth;
                calibration.Gain = this.Gain;
                calibration.OffSet = this.OffSet;
            }
        }

		/// <summary>
		/// Delete the children of the Calibration.
		/// </summary>
		protected override void DeleteDescendants()
		{
		}

		/// <summary>
		/// Determines whether this instance is clone of the specified target.
		/// </summary>
        /// <param name="targetDomainObject">The target domain object.</param>
        /// <returns>True if the object is a clone</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase targetDomainObject)
		{
            // Unlike the copy method, this casts directly, so a target that is not a Calibration
            // throws. Only bandwidth, gain and offset are compared; name and parent play no part.
            Calibration calibration = (Calibration)targetDomainObject;

            return calibration.BandWidth == this.BandWidth &&
                   calibration.Gain == this.Gain &&
                   calibration.OffSet == this.OffSet;
        }

        #endregion

		/// <summary>
		/// Actually set the property value.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="propertyValue">Value of the property.</param>
		/// <returns>The previous value of the property.</returns>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            //NOTE: PreValidate would have validated both registered as well 
            //as the self validation of the domain objects for that property
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldValue = null;
            switch (propertyName)
            {
                case "BandWidth":
                    oldValue = this.BandWidth;
                    // The boxed value must be exactly a ushort, since unboxing a boxed int throws
                    // InvalidCastException. Setting 32 when bandwidth is already 32 returns 32 and
                    // raises nothing; the old value is returned whether or not it changed.
                    if (bandWidth != (ushort)propertyValue)
                    {
                        bandWidth = (ushort)propertyValue;
                        RaisePropertyChangeAndMarkDirty("BandWidth");
                    }
                    break;
                case "Gain":
                    oldValue = this.Gain;
                    if (gain != (byte)propertyValue)
                    {
                        gain = (byte)propertyValue;
                        RaisePropertyChangeAndMarkDirty("Gain");
                    }
                    break;
                case "OffSet":
                    oldValue = this.OffSet;
                    if (offset != (sbyte)propertyValue)
                    {
                        offset = (sbyte)propertyValue;
                        RaisePropertyChangeAndMarkDirty("OffSet");
                    }
                    break;
                default:
                    // Any other property name goes to the base implementation, whose return value
                    // is passed on unchanged.
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }

            return oldValue;
        }

        #region Database Writer

        /// <summary>
        /// Writes the state of the business object to the queue.
        /// </summary>
        /// <param name="writer">The writer used to write the state.</param>
        internal sealed override void WriteProperties(IWriter writer)
        {
            // A deleted object writes only its Id; the rest is written for live objects alone.
            writer.Write("Id", this.Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Called before TemplateID is written, so the value written reflects the current
                // parent.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                // A live calibration needs a non-null parent at this point.
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", this.Name);
                writer.Write("BandWidth", this.BandWidth);
                writer.Write("Gain", this.Gain);
                writer.Write("OffSet", this.OffSet);
            }
        }
        #endregion

        /// <summary>
        /// Static method to create based on a reader object.
        /// </summary>
        /// <param name="reader">The reader from which to fetch the values.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NullParameter, "reader");
            }
            // The do-while reads the first result set before asking for the next, so every row of
            // every result set is visited. The returned objects are discarded; loading matters
            // because each new one is cached, while cached or deleted ids are left as they are.
            do
            {
                while (reader.Read())
                {
                    Calibration.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        #region Class/Object Relation
        /// <summary>
        /// Validate and set parent.
        /// </summary>
        /// <param name="parentObjectType">Parent Type.</param>
        /// <param name="parentID">Primary key of the parent.</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Stores parentID together with Sensor.Fetch rather than calling Fetch, so no sensor
            // is fetched here.
            if (parentObjectType == ObjectType.Sensor || parentObjectType == ObjectType.EnergyManagerSensor)
            {
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Sensor.Fetch));
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.SensorTypeMismatch, parentObjectType, this.ObjectType);
            }
        }
        #endregion

        /// <summary>
        /// Copies the parent's processor ids without duplicates, keeping first-seen order, and
        /// registers this object with that list and its first entry. For example, ids 4, 2, 4, 7
        /// give the list 4, 2, 7, with 4 as the first entry. With no ids, only this object's Id is
        /// registered.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            Collection<uint> processorList = new Collection<uint>();
            // The parent must be a ProjectDomainObjectBase, or the cast throws.
            foreach (uint procID in ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds)
            {
                if (!processorList.Contains(procID))
                {
                    processorList.Add(procID);
                }
            }

            if (processorList.Count > 0)
            {
                ObjectToProcessorMap.Add(this, processorList, processorList[0]);
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }
	}

    /// <summary>
    /// Holds the single Calibration child of a Sensor.
    /// </summary>
    internal class CalibrationSingleChild : DomainObjectSingleChildBase<Calibration, Sensor>
    {
        /// <summary>
        /// This constructor.
        /// </summary>
        /// <param name="parent">Owner of this child.</param>
        /// <param name="defaultName">Default name of the child object.</param>
        public CalibrationSingleChild(Sensor parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        /// <summary>
        /// Fetch the Calibration of the owner.
        /// </summary>
        public override void Fetch()
        {
            // A new owner has nothing stored, so no query is made and the child stays unset.
            if (!Owner.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_CalibrationInParent"))
                {
                    provider.Add("@InpParentID", this.Owner.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    // List-changed events on the owner are suppressed while the child is set and
                    // switched back on afterward; if no row comes back, nothing is set.
                    this.Owner.SuppressListChangedEvent = true;
                    if (reader.Read())
                    {
                        Calibration calibration = Calibration.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Set(calibration);
                    }
                    this.Owner.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Set a new value.
        /// </summary>
        /// <returns>The new Calibration.</returns>
        public Calibration SetNew()
        {
            // The new calibration takes the child's default name and the owning sensor as parent,
            // and starts from the field defaults.
            Calibration temp = Calibration.Create(this.DefaultName, this.Owner);
            this.Set(temp);
            return temp;
        }

        /// <summary>
        /// Replace with a new value.
        /// </summary>
        /// <returns>The replacing Calibration.</returns>
        public Calibration ReplaceNew()
        {
            // Created exactly as in SetNew; the only difference is that the object is handed to
            // Replace instead of Set.
            Calibration temp = Calibration.Create(this.DefaultName, this.Owner);
            this.Replace(temp);
            return temp;
        }
    }
}
