/*
 * A user's alert settings for areas, kept under a Domain parent. It holds two lazily loaded lists:
 * child links to the user's alert configurations, and assigned area alert associations, each
 * pairing an area with an alert type. Loading follows one path: ids pending deletion are skipped,
 * cached instances are reused, and otherwise a new object is filled from a reader row or its own
 * query. AssignArea finds or creates an area's association for an alert type and assigns it
 * through a command. Unassigning the last association deletes this configuration, and deleting it
 * deletes its area associations first.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    public class UserAreaAlertConfiguration : ProjectDomainObjectBase
    {
        #region Fields
        /// <summary>
        /// Used both as the object's name and, like the other property-name constants, as a column
        /// name when reading rows and writing properties.
        /// </summary>
        private const string UserAreaAlertConfigurationName = @"UserAreaAlertConfiguration";
        private const string IdPropertyName = @"Id";
        private const string ObjectTypePropertyName = @"ObjectType";
        private const string DatabaseRevisionPropertyName = @"DatabaseRevision";
        private const string ParentTypePropertyName = @"ParentType";
        private const string SortOrderPropertyName = @"SortOrder";
        private const string ParentDomainIDPropertyName = @"ParentDomainID";
        #endregion
        #region Constructors
        /// <summary>
        /// Used only by Create for objects that are not yet saved; the base constructor receives
        /// the object type, the fixed name and the Domain parent.
        /// </summary>
        private UserAreaAlertConfiguration(Domain belridorParent)
            : base(ObjectType.UserAreaAlertConfiguration, UserAreaAlertConfigurationName, belridorParent)
        {
        }

        /// <summary>
        /// Parameterless form used only by FetchInternal; apart from ObjectType, every field is
        /// filled later by InitializeFromDatabase or DBFetch.
        /// </summary>
        private UserAreaAlertConfiguration()
        {
            this.ObjectType = ObjectType.UserAreaAlertConfiguration;
        }
        #endregion
        #region Virtual and Overridden Methods
        /// <summary>
        /// Fills this object from the reader's current row with events suppressed. MarkOld marks it
        /// as already persisted. The object is added to the cache only after its id is set, because
        /// FetchInternal looks objects up by type and id.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            name = UserAreaAlertConfigurationName;
            id = GetUserAreaAlertConfigIdFromReader(reader);

            // The "WhereUsedId" column name is a literal here and in WriteProperties, so the two
            // must stay the same.
            uint parentId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(parentId);
            databaseRevision = reader.GetNotNullUInt16(DatabaseRevisionPropertyName);
            sortOrder = reader.GetNotNullInt32(SortOrderPropertyName);
            // The Domain parent is held as a lazy reference that Domain.Fetch resolves on first
            // use, so loading this row does not fetch the domain.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                reader.GetUInt32(ParentDomainIDPropertyName),
                Domain.Fetch));
            MarkOld();
            Cache.GetCache().Add(this);

            SuppressEvent = false;
        }

        public override void CompileProcessorsToTransferTo()
        {
            // Registers this object's id in the compiler's processor map.
            Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
        }

        protected override void DeleteInternal()
        {
            List<AreaAlertConfigurationAssociation> aaracs = new List<AreaAlertConfigurationAssociation>();
            aaracs.AddRange(this.AreaAlertConfigurationAssociations.GetContents()); //copy to aaracs before deleting since contents list will get cleared
            // The area associations are deleted before base.DeleteInternal runs, so none of them
            // outlives this configuration.
            foreach (AreaAlertConfigurationAssociation aarac in aaracs)
            {
                aarac.Delete();
            }
            base.DeleteInternal();
        }

        /// <summary>
        /// Reading ChildUserAreaAlertConfigurationAssociations fetches the list first if it has not
        /// been loaded, so children stored only in the database are deleted too.
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.ChildUserAreaAlertConfigurationAssociations.DeleteAll();
        }

        /// <summary>
        /// Always false. This object goes away only through its own links: either the last area
        /// association is unassigned, or its child link list empties.
        /// </summary>
        public override bool CanBeDeletedExternally()
        {
            return false;
        }

        /// <summary>
        /// Id is always written. The other columns are written only while the object is not
        /// deleted, so a deleted object writes just its id.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write(IdPropertyName, Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write(ObjectTypePropertyName, (ushort)ObjectType);
                writer.Write(DatabaseRevisionPropertyName, DatabaseRevision);
                writer.Write(SortOrderPropertyName, SortOrder);
                writer.Write(ParentTypePropertyName, (ushort)BelridorParent.ObjectType);
                writer.Write(ParentDomainIDPropertyName, BelridorParent.Id);
            }
        }
        #endregion
        #region Factory and Supportive Methods
        /// <summary>
        /// Only constructs the object; it is not added to the cache here.
        /// </summary>
        internal static UserAreaAlertConfiguration Create(Domain belridorParent)
        {

            return new UserAreaAlertConfiguration(belridorParent);
        }
        internal static UserAreaAlertConfiguration Fetch(uint id)
        {
            return FetchInternal(id, null);
        }
        /// <summary>
        /// The order of checks matters. An id pending deletion returns null even if it is cached. A
        /// cache hit skips the database and ignores the reader. A miss creates a blank object and
        /// fills it from the caller's current row, or from its own query when the reader is null.
        /// Every result then goes through ValidateAndReturn.
        /// </summary>
        private static UserAreaAlertConfiguration FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.UserAreaAlertConfiguration, id))
            {
                return null;
            }
            UserAreaAlertConfiguration userAreaAlertConfig = Cache.GetCache().Get(ObjectType.UserAreaAlertConfiguration, id) as UserAreaAlertConfiguration;
            if (userAreaAlertConfig == null)
            {
                userAreaAlertConfig = new UserAreaAlertConfiguration()
                                                    ;
                if (reader == null)
                    userAreaAlertConfig.DBFetch(id);
                else
                    userAreaAlertConfig.InitializeFromDatabase(reader);
            }

            return ValidateAndReturn(userAreaAlertConfig);
        }
        /// <summary>
        /// Runs the single-row query for this id. If no row comes back, InitializeFromDatabase is
        /// not called and the blank object is returned as it is.
        /// </summary>
        private void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_UserAreaAlertConfig"))
            {
                provider.Add("@InpUserAreaAlertConfigID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }
        
        private static uint GetUserAreaAlertConfigIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("UserAreaAlertConfigID").Value;
        }

        /// <summary>
        /// Reads every row of every result set: the first loop takes the first set, and each
        /// NextResult moves on to a further set. Ids already cached or pending deletion create no
        /// new objects. A null reader throws before anything is read.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Gulliver_Infrastructure_StringManager_GeneralParameterException, "reader");
            }

            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
            while (reader.NextResult())
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
        }

        /// <summary>
        /// The id is read first so FetchInternal can check the delete manager and the cache before
        /// the row is used to initialize anything.
        /// </summary>
        internal static UserAreaAlertConfiguration CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            uint id = GetUserAreaAlertConfigIdFromReader(reader);
            return FetchInternal(id, reader);
        }
        #endregion

        #region AAARAssociation management
        /// <summary>
        /// Null until the AreaAlertConfigurationAssociations property is first read.
        /// </summary>
        private AssociationList<AreaAlertConfigurationAssociation, UserAreaAlertConfiguration> associatedAreaAlertConfigurationAssociations; //contains array of AreaAlertConfigurationAssociation
        private AssociationList<AreaAlertConfigurationAssociation, UserAreaAlertConfiguration> AreaAlertConfigurationAssociations
        {
            get
            {
                if (associatedAreaAlertConfigurationAssociations == null)
                    FetchAreaAlertConfigurationsForThisUAAC();
                return associatedAreaAlertConfigurationAssociations;
            }
        }
        /// <summary>
        /// Builds the area association list and, unless this object is new, fills it from the
        /// database. The caller's event suppression is saved and restored, and this object is
        /// marked clean afterwards if it was clean before, so loading never makes it look modified.
        /// The field is assigned before the reader loop, so LoadItemInternal, which reads the
        /// property again, finds the list and does not fetch a second time.
        /// </summary>
        private void FetchAreaAlertConfigurationsForThisUAAC()
        {
            bool wasDirty = false;
            bool eventWasSuppressed = this.SuppressEvent;
            this.SuppressEvent = true;

            wasDirty = this.IsDirty;
            associatedAreaAlertConfigurationAssociations = new AssociationList<AreaAlertConfigurationAssociation, UserAreaAlertConfiguration>(this, "UserAlertConfigurations");
            if (!this.IsNew)
            {
                using (IDBProvider aaracFetchProvider = DataAccessManager.NewProjectProvider("sel_AAlConfigForUAAlC"))
                {
                    aaracFetchProvider.Add("@InpUAAConfigAssgndToID", this.Id);

                    IBelridorDataReader aaracReader = aaracFetchProvider.ExecuteReader();

                    bool isAaEventsSuppressed;
                    while (aaracReader.Read())
                    {
                        AreaAlertConfigurationAssociation aarac = AreaAlertConfigurationAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(aaracReader);
                        // A null result means the association's id is pending deletion, so it is
                        // skipped.
                        if (aarac != null){
                            // Despite its name, this holds whether the association was dirty
                            // before loading. A clean association is marked clean again after
                            // LoadItemInternal, and every loaded association is marked old.
                            isAaEventsSuppressed = aarac.IsDirty;
                            this.LoadItemInternal(aarac); //calling internal method because we need to suppress count
                            if (!isAaEventsSuppressed) aarac.MarkClean();
                            aarac.MarkOld();
                        }
                    }
                }
            }
            // For example, a clean object stays clean after loading. One that was already dirty is
            // not cleaned, so its unsaved changes still register.
            if (!wasDirty)
                this.MarkClean();           
            this.SuppressEvent = eventWasSuppressed;
        }
        public ReadOnlyCollection<AreaAlertConfigurationAssociation> GetAssignedAreaAlertConfigurationAssociations()
        {
            return AreaAlertConfigurationAssociations.GetContents();
        }

        /// <summary>
        /// Only area alert configuration associations can be assigned; any other object type
        /// throws.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            if (itemToAssign.ObjectType == ObjectType.AreaAlertConfigurationAssociation)
            {
                AreaAlertConfigurationAssociations.AddItem(itemToAssign as AreaAlertConfigurationAssociation);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Gulliver_DomainObjects_DomainObjectBase__AssignUnassignItemsGeneric_, typeof(Area).ToString());
            }
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            if (itemToUnassign.ObjectType == ObjectType.AreaAlertConfigurationAssociation)
            {
                AreaAlertConfigurationAssociations.RemoveItem(itemToUnassign as AreaAlertConfigurationAssociation);
                // After the removal, an empty list makes this configuration delete itself with
                // Delete(false). A configuration therefore exists only while at least one area
                // association is assigned to it.
                if (this.GetAssignedAreaAlertConfigurationAssociations().Count == 0)
                {
                    this.Delete(false);
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Gulliver_DomainObjects_DomainObjectBase__AssignUnassignItemsGeneric_, typeof(Area).ToString());
            }
        }

        /// <summary>
        /// The fetch path uses this: it adds an association that is already stored, through
        /// LoadItem rather than AddItem. Other object types throw.
        /// </summary>
        internal override void LoadItemInternal(DomainObjectBase itemToLoad)
        {
            if (itemToLoad.ObjectType == ObjectType.AreaAlertConfigurationAssociation)
            {
                AreaAlertConfigurationAssociations.LoadItem(itemToLoad as AreaAlertConfigurationAssociation);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Gulliver_DomainObjects_DomainObjectBase__AssignUnassignItemsGeneric_, typeof(Area).ToString());
            }
        }
        #endregion
        #region UserAreaAlertConfigurationAssociation management
        private UserAreaAlertConfigurationAssociationList childUserAreaAlertConfigurationAssociations; //contains array of UserAreaAlertConfigurationAssociations

        /// <summary>
        /// Created and fetched from the database on first read; later reads return the same list.
        /// </summary>
        private UserAreaAlertConfigurationAssociationList ChildUserAreaAlertConfigurationAssociations
        {
            get
            {
                if (childUserAreaAlertConfigurationAssociations == null)
                {
                    childUserAreaAlertConfigurationAssociations = new UserAreaAlertConfigurationAssociationList(this, "childUserAreaAlertConfigurationAssociations");
                    childUserAreaAlertConfigurationAssociations.Fetch();
                }
                return childUserAreaAlertConfigurationAssociations;
            }
        }
        public ReadOnlyCollection<UserAreaAlertConfigurationAssociation> GetChildUserAreaAlertConfigurationAssociationList()
        {
            return this.ChildUserAreaAlertConfigurationAssociations.GetContents();
        }

        public BelridorObservableReadOnlyCollection<UserAreaAlertConfigurationAssociation> ObservableChildUserAreaAlertConfigurationAssociationList
        {
            get { return this.ChildUserAreaAlertConfigurationAssociations.GetObservableContents(); }
        }

        /// <summary>
        /// The command decides which configuration receives the new link, and may return one other
        /// than this. The link is then taken as the last item of that configuration's child list,
        /// so this relies on the new association being added at the end.
        /// </summary>
        public UserAreaAlertConfigurationAssociation AddNewUserAreaAlertConfigurationAssociation(UserAlertConfiguration associatedUserAlertConfig)
        {
            AddNewUserAreaAlertConfigurationAssociationCommand cmd = new AddNewUserAreaAlertConfigurationAssociationCommand(this, associatedUserAlertConfig);
            UserAreaAlertConfiguration newUAAConfig = (UserAreaAlertConfiguration)cmd.Execute(); //returns the UAAConfig new object created
            return ((UserAreaAlertConfiguration)newUAAConfig).ChildUserAreaAlertConfigurationAssociations[((UserAreaAlertConfiguration)newUAAConfig).ChildUserAreaAlertConfigurationAssociations.Count - 1];
        }

        /// <summary>
        /// Adds a link directly, without going through a command.
        /// </summary>
        internal UserAreaAlertConfigurationAssociation AddNewChildUserAreaAlertConfigurationAssociationInternal(UserAlertConfiguration associatedUAC)
        {
            return this.ChildUserAreaAlertConfigurationAssociations.AddNew(associatedUAC);
        }

        /// <summary>
        /// Goes through AssignItemCommand rather than calling AssignItemInternal directly.
        /// </summary>
        internal void AssignAreaAlertConfigurationAssociation(AreaAlertConfigurationAssociation areaAlertConfigurationAssociation)
        {
            AssignItemCommand assignItemCommand = new AssignItemCommand(this, areaAlertConfigurationAssociation);
            assignItemCommand.Execute();
        }

        internal void UnassignAreaAlertConfigurationAssociation(AreaAlertConfigurationAssociation areaAlertConfigurationAssociation)
        {
            UnassignItemCommand unAssignItemCommand = new UnassignItemCommand(this, areaAlertConfigurationAssociation);
            unAssignItemCommand.Execute();
        }

        /// <summary>
        /// After an area association is unassigned, the association itself is deleted. Any other
        /// object type throws.
        /// </summary>
        protected override void AfterUnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            if (itemToUnassign.ObjectType == ObjectType.AreaAlertConfigurationAssociation)
            {
                itemToUnassign.Delete();
                return;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.Gulliver_DomainObjects_DomainObjectBase__AssignUnassignItemsGeneric_, typeof(Area).ToString());
        }
        #endregion

        #region Gateway methods
        /// <summary>
        /// Reuses the area's existing association for the alert type, if there is one. Otherwise it
        /// creates one through the project-wide alert configuration for that type. For example, a
        /// first call for an area with no such association creates and assigns a new one, and a
        /// later call for another user's configuration reuses the same association.
        /// </summary>
        internal AreaAlertConfigurationAssociation AssignArea(AlertTypes alertType, Area area){
            AreaAlertConfigurationAssociation aaarac = area.GetAreaAlertConfigAssnFor(alertType);
            if (aaarac == null)
            {
                AlertConfiguration aconfig = Project.Fetch().AlertSettings.GetAlertConfigurationFor(alertType);
                aaarac = aconfig.AddNewAreaAlertConfigurationAssociation(area);
            }
            AssignAreaAlertConfigurationAssociation(aaarac);
            return aaarac;
        }

        /// <summary>
        /// Unassigning can cascade: the association is deleted afterwards, and this configuration
        /// deletes itself if no associations remain.
        /// </summary>
        internal void UnassignArea(AlertTypes alertType, Area area)
        {
            AreaAlertConfigurationAssociation aaarac = area.GetAreaAlertConfigAssnFor(alertType);
            UnassignAreaAlertConfigurationAssociation(aaarac);
        }

        #endregion
    }
}
