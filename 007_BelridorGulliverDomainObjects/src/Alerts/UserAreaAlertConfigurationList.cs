/*
 * Holds the user-area alert configurations owned by one domain, loading them from the project
 * database for saved domains and creating new ones on request.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    public class UserAreaAlertConfigurationList : DomainObjectListBase<UserAreaAlertConfiguration, Domain>
    {
        public UserAreaAlertConfigurationList(Domain parentDomain, string listName) : base(parentDomain, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UserAreaAlertConfiguration);
        }

        public override void Fetch()
        {
            uint parentDomainId = this.OwnerOfTheList.Id;
            this.FetchUserAreaAlertConfigurationList(parentDomainId);
        }

        private void FetchUserAreaAlertConfigurationList(uint parentDomainId)
        {
            // A domain that is still new has no stored rows, so nothing is loaded.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_UserAreaAlertConfigInDomain"))
                {
                    provider.Add("@InpDomainID", parentDomainId);
                    var dataReader = provider.ExecuteReader();

                    // List-changed notifications on the owning domain are suppressed while the
                    // rows are added and turned back on after the last one.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (dataReader.Read())
                    {
                        // Each row goes through the cache-aware factory before it is added to the
                        // list.
                        var config = UserAreaAlertConfiguration.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        this.Add(config);
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// The new configuration is owned by this list's domain and is added before it is returned.
        /// </summary>
        public override UserAreaAlertConfiguration AddNew()
        {
            UserAreaAlertConfiguration userAreaAlertConfig = UserAreaAlertConfiguration.Create(this.OwnerOfTheList);
            Add(userAreaAlertConfig);
            return userAreaAlertConfig;
        }
    }
}
