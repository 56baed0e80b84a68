/*
 * Links one user area alert configuration, which is its parent, to one of the user's alert
 * configurations. A new link needs a non-null configuration and registers itself with it through
 * AssignItemInternal. Loading goes through the delete manager and the cache, as its parent does.
 * The assigned configuration is never read from the row; it is set only through the association
 * callbacks that the configuration's association list uses. Deleting the last link of a
 * configuration deletes that configuration as well, and the Name property cannot be changed.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    public class UserAreaAlertConfigurationAssociation : ProjectDomainObjectBase, IAssociationObject<UserAreaAlertConfigurationAssociation, UserAlertConfiguration>
    {
        #region Fields
        private const string UserAreaAlertConfigurationAssociationName = @"UserAreaAlertConfigurationAssociation";
        private const string IdPropertyName = @"Id";
        private const string ObjectTypePropertyName = @"ObjectType";
        private const string DatabaseRevisionPropertyName = @"DatabaseRevision";
        private const string ParentTypePropertyName = @"ParentType";
        private const string SortOrderPropertyName = @"SortOrder";
        private const string ParentUserAreaAlertConfigIDPropertyName = @"ParentUserAreaAlertConfigID";
        private const string UserAlertConfigIdAssgndPropertyName = @"UserAlertConfigIdAssgnd";
        #endregion
        #region Constructors
        /// <summary>
        /// The null check runs before the configuration is told about this link. A blank
        /// configuration throws and nothing is registered.
        /// </summary>
        private UserAreaAlertConfigurationAssociation(UserAlertConfiguration associatedUAC, UserAreaAlertConfiguration belridorParent)
            : base(ObjectType.UserAreaAlertConfigurationAssociation, UserAreaAlertConfigurationAssociationName, belridorParent)
        {
            if (associatedUAC == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Gulliver_DomainObjects_Alert_UserAssociation__UASCannotBeBlank);
            }
            associatedUAC.AssignItemInternal(this);

        }

        private UserAreaAlertConfigurationAssociation()
        {
            this.ObjectType = ObjectType.UserAreaAlertConfigurationAssociation;
        }
        #endregion
        #region Virtual and Overridden Methods
        /// <summary>
        /// Fills this link from the reader's current row with events suppressed. The parent is a
        /// lazy reference that UserAreaAlertConfiguration.Fetch resolves on first use. The link is
        /// cached before the assigned configuration is fetched, so any FetchInternal for this id
        /// during that call finds this instance instead of building another.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            name = UserAreaAlertConfigurationAssociationName;
            id = GetUserAreaAlertCongurationAssociationIdFromReader(reader);

            uint parentId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(parentId);
            databaseRevision = reader.GetNotNullUInt16(DatabaseRevisionPropertyName);
            sortOrder = reader.GetNotNullInt32(SortOrderPropertyName);
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                reader.GetUInt32(ParentUserAreaAlertConfigIDPropertyName), 
                UserAreaAlertConfiguration.Fetch));
            MarkOld();
            Cache.GetCache().Add(this);
            // userAlertConfigurationAssignedTo is set only through the Set and Load callbacks, so
            // loading the configuration's association list is how this link can get its
            // configuration.
            UserAlertConfiguration uac = UserAlertConfiguration.Fetch(reader.GetNotNullUInt32(UserAlertConfigIdAssgndPropertyName));
            if (uac != null && !uac.IsDeleted)
            {
                uac.GetAssociatedUserAreaAlertConfigurationAssociations();
            }
            
            // Marked old a second time, so the link ends up persisted even if the configuration's
            // list load changed its state.
            MarkOld();
            SuppressEvent = false;
        }
        protected override void DeleteDescendants()
        {
            //no children
        }
        /// <summary>
        /// Decides before base.DeleteInternal whether the assigned configuration must go too. With
        /// exactly one association left, which must be this link, the configuration is deleted
        /// afterwards. With two or more, it stays. For example, a count of 1 leads to
        /// uac.Delete(false) once this link is deleted.
        /// </summary>
        protected override void DeleteInternal()
        {
            bool deleteUserAlertConfigAlso = false;
            UserAlertConfiguration uac = null;
            if (this.UserAlertConfigurationAssignedTo != null && //we've the asssignedTo
                this.UserAlertConfigurationAssignedTo.GetAssociatedUserAreaAlertConfigurationAssociations().Count == 1) //only one association left - it must be us
            {
                deleteUserAlertConfigAlso = true;
                uac = this.UserAlertConfigurationAssignedTo;
            }
            base.DeleteInternal();
            if (deleteUserAlertConfigAlso)
            {
                uac.Delete(false); //don't delete parent called UserAreaAlertConfiguration since its not needed anymore ..
            }
        }
        /// <summary>
        /// Id is always written. While the link is not deleted, the assigned configuration's id and
        /// the parent's id are written as well.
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
                writer.Write(UserAlertConfigIdAssgndPropertyName, this.LazyLoadedUserAlertConfiguration.Id);
                writer.Write(ParentUserAreaAlertConfigIDPropertyName, BelridorParent.Id);
            }
        }

        #endregion
        #region Factory and Supportive Methods
        /// <summary>
        /// The constructor throws for a null configuration, so Create never returns a link without
        /// one.
        /// </summary>
        internal static UserAreaAlertConfigurationAssociation Create(UserAlertConfiguration associatedUAC, UserAreaAlertConfiguration belridorParent)
        {
            return new UserAreaAlertConfigurationAssociation(associatedUAC, belridorParent);
        }
        internal static UserAreaAlertConfigurationAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }
        /// <summary>
        /// Same order as the parent type: an id pending deletion gives null, then the cache is
        /// tried, then the reader row or a query by id.
        /// </summary>
        private static UserAreaAlertConfigurationAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.UserAreaAlertConfigurationAssociation, id))
            {
                return null;
            }
            UserAreaAlertConfigurationAssociation userAreaAlertConfigAssoc = Cache.GetCache().Get(ObjectType.UserAreaAlertConfigurationAssociation, id) as UserAreaAlertConfigurationAssociation;
            if (userAreaAlertConfigAssoc == null)
            {
                userAreaAlertConfigAssoc = new UserAreaAlertConfigurationAssociation()
                                                    ;
                if (reader == null)
                    userAreaAlertConfigAssoc.DBFetch(id);
                else
                    userAreaAlertConfigAssoc.InitializeFromDatabase(reader);
            }

            return ValidateAndReturn(userAreaAlertConfigAssoc);
        }
        private void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_UserAreaAlertConfigAssn"))
            {
                provider.Add("@InpUserAreaAlertConfigAssnID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }
        private static uint GetUserAreaAlertCongurationAssociationIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("UserAreaAlertConfigAssnID").Value;
        }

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
        /// the row is used.
        /// </summary>
        internal static UserAreaAlertConfigurationAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            uint id = GetUserAreaAlertCongurationAssociationIdFromReader(reader);
            return FetchInternal(id, reader);
        }
        #endregion

        /// <summary>
        /// Business-rule prevalidation runs for every property before the Name check. Name is
        /// always rejected, and everything else goes to the base implementation.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {

            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            if (propertyName == "Name")
            {
                throw new BelridorException(stringManager.GetExceptionString(I18NStringKey.Gulliver_Infrastructure_StringManager_PropertyAccessException, "Name", UserAreaAlertConfigurationAssociationName));
            }
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        #region Child Object management
        /// <summary>
        /// Null until the first configuration is set through the callbacks.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, UserAlertConfiguration> userAlertConfigurationAssignedTo; //contains the parent - UserAlertConfiguration

        private UserAlertConfiguration LazyLoadedUserAlertConfiguration {
            get { return userAlertConfigurationAssignedTo == null ? null : userAlertConfigurationAssignedTo.Value; }
            // The first assignment creates the lazy reference around the value; later assignments
            // replace the value inside the same reference.
            set {
                if (userAlertConfigurationAssignedTo == null)
                    userAlertConfigurationAssignedTo = new ReferenceLazyLoad<uint, ObjectType, UserAlertConfiguration>(value);
                else
                    userAlertConfigurationAssignedTo.Value = value;
            } 
        }

        public UserAlertConfiguration UserAlertConfigurationAssignedTo
        {
            get { return LazyLoadedUserAlertConfiguration; }
        }

        /// <summary>
        /// The unassign delegate is chosen when this runs. With no configuration set, it is the
        /// null delegate. Otherwise it is bound to the current configuration's
        /// UnassignItemInternal, and a later change of configuration does not rebind it.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<UserAreaAlertConfigurationAssociation, UserAlertConfiguration> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedUserAlertConfiguration, SetAssociatedUserAlertConfiguration,
                LazyLoadedUserAlertConfiguration == null ? callbackMethods.NullUnassignDelegate : LazyLoadedUserAlertConfiguration.UnassignItemInternal,
                                                 LoadAssociatedUserAlertConfiguration);                
        }

        private UserAlertConfiguration GetAssociatedUserAlertConfiguration()
        {
            return LazyLoadedUserAlertConfiguration;
        }

        /// <summary>
        /// Raises a property change and marks the link dirty only when the configuration actually
        /// changes; setting the same one does nothing.
        /// </summary>
        private void SetAssociatedUserAlertConfiguration(UserAlertConfiguration userAlertConfiguration)
        {
            if (LazyLoadedUserAlertConfiguration != userAlertConfiguration)
            {
                LazyLoadedUserAlertConfiguration = userAlertConfiguration;

                this.RaisePropertyChangeAndMarkDirty("UserAlertConfigurationAssignedTo");
            }
        }
        /// <summary>
        /// Same change check as SetAssociatedUserAlertConfiguration, but it raises no event and
        /// does not mark the link dirty, so the link can be filled without looking modified.
        /// </summary>
        private void LoadAssociatedUserAlertConfiguration(UserAlertConfiguration userAlertConfiguration)
        {
            if (LazyLoadedUserAlertConfiguration != userAlertConfiguration)
            {
                LazyLoadedUserAlertConfiguration = userAlertConfiguration;
            }
        }
        #endregion
    }
}
