/*
 * Represents the secured-access button setting held by an area template, pointing at one
 * stand-alone button group info record. Instances come from Fetch, from the reader-based factory
 * used by list loads and startup loading, or from Create for new ones. All database paths meet in
 * FetchInternal, which skips deleted ids, returns the cached instance when there is one, and
 * otherwise builds one from a reader row or a stored-procedure lookup. InitializeFromDatabase
 * registers each loaded object in the shared cache, so later fetches of the same id return the
 * same instance. Changes to the button group go through SetPropertyInternal, which revalidates the
 * parent template's assigned areas, and WriteProperties emits the fields for saving.
 */
namespace Belridor.Gulliver.DomainObjects {
    #region Using Directives

    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;
    using Infrastructure;
    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.CachingFramework;
    using Infrastructure.DatabaseFramework;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.ExceptionFramework;
    using Infrastructure.I18N;
    using Infrastructure.RuntimeDomainObjectFramework;
    using Infrastructure.ReferenceLazyLoad;
    using Infrastructure.Utilities;
    using Infrastructure.Utilities.AstronomicUtilities;
    using global::Belridor.PCDesigner.DatabaseAccessServices;
    using Infrastructure.CommandFramework;
    using InfoObjects.ReferenceInfo;


    #endregion

    /// <summary>
    /// Owned by an AreaTemplate, which creates it and whose assigned areas are revalidated whenever
    /// the button group changes.
    /// </summary>
    public class SecuredAccessTemplateSetting : ProjectDomainObjectBase {

        /// <summary>
        /// The referenced button group. It is loaded from the StndAlnQSTmplBtnGrpInfoId column and
        /// written back by its Id, so it must be non-null by the time WriteProperties runs.
        /// </summary>
        private Belridor.Gulliver.InfoObjects.ReferenceInfo.StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo;

        /// <summary>
        /// Parameterless constructor for loading. Only the object type is set here, and all other
        /// state comes from InitializeFromDatabase.
        /// </summary>
        private SecuredAccessTemplateSetting() : base() {
            this.ObjectType = ObjectType.SecuredAccessTemplateSetting;
        }

        /// <summary>
        /// Constructor for new settings, reached through Create. The button group is stored
        /// directly in the field, so no property change is raised.
        /// </summary>
        private SecuredAccessTemplateSetting(string name,
                                            AreaTemplate belridorParent,
                                            Belridor.Gulliver.InfoObjects.ReferenceInfo.StandAloneQSTemplateButtonGroupInfo templateButtonGroupInfo) :
                                            
            base(ObjectType.SecuredAccessTemplateSetting, name, belridorParent) {
            
            this.standAloneQSTemplateButtonGroupInfo = templateButtonGroupInfo;
        }

        /// <summary>
        /// Reads return the field. Writes are handed to SetProperty under the property name, which
        /// matches the case handled in SetPropertyInternal.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ReferenceInfo.StandAloneQSTemplateButtonGroupInfo StandAloneQSTemplateButtonGroupInfo {
            get { return this.standAloneQSTemplateButtonGroupInfo; }
            set {
                this.SetProperty("StandAloneQSTemplateButtonGroupInfo", value);
            }
        }

        /// <summary>
        /// Reads the id column. The Value access throws if the column is null, so every row must
        /// carry an id.
        /// </summary>
        private static uint GetSecuredAccessTemplateSettingIdFromReader(IBelridorDataReader reader) {
            return reader.GetUInt32("SecuredAccessTmpltSettingId").Value;
        }

        /// <summary>
        /// Shared lookup for Fetch and the reader-based factory, and the order of checks matters.
        /// Deleted ids return null before the cache is consulted, and a cached instance is returned
        /// without touching the reader. Only a cache miss creates an object, filled from the reader
        /// when one is given and from a fresh query by id otherwise.
        /// </summary>
        private static SecuredAccessTemplateSetting FetchInternal(uint id, IBelridorDataReader reader) {
            if(DeleteManager.IsContained(ObjectType.SecuredAccessTemplateSetting, id) == true) {
                return null;
            }

            SecuredAccessTemplateSetting securedAccessTemplateSettingObject = Cache.GetCache().Get(ObjectType.SecuredAccessTemplateSetting, id) as SecuredAccessTemplateSetting;

            if (securedAccessTemplateSettingObject == null) {
                securedAccessTemplateSettingObject = new SecuredAccessTemplateSetting();

                if (reader == null)
                    securedAccessTemplateSettingObject.DBFetch(id);
                else
                    securedAccessTemplateSettingObject.InitializeFromDatabase(reader);
            }

            // Every non-deleted path, cached or newly loaded, passes through ValidateAndReturn
            // before reaching the caller.
            return ValidateAndReturn(securedAccessTemplateSettingObject);
        }

        internal static SecuredAccessTemplateSetting Create(string name, AreaTemplate belridorParent, Belridor.Gulliver.InfoObjects.ReferenceInfo.StandAloneQSTemplateButtonGroupInfo templateButtonGroupInfo) {
            return new SecuredAccessTemplateSetting(name, belridorParent, templateButtonGroupInfo);
        }

        /// <summary>
        /// Used while iterating a reader positioned on a row. It takes the id from that row and, on
        /// a cache miss, builds the object from the same row.
        /// </summary>
        internal static SecuredAccessTemplateSetting CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader) {
            uint id = GetSecuredAccessTemplateSettingIdFromReader(reader);
            return FetchInternal(id, reader);
        }

        /// <summary>
        /// Lookup by id alone; a cache miss runs the sel_SecuredAccessTmpltSetting query.
        /// </summary>
        public static SecuredAccessTemplateSetting Fetch(uint id) {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Runs the single-record query and initializes from the first row only. If no row comes
        /// back, the object keeps its constructor state.
        /// </summary>
        protected void DBFetch(uint id) {
            uint dbID = id;

            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SecuredAccessTmpltSetting")) {
                dbProvider.Add("@InpSecuredAccessTmpltSettingId", dbID);

                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read()) {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Fields are assigned directly rather than through the setters, with events suppressed, so
        /// a load raises no property-change events.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader) {
            this.SuppressEvent = true;

            this.id = SecuredAccessTemplateSetting.GetSecuredAccessTemplateSettingIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // The button group is fetched by id at load time rather than lazily. A null id column
            // makes Value throw.
            this.standAloneQSTemplateButtonGroupInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo.StandAloneQSTemplateButtonGroupInfo.Fetch(reader.GetUInt32("StndAlnQSTmplBtnGrpInfoId").Value);

            // The parent template is wrapped in a lazy reference, so AreaTemplate.Fetch runs only
            // when the parent is first needed.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaTemplateId"), AreaTemplate.Fetch));

            // MarkOld flags the object as persisted. Adding it to the cache afterwards makes later
            // fetches of this id return this same instance.
            this.MarkOld();

            Cache.GetCache().Add(this);

            this.SuppressEvent = false;
        }

        /// <summary>
        /// Nothing below this object is deleted along with it.
        /// </summary>
        protected override void DeleteDescendants() {
        }

        /// <summary>
        /// Clones by asking the new parent template to add a setting with the same button group, so
        /// the clone is created by and held in that parent. Any parent other than an AreaTemplate
        /// yields null.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent) {
            SecuredAccessTemplateSetting clonedSecuredAccessTemplateSettingObject = null;

            // Validate for parent object type
            if(parent is AreaTemplate)
                clonedSecuredAccessTemplateSettingObject = (parent as AreaTemplate).AddNewSecuredAccessTemplateSetting(this.StandAloneQSTemplateButtonGroupInfo);

            return clonedSecuredAccessTemplateSettingObject;
        }

        /// <summary>
        /// Two settings count as clones when they reference the same button group, compared with
        /// the != operator. Name and sort order are not compared.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject) {
            SecuredAccessTemplateSetting clonedSecuredAccessTemplateSetting = cloneDomainObject as SecuredAccessTemplateSetting;
            if(clonedSecuredAccessTemplateSetting.StandAloneQSTemplateButtonGroupInfo != this.StandAloneQSTemplateButtonGroupInfo)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the value held before the call. PreValidate runs first, so a business-rule
        /// rejection stops the change before any field is touched.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue) {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            object previousValue;

            switch(propertyName) {
                case "StandAloneQSTemplateButtonGroupInfo": {
                        previousValue = this.standAloneQSTemplateButtonGroupInfo;
                        // The cast accepts a StandAloneQSTemplateButtonGroupInfo or null; any
                        // other type throws InvalidCastException.
                        Belridor.Gulliver.InfoObjects.ReferenceInfo.StandAloneQSTemplateButtonGroupInfo newStandAloneQSTemplateButtonGroupInfo = (Belridor.Gulliver.InfoObjects.ReferenceInfo.StandAloneQSTemplateButtonGroupInfo)propertyValue;
                        // Only a real change does any work. The field is updated first so that
                        // ValidateAssignedAreas on the parent template sees the new group, and
                        // then the change event is raised and the object is marked dirty.
                        if (this.standAloneQSTemplateButtonGroupInfo != newStandAloneQSTemplateButtonGroupInfo) {
                            this.standAloneQSTemplateButtonGroupInfo = newStandAloneQSTemplateButtonGroupInfo;
                            (this.BelridorParent as AreaTemplate).ValidateAssignedAreas(AreaItemType.SecuredAccessOptions);
                            this.RaisePropertyChangeAndMarkDirty("StandAloneQSTemplateButtonGroupInfo");
                        }
                    }
                    break;

                // Every other property name is passed to the base class.
                default:
                    previousValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return previousValue;
        }

        /// <summary>
        /// The Id is always written. A deleted object writes nothing else, while a live one writes
        /// its full record, with DesignRevision fixed at 1 and the parent referenced by its Id.
        /// </summary>
        internal override void WriteProperties(IWriter writer) {
            writer.Write("Id", this.Id);
            if(!this.IsDeleted) {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("Name", this.Name);
                ushort designRevisionNumber = 1;
                writer.Write("DesignRevision", designRevisionNumber);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("StndAlnQSTmplBtnGrpInfoId", this.standAloneQSTemplateButtonGroupInfo.Id);

                writer.Write("ParentAreaTemplateId", this.BelridorParent.Id);
            }
        }

        /// <summary>
        /// Startup bulk load. It walks every row of every result set in the reader and caches each
        /// setting, skipping ids that are already cached or deleted. A null reader throws.
        /// </summary>
        public static void LoadAllObjectsFromDB( IBelridorDataReader reader ) {
            if( reader == null )
                throw new BelridorInvalidArgumentException( (I18NStringKey)I18NConstant.InfraFwkInvalidArgument, "reader" );

            do {
                while( reader.Read() ) {
                    CreateNewIfNotInCacheElseReturnCachedVersion( reader );
                } // end while
            } while( reader.NextResult() );  // end do..while

        }

    }
}
