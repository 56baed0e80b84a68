/*
 * Holds one project's load type together with its boost percentage. The load multiplier and the
 * power factor are worked out from that percentage each time they are read. Writes go through
 * SetProperty into SetPropertyInternal, where the business rules registered once in the static
 * constructor are checked before any field changes. A power factor write is turned into a
 * whole-number boost percentage and stored that way. Instances come from Create for new items, or
 * from FetchInternal, which checks the delete list and the shared cache before reading a database
 * row, and every loaded object is put in that cache. WriteProperties exports the stored fields.
 */
using System;
using System.Diagnostics.Contracts;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class represents the Load types the Technologies that are supported during design
    /// </summary>
    public class LoadTypeValues : ProjectDomainObjectBase
    {
        /// <summary>
        /// The load type.
        /// </summary>
        private LoadType loadType;

        /// <summary>
        /// Backing value for BoostPercentage; the value -1 is treated specially by LoadBoost, which
        /// then uses a multiplier of 1.0.
        /// </summary>
        private double boostPercentage;

        /// <summary>
        /// Rule to check the boostPercentage under different conditions.
        /// </summary>
        static LoadTypeValues()
        {
            //Check that the PowerFactor value is within range.
            LoadPowerFactorValueWidthInRange.Create(typeof(LoadTypeValues), "PowerFactor", (I18NStringKey)I18NStringEnum.I18NString12934);
            //Check for BoostPercentage is Range Between 0 and 9999.
            RangeValidationRules<double>.Create(typeof(LoadTypeValues), "BoostPercentage", (I18NStringKey)I18NStringEnum.I18NString12938, 0, 9999);
            //Check for BoostPercentage and PowerFactor compatibility with the switch leg controller
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LoadTypeValues), "BoostPercentage", (I18NStringKey)I18NStringEnum.I18NString16883);
            // Rules are registered by property name, so the switch-leg check runs whether
            // BoostPercentage or PowerFactor is set, since a PowerFactor write ends up changing
            // BoostPercentage.
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LoadTypeValues), "PowerFactor", (I18NStringKey)I18NStringEnum.I18NString16883);
            //Check the boost Percentage on Enclosure  
            MaximumPowerLimitForEnclosure.Create(typeof(LoadTypeValues), "BoostPercentage", (I18NStringKey)I18NStringEnum.I18NString28000);
            // The enclosure power limit is likewise registered for both names, while the
            // already-connected fixture controller check is registered for BoostPercentage only.
            MaximumPowerLimitForEnclosure.Create(typeof(LoadTypeValues), "PowerFactor", (I18NStringKey)I18NStringEnum.I18NString28000);
            //Check if we are changing load for controller filled up
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(LoadTypeValues), "BoostPercentage", (I18NStringKey)I18NStringEnum.I18NString29304);
        }

        /// <summary>
        /// Gets/sets the Load type. For Possible Values See <see cref="LoadType "/>
        /// </summary>
        public LoadType LoadType
        {
            get
            {
                return loadType;
            }

            private set
            {
                // Routes through SetPropertyInternal, so the value is pre-validated, and change
                // events and the dirty flag are raised only when it differs from the current one.
                SetProperty("LoadType", value);
            }
        }

        /// <summary>
        /// Percentage by which load increases depending on filament temperature.It is automatically Calculated depending on Powerfactor.
        /// </summary>
        public double BoostPercentage
        {
            get { return boostPercentage; }
            set
            {
                //updating the test to round off to means removing extra values after 2 digit after decimal 
                value = Math.Round(value, 2);
                // The value was rounded to two decimals just before this call, e.g. 12.3456
                // becomes 12.35, so both the equality check in SetPropertyInternal and the stored
                // field see the rounded number.
                SetProperty("BoostPercentage", value);
            }
        }

        /// <summary>
        /// It is Calculated deending on boostPercentage.
        /// </summary>
        public double PowerFactor
        {
            // Derived, never stored: 1 divided by LoadBoost, rounded to two decimals. A boost of
            // 25 gives LoadBoost 1.25 and a power factor of 0.8, and the -1 case gives 1.
            get { return Math.Round((1 / LoadBoost), 2); }
            set
            {
                // SetPropertyInternal converts this into a BoostPercentage write, so the power
                // factor read back afterwards comes from the rounded percentage.
                SetProperty("PowerFactor", value);
            }
        }


        /// <summary>
        /// This is Because Relationship is BoostPercentage = (1 / PowerFactor - 1) * 100.
        /// This Property is Pure Numeric It is to Be noted that % is not Included in it Currently but in the future support can be added and needs changes where it is used.
        /// </summary>
        public double LoadBoost
        {
            get
            {
                double loadUseMultiplier = 1.0F;
                // The float literals are widened to double here, so the arithmetic is done in
                // double precision.
                if (BoostPercentage != -1d)      // Calculate Load Use if PowerFactor is not N/A
                {
                    // Example: a boost of 42 gives 1 + 42 / 100 = 1.42.
                    loadUseMultiplier = 1.0F + (BoostPercentage / 100.0F);
                }
                return loadUseMultiplier;
            }
        }

        #region Standard virtual methods and constructors

        /// <summary>
        /// Reached only through Create; fields are assigned directly, so no business rule, change
        /// event, dirty marking or caching happens here.
        /// </summary>
        private LoadTypeValues(string name, LoadType loadType, double boostPercentage, Project belridorParent)
            : base(ObjectType.LoadTypeValues, name, belridorParent)
        {
            // Requires a value that the LoadType enum actually defines; Contract.Requires is only
            // checked in builds with contract checking enabled.
            Contract.Requires(Enum.IsDefined(typeof(LoadType), loadType) == true);
            this.loadType = loadType;
            this.boostPercentage = boostPercentage;
        }

        /// <summary>
        /// For cloning. Do not use any other means to create this object.
        /// </summary>
        private LoadTypeValues()
        {
            // Leaves every other field at its default, so the caller must follow with DBFetch or
            // InitializeFromDatabase, as FetchInternal does.
            ObjectType = ObjectType.LoadTypeValues;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the row is copied into the fields and are turned back
            // on only after MarkOld, so loading is not reported as a change.
            SuppressEvent = true;

            id = LoadTypeValues.GetLoadTypeValuesIdFromReader(reader);

            uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedID);

            name = reader.GetNotNullString("Name");
            loadType = (LoadType)reader.GetNotNullUInt32("LoadType");
            boostPercentage = reader.GetDouble("BoostPercentage");

            // SortOrder is read as a nullable value and unwrapped with .Value, so a null column
            // throws InvalidOperationException.
            sortOrder = reader.GetInt32("SortOrder").Value;

            // The parent is set only when ParentProjectID is present, as a ReferenceLazyLoad that
            // holds the id and uses Project.Fetch as its fetch method.
            if (reader.GetUInt32("ParentProjectID") != null)
            {
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentProjectID"), (ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod)Project.Fetch));
            }
            MarkOld();
            // After events are re-enabled the object is cached, so later FetchInternal calls for
            // this id return this same instance instead of reading the database again.
            SuppressEvent = false;
            // put into cache
            Cache.GetCache().Add(this);
        }

        protected override void DeleteDescendants()
        {
            // no descendants
        }

        /// <summary>
        /// Returns the previous value. A write equal to the current value returns early with no
        /// events or dirty marking, and PreValidate runs first for every property, including those
        /// handled by the base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;

            switch (propertyName)
            {
                case "LoadType":

                    oldValue = this.LoadType;
                    if (this.LoadType == (LoadType)propertyValue)
                    {
                        return oldValue;
                    }
                    this.loadType = (LoadType)propertyValue;
                    RaisePropertyChangeAndMarkDirty("LoadType");

                    break;
                case "BoostPercentage":

                    oldValue = this.BoostPercentage;
                    if (this.BoostPercentage == (double)propertyValue)
                    {
                        return oldValue;
                    }
                    this.boostPercentage = (double)propertyValue;
                    RaisePropertyChangeAndMarkDirty("BoostPercentage");
                    // PowerFactor has no field of its own, so its change is announced here
                    // whenever the percentage changes.
                    RaisePropertyChangeAndMarkDirty("PowerFactor");//PowerFactor is also Changed so need to setDirty
                    break;

                case "PowerFactor":

                    oldValue = this.PowerFactor;
                    // Compares against the rounded derived value, so writing 0.8 while the stored
                    // boost is 25 changes nothing.
                    if (this.PowerFactor == (double)propertyValue)
                    {
                        return oldValue;
                    }
                    // The inverse of LoadBoost, rounded to a whole percentage rather than to two
                    // decimals: 0.8 gives (1.25 - 1) * 100 = 25, and 0.7 gives 42.857 which
                    // becomes 43, so PowerFactor then reads back 1 / 1.43 = 0.70. Assigning
                    // through the property re-enters SetProperty, so the BoostPercentage rules,
                    // rounding and events all apply.
                    BoostPercentage = Math.Round(((1 / (double)propertyValue) - 1) * 100);
                    break;


                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        /// <summary>
        /// Shared by Fetch and the reader-based path. Ids held by DeleteManager yield null, and a
        /// cached instance is returned as is. Only on a cache miss is a new object filled, from the
        /// given row or, without a reader, from the database by id.
        /// </summary>
        private static LoadTypeValues FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.LoadTypeValues, id))
            {
                return null;
            }

            LoadTypeValues domainObject;

            //check in cache
            domainObject = Cache.GetCache().Get(ObjectType.LoadTypeValues, id) as LoadTypeValues;

            if (domainObject == null)
            {
                //Cache miss so create object manually
                domainObject = new LoadTypeValues();
                // Without a reader, DBFetch queries by id; if no row matches, the object stays at
                // its defaults.
                if (reader == null)
                {
                    domainObject.DBFetch(id);
                }
                else
                {
                    domainObject.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(domainObject);
        }

        /// <summary>
        /// Builds an unsaved item with the given values and does not cache it; LoadTypeValuesList
        /// adds the result to its list.
        /// </summary>
        internal static LoadTypeValues Create(string name, LoadType loadType, double boostPercentage, Project belridorParent)
        {
            LoadTypeValues loadTypeValues = new LoadTypeValues(name, loadType, boostPercentage, belridorParent);

            return loadTypeValues;
        }

        /// <summary>
        /// Reads the id from the current row and returns the cached instance if there is one, in
        /// which case the row's other columns are ignored.
        /// </summary>
        internal static LoadTypeValues CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(LoadTypeValues.GetLoadTypeValuesIdFromReader(reader), reader);
        }

        public static LoadTypeValues Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetLoadTypeValuesIdFromReader(IBelridorDataReader reader)
        {
           // The id is read as nullable and unwrapped, so a row without LoadTypeValuesId throws
           // InvalidOperationException.
           return reader.GetUInt32("LoadTypeValuesId").Value;
        }

        protected void DBFetch(uint id)
        {
            // Runs sel_LoadTypeValues for the id, and only the first returned row is used.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_LoadTypeValues"))
            {
                provider.Add("@InpLoadTypeValuesID", id);
                IBelridorDataReader reader = provider.ExecuteReader();

                // With no matching row nothing is initialized and the object is not cached.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        #region Serializing Framework


        /// <summary>
        /// Inherited
        /// </summary>
        /// <param name="writer"></param>
        internal override void WriteProperties(IWriter writer)
        {
            // The id is written before the deleted check, so a deleted item is exported as its id
            // alone.
            writer.Write("Id", this.Id);

            if (IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", this.GetWhereUsedId());
            writer.Write("ObjectType_Processor", (ushort)this.ObjectType);
            writer.Write("ParentID_Processor", this.BelridorParent.Id);
            writer.Write("ParentType_Processor", (ushort)this.BelridorParent.ObjectType);

            writer.Write("SortOrder_Processor", sortOrder);
            writer.Write("Name", this.Name);

            writer.Write("LoadType", (byte)this.LoadType);
            // The stored boost keeps its two decimals; BoostPercentage_Processor below drops the
            // fractional part, so a boost of 12.75 reaches the processor as 12.
            writer.WriteDouble("BoostPercentage", this.BoostPercentage);

            writer.Write("ParentProjectID", this.BelridorParent.Id);
            // DesignRevision is always written as 1, and the parent id and the sort order are each
            // written under two names, once with the _Processor suffix and once without it.
            ushort DesignRevision = 1;
            writer.Write("DesignRevision", DesignRevision);
            writer.Write("DatabaseRevision", this.DatabaseRevision);
            writer.Write("SortOrder", sortOrder);
            writer.Write("BoostPercentage_Processor", (ushort)this.BoostPercentage);

        }
        #endregion


        #region Bulk Load Region
        /// <summary>
        /// Bulk Fetching the Data From DataReader
        /// </summary>
        /// <param name="reader">IBelridor Data Reader which is Reporting Data</param>
        /// <since>v4.0</since>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader throws BelridorInvalidArgumentException before anything is read.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException((I18NStringKey)I18NStringEnum.I18NString722, new object[] { "reader" });
            }

            // Walks every row of every result set. The objects are not returned, only cached
            // through CreateNewIfNotInCacheElseReturnCachedVersion, and rows that are already
            // cached or queued for deletion leave the cache unchanged.
            do
            {
                while (reader.Read())
                {
                    //creating objects
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        #endregion


    }

}
