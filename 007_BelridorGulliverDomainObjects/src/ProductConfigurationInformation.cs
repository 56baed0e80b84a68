/*
 * Stores, for one configurable product (a control station device, enclosure device or fixture), a
 * configuration id, the environment it belongs to, a validation status and a last-updated time.
 * Instances come from the cache first; otherwise a stored-procedure read fills the fields directly
 * in InitializeFromDatabase, which then marks the object old and caches it. Setters hand real
 * changes to SetProperty under the same keys SetPropertyInternal switches on, where each case
 * assigns the field, raises the change and marks the object dirty. WriteProperties writes those
 * fields back under the column-name constants, and ProductConfigurationEnvironment turns the
 * stored environment id into one of two fixed instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contract of the configuration record; through it, only ConfigurationId and ValidationStatus
    /// are writable.
    /// </summary>
    public interface IProductConfigurationInformation
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        uint Id { get; }

        /// <summary>
        /// Gets the parent id.
        /// </summary>
        /// <value>The parent id.</value>
        uint ParentId { get; }
 
        /// <summary>
        /// Gets the type of the parent.
        /// </summary>
        /// <value>The type of the parent.</value>
        ObjectType ParentType { get; }

        /// <summary>
        /// Gets or sets the configuration identifier.
        /// </summary>
        /// <value>The configuration identifier.</value>
        Guid? ConfigurationId { get; set; }

        /// <summary>
        /// Gets the configuration environment.
        /// </summary>
        /// <value>The configuration environment.</value>
        ProductConfigurationEnvironment ConfigurationEnvironment { get; }

        /// <summary>
        /// Gets or sets the validation status.
        /// </summary>
        /// <value>The validation status.</value>
        ConfigurationValidationStatus ValidationStatus { get; set; }

        /// <summary>
        /// Gets the last updated.
        /// </summary>
        /// <value>The last updated.</value>
        DateTime? LastUpdated { get; }

        /// <summary>
        /// Resets the configuration information.
        /// </summary>
        void ResetConfigurationInformation()
        {
            // As a default interface method, this can only be called through an
            // IProductConfigurationInformation reference unless the class defines its own. Because
            // it writes through the two setters, on ProductConfigurationInformation both changes
            // mark the object dirty.
            ValidationStatus = ConfigurationValidationStatus.NeedsValidation;
            ConfigurationId = null;
        }
    }
    /// <summary>
    /// Two fixed instances whose Id is what gets persisted, so stored rows depend on these values
    /// staying the same.
    /// </summary>
    public sealed class ProductConfigurationEnvironment : TypeSafeEnum
    {
        private static class ConfigurationEnvironmentId
        {
            /// <summary>
            /// Written to the Environment column; FromID maps a stored value back to its instance.
            /// </summary>
            internal const uint ProductionId = 0;
            internal const uint QAId = 1;
        }

        /// <summary>
        /// Gets the production environment.
        /// </summary>
        /// <value>The production environment.</value>
        public static readonly ProductConfigurationEnvironment Production = new ProductConfigurationEnvironment(ConfigurationEnvironmentId.ProductionId);
        /// <summary>
        /// Gets the QA environment.
        /// </summary>
        /// <value>The QA environment.</value>
        public static readonly ProductConfigurationEnvironment QA = new ProductConfigurationEnvironment(ConfigurationEnvironmentId.QAId);

        private ProductConfigurationEnvironment(uint id)
        {
            Id = id;
        }
                
        /// <summary>
        /// Gets the id of the configuration environment.
        /// </summary>
        /// <value>The id.</value>
        public uint Id { get; }

        /// <summary>
        /// Relies on the base class's GetValues to enumerate the instances of this type.
        /// </summary>
        private static IEnumerable<ProductConfigurationEnvironment> GetAllConfigurationEnvironments()
        {
            return GetValues<ProductConfigurationEnvironment>();
        }

        /// <summary>
        /// Gets the configuration environment from id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The configuration environment</returns>
        public static ProductConfigurationEnvironment FromID(uint id)
        {
            // Returns null for an id with no instance, such as 2; SingleOrDefault would throw only
            // if two instances shared an id.
            return GetAllConfigurationEnvironments().SingleOrDefault(p => p.Id.Equals(id));
        }

        /// <summary>
        /// Based on the current Designer environment, gets the tie to the configuration environment
        /// </summary>
        /// <returns></returns>
        public static ProductConfigurationEnvironment CurrentDesignerEnvironment(ICloudEnvironmentProvider environmentProvider)
        {
            // Any answer other than production maps to QA.
            if (environmentProvider.IsInProductionEnvironment())
            {
                return Production;
            }
            else
            {
                return QA;
            }
        }


    }
    /// <summary>
    /// A persisted configuration record; the public constructor requires its parent to be an
    /// IConfigurableProduct.
    /// </summary>
    public class ProductConfigurationInformation : ProjectDomainObjectBase, IProductConfigurationInformation
    {
        /// <summary>
        /// Column and parameter names shared by the reader, the writer and the stored-procedure
        /// parameters. ConfigurationIdField and LastUpdatedField also serve as keys in
        /// SetPropertyInternal, while the environment and status use their own literal keys there.
        /// </summary>
        internal const string ConfigureProductObjectId = "ConfigureProductObjectId";
        internal const string ParentObjectId = "ParentObjectId";
        internal const string ParentObjectType = "ParentObjectType";
        internal const string ConfigurationIdField = "ConfigurationId";
        internal const string Environment = "Environment";
        internal const string Status = "Status";
        internal const string LastUpdatedField = "LastUpdated";

        /// <summary>
        /// Generate a new ProductConfigruationInformation for a given parent
        /// </summary>
        /// <param name="belridorParent">The parent.</param>
        public ProductConfigurationInformation(ProjectDomainObjectBase belridorParent)
            : base(ObjectType.ProductConfigurationInformation, "Configuration Information:" + belridorParent.Id, belridorParent)
        {
            // The base constructor runs first and names the record after the parent's id (parent
            // 42 gives "Configuration Information:42"), so a parent without IConfigurableProduct
            // is only rejected after that.
            if (!(belridorParent is IConfigurableProduct))
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.IConfigurableProduct_NOT_IMPLEMENTED);
            }
        }

        /// <summary>
        /// Used by the fetch paths, which create an empty object and then fill it from a reader, so
        /// only the object type is set here.
        /// </summary>
        private ProductConfigurationInformation()
        {
            ObjectType = ObjectType.ProductConfigurationInformation;
        }

        #region Public Properties

        /// <summary>
        /// Reads through the parent reference; FetchInternalByParentId evaluates this for every
        /// cached record while it searches.
        /// </summary>
        public uint ParentId
        {
            get
            {
                return this.belridorParent.Value.Id;
            }
        }

        /// <summary>
        /// Like ParentId, this is read through the parent reference.
        /// </summary>
        public ObjectType ParentType
        {
            get
            {
                return this.belridorParent.Value.ObjectType;
            }
        }

        /// <summary>
        /// The configuration id, used for POST
        /// </summary>
        public Guid? ConfigurationId
        {
            get
            {
                return this.configurationId;
            }
            set
            {
                // Equal values, null to null included, skip SetProperty, so nothing is marked
                // dirty.
                if (this.configurationId != value)
                {                    
                    this.SetProperty(ConfigurationIdField, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the configuration environment.
        /// </summary>
        /// <value>The configuration environment.</value>
        public ProductConfigurationEnvironment ConfigurationEnvironment
        {
            get
            {
                return this.configurationEnvironment;
            }
            set
            {
                if (this.configurationEnvironment != value)
                {
                    this.SetProperty("ConfigurationEnvironment", value);                  
                }
            }
        }

        public ConfigurationValidationStatus ValidationStatus
        {
            get
            {
                return this.validationStatus;
            }
            set
            {
                if (this.validationStatus != value)
                {                  
                    this.SetProperty("ValidationStatus", value);                    
                }
            }
        }

        public DateTime? LastUpdated
        {
            get
            {
                return this.lastUpdated;
            }
            set
            {
                if (this.lastUpdated != value)
                {                   
                    this.SetProperty(ProductConfigurationInformation.LastUpdatedField, value);                   
                }
            }
        }

        /// <summary>
        /// Raises a plain change without marking the object dirty, unlike the other setters, and
        /// only code in this assembly can set it.
        /// </summary>
        public override int SortOrder
        {
            get
            {
                return this.sortOrder;
            }
            internal set
            {
                if (this.sortOrder != value)
                {
                    this.sortOrder = value;
                    this.OnPropertyChanged("SortOrder");
                }
            }
        }

        #endregion Public Properties

        #region Protected Methods

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The old suppression state is restored at the end rather than forced to false, so a
            // caller that had events off keeps them off. Fields are assigned directly, so loading
            // raises nothing and marks nothing dirty.
            bool oldSuppress = this.SuppressEvent;
            this.SuppressEvent = true;
            // .Value throws if the row has no id.
            this.id = reader.GetUInt32(ConfigureProductObjectId).Value;

            //set the parent 
            uint parentId = reader.GetNotNullUInt32(ParentObjectId);
            ObjectType parentType = (ObjectType)reader.GetByte(ParentObjectType);
            // Sets up the parent reference by type; an unsupported stored type throws here.
            this.SetParent(parentType, parentId);

            this.configurationId = reader.GetNullableGuid(ConfigurationIdField, false);

            // A null column leaves the environment null, and an unknown id also yields null
            // through FromID.
            var environment = reader.GetUInt32(Environment);
            if(environment != null)
            {
                this.configurationEnvironment = ProductConfigurationEnvironment.FromID(environment.Value);
            }

            int status = reader.GetNotNullInt32(Status);

            // A stored status outside the enum is ignored, which leaves validationStatus at the
            // value it already had; for a freshly constructed object that is the enum's default.
            if (Enum.IsDefined(typeof(ConfigurationValidationStatus), status))
            {
                this.validationStatus = (ConfigurationValidationStatus)status;
            }

            this.lastUpdated = reader.GetDateTime(LastUpdatedField);
            
            // The object is marked old and cached while events are still suppressed.
            this.MarkOld();

            //Add to cache if not present
            Cache.GetCache().Add(this);
            this.SuppressEvent = oldSuppress;
        }
        /// <summary>
        /// The record owns no children, so there is nothing below it to delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
            return; 
        }

        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written; a deleted record writes only its Id, and the other fields are
            // written only while it is not deleted.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write(ProductConfigurationInformation.ParentObjectId, this.BelridorParent.Id);
                // The parent type is written as a 16-bit number, a missing environment writes null
                // through the ?. operator, and the status is written as a nullable int.
                writer.Write(ProductConfigurationInformation.ParentObjectType, (UInt16)this.BelridorParent.ObjectType);
                writer.Write(ConfigurationIdField, this.configurationId);
                writer.Write(Environment, this.configurationEnvironment?.Id);
                writer.Write(ProductConfigurationInformation.Status, (int?)(int)this.validationStatus);
                writer.Write(ProductConfigurationInformation.LastUpdatedField, this.lastUpdated);                
            }
        }

        /// <summary>
        /// Each supported parent type gets a reference built from the parent id and that type's
        /// Fetch method; any other type throws.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.ControlStationDevice:
                    this.belridorParent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch);
                    break;
                case ObjectType.EnclosureDevice:
                    this.belridorParent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch);
                    break;
                case ObjectType.Fixture:
                    this.belridorParent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Fixture.Fetch);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.PARENT_NOT_SUPPORTED_BY_METHODNAME, new object[] { parentObjectType, this.ObjectType });
            }
        }

        /// <summary>
        /// Sets the value of the specified property
        /// </summary>
        /// <param name="propertyName">Name of the property to be set.</param>
        /// <param name="propertyValue">The value that is to be set on the specifed property.</param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldValue = null;
            switch (propertyName)
            {               
                case ProductConfigurationInformation.LastUpdatedField:
                    oldValue = this.LastUpdated;
                    this.lastUpdated = (DateTime?)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(ProductConfigurationInformation.LastUpdatedField);
                    break;
                case "ConfigurationEnvironment":
                   
                    oldValue = this.ConfigurationEnvironment;
                    this.configurationEnvironment = (ProductConfigurationEnvironment)propertyValue;

                    this.RaisePropertyChangeAndMarkDirty("ConfigurationEnvironment");
                    break;
                case "ValidationStatus":                    
                    oldValue = this.ValidationStatus;
                    this.validationStatus = (ConfigurationValidationStatus)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty("ValidationStatus");
                    break;
                case ProductConfigurationInformation.ConfigurationIdField:
                    oldValue = this.ConfigurationId;
                    this.configurationId = (Guid?)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(ProductConfigurationInformation.ConfigurationIdField);
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        /// <summary>
        /// Copies the four data fields through the target's setters, so only values that differ
        /// mark the target dirty; the target keeps its own Id and parent. A target of another type
        /// throws on the cast.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            ProductConfigurationInformation targetProductConfiguration = (ProductConfigurationInformation)target;
            targetProductConfiguration.ConfigurationEnvironment = this.ConfigurationEnvironment;
            targetProductConfiguration.ValidationStatus = this.ValidationStatus;
            targetProductConfiguration.ConfigurationId = this.ConfigurationId;
            targetProductConfiguration.LastUpdated = this.LastUpdated;
        }

        /// <summary>
        /// True only when the other object is a record with the same four data fields; Id and
        /// parent aren't compared, and null or another type gives false.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            ProductConfigurationInformation cloneProductConfigurationInfo = cloneDomainObject as ProductConfigurationInformation;

            return (null != cloneProductConfigurationInfo &&
                this.ConfigurationId == cloneProductConfigurationInfo.ConfigurationId &&
                this.ConfigurationEnvironment == cloneProductConfigurationInfo.ConfigurationEnvironment &&
                this.ValidationStatus == cloneProductConfigurationInfo.ValidationStatus &&
                this.LastUpdated == cloneProductConfigurationInfo.LastUpdated);
        }


        #endregion Protected Methods

        #region Internal Methods

        /// <summary>
        /// Generate a new ProductConfigruationInformation for a given parent
        /// </summary>
        /// <param name="belridorParent">The parent.</param>
        /// <returns>A new ProductConfigurationInformation</returns>
        internal static ProductConfigurationInformation Create(ProjectDomainObjectBase belridorParent)
        {
            // Goes through the public constructor, so the same IConfigurableProduct check applies.
            return new ProductConfigurationInformation(belridorParent);
        }

        internal static ProductConfigurationInformation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads the id from the reader's current row, so the reader must already be on a row;
            // if an object with that id is cached, it is returned unchanged and the row is
            // ignored.
            return ProductConfigurationInformation.FetchInternal(reader.GetUInt32(ConfigureProductObjectId).Value, reader);
        }

        #endregion Internal Methods

        #region Public Static Methods

        /// <summary>
        /// Gets the configuration information of the specified parent.
        /// </summary>
        /// <param name="parentId">The parent id.</param>
        /// <returns>The configuration information of the parent</returns>
        public static ProductConfigurationInformation FetchByParentId(uint parentId)
        {
            return FetchInternalByParentId(parentId);
        }

        public static ProductConfigurationInformation Fetch(uint id)
        {
            // With no reader, a cache miss queries the database by id.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Loads all objects from the database
        /// </summary>
        /// <param name="reader">A reader of the data</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Walks every row of every result set; rows whose id is already cached leave the
            // cached object as it is.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NULL_ARGUMENT_PASSED_TO_BELRIDOR_PARENT, new object[] { "reader" });
            }
            
            do
            {
                while (reader.Read())
                {
                    ProductConfigurationInformation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }

            } while (reader.NextResult());

        }

        private static ProductConfigurationInformation FetchInternalByParentId(uint parentId)
        {
            // The cache search takes the first record whose ParentId matches, comparing only that
            // id. On a miss, a new record is filled from the first row found for the parent; if no
            // row is found, the unfilled record goes to ValidateAndReturn.
            var productConfiguration = Cache.GetCache().GetAll(ObjectType.ProductConfigurationInformation).Find(p => ((ProductConfigurationInformation)p).ParentId == parentId) as ProductConfigurationInformation;
            if (productConfiguration == null)
            {
                productConfiguration = new ProductConfigurationInformation();
                productConfiguration.DBFetchByParent(parentId);
            }
            return ValidateAndReturn(productConfiguration);
        }

        private static ProductConfigurationInformation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Find the existing object in the cache. If found return else create an object and initialise with values from DB.
            var productConfiguration = Cache.GetCache().Get(ObjectType.ProductConfigurationInformation, id) as ProductConfigurationInformation;

            // On a cache miss, the record is filled from the reader's current row when a reader is
            // passed, and otherwise from a database query by id.
            if (productConfiguration == null)
            {
                productConfiguration = new ProductConfigurationInformation();

                if (reader == null)
                {
                    productConfiguration.DBFetch(id);
                }
                else
                {
                    productConfiguration.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(productConfiguration);
        }

        #endregion Public Static Methods

        #region Private/Protected Methods

        /// <summary>
        /// Only the first row is used; with no row the object stays unfilled. The provider is
        /// disposed when the block ends.
        /// </summary>
        private void DBFetch(uint id)
        {
            using (var dataBaseProvider = DataAccessManager.NewProjectProvider("sel_ProductConfigurationInformation"))
            {
                dataBaseProvider.Add(ConfigureProductObjectId, id);

                var reader = dataBaseProvider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
        /// <summary>
        /// Same as DBFetch, but selects by parent id.
        /// </summary>
        private void DBFetchByParent(uint parentId)
        {
            using (var dataBaseProvider = DataAccessManager.NewProjectProvider("sel_ProductConfigurationInformation_By_ParentId"))
            {
                dataBaseProvider.Add(ParentObjectId, parentId);

                var reader = dataBaseProvider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #endregion Private/Protected Methods

        #region Private Fields (Members)
        /// <summary>
        /// These fields change only through SetPropertyInternal, which marks the object dirty, or
        /// through InitializeFromDatabase, which doesn't.
        /// </summary>
        private Guid? configurationId;
        private ProductConfigurationEnvironment configurationEnvironment;
        private ConfigurationValidationStatus validationStatus;
        private DateTime? lastUpdated;
       
        #endregion Private Fields (Members)
    }
}
