/*
 * Second part of UserAlertConfiguration: it keeps the list of user area alert configuration
 * associations this configuration holds, loads that list from the database on first access, and
 * routes assign, load and unassign requests to it. Public-facing changes go through
 * AssignItemCommand and UnassignItemCommand. The internal overrides accept only
 * UserAreaAlertConfigAssn objects and throw for any other type. Unassigning deletes the
 * association, and it also deletes this configuration once no associations are left.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    /// <summary>
    /// UserAlertConfiguration class ties a user alert object to a 
    /// specific user 
    /// A user alert is a combination of properties stating what notification options 
    /// are in play and what property is under watch (ex. Notify project daily about errors from anyplace)
    /// </summary>
    public partial class UserAlertConfiguration : ProjectDomainObjectBase      
    {
        #region Lazy Loaded Association Property
        /// <summary>
        /// Gets the user area Alert configuration Associations assigned to this user Alert configuration
        /// </summary>
        private AssociationList<UserAreaAlertConfigurationAssociation, UserAlertConfiguration> 
            userAreaAlertConfigurationAssociations;

        /// <summary>
        /// lazy loading the associated UserAreaAlertConfiguratinoAssociations.
        /// </summary>
        private AssociationList<UserAreaAlertConfigurationAssociation, UserAlertConfiguration> UserAreaAlertConfigurationAssociations
        {
            get
            {
                if (userAreaAlertConfigurationAssociations == null)
                {
                    // The first read builds the list; later reads return the same list without
                    // querying again.
                    FetchUserAreaAlertConfigurationAssociations();
                }
                return userAreaAlertConfigurationAssociations;
            }
        }

        /// <summary>
        /// Fetch User Area Alert Configuration Associations
        /// </summary>
        private void FetchUserAreaAlertConfigurationAssociations()
        {
            // The dirty flag and the current event suppression are saved first, because loading
            // items into the list must not leave this object dirty or raise events.
            bool isDirty = false;
            bool savedSuppressEvent = base.SuppressEvent;
            base.SuppressEvent = true;
            isDirty = IsDirty;            

            this.userAreaAlertConfigurationAssociations =            
                    new AssociationList<UserAreaAlertConfigurationAssociation, UserAlertConfiguration>
                    (this, "AssociatedUserAreaAlertConfigurationAssociation");

            try
            {
            // A configuration that has never been saved has no rows, so it keeps an empty list.
            if (!IsNew)
            {
                using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("sel_UAACAForUAlC"))
                {
                    dBProvider.Add("@InpUserAlertConfigID", this.Id);
                    IBelridorDataReader reader = dBProvider.ExecuteReader();

                    while (reader.Read())
                    {
                        UserAreaAlertConfigurationAssociation uaacAssoc = UserAreaAlertConfigurationAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // The fetch returns null for ids queued for deletion, and those rows are
                        // skipped.
                        if (uaacAssoc != null)
                        {
                            // Each association's dirty state is captured before loading, because
                            // LoadItemInternal may change it. A clean association is marked clean
                            // again, and every loaded association is marked old.
                            bool areaAlertConfigAssocIsDirty = uaacAssoc.IsDirty;
                            this.LoadItemInternal(uaacAssoc);
                            if (areaAlertConfigAssocIsDirty == false)
                            {
                                uaacAssoc.MarkClean();
                            }
                            uaacAssoc.MarkOld();
                        }
                    }
                }
            }

            // This object is marked clean again only if it was clean before the load, so earlier
            // unsaved changes keep their dirty state.
            if (isDirty == false)
            {
                MarkClean();
            }
            }
            catch
            {
                this.userAreaAlertConfigurationAssociations = null;
                throw;
            }
            finally
            {
                // Suppression goes back to the saved value rather than to false, so a caller that had
                // events off keeps them off.
                base.SuppressEvent = savedSuppressEvent;
            }
        }

        /// <summary>
        /// Gets the user alert configurations that are attached to this object.
        /// </summary>
        /// <returns>The user alert configuration list from the association object</returns>
        internal ReadOnlyCollection<UserAreaAlertConfigurationAssociation> GetAssociatedUserAreaAlertConfigurationAssociations()
        {
            // The first call triggers the database load of the list.
            return UserAreaAlertConfigurationAssociations.GetContents();
        }
        #endregion

        #region Assign, Load, Unassign Overrides

        /// <summary>
        /// Assigns an object to the specific association list.
        /// </summary>
        /// <param name="itemToAssign">Item object to be assigne to this user alert configuration</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            // Only user area alert configuration associations may be assigned; any other object
            // type throws.
            if(itemToAssign.ObjectType == ObjectType.UserAreaAlertConfigurationAssociation)
            {
                UserAreaAlertConfigurationAssociations.AddItem((UserAreaAlertConfigurationAssociation)itemToAssign);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainObject_InvalidAssociationAssign, typeof(UserAlertConfiguration).ToString());
            }
        }

        /// <summary>
        /// Loads a user area alert configuration association directly without the need to 
        /// update the database.
        /// </summary>
        /// <param name="itemToLoad"></param>
        internal virtual void LoadItemInternal(ProjectDomainObjectBase itemToLoad)
        {
            if(itemToLoad.ObjectType == ObjectType.UserAreaAlertConfigurationAssociation)
            {
                // Loads the item into the list without the update path that AddItem uses.
                UserAreaAlertConfigurationAssociations.LoadItem((UserAreaAlertConfigurationAssociation)itemToLoad);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainObject_InvalidAssociationAssign, typeof(UserAlertConfiguration).ToString());
            }
        }

        /// <summary>
        /// Removes the association between this user area alert configuration and the area alert configurations.
        /// </summary>
        /// <param name="itemToUnassign">The UserAreaAlertConfigurationAssociation item to unassign</param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            if(itemToUnassign.ObjectType == ObjectType.UserAreaAlertConfigurationAssociation)
            {
                // The association is removed from the list and then deleted. When the count
                // reaches zero, this configuration deletes itself; for example, unassigning the
                // only remaining association (1 becomes 0) deletes both.
                UserAreaAlertConfigurationAssociations.RemoveItem((UserAreaAlertConfigurationAssociation)itemToUnassign);

                // Only delete the UserAreaAlertConfiguration if there are no more UserAreaAlertConfigurationAssociations
                itemToUnassign.Delete();

                if (this.GetAssociatedUserAreaAlertConfigurationAssociations().Count == 0)
                {
                    this.Delete();
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainObject_InvalidAssociationAssign, typeof(UserAlertConfiguration).ToString());
            }
        }

        /// <summary>
        /// Assigns the provided UserAreaAlertConfigurationAssociation to this UserAlertConfiguration
        /// </summary>
        /// <param name="userAreaAlertConfigurationAssociation">The UserAreaAlertConfigurationAssociation</param>
        internal void AssignUserAreaAlertConfigurationAssociation(UserAreaAlertConfigurationAssociation userAreaAlertConfigurationAssociation)
        {
            // The assignment runs as a command object rather than a direct call to
            // AssignItemInternal.
            AssignItemCommand command = new AssignItemCommand(this, userAreaAlertConfigurationAssociation);
            command.Execute();
        }

        /// <summary>
        /// Unassigs the provided UserAreaAlertConfigurationAssociation from this UserAlertConfiguration
        /// </summary>
        /// <param name="userAreaAlertConfigurationAssociation">The UserAreaAlertConfigurationAssociation</param>
        internal void UnassignUserAreaAlertConfigurationAssociation(UserAreaAlertConfigurationAssociation userAreaAlertConfigurationAssociation)
        {
            // The unassignment also runs as a command object, which can end in deleting this
            // configuration when the last association goes.
            UnassignItemCommand command = new UnassignItemCommand(this, userAreaAlertConfigurationAssociation);
            command.Execute();
        }
        #endregion
    }
}
