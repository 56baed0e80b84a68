/*
 * Holds one user's alert configurations. Fetch fills the list from the project database by the
 * owning user's id, using the cache so each row maps to a single object. AddNew creates a
 * configuration for a given notification frequency and appends it. A user that has not been saved
 * yet is never queried, so its list starts empty.
 */
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Text;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    public class UserAlertConfigurationList : DomainObjectListBase<UserAlertConfiguration, User>
    {
        public UserAlertConfigurationList(User parentUser, string listName)
            : base(parentUser, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Gulliver_DomainObjects_TemplateList__DefaultChildNewName);
        }

        public override void Fetch()
        {
            uint userId = this.OwnerOfTheList.Id;
            this.FetchUserAlertConfigurationList(userId);
        }

        private void FetchUserAlertConfigurationList(uint parentUserId)
        {
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("sel_UserAlertConfigInUser"))
                {
                    dBProvider.Add("@InpUserID", parentUserId);
                    IBelridorDataReader belridorDataReader = dBProvider.ExecuteReader();
                    // List-changed events on the owning user are switched off for the bulk load,
                    // so the rows are added without one notification per row. They are switched
                    // back on once the reader is exhausted.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (belridorDataReader.Read())
                    {
                        // A row whose id is already cached returns that cached instance, so
                        // fetching again adds no second object for the same configuration.
                        UserAlertConfiguration uac = UserAlertConfiguration.CreateNewIfNotInCacheElseReturnCachedVersion(belridorDataReader);
                        base.Add(uac);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public UserAlertConfiguration AddNew(UserNotificationFrequency freq)
        {
            // The owning user is passed to Create, so the new configuration belongs to it before
            // it is added to this list.
            UserAlertConfiguration uac = UserAlertConfiguration.Create(freq, OwnerOfTheList);
            base.Add(uac);
            return uac;
        }
    }
}
